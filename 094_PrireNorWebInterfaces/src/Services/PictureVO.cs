namespace PrireNor.Web.Interfaces.Services
{
    /// <summary>
    /// Pictures object
    /// </summary>
    public class PictureVO
    {
        /// <summary>
        /// User id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Full name
        /// </summary>
        public string FullName { get; set; }
        /// <summary>
        /// Picture url
        /// </summary>
        public string Picture { get; set; }
        /// <summary>
        /// Picture bytes data
        /// </summary>
        public byte[] BytesData { get; set; }
        /// <summary>
        /// Username
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// Domain
        /// </summary>
        public string Domain { get; set; }
        /// <summary>
        /// Contact email
        /// </summary>
        public string ContactEmail { get; set; }
    }
}

namespace PrireNor.Web.Interfaces.User.Model
{
    /// <summary>
    /// POCO object to save the user data
    /// </summary>
    public class UserProfileReportVO
    {
        /// <summary>
        /// A plain holder with no defaults. Unset strings stay null.
        /// </summary>
        public string UserName { get; set; }
        public string FullName { get; set; }
        public string Domain { get; set; }
        public string Email { get; set; }
    }
}

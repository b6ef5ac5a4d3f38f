namespace PrireNor.Analysis.ClientFacade.PublicServices
{
    /// <summary>
    /// Application info
    /// </summary>
    public class ApplicationModel
    {
        /// <summary>
        /// Identifier id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Appliation name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Application display name
        /// </summary>
        public string DisplayName { get; set; }
    }
}

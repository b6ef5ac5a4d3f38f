namespace PrireNor.Defs
{
    /// <summary>
    /// Defines how to document generates content
    /// </summary>
    public enum EntityContentType
    {
        /// <summary>
        /// All the PrireNor content (Data and Metadata)
        /// </summary>
        PrireNor = 0,

        /// <summary>
        /// Only document metadata (Images, Scripts, Styles and page configuration)
        /// </summary>
        Metadata = 1,

        /// <summary>
        /// Only Data (PrireNor Database and Metadata contents)
        /// </summary>
        Data = 2,

        /// <summary>
        /// Only Logs
        /// </summary>
        Log = 3,
        // Names 035 (the entity manager) uses.
        SharedOnGeneral = 4,
        Work_Portal_Forms = 5
    }
}

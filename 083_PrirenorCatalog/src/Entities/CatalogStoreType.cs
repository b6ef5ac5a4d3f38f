namespace Prirenor.Catalog.Entities
{
    /// <summary>
    /// Type of a catalog store
    /// </summary>
    public enum CatalogStoreType
    {
        /// <summary>
        /// When catalog is stored in database
        /// </summary>
        DataBase = 0,

        /// <summary>
        /// When catalog is stored in File system
        /// </summary>
        FileSystem = 1,
        
        /// <summary>
        /// When catalog items are stored in an external service using REST protocol
        /// </summary>
        Rest = 2
    }
}

namespace Prirenor.MD.Persistence
{
    public enum CatalogPersisterType
    {
        /// <summary>
        /// Explicit values start at 1, so a default zero value matches no member.
        /// </summary>
        Catalog = 1, //Used when we want to connect the Business Adapter to the catalog
        Override = 2,
        ViewCatalog = 3
    }
}

/*
 * Records which dependency service has already reviewed each deployment object.
 */
namespace Prirenor.MD.CatalogServices.Deployment
{
    enum ServiceType
    {
        Relational,
        Catalog,
        /// <summary>
        /// Set once both services have reviewed an id, which then stops it from being queued again.
        /// </summary>
        RelationalAndCatalog
    }
}

/*
 * Category service registered as a singleton; it adds nothing to ServiceBase<Category>, which
 * supplies all operations through the injected catalog services.
 */
using Prirenor.MD.BusinessEntities.Processes;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Metadata;
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.Services.Processes
{
    /// <summary>
    /// Implements ICategoyServices interface
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class CategoyServices : ServiceBase<Category>, ICategoyServices
    {
        public CategoyServices(ICatalogServices catalogServices) : base(catalogServices)
        {
        }
    }
}

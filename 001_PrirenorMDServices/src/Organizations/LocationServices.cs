/*
 * Location service registered as a singleton; its behaviour comes entirely from
 * ServiceBase<Location> over the injected catalog services.
 */
using Prirenor.MD.BusinessEntities.Organizations;
using Prirenor.MD.Catalog;
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.Services.Organizations
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class LocationServices : ServiceBase<Location>, ILocationServices
    {
        public LocationServices(ICatalogServices catalogServices) : base(catalogServices)
        {
        }
    }
}

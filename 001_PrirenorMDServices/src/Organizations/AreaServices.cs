/*
 * Area service registered as a singleton; all behaviour comes from ServiceBase<Area> over the
 * injected catalog services.
 */
using Prirenor.MD.BusinessEntities.Organizations;
using Prirenor.MD.Catalog;
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.Services.Organizations
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class AreaServices : ServiceBase<Area>, IAreaServices
    {
        public AreaServices(ICatalogServices catalogServices) : base(catalogServices)
        {
        }
    }
}

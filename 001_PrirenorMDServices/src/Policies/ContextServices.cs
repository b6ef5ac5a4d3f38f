using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Policies;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.Services.Policies
{
    /// <summary>
    /// Service class for load, find data about context
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class ContextServices : ServiceBase<Context>, IContextServices
    {
        // Constructors
        public ContextServices(ICatalogServices catalogService)
            : base(catalogService)
        {
        }
    }
}

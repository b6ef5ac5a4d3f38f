/*
 * Provides the service for application containers and an internal source for them. The source's
 * Init seeds exactly one container, with a fixed Guid and a name built from that same Guid's text.
 */
using System;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Processes;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Persistence.Internal;

namespace Prirenor.MD.Services.Processes
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class ApplicationContainerServices : ServiceBase<ApplicationContainer>, IApplicationContainerServices
    {
        public ApplicationContainerServices(ICatalogServices catalogServices) : base(catalogServices)
        {
        }
    }

    [DefaultLifetimeScope(LifetimeScopeType.LifetimeScoped)]
    internal class ApplicationContainerSource : InternalSourceBase<ApplicationContainer>
    {
        public override void Init()
        {
            Add(new ApplicationContainer(new Guid("464789A3-442A-4506-90B5-D1BDBB7CD8D5"),
                "ApplicationContainer-464789A3-442A-4506-90B5-D1BDBB7CD8D5"));
        }
    }
}

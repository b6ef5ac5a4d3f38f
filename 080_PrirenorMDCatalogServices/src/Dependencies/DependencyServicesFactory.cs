using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.MD.Deployment;

namespace Prirenor.MD.CatalogServices.Dependencies
{
    /// <summary>
    /// The dependency services of a deployment (080's DeploymentServices): the catalog's are
    /// DependenciesCatalogManager; the relational dependency services have no class, so
    /// asking for them fails with the missing key.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class DependencyServicesFactory : FactoryBase<DependencyServicesType, IDependencyServices>, IDependencyServicesFactory
    {
        public DependencyServicesFactory(IDependencyInjector injector) : base(injector)
        {
        }

        protected override Dictionary<DependencyServicesType, Bind.TypeBinding<IDependencyServices>> Types
        {
            get
            {
                return new Dictionary<DependencyServicesType, Bind.TypeBinding<IDependencyServices>>
                {
                    { DependencyServicesType.Catalog, Bind.To<DependenciesCatalogManager>() }
                };
            }
        }
    }
}

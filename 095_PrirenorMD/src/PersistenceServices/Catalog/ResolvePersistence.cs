/*
 * Holds an IsUpgrading flag, false until set, registered as the lifetime-scoped default
 * IResolvePersistence.
 */
using Prirenor.Injection.Attributes;
using Prirenor.MD.Deployment;
using Prirenor.MD.Persistence;

namespace Prirenor.MD.PersistenceServices.Catalog
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class ResolvePersistence : IResolvePersistence
    {
        public bool IsUpgrading { get; set; } = false;
    }
}

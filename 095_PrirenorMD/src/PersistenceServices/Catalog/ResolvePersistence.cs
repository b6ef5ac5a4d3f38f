using Prirenor.Catalog.Remote.Managers;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Deployment;
using Prirenor.MD.Persistence;
using Prirenor.MD.Catalog.FeatureManagers;
using Prirenor.MD.Persistence.Catalog;

namespace Prirenor.MD.PersistenceServices.Catalog
{
    /// <summary>
    /// A single instance is shared per hierarchical lifetime scope, so every consumer in that scope
    /// sees the same IsUpgrading flag.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Hierarchical)]
    public class ResolvePersistence : IResolvePersistence
    {
        /// <summary>
        /// Starts false. Nothing in this class resets it once a caller sets it.
        /// </summary>
        public bool IsUpgrading { get; set; } = false;
    }
}

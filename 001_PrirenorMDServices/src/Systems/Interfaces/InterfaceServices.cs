/*
 * Transient service for interface-related metadata types that adds no behaviour of its own and
 * hands the catalog services to the shared base constructor.
 */
using Prirenor.MD.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.Services.Systems.Interfaces
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class InterfaceServices<T> : ServiceBase<T>, IInterfaceServices<T>
        where T : IMetadataObject
    {
        public InterfaceServices(ICatalogServices catalogServices)
            : base(catalogServices)
        {

        }
    }
}

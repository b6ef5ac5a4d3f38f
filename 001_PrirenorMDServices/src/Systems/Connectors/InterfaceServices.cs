/*
 * Supplies IConnectorServices<T> for any IMetadataObject type as a singleton. It takes all its
 * behaviour from ServiceBase<T> and only passes the catalog services to the base constructor.
 */
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.Services.Systems.Connectors
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class InterfaceServices<T> : ServiceBase<T>, IConnectorServices<T>
       where T : IMetadataObject
    {
        public InterfaceServices(ICatalogServices catalogServices) : base(catalogServices) { }        
    }
}

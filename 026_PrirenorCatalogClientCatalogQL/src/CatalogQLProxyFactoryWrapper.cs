/*
 * Thin transient wrapper that forwards each GetCatalogQLProxy call to the injected
 * ICatalogQLProxyFactory, returning whatever proxy instance the factory yields for the given
 * CatalogType key.
 */
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Interfaces;
using Prirenor.Injection.Attributes;

namespace Prirenor.Catalog.Client.CatalogQL
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class CatalogQLProxyFactoryWrapper : ICatalogQLProxyFactoryWrapper
    {
        private ICatalogQLProxyFactory _factory;

        public CatalogQLProxyFactoryWrapper(ICatalogQLProxyFactory factory)
        {
            _factory = factory;
        }

        public ICatalogQLProxy GetCatalogQLProxy(CatalogType key)
        {
            return _factory.GetInstance(key);
        }
    }
}

using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Interfaces;
using Prirenor.Injection.Factories;

namespace Prirenor.Catalog.Client.CatalogQL
{
    /// <summary>
    /// Keyed factory of the catalog proxies, one per catalog type (CatalogPersisterFactoryKeyTypeMapping).
    /// </summary>
    public interface ICatalogQLProxyFactory : IFactory<CatalogType, ICatalogQLProxy>
    {
    }
}

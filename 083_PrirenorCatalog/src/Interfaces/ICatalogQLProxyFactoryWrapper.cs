/*
 * Returns the ICatalogQLProxy chosen for a CatalogType key.
 */
using Prirenor.Catalog.Entities;

namespace Prirenor.Catalog.Interfaces
{
    public interface ICatalogQLProxyFactoryWrapper
    {
        ICatalogQLProxy GetCatalogQLProxy(CatalogType key);
    }
}

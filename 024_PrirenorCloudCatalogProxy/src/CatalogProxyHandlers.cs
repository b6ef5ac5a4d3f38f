namespace Prirenor.Cloud.Catalog.Proxy
{
    /// <summary>
    /// Catalog proxy handlers
    /// </summary>
    public class CatalogProxyHandlers
    {
    }
}

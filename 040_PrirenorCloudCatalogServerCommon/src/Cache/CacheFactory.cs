/*
 * Chooses the cache from configuration: the shared in-process singleton when UseLocalCache is set,
 * otherwise a new Redis-backed cache.
 */
using Prirenor.Cloud.Catalog.Common.Configuration.Interface;

namespace Prirenor.Cloud.Catalog.Server.Common.Cache
{
    public static class CacheFactory
    {
        public static ICatalogCache GetCacheManager(ICacheConfiguration config)
        {
            return config.UseLocalCache ? CatalogLocalCache.Instance : new CatalogCache(config); 
        }
    }
}

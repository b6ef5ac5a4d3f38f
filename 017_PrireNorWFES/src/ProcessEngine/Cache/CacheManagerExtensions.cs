using System;
using Prirenor.Metadata.Cache;
using PrireNor.WFES.ProcessEngine.Cache;

namespace PrireNor.WFES.ProcessEngine
{
    /// <summary>
    /// The cache operations ProcessEngineManager and LiveProcessEngineClient call on their
    /// ICacheManager: 114's interface does not have them (its other implementers are test fakes), the
    /// engine's own CacheManager, which it is given, does.
    /// </summary>
    internal static class CacheManagerExtensions
    {
        internal static void DestroyCache(this ICacheManager cacheManager)
        {
            ((CacheManager)cacheManager).DestroyCache();
        }

        internal static void StartCache(this ICacheManager cacheManager)
        {
            ((CacheManager)cacheManager).StartCache();
        }

        internal static object GetTimerTask(this ICacheManager cacheManager)
        {
            return ((CacheManager)cacheManager).GetTimerTask();
        }

        internal static void RemoveLocalCache(this ICacheManager cacheManager, string prefix, string key)
        {
            ((CacheManager)cacheManager).RemoveLocalCache(prefix, key);
        }

        internal static void DeleteRenderCache(this ICacheManager cacheManager, Guid formId)
        {
            ((CacheManager)cacheManager).DeleteRenderCache(formId);
        }

        /// <summary>Adds to the global cache until the expiration date (PlanMetadataManager).</summary>
        internal static void Add(this ICacheManager cacheManager, string prefix, string key, object value, DateTime expiration)
        {
            PrireNor.Cache.CCacheManager.GlobalCache.Add(prefix, key, value, expiration, PrireNor.Cache.CacheItemPriority.Normal);
        }
    }
}

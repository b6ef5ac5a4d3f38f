using System;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the cache web service (072's CWSCache): removes entries from this
    /// server's global cache (050) when another server of the farm asks for it.
    /// </summary>
    public class CBLCache : IBLCache
    {
        private readonly IBusinessEnvironmentService _businessEnvironmentService;

        public CBLCache(IBusinessEnvironmentService businessEnvironmentService)
        {
            _businessEnvironmentService = businessEnvironmentService;
        }

        public void CleanUpCache(string sPrefix, string sKey)
        {
            // The request comes from another server that has already cleared its own cache and
            // told the farm: only the local copy is removed, so the removal is not sent back.
            CCacheManager.GlobalCache.RemoveLocalCache(sPrefix, sKey);
        }

        public bool cleanUpRuleCache()
        {
            // The rule caches are the prefixes 050's CRemoteCache treats as rules.
            CCacheManager.GlobalCache.RemoveLocalCache("RUL", "*");
            CCacheManager.GlobalCache.RemoveLocalCache("LBL", "*");
            CCacheManager.GlobalCache.RemoveLocalCache("LBLRUL", "*");
            return true;
        }

        public void Dispose()
        {
        }
    }
}

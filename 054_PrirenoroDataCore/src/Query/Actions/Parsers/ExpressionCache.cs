/*
 * Keeps parsed expression roots by string key in a MemoryCache owned by each instance. An entry
 * stays as long as it is read or replaced within 60 minutes. Get returns null on a miss or when
 * the stored object is not an Element<T>.
 */
using Prirenor.oData.Core.Query.Actions.Parsers.Elements;
using System;
using System.Runtime.Caching;

namespace Prirenor.oData.Core.Query.Actions.Parsers
{
    class ExpressionCache<T>
    {
        static int CACHE_EVICTION_TIME_MINUTES = 60;
        MemoryCache _cache = new MemoryCache("XPATHPARSER");
        internal void Add(string key, Element<T> root)
        {
            CacheItemPolicy policy = new CacheItemPolicy
            {
                SlidingExpiration = new TimeSpan(0, CACHE_EVICTION_TIME_MINUTES, 0)
            };
            _cache.Set(key, root, policy);
        }
        internal Element<T> Get(string key)
        {
            return _cache.Get(key) as Element<T>;
        }
    }
}

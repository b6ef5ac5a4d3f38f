/*
 * Adds a read-through AddOrGetData to the global cache. A cached value is cast to T and returned.
 * On a miss, getterFunction runs under a lock and its result is stored.
 */
using System;
using System.Data;

using PrireNor.Defs;
using Prirenor.DA;

namespace PrireNor.Cache
{
    public static class GlobalCacheManagerExtensions
    {
        public static T AddOrGetData<T>(
            this CGlobalCacheManager cacheManager, 
            string prefix, 
            string key, 
            Func<T> getterFunction)
        {
            T result;
            object data = cacheManager.GetData(prefix, key);
            if (data == null)
            {
                // The lock is taken on the delegate instance, so only callers passing the same
                // delegate object wait for each other. The read repeated under the lock stops them
                // from running getterFunction twice.
                lock (getterFunction)
                {
                    data = cacheManager.GetData(prefix, key);
                    if (data == null)
                    {
                        result = getterFunction();
                        cacheManager.Add(prefix, key, result);
                    }
                    else
                    {
                        result = (T)data;
                    }
                }
            }
            else
            {
                result = (T)data;
            }
            return result;
        }
    }
}

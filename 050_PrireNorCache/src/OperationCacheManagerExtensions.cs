/*
 * Adds a read-through AddOrGetData to the operation cache, without locking. A cached value is cast
 * to T; on a miss, getterFunction runs and its result is added.
 */
using System;
using System.Data;

using PrireNor.Defs;
using Prirenor.DA;

namespace PrireNor.Cache
{
    public static class OperationCacheManagerExtensions
    {
        public static T AddOrGetData<T>(
           this COperationCacheManager cacheManager,
           string prefix,
           string key,
           Func<T> getterFunction)
        {
            T result;
            object data = cacheManager.GetData(prefix, key);
            if (data == null)
            {
                // A miss runs getterFunction again on each call until Add keeps a value.
                result = getterFunction();
                cacheManager.Add(prefix, key, result);
            }
            else
            {
                result = (T)data;
            }
            return result;
        }
    }
}

/*
 * Keeps per-user fact data in the global cache under one fixed prefix.
 */
using System.Collections.Generic;

namespace PrireNor.Cache
{
    public static class WFUserFactsCache
    {
        const string PREFIX = "WFUSERFACTS";

        /// <summary>
        /// Example: fact "Age" and user 42 give the key "Age_42".
        /// </summary>
        public static string BuildKey(string factName, long idUser)
        {
            return factName + "_" + idUser.ToString();
        }
        public static void Add(string key, object data)
        {
            CCacheManager.GlobalCache.Add(PREFIX, key, data);
        }
        public static void Remove()
        {
            // This takes no key and always passes the literal "*" together with the fixed prefix.
            CCacheManager.GlobalCache.Remove(PREFIX, "*");
        }
        public static object GetData(string key)
        {
            return (object)CCacheManager.GlobalCache.GetData(PREFIX, key);
        }
    }
}

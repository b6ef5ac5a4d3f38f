/*
 * Declares the cache contract shared by the Redis and in-process implementations: string values
 * under string keys, with object overloads that both implementations convert through ToString.
 */
using System;

namespace Prirenor.Cloud.Catalog.Server.Common.Cache
{
    public interface ICatalogCache
    {
        void CleanAllCache();

        void Put(string key, string value, bool ignorePolicy = false, 
            int minutes = 60);

        void Put(object key, string value, bool ignorePolicy = false, 
            int minutes = 60);

        string Get(string key, bool ignorePolicy = false);

        string Get(object key, bool ignorePolicy = false);

        string Get(string key, Func<string> func, bool ignorePolicy = false);

        void Delete(string key);

        void Delete(object key);
    }
}

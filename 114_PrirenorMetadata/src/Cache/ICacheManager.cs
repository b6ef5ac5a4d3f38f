using System;

namespace Prirenor.Metadata.Cache
{
    /// <summary>
    /// Caches metadata objects under a prefix and key, loading them on a miss.
    /// </summary>
    public interface ICacheManager
    {
        T Get<T>(string cachePrefix, string key, Func<T> loader);

        /// <summary>
        /// The cached value, or the default of T when nothing is cached under the prefix and key.
        /// </summary>
        T GetData<T>(string cachePrefix, string key);

        void Add(string cachePrefix, string key, object value);

        void Remove(string cachePrefix, string key);
    }
}

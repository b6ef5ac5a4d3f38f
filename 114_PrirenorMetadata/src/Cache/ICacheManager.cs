using System;

namespace Prirenor.Metadata.Cache
{
    /// <summary>
    /// Caches metadata objects under a prefix and key, loading them on a miss.
    /// </summary>
    public interface ICacheManager
    {
        T Get<T>(string cachePrefix, string key, Func<T> loader);
    }
}

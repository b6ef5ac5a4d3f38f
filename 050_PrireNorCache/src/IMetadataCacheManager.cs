using System.Threading.Tasks;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Cache
{
    /// <summary>
    /// Metadata cache manager
    /// </summary>
    public interface IMetadataCacheManager
    {

        /// <summary>
        /// Gets the specified from the cache.
        /// </summary>
        /// <typeparam name="T">Cached object class type</typeparam>
        /// <param name="prefix">cache prefix</param>
        /// <param name="key">cache key</param>
        /// <returns>returns the object type T</returns>
        T Get<T>(string prefix, string key) where T : class;

        /// <summary>
        /// Puts the specified prefix.
        /// </summary>
        /// <typeparam name="T">Cached object class type</typeparam>
        /// <param name="prefix">cache prefix</param>
        /// <param name="key">cache key</param>
        /// <param name="objectToPut">The object to p.</param>
        void Put<T>(string prefix, string key, T objectToPut) where T : class ;

        /// <summary>
        /// Puts the specified prefix.
        /// </summary>
        /// <typeparam name="T">Cached object class type</typeparam>
        /// <param name="prefix">cache prefix</param>
        /// <param name="key">cache key</param>
        /// <param name="objectToPut">The object to p.</param>
        Task PutAsync<T>(string prefix, string key, T objectToPut) where T : class;

        /// <summary>
        /// Removes the specified prefix.
        /// </summary>
        /// <param name="prefix">cache prefix</param>
        /// <param name="key">cache key</param>
        void Remove(string prefix, string key);

        /// <summary>
        /// Removes the specified prefix.
        /// </summary>
        /// <param name="prefix">cache prefix</param>
        /// <param name="key">cache key</param>
        Task RemoveAsync(string prefix, string key);

    }
}

using System;
using System.Threading.Tasks;

namespace PrireNor.Cache
{
    /// <summary>
    /// Manager for data cache entries, addressed by prefix and key; each operation has a
    /// synchronous form and a Task-returning form.
    /// </summary>
    public interface IDataCacheManager
    {
        #region Methods
        /// <summary>
        /// Put method
        /// </summary>
        void Put<T>(string prefix, string key, T objectToPut);

        /// <summary>
        /// Put method with timeout
        /// </summary>
        void Put<T>(string prefix, string key, T objectToPut, TimeSpan expiration);

        /// <summary>
        /// Put method
        /// </summary>
        Task PutAsync<T>(string prefix, string key, T objectToPut);

        /// <summary>
        /// Put method with timeout
        /// </summary>
        Task PutAsync<T>(string prefix, string key, T objectToPut, TimeSpan expiration);

        /// <summary>
        /// Gets a method from cache
        /// </summary>
        T Get<T>(string prefix, string key);

        /// <summary>
        /// Removes a cache item 
        /// </summary>
        void Remove(string prefix, string key);

        /// <summary>
        /// Removes a cache item 
        /// </summary>
        Task RemoveAsync(string prefix, string key);

        #endregion
    }
}

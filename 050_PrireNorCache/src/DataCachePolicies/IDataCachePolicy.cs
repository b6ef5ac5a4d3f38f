using System;
using System.Threading.Tasks;

namespace PrireNor.Cache.DataCachePolicies
{
    /// <summary>
    /// Interface for data cache policies
    /// </summary>
    public interface IDataCachePolicy
    {
        #region Methods
        /// <summary>
        /// Put method
        /// </summary>
        void Put<T>(string prefix, string key, T objectToPut, DataCacheManager.Context context);

        /// <summary>
        /// Put method with timeout
        /// </summary>
        void Put<T>(string prefix, string key, T objectToPut, TimeSpan expiration, DataCacheManager.Context context);

        /// <summary>
        /// Put method
        /// </summary>
        Task PutAsync<T>(string prefix, string key, T objectToPut, DataCacheManager.Context context);

        /// <summary>
        /// Put method with timeout
        /// </summary>
        Task PutAsync<T>(string prefix, string key, T objectToPut, TimeSpan expiration, DataCacheManager.Context context);

        /// <summary>
        /// Gets a method from cache
        /// </summary>
        T Get<T>(string prefix, string key, DataCacheManager.Context context);

        /// <summary>
        /// Removes a cache item 
        /// </summary>
        void Remove(string prefix, string key, DataCacheManager.Context context);

        /// <summary>
        /// Removes a cache item 
        /// </summary>
        Task RemoveAsync(string prefix, string key, DataCacheManager.Context context);

        #endregion
    }
}

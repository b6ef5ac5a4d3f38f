using System.Threading.Tasks;

namespace PrireNor.Cache
{
    /// <summary>
    /// Metadata cache Manager
    /// </summary>
    public interface IMetadataCacheManager
    {
        #region Methods

        /// <summary>
        /// Puts data in cache
        /// </summary>
        void Put<T>(string prefix, string key, T objectToPut) where T : class;

        /// <summary>
        /// Puts data in cache
        /// </summary>
        Task PutAsync<T>(string prefix, string key, T objectToPut) where T : class;

        /// <summary>
        /// Gets an item from cache
        /// </summary>
        T Get<T>(string prefix, string key) where T : class;

        /// <summary>
        /// Removes an item from cache
        /// </summary>
        void Remove(string prefix, string key);

        /// <summary>
        /// Removes an item from cache
        /// </summary>
        Task RemoveAsync(string prefix, string key);

        #endregion
    }
}

using Prirenor.Injection.Attributes;
using PrireNor.Cache.Expirations;
using PrireNor.Cache.Storages;
using System;
using System.Threading.Tasks;

namespace PrireNor.Cache
{
    /// <summary>
    /// Memory cache manager
    /// </summary>
    public class MetadataCacheManager : IMetadataCacheManager
    {
        #region Constants
        /// <summary>
        /// Every put attaches a one-hour sliding expiry; callers cannot pass another duration.
        /// </summary>
        private static readonly TimeSpan METADATA_EXPIRATION = TimeSpan.FromHours(1);
        #endregion

        /// <summary>
        /// Gets or sets the local storage.
        /// </summary>
        /// <value>The local storage.</value>
        private ICacheStorage _localStorage;

        /// <summary>
        /// Gets or sets the expiration service.
        /// </summary>
        /// <value>The expiration service.</value>
        private CCacheService _expirationService;

        /// <summary>
        /// Gets or sets a value indicating whether [remotes are configured].
        /// </summary>
        /// <value><c>true</c> if [remotes are configured]; otherwise, <c>false</c>.</value>
        private bool _remotesAreConfigured;

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataCacheManager" /> class.
        /// </summary>
        public MetadataCacheManager()
        {
            // Metadata is kept only in this process's own storage.
            _localStorage = new DoubleKeyStorage();

            _expirationService = CCacheService.GetCacheService(_localStorage, true, false);

            _remotesAreConfigured = CCacheManager.AreMetadataCacheRemotesConfigured();
        }

        #region Implementation of IMetadataCacheManager

        /// <summary>
        /// Gets the specified from the cache.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prefix">The prefix.</param>
        /// <param name="key">The key.</param>
        /// <returns>returns the object T</returns>
        public T Get<T>(string prefix, string key) where T : class
        {
            // The direct cast throws InvalidCastException if the entry under this prefix and key
            // holds another type.
            return (T)_localStorage.GetData(prefix, key);
        }

        /// <summary>
        /// Puts the specified prefix.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prefix">The prefix.</param>
        /// <param name="key">The key.</param>
        /// <param name="objectToPut">The object to p.</param>
        public void Put<T>(string prefix, string key, T objectToPut) where T : class
        {
            // Both put paths store the item and then register its expiry for the same prefix and
            // key.
            PutInLocalCache(prefix, key, objectToPut);
        }

        /// <summary>
        /// Puts the specified prefix.
        /// </summary>
        /// <typeparam name="T">Object type</typeparam>
        /// <param name="prefix">The prefix.</param>
        /// <param name="key">The key.</param>
        /// <param name="objectToPut">The object to p.</param>
        public async Task PutAsync<T>(string prefix, string key, T objectToPut) where T : class
        {
            // Contains no await, so the work runs synchronously and the returned task is already
            // complete.
            PutInLocalCache(prefix, key, objectToPut);
        }

        /// <summary>
        /// Removes the specified prefix.
        /// </summary>
        /// <param name="prefix">The prefix.</param>
        /// <param name="key">The key.</param>
        public void Remove(string prefix, string key)
        {
            RemoveFromLocal(prefix, key);
        }

        /// <summary>
        /// Removes the specified prefix.
        /// </summary>
        /// <param name="prefix">The prefix.</param>
        /// <param name="key">The key.</param>
        public async Task RemoveAsync(string prefix, string key)
        {
            // Like PutAsync, this completes synchronously before returning.
            RemoveFromLocal(prefix, key);
        }
        #endregion

        /// <summary>
        /// Puts the specified prefix.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prefix">The prefix.</param>
        /// <param name="key">The key.</param>
        /// <param name="objectToPut">The object to p.</param>
        private void PutInLocalCache<T>(string prefix, string key, T objectToPut) where T : class
        {
            //Adding item into storage
            _localStorage.Add(prefix, key, objectToPut);

            //Adding expirationTime function
            _expirationService.Add(prefix, key, new ICacheItemExpiration[] { new CSlidingTime(METADATA_EXPIRATION) }, CacheItemPriority.Normal, 0, null);
        }

        /// <summary>
        /// Removes from local.
        /// </summary>
        /// <param name="prefix">The prefix.</param>
        /// <param name="key">The key.</param>
        private void RemoveFromLocal(string prefix, string key)
        {
            // The item and its expiry entry are removed together, so neither outlives the other.
            _localStorage.Remove(prefix, key);
            _expirationService.Remove(prefix, key);
        }
    }
}

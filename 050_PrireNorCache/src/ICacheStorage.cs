using System.Collections.Generic;
using System.Xml;

namespace PrireNor.Cache {

    /// <summary>
    /// The ICacheStorage interface defines methods to write or get data to an external cache storage
    /// </summary>
    public interface ICacheStorage {
        /// <summary>
        /// Inits the configuration for this storage
        /// </summary>
        /// <param name="config">Xml configuration</param>
        void Init(XmlNode config);

        /// <summary>
        /// Initializes monitoring for external item changes in the active storage
        /// </summary>
        void StartItemMonitoring();

        /// <summary>
        /// Adds data to the cache
        /// </summary>
        void Add(string key, object keyData);

        /// <summary>
        /// Adds data to the cache with a prefix
        /// </summary>
        void Add(string prefix, string key, object keyData);

        /// <summary>
        /// Removes all the cache items
        /// </summary>
        void Flush();

        /// <summary>
        /// Gets an item from the cache using the particular key
        /// </summary>
        /// <param name="key">Item key</param>
        /// <returns>data referenced by the item key</returns>
        object GetData(string key);

        /// <summary>
        /// Gets an item from the cache using the particular prefix and key
        /// </summary>
        /// <param name="prefix">Item prefix</param>
        /// <param name="key">Item key</param>
        /// <returns>data referenced by the item key and prefix</returns>
        object GetData(string prefix, string key);

        /// <summary>
        /// Removes an item from the cache
        /// </summary>
        void Remove(string key);

        /// <summary>
        /// Removes an item from the cache using the prefix an the key
        /// </summary>
        /// <param name="prefix">Item prefix</param>
        /// <param name="key">Item key</param>
        void Remove(string prefix, string key);

        /// <summary>
        /// Updates an item
        /// </summary>
        /// <param name="prefix">Item prefix</param>
        /// <param name="key">Item key</param>
        /// <param name="keyData">Item data</param>
        void Update(string prefix, string key, object keyData);

        /// <summary>
        /// Updates an item
        /// </summary>
        /// <param name="key">Item key</param>
        /// <param name="keyData">Item data</param>
        void Update(string key, object keyData);

        /// <summary>
        /// Gets all values
        /// </summary>
        List<object> GetAllValues();

        /// <summary>
        /// Gets the stored items keyed by their cache key, as opposed to GetAllValues, which
        /// returns only the values without their keys.
        /// </summary>
        Dictionary<string, object> GetDictionaryValues();

        /// <summary>
        /// Gets Storage limit reached of active storage (Memory usage for local cache, Dictionary of values for remote cache)
        /// </summary>
        bool StorageLimitReached {
            // Callers can read this before adding so a full storage is not written to; its meaning
            // depends on the storage, memory use for local and dictionary size for remote.
            get;
        }

    }
}

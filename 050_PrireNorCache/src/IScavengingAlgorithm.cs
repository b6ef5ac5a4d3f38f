using System.Xml;

namespace PrireNor.Cache
{
	/// <summary>
    /// Specifies the interface to an algorithm that checks the Cache, implements logic to determine when objects should be removed from the CCacheService and determines when items must be purged because of underused or invalidated entries.
    /// </summary>
    public interface IScavengingAlgorithm
    {
        /// <summary>
		/// Inits the configuration for this scavenging algorithm
		/// </summary>
		/// <param name="cacheService">Cache service</param>
		/// <param name="cacheStorage">Inner Storage</param>
		/// <param name="cacheMetadata">Metadata</param>
        /// <param name="config">Xml configuration</param>
        void Init(CCacheService cacheService, ICacheStorage cacheStorage, ICacheMetadata cacheMetadata, XmlNode config);

        /// <summary>
        /// Allows the actuator algorithm to register that an item was notified of a change
        /// </summary>
        void Notify(string prefix, string key);

        /// <summary>
        /// Execute this algorithm
        /// </summary>
        void Execute();

        /// <summary>
        /// Add an item key to this algorithm management
        /// </summary>
        /// <param name="key">Item key</param>
        void Add(string prefix, string key, CacheItemPriority priority, int cost);

        /// <summary>
        /// Removes an item key to this algorithm management
        /// </summary>
        /// <param name="key">Item key</param>
        void Remove(string prefix, string key);

        /// <summary>
        /// Removes all items keys referenced by this instance of this algorithm
        /// </summary>
        void Flush();
    }
}

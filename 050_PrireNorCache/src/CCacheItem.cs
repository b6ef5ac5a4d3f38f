using System;

namespace PrireNor.Cache
{
    /// <summary>
    /// An item read from the cache: its value, the key it is stored under and the metadata
    /// (expirations, priority, cost) the cache service keeps for it.
    /// </summary>
    [Serializable]
    public class CCacheItem
    {
        /// <summary>
        /// Key of the item (key followed by prefix)
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Cached value
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Expirations of the item
        /// </summary>
        public ICacheItemExpiration[] Expirations { get; set; }

        /// <summary>
        /// Priority of the item
        /// </summary>
        public CacheItemPriority Priority { get; set; }

        /// <summary>
        /// Cost of the item
        /// </summary>
        public int Cost { get; set; }
    }
}

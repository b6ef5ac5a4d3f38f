using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace PrireNor.Cache.Scavenging
{
    /// <summary>
    /// Least recently used scavenging: when the storage reports its limit reached, the removable
    /// items of lowest priority that were used least recently are removed from the cache.
    /// </summary>
    public class CLruScavenging : IScavengingAlgorithm
    {
        /// <summary>
        /// Part of the managed items removed on each scavenging run (one in four, at least one)
        /// </summary>
        private const int RemoveDivisor = 4;

        private class ScavengingEntry
        {
            public string Prefix;
            public string Key;
            public CacheItemPriority Priority;
            public int Cost;
            public long LastUse;
        }

        private CCacheService cacheService;
        private ICacheStorage cacheStorage;
        private readonly DoubleDictionary<string, string, ScavengingEntry> entries = new DoubleDictionary<string, string, ScavengingEntry>();
        private long useCounter;

        /// <summary>
        /// Inits the configuration for this scavenging algorithm
        /// </summary>
        public void Init(CCacheService cacheService, ICacheStorage cacheStorage, ICacheMetadata cacheMetadata, XmlNode config)
        {
            this.cacheService = cacheService;
            this.cacheStorage = cacheStorage;
        }

        /// <summary>
        /// Registers that an item was used
        /// </summary>
        public void Notify(string prefix, string key)
        {
            lock (entries)
            {
                ScavengingEntry entry;
                if (entries.TryGetValue(prefix, key, out entry))
                {
                    entry.LastUse = ++useCounter;
                }
            }
        }

        /// <summary>
        /// Removes the least recently used items when the storage limit is reached
        /// </summary>
        public void Execute()
        {
            if (cacheStorage == null || !cacheStorage.StorageLimitReached)
            {
                return;
            }

            List<ScavengingEntry> toRemove;
            lock (entries)
            {
                List<ScavengingEntry> removable = new List<ScavengingEntry>();
                foreach (DoubleKeyValuePair<string, string, ScavengingEntry> pair in entries)
                {
                    if (pair.Value.Priority != CacheItemPriority.NotRemovable)
                    {
                        removable.Add(pair.Value);
                    }
                }
                int count = Math.Max(1, entries.Count / RemoveDivisor);
                toRemove = removable.OrderBy(e => e.Priority).ThenBy(e => e.LastUse).ThenByDescending(e => e.Cost).Take(count).ToList();
            }

            foreach (ScavengingEntry entry in toRemove)
            {
                cacheStorage.Remove(entry.Prefix, entry.Key);
                if (cacheService != null)
                {
                    cacheService.RemoveItem(entry.Prefix, entry.Key, CacheItemRemoveCause.Scavenged);
                }
                else
                {
                    Remove(entry.Prefix, entry.Key);
                }
            }
        }

        /// <summary>
        /// Adds an item key to this algorithm management
        /// </summary>
        public void Add(string prefix, string key, CacheItemPriority priority, int cost)
        {
            lock (entries)
            {
                entries[prefix, key] = new ScavengingEntry { Prefix = prefix, Key = key, Priority = priority, Cost = cost, LastUse = ++useCounter };
            }
        }

        /// <summary>
        /// Removes an item key from this algorithm management
        /// </summary>
        public void Remove(string prefix, string key)
        {
            lock (entries)
            {
                entries.Remove(prefix, key);
            }
        }

        /// <summary>
        /// Removes all item keys managed by this instance
        /// </summary>
        public void Flush()
        {
            lock (entries)
            {
                entries.Clear();
            }
        }
    }
}

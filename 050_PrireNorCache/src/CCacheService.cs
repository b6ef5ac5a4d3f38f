using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using PrireNor.Cache.Scavenging;

namespace PrireNor.Cache
{
    /// <summary>
    /// Cache Service
    /// </summary>
    public sealed class CCacheService : MarshalByRefObject
    {
        /// <summary>
        /// Cache Storage
        /// </summary>
        private ICacheStorage cacheStorage;
        /// <summary>
        /// Cache Metadata Manager
        /// </summary>
        private ICacheMetadata cacheMetadata;

        #region Cache scavenging entities

        /// <summary>
        /// Scavenging implementation
        /// </summary>
        private IScavengingAlgorithm scavengingImpl;
        #endregion

        /// <summary>
        /// dictionary with item expirations
        /// </summary>
        private DoubleDictionary<string, string, ICacheItemExpiration[]> itemsExpiration;
        /// <summary>
        /// dictionary with cache items priorities
        /// </summary>
        private DoubleDictionary<string, string, CacheItemPriority> cacheItemsPriority;
        /// <summary>
        /// dictionary with cache items cost
        /// </summary>
        private DoubleDictionary<string, string, int> cacheItemsCost;
        /// <summary>
        /// dictionary with remove callbacks
        /// </summary>
        private DoubleDictionary<string, string, CacheItemRemovedCallback> itemsOnRemoveCallbacks;

        /// <summary>
        /// expiration Timer
        /// </summary>
        private Timer expTimer;

        /// <summary>
        /// Initializes a new instance of the <see cref="CCacheService" /> class.
        /// </summary>
        /// <param name="cacheStorage">The cache storage.</param>
        /// <param name="useExpiration">if set to <c>true</c> [use expiration].</param>
        /// <param name="useScavenging">if set to <c>true</c> [use scavenging].</param>
        private CCacheService(ICacheStorage cacheStorage, bool useExpiration, bool useScavenging)
        {
            // The four dictionaries below are keyed by prefix and key together, so the same key
            // under two prefixes is two separate entries.
            this.cacheStorage = cacheStorage;

            itemsExpiration = new DoubleDictionary<string, string, ICacheItemExpiration[]>();
            cacheItemsPriority = new DoubleDictionary<string, string, CacheItemPriority>();
            cacheItemsCost = new DoubleDictionary<string, string, int>();
            itemsOnRemoveCallbacks = new DoubleDictionary<string, string, CacheItemRemovedCallback>();

            // The scavenger is created before metadata is loaded, because LoadMetadataFromStorage
            // only seeds it when scavengingImpl is already set.
            if (useScavenging)
            {
                scavengingImpl = new CLruScavenging();
                scavengingImpl.Init(this, cacheStorage, null, null);                
            }

            // Load metadata from storage
            LoadMetadataFromStorage();

            // We check here wether we want to start our expiration monitor or not
            if (useExpiration)
            {
                TimerCallback cb = new TimerCallback(MonitorForExpirations);
                // The setting is in seconds and the timer wants milliseconds: the default 60
                // becomes 60000, a check every minute. A non-numeric setting makes int.Parse throw
                // here and the constructor fails.
                int checkInterval = this.GetExpirationCheckInterval() * 1000;
                expTimer = new Timer(cb, null, checkInterval, checkInterval);
            }
        }

        /// <summary>
        /// Gets the cache items priority.
        /// </summary>
        /// <value>The cache items priority.</value>
        public DoubleDictionary<string, string, CacheItemPriority> CacheItemsPriority
        {
            get { return cacheItemsPriority; }
        }

        /// <summary>
        /// Gets the cache items cost.
        /// </summary>
        /// <value>The cache items cost.</value>
        public DoubleDictionary<string, string, int> CacheItemsCost
        {
            get { return cacheItemsCost; }
        }

        /// <summary>
        /// Gets the cache service.
        /// </summary>
        /// <param name="cacheStorage">The cache storage.</param>
        /// <param name="useExpiration">if set to <c>true</c> [use expiration].</param>
        /// <param name="useScavenging">if set to <c>true</c> [use scavenging].</param>
        /// <returns></returns>
        public static CCacheService GetCacheService(ICacheStorage cacheStorage, bool useExpiration, bool useScavenging)
        {
                // Every call builds a new instance; nothing is shared between callers.
                return new CCacheService(cacheStorage, useExpiration, useScavenging);
        }

        /// <summary>
        /// Infinite lifetime
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            // Call base method will force CacheService to expire after X minutes. We need
            // the methods to live forever
            return null;
        }

        /// <summary>
        /// Add a new item to cache
        /// </summary>
        /// <param name="keyVal">Key Value</param>
        /// <param name="expirations">Array of cache item expirations</param>		
        /// <param name="priority">Priority</param>
        /// <param name="onRemoveCallback">Action to perform when item gets removed</param>	
        public void Add(string prefix, string keyVal, ICacheItemExpiration[] expirations, CacheItemPriority priority, int cost,
            CacheItemRemovedCallback onRemoveCallback)
        {
            try
            {
                // Old entries for the key are cleared first, so re-adding a key never keeps a
                // callback or expirations from its previous version when the new call passes null.
                lock (itemsExpiration)
                {
                    itemsExpiration.Remove(prefix, keyVal);
                }
                cacheItemsPriority.Remove(prefix, keyVal);
                cacheItemsCost.Remove(prefix, keyVal);
                itemsOnRemoveCallbacks.Remove(prefix, keyVal);


                if (expirations != null)
                {
                    // A null element throws here, after the old entries were already removed; the
                    // catch then reports it as an ArgumentNullException.
                    for (int i = 0; i < expirations.Length; i++)
                    {
                        // Set this key to the value
                        expirations[i].Key(keyVal);
                        // Add an event handler for OnDependencyChange
                        expirations[i].Change += new ItemDependencyChangeEventHandler(ItemDependencyChanged);
                    }
                    lock (itemsExpiration)
                    {
                        itemsExpiration[prefix, keyVal] = expirations;
                    }
                }
                if (onRemoveCallback != null)
                {
                    itemsOnRemoveCallbacks[prefix, keyVal] = onRemoveCallback;
                }

                // Priority and cost are always stored, even when expirations and callback are
                // null, which is why GetData can find them for any added key.
                cacheItemsPriority[prefix, keyVal] = priority;
                cacheItemsCost[prefix, keyVal] = cost;

                // If storage supports metadata then add it to the storage
                // We need to do this here to the fact that scavening can 
                // remove item from storage depending on configured schedule
                if (cacheMetadata != null)
                {
                    cacheMetadata.Add(prefix, keyVal, expirations, priority, cost);
                }

                // Notify Extenders: they should be the last to 
                // be notified so their notifications can't change
                // previous state		
                Notify(prefix, keyVal);

                // Add item Cost to scavening and run it
                if (scavengingImpl != null)
                {
                    // Execute runs after every add, so eviction may drop other items, or this one,
                    // before Add returns.
                    scavengingImpl.Add(prefix, keyVal, priority, cost);
                    scavengingImpl.Execute();
                }
            }
            catch (Exception ex)
            {
                // Null and empty keys are only detected after a failure; the original exception is
                // replaced by these clearer argument exceptions.
                if (keyVal == null)
                {
                    throw new ArgumentNullException("keyVal"
                        , CCacheResources.ResourceManager["RES_ExceptionNullKey"]);
                }
                else
                {
                    if (keyVal == String.Empty)
                    {
                        throw new ArgumentOutOfRangeException("keyVal"
                            , CCacheResources.ResourceManager["RES_ExceptionEmptyKey"]);
                    }
                }

                // Check if there are invalid expiration elements
                if (expirations != null)
                {
                    for (int i = 0; i < expirations.Length; i++)
                    {
                        if (expirations[i] == null)
                        {
                            throw new ArgumentNullException("expirations array item", CCacheResources.ResourceManager["RES_ExceptionExpirationsItem"]);
                        }
                    }
                }

                // Rethrowing with "throw ex" resets the stack trace to this method.
                throw ex;
            }
        }

        /// <summary>
        /// Returns an object stored in the cache
        /// </summary>
        /// <param name="key">Key value</param>
        /// <returns>The object with the specified key</returns>
        public CCacheItem GetData(string prefix, string key)
        {
            try
            {
                // A missing key still returns a non-null item with default fields, so callers
                // cannot tell a miss from this result alone.
                CCacheItem cacheItem = new CCacheItem();

                ICacheItemExpiration[] expiration = null;
                if (itemsExpiration.TryGetValue(prefix, key, out expiration))
                {
                    cacheItem.Expirations = expiration;
                }

                CacheItemPriority priority;
                if (cacheItemsPriority.TryGetValue(prefix, key, out priority))
                {
                    cacheItem.Priority = priority;
                }

                int cost = 0;
                if (cacheItemsCost.TryGetValue(prefix, key, out cost))
                {
                    cacheItem.Cost = cost;
                }
                return cacheItem;
            }
            catch (Exception ex)
            {
                // Both null and empty keys are reported as ArgumentNullException here, unlike Add
                // and Remove, which use ArgumentOutOfRangeException for empty.
                if (String.IsNullOrEmpty(key))
                {
                    throw new ArgumentNullException("key", CCacheResources.ResourceManager["RES_ExceptionNullKey"]);
                }

                throw ex;
            }
        }

        /// <summary>
        /// Flushes the cache service
        /// </summary>
        public void Flush()
        {
            // Remove all the items from the cache
            lock (itemsExpiration)
            {
                itemsExpiration.Clear();
            }
            // Priority and cost dictionaries are not cleared here, so their entries outlive a
            // flush.
            itemsOnRemoveCallbacks.Clear();
            if (scavengingImpl != null)
            {
                scavengingImpl.Flush();
            }

            // Remove all metadata from cache storage
            if (cacheMetadata != null)
            {
                cacheMetadata.Flush();
            }
        }

        /// <summary>
        /// Update scavening statistics
        /// </summary>
        /// <param name="prefix"></param>
        /// <param name="key"></param>
        public void Notify(string prefix, string key)
        {
            // This runs on every Add, so an empty key reaches this check before Add's own handler
            // converts it.
            if (String.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key", CCacheResources.ResourceManager["RES_ExceptionNullKey"]);
            }

            if (scavengingImpl != null)
            {
                scavengingImpl.Notify(prefix, key);
            }

            // Inform expirations the item has been used
            ICacheItemExpiration[] expitem = null;
            // Each expiration is told of the access, which lets sliding expirations restart their
            // window.
            if (itemsExpiration.TryGetValue(prefix, key, out expitem))
            {
                if (expitem != null)
                {
                    for (int i = 0; i < expitem.Length; i++)
                    {
                        expitem[i].Notify();
                    }
                }
            }
        }

        /// <summary>
        /// Removes a cached item
        /// </summary>
        /// <param name="key">Key Value</param>
        public void Remove(string prefix, string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key", CCacheResources.ResourceManager["RES_ExceptionNullKey"]);
            }
            else
            {
                if (key == String.Empty)
                {
                    throw new ArgumentOutOfRangeException("key",
                        CCacheResources.ResourceManager["RES_ExceptionEmptyKey"]);
                }
            }

            RemoveItem(prefix, key, CacheItemRemoveCause.Removed);
        }

        /// <summary>
        /// Removes the item.
        /// </summary>
        /// <param name="prefix">The prefix.</param>
        /// <param name="key">The key.</param>
        /// <param name="cause">The cause.</param>
        internal void RemoveItem(string prefix, string key, CacheItemRemoveCause cause)
        {
            // Prefix is checked only on removal; Add accepts a null or empty prefix.
            if (prefix == null)
            {
                throw new ArgumentNullException("prefix"
                    , CCacheResources.ResourceManager["RES_ExceptionNullPrefix"]);
            }
            else
            {
                if (prefix.Length == 0)
                {
                    throw new ArgumentOutOfRangeException("prefix"
                        , CCacheResources.ResourceManager["RES_ExceptionEmptyPrefix"]);
                }
            }

            if (key == null)
            {
                throw new ArgumentNullException("key"
                    , CCacheResources.ResourceManager["RES_ExceptionNullKey"]);
            }
            else
            {
                if (key == String.Empty)
                {
                    throw new ArgumentOutOfRangeException("key"
                        , CCacheResources.ResourceManager["RES_ExceptionEmptyKey"]);
                }
            }

            lock (itemsExpiration)
            {
                itemsExpiration.Remove(prefix, key);
            }

            if (cacheMetadata != null)
            {
                cacheMetadata.Remove(prefix, key);
            }

            // The expiration dictionary removal above is locked because the monitor thread
            // enumerates it under lock.
            lock (cacheItemsPriority)
            {
                cacheItemsPriority.Remove(prefix, key);
            }

            lock (cacheItemsCost)
            {
                cacheItemsCost.Remove(prefix, key);
            }

            if (scavengingImpl != null)
            {
                scavengingImpl.Remove(prefix, key);
            }

            // If there are remove callbacks then invoke them and let 
            // them do the rest of the job (not removing from storage)
            if (itemsOnRemoveCallbacks.ContainsKey(prefix, key))
            {
                // The callback runs before its own entry is removed, so it still sees itself
                // registered; if it throws, the entry stays.
                itemsOnRemoveCallbacks[prefix, key](prefix, key, cause);
                lock (itemsOnRemoveCallbacks)
                {
                    itemsOnRemoveCallbacks.Remove(prefix, key);
                }
            }
        }

        #region Monitoring of item expirations

        /// <summary>
        /// Monitors for expirations.
        /// </summary>
        private void MonitorForExpirations(object stateInfo)
        {
            try
            {
                // Let's ask each item with an expiration array
                // if at least one of its elements has expired, and 
                // in that case remove it!
                ArrayList itemsExpired = new ArrayList();

                // Expired keys are only collected under the lock; removal happens after it is
                // released, because RemoveItem changes itemsExpiration and changing it during
                // enumeration would throw.
                lock (itemsExpiration)
                {
                    foreach (DoubleKeyValuePair<string, string, ICacheItemExpiration[]> item in itemsExpiration)
                    {
                        string prefix = item.Prefix;
                        string key = item.Key;
                        ICacheItemExpiration[] expiration = item.Value;

                        int i = 0;
                        bool expired = false;

                        // One expired element is enough: the loop stops at the first one, so each
                        // key is listed at most once.
                        while (!expired && i < expiration.Length)
                        {
                            if ((expiration[i].HasExpired()))
                            {
                                expired = true;

                                KeyValuePair<string, string> pair = new KeyValuePair<string, string>(prefix, key);
                                itemsExpired.Add(pair);
                            }

                            i++;
                        }
                    }
                }

                foreach (KeyValuePair<string, string> pair in itemsExpired)
                {
                    string prefix = pair.Key;
                    string key = pair.Value;

                    // Critical part! Remove item from cache storage, and also invoke callback
                    cacheStorage.Remove(prefix, key);
                    // Storage is cleared before RemoveItem so the callback invoked there no longer
                    // finds the data.
                    RemoveItem(prefix, key, CacheItemRemoveCause.Expired);
                }

                itemsExpired.Clear();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Expiration Interval Check
        /// </summary>
        /// <returns></returns>
        private int GetExpirationCheckInterval()
        {
            string intervalValue = Prirenor.Settings.CSettingsFactory.Settings["CacheExpirationCheckInterval"];

            if (intervalValue != null && intervalValue.Length > 0)
            {
                return int.Parse(intervalValue);
            }

            // Used when the setting is missing or empty: 60 seconds.
            return 60;
        }

        /// <summary>
        /// Items the dependency changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CCacheEventArgs"/> instance containing the event data.</param>
        private void ItemDependencyChanged(object sender, CCacheEventArgs e)
        {
            string key = e.KeyValue;
            string prefix = e.PrefixValue;

            if (key == null)
            {
                throw new ArgumentNullException("key", CCacheResources.ResourceManager["RES_ExceptionNullKey"]);
            }
            else
            {
                if (key == String.Empty)
                {
                    throw new ArgumentOutOfRangeException("key", CCacheResources.ResourceManager["RES_ExceptionEmptyKey"]);
                }
            }

            // Critical part! Removes item from storage, then from cache.
            cacheStorage.Remove(prefix, key);
            // Storage is removed by prefix and key here, as in the expiration monitor.
            RemoveItem(prefix, key, CacheItemRemoveCause.Expired);
        }

        #endregion
        #region Cache metadata operations

        /// <summary>
        /// Loads the metadata from storage.
        /// </summary>
        private void LoadMetadataFromStorage()
        {
            // We cast here in order to avoid overhead
            cacheMetadata = this.cacheStorage as ICacheMetadata;
            if (cacheMetadata != null)
            {
                /*
                 * an item will have one of the following metadata entries
                 */
                IDictionary metadata = cacheMetadata.GetMetadata();
                foreach (DictionaryEntry entry in metadata)
                {
                    DoubleKeyValuePair<string, string, object> value = (DoubleKeyValuePair<string, string, object>)entry.Value;
                    // Each metadata entry carries one kind of value, told apart by its exact
                    // runtime type; other types are ignored.
                    if (value.Value.GetType() == typeof(ICacheItemExpiration[]))
                    {
                        // Only expirations are guarded against duplicates; a repeated priority or
                        // cost entry makes Add on the dictionary behave as it does for existing
                        // keys.
                        if (!itemsExpiration.ContainsKey(value.Prefix, value.Key))
                        {
                                itemsExpiration.Add(value.Prefix, value.Key, (ICacheItemExpiration[])value.Value);
                        }
                    }
                    else
                        if (value.Value.GetType() == typeof(CacheItemPriority))
                        {
                            cacheItemsPriority.Add(value.Prefix, value.Key, (CacheItemPriority)value.Value);
                        }
                        else
                            if (value.Value.GetType() == typeof(int))
                            {
                                cacheItemsCost.Add(value.Prefix, value.Key, (int)value.Value);
                            }
                }

                if (scavengingImpl != null)
                {
                    // Wakeup scavenging and act as if our items
                    // were recently created.
                    List<string> added = new List<string>();
                    // Items can have a priority, a cost, or both, so both dictionaries are walked
                    // and the "prefix_key" list keeps each item from being added twice. Missing
                    // values default to Normal priority and cost 0.
                    foreach (DoubleKeyValuePair<string, string, CacheItemPriority> entry in this.CacheItemsPriority)
                    {                        
                        string prefix = entry.Prefix;
                        string key = entry.Key;
                        // Joining with "_" can make distinct pairs collide, e.g. "a_b"+"c" and
                        // "a"+"b_c" both give "a_b_c", and the second is then skipped.
                        string value = prefix + "_" + key;
                        if (!added.Contains(value))
                        {
                            this.scavengingImpl.Add(prefix, key,
                                CacheItemsPriority.ContainsKey(prefix, key) ? (CacheItemPriority)CacheItemsPriority[prefix, key] : CacheItemPriority.Normal,
                                CacheItemsCost.ContainsKey(prefix, key) ? CacheItemsCost[prefix, key] : 0);

                            added.Add(value);
                        }
                    }
                    
                    foreach (DoubleKeyValuePair<string, string, int> entry in this.CacheItemsCost)
                    {
                        string prefix = entry.Prefix;
                        string key = entry.Key;
                        string value = prefix + "_" + key;
                        if (!added.Contains(value))
                        {
                            this.scavengingImpl.Add(prefix, key,
                                CacheItemsPriority.ContainsKey(prefix, key) ? (CacheItemPriority)CacheItemsPriority[prefix, key] : CacheItemPriority.Normal,
                                CacheItemsCost.ContainsKey(prefix, key) ? CacheItemsCost[prefix, key] : 0);

                            added.Add(value);
                        }
                    }

                    added.Clear();
                }
            }
        }

        #endregion
    }
}

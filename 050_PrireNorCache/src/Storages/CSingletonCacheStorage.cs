using System;
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Collections.Generic;

using Prirenor.Settings;
using PrireNor.Defs;
using Prirenor.Trace;

namespace PrireNor.Cache.Storages
{
	/// <summary>
	/// Cache provider base on a HyridDictionary
	/// </summary>
	public class CSingletonCacheStorage : ICacheStorage
	{
		/// <summary>
		/// Stores cache data.
		/// </summary>
		private HybridDictionary cacheStorage = new HybridDictionary();

		/// <summary>
		/// Indicate if the data to store must be validated.
		/// </summary>
		private bool isValidated;

		/// <summary>
		/// Indicate if the data to store must be encrypted.
		/// </summary>
		private bool isEncrypted;

		/// <summary>
		/// Base constructor for the singleton provider
		/// </summary>
		public CSingletonCacheStorage()
		{
		}
        
		/// <summary>
		/// Initializes the current provider with the specified configuration.
		/// </summary>
		/// <param name="configSection">The section with the provider configuration.</param>
		void ICacheStorage.Init(XmlNode configSection)
		{
			// A null section leaves both validation and encryption switched off rather than
			// failing.
			if (configSection != null)
			{
				//Gets the Attribute Validated
				string validated;
				// The attribute name comes from the resource table, so renaming the resource entry
				// changes which XML attribute is required.
				if (configSection.Attributes[CCacheResources.ResourceManager["RES_ConfigValidated"]] != null)
				{
					validated = configSection.Attributes[CCacheResources.ResourceManager["RES_ConfigValidated"]].Value;
				}
				else
				{
					throw new ConfigurationErrorsException(CCacheResources.ResourceManager["RES_ExceptionEmptyNodeValidated"]);
				}

				if (validated == null)
				{
					throw new ConfigurationErrorsException(CCacheResources.ResourceManager["RES_ExceptionNullValidated"]);
				}

				if (validated.Length == 0)
				{
					throw new ConfigurationErrorsException(CCacheResources.ResourceManager["RES_ExceptionEmptyValidated"]);
				}

				// Only "true" or "false" in any letter case pass; values such as "1" or "yes" are
				// rejected here before bool.Parse could see them.
				if (validated.ToLower() != "true" && validated.ToLower() != "false")
				{
					throw new ConfigurationErrorsException(CCacheResources.ResourceManager["RES_ExceptionInvalidValidated"]);
				}

				isValidated = bool.Parse(validated.ToLower(CultureInfo.CurrentCulture));

				//Gets the Attribute Encrypted
				string encrypted;
				// Encrypted follows the same rules as Validated: it must be present, non-empty and
				// "true" or "false" in any case.
				if (configSection.Attributes[CCacheResources.ResourceManager["RES_ConfigEncrypted"]] != null)
				{
					encrypted = configSection.Attributes[CCacheResources.ResourceManager["RES_ConfigEncrypted"]].Value;
				}
				else
				{
					throw new ConfigurationErrorsException(CCacheResources.ResourceManager["RES_ExceptionEmptyNodeEncrypted"]);
				}

				if (encrypted == null)
				{
					throw new ConfigurationErrorsException(CCacheResources.ResourceManager["RES_ExceptionNullEncrypted"]);
				}

				if (encrypted.Length == 0)
				{
					throw new ConfigurationErrorsException(CCacheResources.ResourceManager["RES_ExceptionEmptyEncrypted"]);
				}

				if (encrypted.ToLower() != "true" && encrypted.ToLower() != "false")
				{
					throw new ConfigurationErrorsException(CCacheResources.ResourceManager["RES_ExceptionInvalidEncrypted"]);
				}

				isEncrypted = bool.Parse(encrypted.ToLower(CultureInfo.CurrentCulture));
			}
			else
			{
				isValidated = isEncrypted = false;
			}
		}

		/// <summary>
		/// Starts the item monitoring.
		/// </summary>
		void ICacheStorage.StartItemMonitoring()
		{
			// Each call builds a new monitor with a new timer and resets the flag, so the limit is
			// read from settings again each time.
			memoryUsage = new MemoryMonitor(GetAvailableMemoryPercentageLimit());
			storageLimitReached = false;
		    // The flag is only raised by this handler; nothing in this class clears it once it is
		    // set.
		    memoryUsage.MemoryLimitReached += MemoryLimitReachedHandler;
		}

        /// <summary>
        /// The prefix is joined to the key with no separator, so "AB"+"C" and "A"+"BC" both map to
        /// the entry "ABC".
        /// </summary>
        void ICacheStorage.Add(string prefix, string key, object keyData)
        {
            ((ICacheStorage)this).Add(prefix + key, keyData);
        }
		
		/// <summary>
		/// Adds an object with its index into the cache storage.
		/// </summary>
		/// <param name="key">The object's index.</param>
		/// <param name="keyData">The object value.</param>
		void ICacheStorage.Add(string key, object keyData)
		{
			// Empty and null keys and null values are rejected, so GetData returning null always
			// means the key is absent.
			if (key == null) throw new ArgumentNullException("key", CCacheResources.ResourceManager["RES_ExceptionNullKey"]);
			if (key.Length == 0) throw new ArgumentOutOfRangeException("key", CCacheResources.ResourceManager["RES_ExceptionEmptyKey"]);
			if (keyData == null) throw new ArgumentNullException("keyData", CCacheResources.ResourceManager["RES_ExceptionNullValue"]);

			// The unlocked check is only a shortcut; the decision is taken again under the lock,
			// and a key that appears in between is overwritten.
			if (!cacheStorage.Contains(key))
			{
				lock (cacheStorage)
				{
					if (!cacheStorage.Contains(key))
					{
						cacheStorage.Add(key, keyData);
					}
					else
					{
						cacheStorage[key] = keyData;
					}
				}
			}
			else
			{
				((ICacheStorage)this).Update(key, keyData);
			}
		}

		/// <summary>
		/// Deletes all items in the current cache storage.
		/// </summary>
		void ICacheStorage.Flush()
		{
			lock (cacheStorage)
			{
				cacheStorage.Clear();
			}
		}

        /// <summary>
        /// This uses the same prefix-plus-key joining as Add, so lookups match what was stored.
        /// </summary>
        object ICacheStorage.GetData(string prefix, string key)
        {
            return ((ICacheStorage)this).GetData(prefix + key);
        }

		/// <summary>
		/// Retrieves the specified item from the cache.
		/// </summary>
		/// <param name="key">The name of the cached item to retrieve.</param>
		/// <returns>The retrieved item, or a null reference (Nothing in Visual Basic) if the key is not found.</returns>
		object ICacheStorage.GetData(string key)
		{
			// An empty key also raises ArgumentNullException here, unlike Add, which raises
			// ArgumentOutOfRangeException for it.
			if (string.IsNullOrEmpty(key))
				throw new ArgumentNullException("key", CCacheResources.ResourceManager["RES_ExceptionNullKey"]);
			// The read takes no lock, and a missing key yields null.
			return cacheStorage[key];
		}

        void ICacheStorage.Remove(string prefix, string key)
        {
            ((ICacheStorage)this).Remove(prefix + key);
        }
		
		/// <summary>
		/// Removes the specified item from the cache storage.
		/// </summary>
		/// <param name="key">The name of the cached object to remove.</param>
		void ICacheStorage.Remove(string key)
		{
			// A missing key is ignored, so removing twice does nothing.
			if (cacheStorage.Contains(key))
            {
				lock (cacheStorage)
				{
					cacheStorage.Remove(key);
				}
			}
		}

        void ICacheStorage.Update(string prefix, string key, object keyData)
        {
            ((ICacheStorage)this).Update(prefix + key, keyData);
        }

		/// <summary>
		/// Updates a stored item in the cache by its index and value.
		/// </summary>
		/// <param name="key">The index of the cache item to update.</param>
		/// <param name="keyData">The new value for the object.</param>
		void ICacheStorage.Update(string key, object keyData)
		{
			if (key == null) throw new ArgumentNullException("key", CCacheResources.ResourceManager["RES_ExceptionNullKey"]);
			if (key.Length == 0) throw new ArgumentOutOfRangeException("key", CCacheResources.ResourceManager["RES_ExceptionEmptyKey"]);
			if (keyData == null) throw new ArgumentNullException("keyData", CCacheResources.ResourceManager["RES_ExceptionNullValue"]);

			// An update of a missing key becomes an Add, and Add turns an existing key back into
			// an Update, so either call stores the value.
			if (cacheStorage.Contains(key))
			{
				lock(cacheStorage)
				{
					cacheStorage[key] = keyData;
				}
			}
			else
			{
				((ICacheStorage)this).Add(key, keyData);
			}
		}

        /// <summary>
        /// Gets the All values from the cache storage.
        /// </summary>
        /// <returns>Collection of objects</returns>
	    List<Object> ICacheStorage.GetAllValues()
	    {
            // The capacity is read before the lock, so it only sizes the list and does not limit
            // it.
            var list = new List<Object>(cacheStorage.Count);
            lock (cacheStorage)
            {
                // Values are copied under the lock so callers can enumerate the list while the
                // cache changes.
                list.AddRange(from DictionaryEntry entry in cacheStorage select entry.Value);
	        }
            return list;
	    }

	    bool ICacheStorage.StorageLimitReached
	    {
	        get { return storageLimitReached; }
	    }

        public Dictionary<string, object> GetDictionaryValues()
        {
            var listValues = new Dictionary<string, object>();
            // This enumeration runs under the lock.
            lock (cacheStorage)
            {
                foreach (DictionaryEntry item in cacheStorage)
                {
                    listValues.Add(item.Key.ToString(), item.Value);
                }
            }

            return listValues;
        }

        #region Helper methods

        /// <summary>
        /// The limit for available memory, expressed as a percentage of the total avalible in the system.
        /// If this limit is reached, the cache manager gets an invalidation request to free up used memory.
        /// </summary>
        /// <returns>The percentage limit configured in the app settings, or 20% if not configured</returns>
        private byte GetAvailableMemoryPercentageLimit()
        {
            string value = CSettingsFactory.Settings["CacheAvailableMemoryPercentageLimit"];
            if (value != null && value.Length > 0)
            {
                // Byte.Parse throws for anything outside 0 to 255 or for non-numeric text; a value
                // above 100 means the limit is always reached.
                return Byte.Parse(value);
            }
            return (byte)20;
        }

        /// <summary>
        /// Indicates the cache that it should release the used memory because we are about to reach the system's limit
        /// </summary>
        /// <param name="sender">The caller object</param>
        /// <param name="e">Up to date memory usage and limit status</param>
	    void MemoryLimitReachedHandler (object sender, MonitoringMemoryEventArgs e)
	    {
	        // The monitor raises the event only when below the limit, so this always stores true.
	        storageLimitReached = e.MemoryLimitReached;
	    }

        #endregion
        
        #region Instance Variables

        private MemoryMonitor memoryUsage;
        private bool storageLimitReached;
        #endregion
    }
}

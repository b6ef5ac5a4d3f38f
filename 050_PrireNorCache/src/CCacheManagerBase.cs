/*
 * Base class for the cache managers. It stores each entry in two parts: cacheStorage holds the
 * value under a prefix and key. The optional cacheService holds the entry's metadata (expirations,
 * priority, cost and removal callback) and is notified on reads. The base constructor only marks
 * the cache enabled; derived classes must set cacheStorage and may set cacheService. When
 * CacheEnabled is false, every operation returns without work and reads give null or zero.
 * GetOrCreate, GetOrCreateUsingLock and AddIfAbsentAndGetData combine GetData and Add into
 * read-through lookups.
 */
using System;
using System.Collections.Generic;

using PrireNor.Defs;
using PrireNor.Log;

using Prirenor.Injection.ServiceLocator;
using Prirenor.UtilCommon.Logger.EventLogCore;

namespace PrireNor.Cache
{
    public class CCacheManagerBase : IDisposable
    {
        /// <summary>
        /// Prefixes of operation-cache entries the workflow engine keeps (017 CLogger: work item and
        /// case durations, assignation logs, cases created in the operation).
        /// </summary>
        public class DataInvalidationType
        {
            public const string ASSIGNATION_LOG = "ASSIGNATION_LOG";
            public const string PROCESS_CREATED_IN_OPERATION = "PROCESS_CREATED_IN_OPERATION";
            public const string WIS_DURATION = "WIS_DURATION";
            public const string CASE_DURATION = "CASE_DURATION";
        }

        #region Attributes
        /// <summary>
        /// May stay null. Every use is guarded, and storage alone then holds the cache.
        /// </summary>
        protected CCacheService cacheService;
        protected ICacheStorage cacheStorage;
        #endregion

        #region Properties
        /// <summary>
        /// When a derived class clears this, Add, Remove and Flush return without work and reads
        /// give null, 0 or no item.
        /// </summary>
        protected bool CacheEnabled;

        public ICacheStorage CacheStorage
        {
            get
            {
                return cacheStorage;
            }
        }

        public bool Enabled
        {
            get { return this.CacheEnabled; }
        }
        #endregion

        #region Constructors

        protected CCacheManagerBase()
        {
            this.CacheEnabled = true;
        }

        #endregion

        #region Methods

        public virtual void Dispose()
        {
        }

        public void Add(string prefix, string key, object keyData)
        {
            // Short form with no expirations, NotRemovable priority, cost 0 and no removal
            // callback.
            this.Add(prefix, key, keyData, null, CacheItemPriority.NotRemovable, 0, null);
        }

        public virtual void Add(string prefix, string key, object keyData, ICacheItemExpiration[] expirations,
                                 CacheItemPriority priority, int cost, CacheItemRemovedCallback onRemoveCallback)
        {
            if (!CacheEnabled)
                return;

            // A null or empty key, or a null value, is neither stored nor thrown. It is only
            // written to the event log as an error.
            if (!string.IsNullOrEmpty(key) && keyData != null)
            {
                // Storage is written before the service, so the value is already in storage if the
                // service call throws.
                cacheStorage.Add(prefix, key, keyData);
                if (cacheService != null)
                {
                    this.cacheService.Add(prefix, key, expirations, priority, cost, onRemoveCallback);
                }
            }
            else
            {
                GlobalLazyComponentForLegacyCode<IEventLogService>.Service
                .WriteErrorInEventLog("Error: CacheManagerBase.add(key: " + (key != null ? key : "null") + ", keyData: " + (keyData != null ? keyData.ToString() : "null") + " ), the value cannot be null");
            }
        }

        public virtual object GetData(string prefix, string key)
        {
            object result;
            if (CacheEnabled)
            {
                try
                {
                    if (cacheService != null)
                    {
                        // The service is told of each read. The value then comes from storage
                        // alone, and a null result means a miss.
                        cacheService.Notify(prefix, key);
                    }
                    result = cacheStorage.GetData(prefix, key);
                }
                catch (Exception e)
                {
                    // Any failure with a null or empty key is reported as ArgumentNullException;
                    // any other failure is thrown again.
                    if (string.IsNullOrEmpty(key))
                    {
                        throw new ArgumentNullException("key", CCacheResources.ResourceManager["RES_ExceptionNullKey"]);
                    }
                    throw e;
                }
            }
            else
            {
                return null;
            }
            return result;
        }

        public virtual Dictionary<string, object> GetAllData()
        {
            return CacheEnabled ? cacheStorage.GetDictionaryValues() : null;
        }

        public virtual int Count
        {
            get
            {
                return CacheEnabled ? cacheStorage.GetDictionaryValues().Count : 0;
            }
        }

        public virtual CCacheItem GetItem(string prefix, string key)
        {
            if (!CacheEnabled)
                return null;

            if (key == null)
            {
                throw new ArgumentNullException(
                    "key",
                    CCacheResources.ResourceManager["RES_ExceptionNullKey"]);
            }
            else if (key.Length == 0)
            {
                throw new ArgumentOutOfRangeException(
                    "key",
                    CCacheResources.ResourceManager["RES_ExceptionEmptyKey"]);
            }
            // The reported key is the key followed by the prefix. For example, key "A" and prefix
            // "P" give "AP".
            string searchKey = key + prefix;
            CCacheItem item = null;
            if (cacheService != null)
            {
                item = this.cacheService.GetData(prefix, key);
            }
            else
            {
                // Without a service, a blank item is made, so GetItem still returns the stored
                // value. With a service, a null item means the key is unknown, and null is
                // returned.
                item = new CCacheItem();
            }
            if (item != null)
            {
                item.Value = this.cacheStorage.GetData(prefix, key);
                item.Key = searchKey;
                CCacheItem cacheItem = item;
                if (this.cacheService != null)
                {
                    this.cacheService.Notify(prefix, key);
                }
                return cacheItem;
            }
            return null;
        }

        public virtual void Remove(string prefix, string key)
        {
            if (!CacheEnabled)
                return;

            if (key == null)
            {
                throw new ArgumentNullException(
                    "key",
                    CCacheResources.ResourceManager["RES_ExceptionNullKey"]);
            }
            if (key.Length == 0)
            {
                throw new ArgumentOutOfRangeException(
                    "key",
                    CCacheResources.ResourceManager["RES_ExceptionEmptyKey"]);
            }
            // With prefix "*" (ignoring surrounding spaces), a whitespace-only key such as " " is
            // turned into "*".
            if (prefix != null && prefix.Trim() == "*")
            {
                if (key == null || key.Trim().Length == 0)
                {
                    key = "*";
                }
            }
            cacheStorage.Remove(prefix, key);
            if (cacheService != null)
            {
                cacheService.Remove(prefix, key);
            }
            // An exact "*" prefix with a "*" key also flushes storage and service after the
            // removal.
            if ((prefix == "*") && (key == "*"))
            {
                Flush();
            }
        }

        public virtual void Flush()
        {
            if (!CacheEnabled)
                return;

            this.cacheStorage.Flush();

            if (this.cacheService != null)
            {
                this.cacheService.Flush();
            }
        }

        public virtual object GetOrCreate(string prefix, string key, Func<object> predicate)
        {
            object metadata = this.GetData(prefix, key);
            if (metadata == null)
            {
                // Not locked, so two callers that miss at once may both run predicate and both
                // Add. A null result is not stored, so predicate runs again on the next call.
                metadata = predicate.Invoke();
                this.Add(prefix, key, metadata);
            }
            return metadata;
        }

        private readonly object _gateway = new object();
        public virtual object GetOrCreateUsingLock(string prefix, string key, Func<object> predicate)
        {
            object metadata = this.GetData(prefix, key);
            if (metadata == null)
            {
                // Double-checked: the second GetData, made under the lock, sees a value another
                // thread added while this one waited. _gateway belongs to the instance, so all
                // keys of one manager share this single lock.
                lock (_gateway)
                {
                    metadata = this.GetData(prefix, key);
                    if (metadata == null)
                    {
                        metadata = predicate.Invoke();
                        this.Add(prefix, key, metadata);
                    }
                }
            }
            return metadata;
        }

        public T AddIfAbsentAndGetData<T>(string prefix, string key, Func<T> supplier)
        {
            // Same read-through as GetOrCreate but typed. The cached object is cast to T, so an
            // entry of another type throws InvalidCastException.
            T supplierResult = (T)this.GetData(prefix, key);
            if (supplierResult == null)
            {
                supplierResult = supplier.Invoke();
                this.Add(prefix, key, supplierResult);
            }
            return supplierResult;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Checks the key the way GetItem and Remove do, then records only the metadata with the
        /// service; storage is not touched.
        /// </summary>
        private void AddMetadataToCacheService(string prefix, string key, ICacheItemExpiration[] expirations, CacheItemPriority priority, int cost, CacheItemRemovedCallback onRemoveCallback)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key", CCacheResources.ResourceManager["RES_ExceptionNullKey"]);
            }
            else if (key.Length == 0)
            {
                throw new ArgumentOutOfRangeException("key", CCacheResources.ResourceManager["RES_ExceptionEmptyKey"]);
            }
            if (this.cacheService != null)
            {
                this.cacheService.Add(prefix, key, expirations, priority, cost, onRemoveCallback);
            }
        }
        #endregion Private methods
    }
}

/*
 * Gives static access to a set of caches held by one process-wide instance. That instance is
 * created on first use through a thread-safe Lazy. It holds a global cache, a not-removable cache,
 * and data and metadata caches resolved from the service locator on first access. It also holds
 * per-thread operation caches in a HybridDictionary keyed by the current thread's hash code.
 * Operation caches are reference counted: RegisterOperationCache creates a cache or adds to its
 * count, UnregisterOperationCache releases it, and TerminateOperationCache ends it whatever the
 * count. Ending a cache commits the pending log transaction, disposes its disposable values,
 * flushes it and removes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;
using System.Web.Caching;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;

using Prirenor.Injection.ServiceLocator;

using PrireNor.Defs;
using PrireNor.Defs.OperationalCacheInformation;
using PrireNor.Log;
using PrireNor.Cache.OperationalCache;
using Prirenor.Settings;

namespace PrireNor.Cache
{
	/// <summary>
	/// Summary description for CCacheManager.
	/// </summary>
    public sealed class CCacheManager
    {
        /// <summary>The operation-cache prefixes of CCacheManagerBase, under this class's name as 017 names them.</summary>
        public class DataInvalidationType : CCacheManagerBase.DataInvalidationType { }

        #region Properties

        public static CCacheManager CacheManagerInstance
        {
            get
            {
                // The Lazy was built with isThreadSafe true, so concurrent first calls still
                // construct exactly one CCacheManager.
                return _instance.Value;
            }
        }

        private static volatile System.Lazy<CCacheManager> _instance =
            new System.Lazy<CCacheManager>(
                () => new CCacheManager(), true);


        private CGlobalCacheManager globalCacheManager;
        private COperationCacheManager disabledOperationCache;
        private HybridDictionary operationCaches;

        /// <summary>
        /// Performance counters
        /// </summary>
        private PerformanceCounter operationsCounter;
        private PerformanceCounter operationsTurnoverCounter;

        #region Private Constructor

        /// <summary>
        /// Private constructor introduced to prevent multiple instances of the class.
        /// </summary>
        private CCacheManager()
        {

            // The global cache is created enabled. disabledOperationCache is created with false
            // and is handed out by OperationCache to threads that never registered a cache.
            this.globalCacheManager = new CGlobalCacheManager(true);
            this.disabledOperationCache = new COperationCacheManager(false);
            this.operationCaches = new HybridDictionary();

            try
            {
                // Both counters end up null, so IncrementCounter, DecrementCounter and
                // SetCounterValue skip them.
                this.operationsTurnoverCounter = this.operationsCounter = null;
            }
            catch (Win32Exception)
            {
                this.operationsTurnoverCounter = this.operationsCounter = null;
            }

        }

        #endregion

        public static CGlobalCacheManager GlobalCache
        {
            get
            {
                return CacheManagerInstance.globalCacheManager;
            }
        }

        /// <summary>
        /// Created with the singleton and reached through NotRemovableCache.
        /// </summary>
        private readonly CNotRemovableCacheManager notRemovableCacheManager = new CNotRemovableCacheManager();

        /// <summary>
        /// Process-wide cache whose items stay until they are removed with ForceRemove.
        /// </summary>
        public static CNotRemovableCacheManager NotRemovableCache
        {
            get
            {
                return CacheManagerInstance.notRemovableCacheManager;
            }
        }

        private IDataCacheManager _dataCache;

        public static IDataCacheManager DataCache
        {
            get
            {
                // Resolved from the service locator on first access and kept on the singleton;
                // later reads return the stored instance.
                if (CacheManagerInstance._dataCache == null)
                {
                    CacheManagerInstance._dataCache = GlobalLazyComponentForLegacyCode<IDataCacheManager>.Service;
                }

                return CacheManagerInstance._dataCache;
            }            
        }

        private IMetadataCacheManager _metadataCache;

        public static IMetadataCacheManager MetadataCache
        {
            get
            {
                if (CacheManagerInstance._metadataCache == null)
                {
                    // Same lazy resolution as DataCache, for the metadata cache service.
                    CacheManagerInstance._metadataCache = GlobalLazyComponentForLegacyCode<IMetadataCacheManager>.Service;
                }

                return CacheManagerInstance._metadataCache;
            }
        }

        public static COperationCacheManager OperationCache
        {
            get
            {
                // The lookup runs under the dictionary lock, but the returned manager is used
                // after the lock is released.
                object key = GetOperationCacheKey();
                COperationCacheManager localOperationCache = null;
                lock (CacheManagerInstance.operationCaches)
                {
                    if (CacheManagerInstance.operationCaches.Contains(key))
                    {
                        localOperationCache = (COperationCacheManager)CacheManagerInstance.operationCaches[key];
                    }
                }

                // When this thread has no registration, the shared disabled manager is returned,
                // so callers never get null.
                return localOperationCache ?? CacheManagerInstance.disabledOperationCache;
            }
        }

        #endregion	

        #region Methods

        /// <summary>
        /// Pair each call with UnregisterOperationCache on the same thread. Nested calls on one
        /// thread share a single cache and raise its ReferenceCount.
        /// </summary>
        public static void RegisterOperationCache()
        {
            object key = GetOperationCacheKey();

            lock (CacheManagerInstance.operationCaches)
            if (CacheManagerInstance.operationCaches.Contains(key))
            {
                COperationCacheManager operationCache = (COperationCacheManager)CacheManagerInstance.operationCaches[key];
                operationCache.ReferenceCount++;
            }
            else
            {
                lock (CacheManagerInstance.operationCaches)
                {
                    // The inner lock is on the same dictionary and is re-entered by the thread
                    // already holding it. The key is checked again before Add, so it is never
                    // added twice.
                    if (!CacheManagerInstance.operationCaches.Contains(key))
                    {
                        CacheManagerInstance.operationCaches.Add(key, new COperationCacheManager(true));
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when this thread has no operation cache.
        /// </summary>
        public static void UnregisterOperationCache()
        {
            object key = GetOperationCacheKey();

            lock (CacheManagerInstance.operationCaches)
            if (CacheManagerInstance.operationCaches.Contains(key))
            {
                COperationCacheManager operationCache = (COperationCacheManager)CacheManagerInstance.operationCaches[key];
                operationCache.ReferenceCount--;

                // Only the release that brings the count to zero or below tears the cache down;
                // earlier releases just lower the count.
                if (operationCache.ReferenceCount <= 0)
                {
                    lock (CacheManagerInstance.operationCaches)
                    {
						// Commit any pending logged information to database 
                        CLogManager.getInstance().commitLogTransaction();	
                        // Values that implement IDisposable are disposed while the cache still
                        // holds them. Only then are they flushed and the entry removed.
                        foreach (object parameter in operationCache.GetAllValues())
                        {
                            if (parameter is IDisposable)
                            {
                                ((IDisposable)parameter).Dispose();
                            }
                        }

                        operationCache.Flush();
                        CacheManagerInstance.operationCaches.Remove(key);
                    }
                }
            }
        }

        /// <summary>
        /// Ends this thread's operation cache at once, whatever its ReferenceCount, with the same
        /// teardown as the last UnregisterOperationCache. Does nothing if the thread has no cache.
        /// </summary>
        public static void TerminateOperationCache()
        {
            object key = GetOperationCacheKey();

            lock (CacheManagerInstance.operationCaches)
            if (CacheManagerInstance.operationCaches.Contains(key))
            {
                COperationCacheManager operationCache = (COperationCacheManager)CacheManagerInstance.operationCaches[key];

                lock (CacheManagerInstance.operationCaches)
                {
					// Commit any pending logged information to database 
                    CLogManager.getInstance().commitLogTransaction();	
                    foreach (object parameter in operationCache.GetAllValues())
                    {
                        if (parameter is IDisposable)
                        {
                            ((IDisposable)parameter).Dispose();
                        }
                    }

					operationCache.Flush();
                    CacheManagerInstance.operationCaches.Remove(key);
                }
            }
        }

        /// <summary>
        /// Flushes and disposes the global cache, then every operation cache of every thread,
        /// holding the dictionary lock for the whole loop.
        /// </summary>
        public static void CleanUp()
        {
            // Flush the global cache
            CacheManagerInstance.globalCacheManager.Flush();
			CacheManagerInstance.globalCacheManager.Dispose();

            // Flush all operation caches
			lock (CacheManagerInstance.operationCaches)
			foreach (COperationCacheManager operationCache in CacheManagerInstance.operationCaches.Values)
			{
				operationCache.Flush();
				operationCache.Dispose();
			}
        }

        public static void CheckCacheSynchronization()
        {
			// Remote synchronization runs only in the Studio application context.
			if (SyncRemoteCache)
            {
                CRemoteCache.CheckCacheSynchronization();
            }
        }

		/// <summary>
		/// True only when both the remote data cache setting and its pub/sub setting are non-empty.
		/// CacheModule uses this to choose the data cache policy factory.
		/// </summary>
		public static bool AreDataCacheRemotesConfigured()
		{
			return !string.IsNullOrEmpty(CSettingsFactory.Settings["MC_REMOTEDATACACHE"]) &&
				   !string.IsNullOrEmpty(CSettingsFactory.Settings["MC_DATACACHEPUBSUB"]);
		}

		public static bool AreMetadataCacheRemotesConfigured()
		{
			// Only the remote metadata cache setting needs to be non-empty.
			return !string.IsNullOrEmpty(CSettingsFactory.Settings["MC_REMOTEMETADATACACHE"]);
		}
		
        #endregion

        #region Methods for use by COperationCacheManager

        /// <summary>
        /// A null counter is ignored, so callers need not check whether counters exist.
        /// </summary>
        internal static void IncrementCounter(PerformanceCounter counter)
        {
            if (counter != null)
            {
                counter.Increment();
            }
        }

        internal static void DecrementCounter(PerformanceCounter counter)
        {
            if (counter != null)
            {
                counter.Decrement();
            }
        }

        internal static void SetCounterValue(PerformanceCounter counter, long newValue)
        {
            if (counter != null)
            {
                counter.RawValue = newValue;
            }
        }

        #endregion

        #region Private Static Properties

		private static bool? _syncRemoteCache;
        private static bool SyncRemoteCache
        {
            get
            {
				// Worked out on the first read from the application context and reused for the
				// rest of the process.
				if (!_syncRemoteCache.HasValue)
				{
					ePrireNorApplication context = CAppSettings.PrireNorApplicationContext;

					if (context == ePrireNorApplication.Studio)
					{
						_syncRemoteCache = true;
					}
					else
					{
						_syncRemoteCache = false;
					}
				}

				return _syncRemoteCache.Value;
            }
        }

        #endregion

        #region Private Static Methods

        private static object GetOperationCacheKey()
        {
            // Thread.GetHashCode gives the same value each time for the same thread object, so
            // each thread finds its own entry in operationCaches.
            return Thread.CurrentThread.GetHashCode();
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;

using Microsoft.Win32;
using PrireNor.Cache.Expirations;
using PrireNor.Cache.Storages;
using PrireNor.Defs;
using Prirenor.Metadata.Configuration.Business;
using Prirenor.Metadata.Configuration.Environment;
using PrireNor.Commons;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Configuration;
using Prirenor.Settings;

namespace PrireNor.Cache
{
	/// <summary>
	/// Global Cache Manager
	/// </summary>
    public sealed class CGlobalCacheManager : CCacheManagerBase
    {
        /// <summary>
        /// Gets the lock object.
        /// </summary>
        /// <value>The lock object.</value>
        public Object LockObject
        {
            get
            {
                return this.gateway;
            }
        }

        /// <summary>
        /// Gateway Object.
        /// </summary>
        private Object gateway = new Object();
        /// <summary>
        /// Entries counter
        /// </summary>
        private PerformanceCounter entriesCounter;
        /// <summary>
        /// Gets or sets the hits per second counter.
        /// </summary>
        /// <value>The hits per second counter.</value>
        private PerformanceCounter hitsPerSecondCounter;
        /// <summary>
        /// Gets or sets the misses per second counter.
        /// </summary>
        /// <value>The misses per second counter.</value>
        private PerformanceCounter missesPerSecondCounter;
        /// <summary>
        /// Gets or sets the hits ratio counter.
        /// </summary>
        /// <value>The hits ratio counter.</value>
        private PerformanceCounter hitsRatioCounter;
        /// <summary>
        /// Gets or sets the hits ratio base counter.
        /// </summary>
        /// <value>The hits ratio base counter.</value>
        private PerformanceCounter hitsRatioBaseCounter;
        /// <summary>
        /// Gets or sets the misses ratio counter.
        /// </summary>
        /// <value>The misses ratio counter.</value>
        private PerformanceCounter missesRatioCounter;
        /// <summary>
        /// Gets or sets the misses ratio base counter.
        /// </summary>
        /// <value>The misses ratio base counter.</value>
        private PerformanceCounter missesRatioBaseCounter;
        /// <summary>
        /// Gets or sets the turnover counter.
        /// </summary>
        /// <value>The turnover counter.</value>
        private PerformanceCounter turnoverCounter;
        /// <summary>
        /// Gets or sets the Counters.
        /// </summary>
        /// <value>The Counters.</value>
        private PerformanceCounter[] m_arrCounters;

        private bool? _syncRemoteCache = null;
        /// <summary>
        /// Identifies if the remote cache needs a special atention or processing
        /// </summary>
        private bool SyncRemoteCache
        {
            get
            {
                // Computed once and cached; later changes to the settings are ignored. Only web
                // contexts sync, unless WEBGARDEN is exactly "0".
                if (!_syncRemoteCache.HasValue)
                {
                    switch (CAppSettings.PrireNorApplicationContext)
                    {
                        case ePrireNorApplication.Web:
                            string settingWebGarden = CSettingsFactory.Settings["WEBGARDEN"];
                            if (settingWebGarden != null && settingWebGarden == "0")
                            {
                                _syncRemoteCache = false;
                            }
                            else
                            {
                                _syncRemoteCache = true;
                            }

                            break;
                        default:
                            _syncRemoteCache = false;
                            break;
                    }
                }

                // The SYNCHRONIZING flag is read on every call, so it is not part of the cached
                // value.
                return _syncRemoteCache.Value && !CDBSyncCacheUtil.SYNCHRONIZING;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CGlobalCacheManager"/> class.
        /// </summary>
        /// <param name="Enabled">if set to <c>true</c> [enabled].</param>
        internal CGlobalCacheManager(bool Enabled)
            : base()
		{
            // A disabled manager returns with no storage or service created.
            this.CacheEnabled = Enabled;

            // if cache is disabled return immediately
            if (!this.CacheEnabled)
            {
                return;
            }

            ICacheStorage myCacheStorage = new DoubleKeyStorage();
            myCacheStorage.Init(null);
			// always monitor hashtable items
			myCacheStorage.StartItemMonitoring();
			this.cacheStorage = (ICacheStorage)myCacheStorage;
			
			bool useScavenging = false;
			try
			{
                // A setting that cannot be parsed as a boolean is swallowed and scavenging stays
                // off.
                if (Prirenor.Settings.CSettingsFactory.Settings["UseCacheScavenging"] != null)
                    useScavenging = Convert.ToBoolean(Prirenor.Settings.CSettingsFactory.Settings["UseCacheScavenging"]);
			}
			catch{}

            CCacheService myCacheService = CCacheService.GetCacheService(myCacheStorage, true, useScavenging);
			// The returned lease is discarded; the service overrides this method to return null.
			myCacheService.InitializeLifetimeService();
			this.cacheService = myCacheService;
            
            if (this.SyncRemoteCache)
            {
                CRemoteCache.Initialize();
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
		public override void Dispose()
		{
			base.Dispose();
			if(m_arrCounters != null)
				foreach(PerformanceCounter counter in m_arrCounters)
					counter.RemoveInstance();
		}
		
		#region Add overloads
		public void Add(string prefix, string key, object keyData)
		{
			this.Add(prefix, key, keyData, null, CacheItemPriority.Normal, 0, null);
		}
			
		public void Add(string prefix, string key, object keyData, CacheItemPriority priority)
		{
			this.Add(prefix, key, keyData, null, priority, 0, null);
		}

		public void Add(string prefix, string key, object keyData, DateTime expirationDate, CacheItemPriority priority)
		{
			this.Add(prefix, key, keyData, new ICacheItemExpiration[] { new CAbsoluteTime(expirationDate) }, priority, 0, null);
		}

		public void Add(string prefix, string key, object keyData, TimeSpan slidingExpiration)
		{
			this.Add(prefix, key, keyData, slidingExpiration, CacheItemPriority.Normal);
		}

		public void Add(string prefix, string key, object keyData, TimeSpan slidingExpiration, CacheItemPriority priority)
		{
			this.Add(prefix, key, keyData, new ICacheItemExpiration[] { new CSlidingTime(slidingExpiration) }, priority, 0, null);
		}
		
		public override void Add(string prefix, string key, object keyData, 
			ICacheItemExpiration[] expirations, 
			CacheItemPriority priority, int cost,
			CacheItemRemovedCallback onRemoveCallback)
		{
			base.Add(prefix, key, keyData, expirations, priority, cost, onRemoveCallback);
		}
		#endregion

		#region GetData overloads
		public override object GetData(string prefix, string key)
		{
			return base.GetData(prefix,key);
		}
		#endregion

		#region GetItem overloads
		public override CCacheItem GetItem(string prefix, string key)
		{
			return base.GetItem(prefix, key);
		}
		#endregion

        #region Remove overloads

        public override void Remove(string prefix, string key)
        {
            Remove(prefix, key, true);
        }

        public void RemoveLocalCache(string prefix, string key)
        {
            Remove(prefix, key, false);
        }

        public void RemoveAllFromCache(List<CachePrefixAndKey> itemsToDelete, bool bClearRemoteCaches = true)
        {
            foreach(CachePrefixAndKey itemToDelete in itemsToDelete)
            {
                // Each item goes through the global instance with remote clearing off, so the
                // whole batch is sent to other servers in one call afterwards.
                CCacheManager.GlobalCache.Remove(itemToDelete.Prefix, itemToDelete.Key, false);
            }

            if (bClearRemoteCaches && this.SyncRemoteCache)
            {
                CRemoteCache.ClearRemoteFarmCacheList(itemsToDelete);
            }
        }

        private void Remove(string prefix, string key, bool bClearRemoteCaches)
        {
            base.Remove(prefix, key);
            if (bClearRemoteCaches && this.SyncRemoteCache)
            {
                CRemoteCache.ClearRemoteFarmCache(prefix, key);
            }
        }

        /// <summary>
		/// Reload the settings
		/// </summary>
		public void ReloadSettings(IBLConfiguration blConfiguration)
		{
			try
			{
                BusinessConfiguration businessParameters = ServiceLocator.GlobalLazyComponentForLegacyCode<IConfigurationManager>.Service.GetBusinessParams();
                Prirenor.Metadata.Configuration.Environment.Environment environmentParameters = ServiceLocator.GlobalLazyComponentForLegacyCode<IConfigurationManager>.Service.GetEnvironmentParams();

                blConfiguration.SetParametersToHashTable(businessParameters, environmentParameters);
			}
			finally
			{
				// blConfiguration is disposed even when loading parameters fails; callers must not
				// use it after this call.
				if(blConfiguration != null)
					blConfiguration.Dispose();				
			}
		}
		#endregion

        #region Synchronize Methods

        public void Synchronize(string prefix, string key)
        {
            if (this.SyncRemoteCache)
            {
                CRemoteCache.ClearRemoteFarmCache(prefix, key);
            }
        }

        #endregion

        #region Flushing methods
        /// <summary>
        /// Flush the cache
        /// </summary>
        public override void Flush()
        {
            this.Flush(true);
        }

        public void FlushLocalCache()
        {
            this.Flush(false);
        }

        /// <summary>
        /// Flush the cache
        /// </summary>
        /// <param name="bClearRemoteCaches">if false, only the local cache will be cleared.</param>
        private void Flush(bool bClearRemoteCaches)
        {
            base.Flush();

            if (bClearRemoteCaches && this.SyncRemoteCache)
            {
                CRemoteCache.FlushRemoteFarmCache();
            }
        }

        /// <summary>
        /// Flushes the local cache except component library.
        /// </summary>
        internal void FlushLocalCacheExceptComponentLibrary()
        {
            // The component library under "LBL","0" is saved, the local cache flushed, and the
            // entry put back, all under the gateway lock so no other holder of LockObject sees it
            // missing. It is re-added with Normal priority and no expiration, losing any it had.
            lock (this.gateway)
            {
                // Saves the needed cache data
                object ComponentLibrary = CCacheManager.GlobalCache.GetData("LBL", "0");

                // Releases the cache data
                this.Flush(false);

                // Refills the cache data
                if (ComponentLibrary != null)
                {
                    CCacheManager.GlobalCache.Add("LBL", "0", ComponentLibrary);
                }
            }
        }
		#endregion
		
		#region Perf. Counters operations
		private void IncrementCounter(PerformanceCounter counter) 
		{ 
			// Counter updates are skipped entirely when the cache is disabled.
			if (this.CacheEnabled) CCacheManager.IncrementCounter(counter); 
		}
		private void DecrementCounter(PerformanceCounter counter) 
		{ 
			if (this.CacheEnabled) CCacheManager.DecrementCounter(counter); 
		}
		private void SetCounterValue(PerformanceCounter counter, long newValue) 
		{ 
			if (this.CacheEnabled) CCacheManager.SetCounterValue (counter, newValue);			
		}
		#endregion
	}
}

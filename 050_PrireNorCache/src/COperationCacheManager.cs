/*
 * Keeps a cache for one server operation. When enabled, it wires a CSingletonCacheStorage into a
 * CCacheService built with neither expiration monitoring nor scavenging, so entries leave only
 * through Remove or Flush. Named state values ride on the same cache under the "STATE" prefix.
 * Per-key StringBuilder buffers collect trace text outside the cache. A byte reference count
 * starts at 1 for an enabled manager and 0 for a disabled one.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using PrireNor.Cache.Storages;

namespace PrireNor.Cache
{
	/// <summary>
	/// Represents a Cache Manager for Server Operations
	/// </summary>
	public sealed class COperationCacheManager : CCacheManagerBase
	{		
		/// <summary>
		/// Collection of extended properties
		/// </summary>
		private HybridDictionary extendedProperties;

		/// <summary>
		/// Reference count
		/// </summary>
		byte refCount;

        /// <summary>
        /// Instance messages
        /// </summary>
        private Dictionary<string, StringBuilder> temporalMessages = new Dictionary<string, StringBuilder>();

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="Enabled">indicates if the cache is Enabled or not</param>
		internal COperationCacheManager(bool Enabled)
		{
			this.CacheEnabled = Enabled;
			if(this.CacheEnabled)
			{
				// Storage and service are created only when enabled; a disabled manager leaves
				// cacheStorage unset, which GetAllValues guards against.
				ICacheStorage myCacheStorage = new CSingletonCacheStorage();
				myCacheStorage.Init(null);
				this.cacheStorage = (ICacheStorage)myCacheStorage;

				// Passing false, false means the service starts no expiration Timer and creates no
				// CLruScavenging, so items stay until they are removed or flushed.
				CCacheService myCacheService = CCacheService.GetCacheService(myCacheStorage, false, false);
				myCacheService.InitializeLifetimeService();
				this.cacheService = myCacheService;
				this.refCount = 1;
			}
			else
			{
				refCount = 0;
			}
			
			// Created in both branches, so ExtendedProperties is never null; false makes key
			// comparison case-sensitive.
			this.extendedProperties = new HybridDictionary(false);
		}

        /// <summary>
        /// Gets a collection of extended properties of the CacheManager
        /// </summary>
        public HybridDictionary ExtendedProperties
        {
            get { return extendedProperties; }
        }
		
		/// <summary>
		/// Gets or sets the reference count.
		/// </summary>
		/// <value>The reference count.</value>
		internal byte ReferenceCount
		{
			get { return this.refCount; }
			set { this.refCount = value; }
		}

		#region Add overloads
		public void Add(string prefix, string key, object keyData)
		{
			base.Add(prefix, key, keyData, null, CacheItemPriority.Normal, 0, null);
		}
			
		public void Add(string prefix, string key, object keyData, CacheItemPriority priority)
		{
			base.Add(prefix, key, keyData, null, priority, 0, null);
		}
		#endregion

		#region State Peeking overloads
		public void PushState(string key, object stateValue)
		{
			// State shares the cache with ordinary items, so an entry added elsewhere under prefix
			// "STATE" and the same key occupies the same slot.
			base.Add("STATE", key, stateValue);
		}

		public object PeekState(string key)
		{
			return this.GetData("STATE", key);
		}

		public object PopState(string key)
		{
			// Reads before removing so the value can still be returned after its entry is gone;
			// the removal runs whether or not a value was found.
			object data = this.PeekState(key);
			this.Remove("STATE", key);
			return data;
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
			base.Remove(prefix, key);
		}
		#endregion
				
		#region Flushing methods
		/// <summary>
		/// Flush the cache
		/// </summary>
		public override void Flush()
		{
			base.Flush();
		}
		#endregion

        #region Cache values methods

        public List<object> GetAllValues()
        {
            if (!this.CacheEnabled)
            {
                // Returns an empty list rather than touching cacheStorage, which is never assigned
                // when the cache is disabled.
                return new List<object>(0);
            }

            return this.cacheStorage.GetAllValues();            
        }

        #endregion

        #region Trace and Log Methods
        public void ClearTemporalMessages(string key)
        {
            // Empties the buffer but keeps its dictionary entry; an unknown key does nothing.
            if (this.temporalMessages.ContainsKey(key))
            {
                this.temporalMessages[key].Clear();
            }
        }

        /// <summary>
        /// Logs the temporal message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void LogTemporalMessage(string key, string message)
        {
            GetTemporalMessageSource(key).Append(message);
        }

        /// <summary>
        /// Logs the temporal message with line.
        /// </summary>
        /// <param name="message">The message.</param>
        public void LogTemporalMessageWithLine(string key, string message)
        {
            GetTemporalMessageSource(key).AppendLine(message);
        }

        public string GetTemporalMessages(string key)
        {
            return GetTemporalMessageSource(key).ToString();
        }

        private StringBuilder GetTemporalMessageSource(string key)
        {
            StringBuilder source;
            // Creates and stores an empty builder on first use, so GetTemporalMessages on an
            // unknown key registers that key and returns an empty string.
            if (this.temporalMessages.ContainsKey(key))
            {
                source = this.temporalMessages[key];
            }
            else
            {
                source = new StringBuilder();
                this.temporalMessages[key] = source;
            }

            return source;
        }
        #endregion
    }
}

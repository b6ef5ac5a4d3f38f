/*
 * Routes cache calls to two static caches in CCacheManager. GlobalCache holds prefix/key data for
 * the add, get, remove and flush methods, and OperationCache serves GetOperationalCacheData and
 * GetTimerTask. Stored values may come back wrapped in Box<T>, and the typed reads unwrap them
 * before casting. Get adds load-on-miss on top of GlobalCache. StartCache registers the operation
 * cache, and DestroyCache removes one entry from it before unregistering it.
 */
using System;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;

namespace PrireNor.WFES.ProcessEngine.Cache
{
    using PrireNor.Cache;

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class CacheManager : ICacheManager
    {
        private readonly IMetadataManager _metadataManager;

        public CacheManager(IMetadataManager metadataManager)
        {
            _metadataManager = metadataManager;
        }

        public void Add<T>(string prefix, string key, T value)
        {
            CCacheManager.GlobalCache.Add(prefix, key, value);
        }

        /// <summary>
        /// The explicit interface member forwards to the generic overload with T as object.
        /// </summary>
        void ICacheManager.Add(string prefix, string key, object value)
        {
            Add<object>(prefix, key, value);
        }

        public void Add<T>(string prefix, string key, T value, DateTime expirationDate)
        {
            // The entry expires at expirationDate and is stored with Normal priority.
            CCacheManager.GlobalCache.Add(prefix, key, value, expirationDate, CacheItemPriority.Normal);
        }

        public T GetData<T>(string prefix, string key)
        {
            var result = CCacheManager.GlobalCache.GetData(prefix, key);
            // A missing entry (null) yields default(T), so here a miss and a stored default look
            // alike. An entry of another type makes the cast throw InvalidCastException.
            return result == null ? default(T) : (T)(UnboxResult<T>(result));
        }

        /// <summary>
        /// A Box&lt;T&gt; entry is converted to T through Box&lt;T&gt;'s explicit conversion. Any
        /// other object is returned as is, and the caller's cast then applies.
        /// </summary>
        private static object UnboxResult<T>(object result)
        {
            var cacheBox = result as Box<T>;
            return cacheBox != null ? (T)cacheBox : result;
        }

        public T Get<T>(string prefix, string key, Func<T> valueLoader)
        {
            // The raw entry tells a miss from a stored default value, which GetData cannot.
            var cached = CCacheManager.GlobalCache.GetData(prefix, key);
            if (cached != null)
            {
                return (T)(UnboxResult<T>(cached));
            }

            // On a miss the loader runs. A null result is not stored, so the loader runs again on
            // the next call for the same key.
            var cacheData = valueLoader.Invoke();
            if (cacheData != null)
            {
                Add(prefix, key, cacheData);
            }

            return cacheData;
        }

        public T GetOperationalCacheData<T>(string prefix, string key)
        {
            // Reads OperationCache without Box unwrapping. A null entry cast to a value type T
            // throws.
            return (T)(CCacheManager.OperationCache.GetData(prefix, key));
        }

        public void Remove(string prefix, string key)
        {
            CCacheManager.GlobalCache.Remove(prefix, key);
        }

        public void RemoveLocalCache(string prefix, string key)
        {
            CCacheManager.GlobalCache.RemoveLocalCache(prefix, key);
        }

        public void Flush()
        {
            CCacheManager.GlobalCache.Flush();
        }

        public void DeleteRenderCache(Guid formId)
        {
            Prirenor.DataServices.DataContext.BARenderCache.DeleteRenderCache(formId);
        }

        public object GetTimerTask()
        {
            return CCacheManager.OperationCache.GetData("STARTTIMER", "STARTTIMER");
        }

        public void DestroyCache()
        {
            // Removes the UACH/ALL entry first and then unregisters the operation cache.
            CCacheManager.OperationCache.Remove("UACH", "ALL");
            CCacheManager.UnregisterOperationCache();
        }

        public void StartCache()
        {
            CCacheManager.RegisterOperationCache();
        }
    }
}

/*
 * Keeps string values in an in-process MemoryCache behind one lazily created instance, with the
 * same contract as the Redis cache. Get with a factory stores a Lazy<string> instead of the value,
 * so concurrent callers for one key share one factory run, and both Get overloads unwrap either
 * form. CleanAllCache swaps the whole MemoryCache under a write lock instead of removing entries.
 */
using System;
using System.Runtime.Caching;
using System.Threading;
using Prirenor.Cloud.Catalog.Common;

namespace Prirenor.Cloud.Catalog.Server.Common.Cache
{
    public sealed class CatalogLocalCache : ICatalogCache
    {
        #region Fields

        private static readonly Lazy<ICatalogCache> Lazy =
            new Lazy<ICatalogCache>(() => new CatalogLocalCache());

        internal CatalogLocalCache()
        {
            _memoryCache = MemoryCache.Default;
        }

        private MemoryCache _memoryCache;
        private readonly ReaderWriterLockSlim _memoryCacheLock = new ReaderWriterLockSlim();
        public static ICatalogCache Instance => Lazy.Value;
        #endregion

        #region << Methods >>

        public void CleanAllCache()
        {
            _memoryCacheLock.EnterWriteLock();
            try
            {
                var oldCache = _memoryCache;
                // MemoryCache.Default is process-wide and is never disposed; after the first call,
                // each later call disposes the previous named cache.
                _memoryCache = new MemoryCache("CatalogLocalCache");
                if (!ReferenceEquals(oldCache, MemoryCache.Default))
                    oldCache.Dispose();
            }
            finally
            {
                _memoryCacheLock.ExitWriteLock();
            }
        }

        public void Put(object key, string value, bool ignorePolicy = false, int minutes = 60)
        {
            Put(key.ToString(), value, ignorePolicy, minutes);
        }

        public void Put(string key, string value, bool ignorePolicy = false, int minutes = 60)
        {
            if (string.IsNullOrWhiteSpace(key)) throw new ArgumentException("cannot be null, empty, or white space", "key");
            if (value == null) throw new ArgumentNullException("value");
            try
            {
                // Absolute expiry from local time: minutes = 60 drops the entry one hour after the
                // call.
                _memoryCache.Set(key, value, DateTime.Now.AddMinutes(minutes));
            }
            catch (Exception ex)
            {
                Logger.WriteError(ex);
            }
        }

        public string Get(object key, bool ignorePolicy = false)
        {
            return Get(key.ToString(), ignorePolicy);
        }
        public string Get(string key, Func<string> func, bool ignorePolicy = false)
        {
            // Wrapping the factory defers it, so it runs only if this Lazy ends up being the value
            // returned.
            var newVal = new Lazy<string>(func);
            Get(key);
            // Returns the entry already present, or null when newVal was just inserted with a
            // fixed 60-minute expiry.
            var val = _memoryCache.AddOrGetExisting(
                key,
                newVal,
                DateTime.Now.AddMinutes(60)
                );
            var result = val as Lazy<string>;
            try
            {
                // An existing Lazy is evaluated (its factory may be another caller's); an existing
                // string from Put is returned; null means newVal was stored and runs now; any
                // other existing value stays and newVal runs unstored.
                return result != null ? result.Value : (val as string ?? newVal.Value);
            }
            catch
            {
                // Lazy keeps a thrown exception, so the failed wrapper is removed if it is still
                // the stored entry, letting the next call rerun the factory; the exception is then
                // rethrown.
                var failed = result ?? newVal;
                if (ReferenceEquals(_memoryCache.Get(key), failed)) _memoryCache.Remove(key);
                throw;
            }
        }

        public string Get(string key, bool ignorePolicy = false)
        {
            if (string.IsNullOrWhiteSpace(key)) return null;
            try
            {
                var val = _memoryCache.Get(key);
                var result = val as Lazy<string>;
                // A Lazy whose factory threw rethrows here and is caught below, so readers see a
                // miss.
                return result != null ? result.Value : val as string;
            }
            catch
            {
                return null;
            }
        }

        public void Delete(object key)
        {
            Delete(key.ToString());
        }

        public void Delete(string key)
        {
            if (string.IsNullOrWhiteSpace(key)) return;
            try
            {
                _memoryCache.Remove(key);
            }
            catch (Exception ex)
            {
                Logger.WriteError(ex);
            }
        }

        #endregion

    }
}

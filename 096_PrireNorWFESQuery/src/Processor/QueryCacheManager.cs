/*
 * Caches query results behind IQueryCacheManager in three forms: an abstract base over
 * CCacheManager.GlobalCache, a null form that never caches, and a timed form. The timed form's
 * public SaveData turns the query-form flag into a lifetime in seconds and hands it to the
 * protected overload, which adds to the global cache only when the lifetime is positive.
 */
using System;
using Prirenor.Settings;
using PrireNor.Cache;

namespace PrireNor.WFES.Query.Processor
{
    internal abstract class QueryCacheManager<T> : IQueryCacheManager<T> where T : class
    {
        public abstract void SaveData(T data, string prefix, string key, bool isQueryForm);

        public virtual T GetCachedData(string prefix, string key)
        {
            // The "as T" cast gives null both on a miss and when the cached object is not a T.
            return CCacheManager.GlobalCache.GetData(prefix, key) as T;
        }

        public virtual bool IsCachingData(string prefix, string key)
        {
            return true;
        }

        protected virtual void SaveData(T data, string prefix, string key, int lifeTimeInSeconds)
        {
            // A lifetime of zero or less adds nothing, so a setting of 0 turns caching off.
            if (lifeTimeInSeconds <= 0)
                return;

            var timeSpan = new TimeSpan(0, 0, lifeTimeInSeconds);
            CCacheManager.GlobalCache.Add("QDS", prefix, key, timeSpan, CacheItemPriority.Low);
        }
    }

    internal class NullQueryCacheManager<T> : IQueryCacheManager<T> where T : class
    {
        public T GetCachedData(string prefix, string key)
        {
            // For a class T this is null, the same value a cache miss gives in the base.
            return default(T);
        }

        public bool IsCachingData(string prefix, string key)
        {
            return false;
        }

        public void SaveData(T data, string prefix, string key, bool isQueryForm)
        {
        }    
    }

    internal class TimedCacheManager<T> : QueryCacheManager<T>, IQueryCacheManager<T> where T : class
    {
        /// <summary>
        /// Lifetimes in seconds from the constructor, used when the matching setting is blank.
        /// </summary>
        private int _systemTimeCache;
        private int _queryTimeCache;

        public TimedCacheManager(int systemTimeCache, int queryTimeCache) {
            _systemTimeCache = systemTimeCache;
            _queryTimeCache = queryTimeCache;
        }
       
        public override T GetCachedData(string prefix, string key)
        {
            return base.GetCachedData(prefix, key);
        }

        public override void SaveData(T data, string prefix, string key, bool isQueryForm)
        {
            int lifetime = GetCacheQueryLifetime(isQueryForm);
            base.SaveData(data, prefix, key, lifetime);
        }

        private int GetCacheQueryLifetime(bool isQueryForm)
        {
            int sysQueryTimeInCache = _systemTimeCache;
            int qfQueryTimeInCache = _queryTimeCache;

            // Settings are read again on every save. A non-blank value that does not parse sets
            // the lifetime to 0 through TryParse: "abc" gives 0, and SaveData then adds nothing.
            string sQueryFormTimeInCache = CSettingsFactory.Settings["TimeOfQueryFormResultsInCache"];
            if (!string.IsNullOrWhiteSpace(sQueryFormTimeInCache))
                int.TryParse(sQueryFormTimeInCache, out qfQueryTimeInCache);

            string sSysQueryTimeInCache = CSettingsFactory.Settings["TimeOfSystemQueryResultsInCache"];
            if (!string.IsNullOrWhiteSpace(sSysQueryTimeInCache))
                int.TryParse(sSysQueryTimeInCache, out sysQueryTimeInCache);

            return isQueryForm ? qfQueryTimeInCache : sysQueryTimeInCache;
        }
    }
}

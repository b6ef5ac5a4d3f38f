/*
 * Stores and reads string values in Redis over one process-wide connection. The connection opens
 * on first use and reads its connection string from the static configuration set by the
 * constructor, so an instance must exist before any call. Put and Get go through a retry policy
 * unless ignorePolicy is true; Delete and CleanAllCache never retry. Failures are logged or
 * swallowed rather than thrown, so callers see a miss (null) instead of an exception.
 */
using System;
using StackExchange.Redis;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Configuration.Interface;
using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling;

namespace Prirenor.Cloud.Catalog.Server.Common.Cache
{
    public class CatalogCache : ICatalogCache
    {
        private readonly RetryPolicy _retryPolicy;

        /// <summary>
        /// Created at most once per process, on first access to Connection, using whatever
        /// _configurationOptions holds at that moment; later constructors with other settings do
        /// not reconnect.
        /// </summary>
        private static readonly Lazy<ConnectionMultiplexer> LazyConnection = new Lazy<ConnectionMultiplexer>(() =>
            ConnectionMultiplexer.Connect(_configurationOptions.CacheConnectionString));

        private static ICacheConfiguration _configurationOptions;

        // Connection Singleton (ref: http://azure.microsoft.com/en-us/documentation/articles/cache-dotnet-how-to-use-azure-redis-cache/)
        private static IDatabase Cache => Connection.GetDatabase();
        private static ConnectionMultiplexer Connection => LazyConnection.Value;

        #region << Constructors >>

        /// <summary>
        /// Constructor of the Cache
        /// </summary>
        /// <param name="configuration">Cache configuration</param>
        public CatalogCache(ICacheConfiguration configuration)
        {
            if (configuration == null) throw new ArgumentNullException("configurationOptions");
            _configurationOptions = configuration;

            // Configure Retry Policy
            var strategy = new Incremental(3, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(2));
            // Incremental(3, 1s, 2s) allows three retries, waiting 1s, then 3s, then 5s; only
            // exceptions that are or wrap a TimeoutException are retried, others surface at once.
            _retryPolicy = new RetryPolicy<RedisCacheTransientErrorDetectionStrategy>(strategy);
        }

        #endregion
        #region << IBackendCache >>
        
        public void Put(object key, string value, bool ignorePolicy = false, int minutes = 60)
        {
            Put(key.ToString(), value, ignorePolicy, minutes);
        }
        public void CleanAllCache()
        { 
            // Flushes only the server at the first endpoint of the connection.
            var server = Connection.GetServer(Connection.GetEndPoints()[0], true);
            server.FlushAllDatabases();
        }
        public void Put(string key, string value, bool ignorePolicy = false, int minutes = 60)
        {
            try
            {
                // Skipping the policy means a single attempt; either way the entry expires after
                // minutes, so the default 60 gives a one-hour TTL.
                if (ignorePolicy)
                {
                    Cache.StringSet(key, value, TimeSpan.FromMinutes(minutes));
                }
                else
                {
                    _retryPolicy.ExecuteAction(
                        () => { Cache.StringSet(key, value, TimeSpan.FromMinutes(minutes)); });  
                }
            }
            catch(Exception ex)
            {
                // Errors, including those left once retries run out, are logged and not rethrown.
                Logger.WriteError(ex);
            }
        }

        public string Get(object key, bool ignorePolicy = false)
        {
            return Get(key.ToString(), ignorePolicy);
        }

        public string Get(string key, Func<string> func, bool ignorePolicy = false)
        {
            try
            {
                // Cache-aside: on a miss (null) the factory runs and its result is stored with the
                // default 60-minute expiry; any failure is logged and yields null.
                var val = Get(key, ignorePolicy);
                if (val != null) return val;
                val = func();
                Put(key, val, ignorePolicy);
                return val;
            }
            catch (Exception ex)
            {
                Logger.WriteError(ex);
                return null;
            }
        }

        public string Get(string key, bool ignorePolicy = false)
        {
            try
            {
                // An absent key gives null through the RedisValue-to-string conversion, which
                // Get(key, func) treats as a miss.
                return !ignorePolicy
                                   ? _retryPolicy.ExecuteAction(() => Cache.StringGet(key))
                                   : Cache.StringGet(key);
            }
            catch
            {
                // Read failures, after retries where they apply, become a miss without logging.
                return null;
            }
        }

        public void Delete(object key)
        {
            Delete(key.ToString());
        }

        public void Delete(string key)
        {
            try
            {
                Cache.KeyDelete(key);
            }
            catch (Exception ex)
            {
                Logger.WriteError(ex);
            }
        }

        #endregion
    }
}

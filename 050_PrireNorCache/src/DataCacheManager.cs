/*
 * Sends each cache write, read and removal to a policy chosen by prefix. Each call first hashes
 * the key, then asks the policy manager for the policy matching the prefix, and passes that policy
 * the key, the value and a shared context. The constructor builds the context once: a two-key
 * local storage, a cache service created over that storage, and a prefix-to-flag map. Every policy
 * therefore works on the same storage instance. The prefix is not hashed, so it both selects the
 * policy and reaches it unchanged. The async methods await the policy's task, so any exception it
 * raises reaches the caller.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Prirenor.Injection.Attributes;
using PrireNor.Cache.DataCachePolicies;
using PrireNor.Cache.Storages;

namespace PrireNor.Cache
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class DataCacheManager : IDataCacheManager
    {
        /// <summary>
        /// A copy of this struct goes to every policy call, but its fields hold references, so all
        /// copies share one storage, one cache service and one prefix map.
        /// </summary>
        public struct Context
        {
            public ICacheStorage localStorage;
            public CCacheService cacheService;
            public Dictionary<string, bool> subscribersByPrefix;
        }

        private readonly Context _dataCacheContext;
        private readonly IDataCachePolicyManager _policyManager;

        public DataCacheManager(IDataCachePolicyManager dataCachePolicyManager)
        {
            _policyManager = dataCachePolicyManager;

            // The storage and cache service are created per instance; with the singleton lifetime
            // above, one set serves every caller.
            var localStorage = new DoubleKeyStorage();
            var cacheService = CCacheService.GetCacheService(localStorage, true, true);

            if (CCacheManager.AreDataCacheRemotesConfigured())
            {
                string remotingEndpoint = Prirenor.Settings.CSettingsFactory.Settings["MC_REMOTEDATACACHE"];
                string pubSubEndpoint = Prirenor.Settings.CSettingsFactory.Settings["MC_DATACACHEPUBSUB"];
            }

            // It starts empty, and this constructor adds no prefixes.
            var subscribersByPrefix = new Dictionary<string, bool>();

            _dataCacheContext = new Context
            {
                localStorage = localStorage,
                cacheService = cacheService,
                subscribersByPrefix = subscribersByPrefix
            };

        }

        /// <summary>
        /// Every overload replaces the key with its SHA-256 digest, written in hexadecimal, before
        /// reaching the policy. Keys therefore match across Put, Get and Remove, and the policy
        /// never sees the original key.
        /// </summary>
        public void Put<T>(string prefix, string key, T objectToPut)
        {
            // The key is hashed before the policy lookup, so a null key throws from
            // Encoding.UTF8.GetBytes before any policy is reached.
            key = HashKey(key);
            _policyManager.GetPolicyFromPrefix(prefix).Put(prefix, key, objectToPut, _dataCacheContext);
        }

        public void Put<T>(string prefix, string key, T objectToPut, System.TimeSpan expiration)
        {
            key = HashKey(key);
            _policyManager.GetPolicyFromPrefix(prefix).Put(prefix, key, objectToPut, expiration, _dataCacheContext);
        }

        /// <summary>
        /// This non-generic overload takes the value boxed as ValueType and otherwise follows the
        /// same path as the generic Put.
        /// </summary>
        public void Put(string prefix, string key, System.ValueType objectToPut)
        {
            key = HashKey(key);
            _policyManager.GetPolicyFromPrefix(prefix).Put(prefix, key, objectToPut, _dataCacheContext);
        }

        public void Put(string prefix, string key, System.ValueType objectToPut, System.TimeSpan expiration)
        {
            key = HashKey(key);
            _policyManager.GetPolicyFromPrefix(prefix).Put(prefix, key, objectToPut, expiration, _dataCacheContext);
        }

        public async Task PutAsync<T>(string prefix, string key, T objectToPut)
        {
            key = HashKey(key);
            await _policyManager.GetPolicyFromPrefix(prefix).PutAsync(prefix, key, objectToPut, _dataCacheContext);
        }

        public async Task PutAsync<T>(string prefix, string key, T objectToPut, System.TimeSpan expiration)
        {
            key = HashKey(key);
            await _policyManager.GetPolicyFromPrefix(prefix).PutAsync(prefix, key, objectToPut, expiration, _dataCacheContext);
        }

        public T Get<T>(string prefix, string key)
        {
            key = HashKey(key);
            return _policyManager.GetPolicyFromPrefix(prefix).Get<T>(prefix, key, _dataCacheContext);
        }

        public void Remove(string prefix, string key)
        {
            key = HashKey(key);
            _policyManager.GetPolicyFromPrefix(prefix).Remove(prefix, key, _dataCacheContext);
        }

        public async Task RemoveAsync(string prefix, string key)
        {
            key = HashKey(key);
            await _policyManager.GetPolicyFromPrefix(prefix).RemoveAsync(prefix, key, _dataCacheContext);
        }

        /// <summary>
        /// The same input string always gives the same digest, so equal keys meet at one entry,
        /// while keys that differ only in case or Unicode form land on different entries.
        /// </summary>
        private static string HashKey(string key)
        {
            return Prirenor.UtilCommon.Security.Cryptography.ChecksumUtils.SHA256Sum(System.Text.Encoding.UTF8.GetBytes(key));
        }
    }
}

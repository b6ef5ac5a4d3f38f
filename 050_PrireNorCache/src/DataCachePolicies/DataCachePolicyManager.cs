using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Settings;

namespace PrireNor.Cache.DataCachePolicies
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)] 
    public class DataCachePolicyManager : IDataCachePolicyManager
    {
        /// <summary>
        /// The table is only filled by the constructor, so lookups need no lock.
        /// </summary>
        private Dictionary<String, IDataCachePolicy> _policiesByPrefix;
        private readonly IDataCachePolicyFactory _policyFactory;

        public DataCachePolicyManager(IDataCachePolicyFactory policyFactory)
        {
            _policyFactory = policyFactory;
            InitializeCachingPolicies();
        }

        /// <summary>
        /// Prefixes are matched exactly and case-sensitively against the prefix passed to
        /// GetPolicyFromPrefix.
        /// </summary>
        private void InitializeCachingPolicies()
        {
            /*
             * Add policy-to-prefix mappings into _policiesByPrefix to initialize the
             * desired caching behavior for each prefix, using the policy factory 
             * (probably in conjunction with some type of custom policy behavior). 
             * 
             * New ICachePolicy instances should only be constructed within DataCachePolicyManager
             * (using _policyFactory) to maintain centralized control over caching mechanisms.
             */
            _policiesByPrefix = new Dictionary<string, IDataCachePolicy>()
            {
                { "TESTPREFIX", _policyFactory.StoreLocalAndRemote(TimeSpan.FromMinutes(30)) },
                { "PGCHDATA", _policyFactory.StoreLocalAndRemote(TimeSpan.FromMinutes(GetPageCacheReleaseTimeMin()))},
                { "UAUTHUserPrincipalEncryptDataCookie", _policyFactory.StoreLocal(TimeSpan.FromMinutes(60))},
                { "UAUTHAccessDataEncryptDataCookie", _policyFactory.StoreLocal(TimeSpan.FromMinutes(60))},
                { "UAUTHAmountCurrentSession", _policyFactory.StoreLocalAndRemoteWithSynchronization(TimeSpan.FromDays(60))},
                { "OAuth2ServerApplication", _policyFactory.StoreLocalAndRemoteWithSynchronization(TimeSpan.FromDays(60))},
                { "OAuth2ServerToken", _policyFactory.StoreLocalAndRemoteWithSynchronization(TimeSpan.FromDays(60))}
            };
        }

        public IDataCachePolicy GetPolicyFromPrefix(String prefix)
        {
            IDataCachePolicy policy;
            _policiesByPrefix.TryGetValue(prefix, out policy);
            // An unknown prefix gets a new five-minute policy on every call; no result is cached.
            if (policy == null)
            {
                policy = _policyFactory.StoreLocalAndRemote(TimeSpan.FromMinutes(5));
            }
            return policy;
        }

        #region helper methods

        /// <summary>
        /// Reads the page cache release time from the settings file.
        /// 15 minutes is the default if no configuration is found.
        /// </summary>
        /// <returns>The time in minutes</returns>
        private static int GetPageCacheReleaseTimeMin()
        {
            // The setting is read once, when the manager is constructed; later changes do not
            // apply.
            string cacheTime = CSettingsFactory.Settings["PageCacheReleaseTime"];
            int releaseTime = 15;
            if (!string.IsNullOrEmpty(cacheTime))
            {
                // Text that is not a number throws FormatException here and stops the manager from
                // being built.
                releaseTime = Convert.ToInt32(cacheTime);
            }
            return releaseTime;
        }

        #endregion
    }
}

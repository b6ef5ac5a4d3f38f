/*
 * Registers the cache implementations with the injection binder: operational cache information,
 * the data cache manager and its policy manager. The policy factory depends on settings read when
 * Configure runs. It is DataCachePolicyFactory when both remote data cache settings are present,
 * and DataCacheFallbackPolicyFactory otherwise.
 */
using Prirenor.Injection.Registration;

using PrireNor.Cache.DataCachePolicies;
using PrireNor.Cache.OperationalCache;
using PrireNor.Defs.OperationalCacheInformation;

namespace PrireNor.Cache
{
    public class CacheModule : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterType<IOperationalCacheInformation, OperationalCacheInformation>();
            binder.RegisterType<IDataCacheManager, DataCacheManager>();
            binder.RegisterType<IDataCachePolicyManager, DataCachePolicyManager>();

            if (CCacheManager.AreDataCacheRemotesConfigured())
            {
                binder.RegisterType<IDataCachePolicyFactory, DataCachePolicyFactory>();
            }
            else
            {
                binder.RegisterType<IDataCachePolicyFactory, DataCacheFallbackPolicyFactory>();
            }            
        }
    }
}

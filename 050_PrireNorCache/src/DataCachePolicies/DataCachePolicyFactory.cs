using System;
using Prirenor.Injection.Attributes;
using PrireNor.Cache.Expirations;

namespace PrireNor.Cache.DataCachePolicies
{
    /// <summary>
    /// Used to build a generic cache policy from which to consume caching functionality,
    /// and hide the caching mechanics.
    /// 
    /// All policies from this factory persist to local (non-shared between different machines) cache. In addition,
    /// policies from this factory do the following:
    ///
    /// StoreLocalAndRemote:
    /// - Cache only to the machine it is used from
    /// - If there is a cache miss for a record, this policy will pull the
    /// record from remote store. It will cache this for subsequent usage.
    ///
    /// StoreLocalAndRemoteWithSynchronization:
    /// - Cache only to the machine it is used from
    /// - Cache record never expires until either explicitly removed by a cache invalidation
    /// call to DataCacheManager.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)] 
    public class DataCachePolicyFactory : IDataCachePolicyFactory
    {
        public IDataCachePolicy StoreLocal(TimeSpan timeUntilExpire)
        {
            // A new bundle starts with all delegates null, so += here is the first assignment.
            var actions = new DataCachePolicy.ActionBundle();
            actions = AddStoreLocalActions(actions, timeUntilExpire);
            return new DataCachePolicy(actions);
        }

        public IDataCachePolicy StoreLocalAndRemote(TimeSpan timeUntilExpire)
        {
            var actions = new DataCachePolicy.ActionBundle();
            actions = AddStoreLocalActions(actions, timeUntilExpire);
            actions = AddStoreRemoteActions(actions, timeUntilExpire);
            return new DataCachePolicy(actions);
        }

        public IDataCachePolicy StoreLocalAndRemoteWithSynchronization(TimeSpan timeUntilExpire)
        {
            var actions = new DataCachePolicy.ActionBundle();
            actions = AddStoreLocalActions(actions, timeUntilExpire);
            actions = AddStoreRemoteActions(actions, timeUntilExpire);
            actions = AddSynchronizeActions(actions, timeUntilExpire);
            return new DataCachePolicy(actions);
        }

        private DataCachePolicy.ActionBundle AddStoreLocalActions(DataCachePolicy.ActionBundle actions, TimeSpan timeUntilExpire)
        {
            // The value is stored before its expiration is registered.
            actions.putAction += DataCachePolicyBehaviors.StoreLocal() + DataCachePolicyBehaviors.ExpireLocal(timeUntilExpire);
            actions.putAsyncAction += DataCachePolicyBehaviors.TaskFuncFromPutAction(DataCachePolicyBehaviors.StoreLocal() + DataCachePolicyBehaviors.ExpireLocal(timeUntilExpire));
            actions.getFunction += DataCachePolicyBehaviors.GetFromLocal();
            actions.getAction += DataCachePolicyBehaviors.ExpireLocal(timeUntilExpire);
            actions.removeAction += DataCachePolicyBehaviors.RemoveLocal() + DataCachePolicyBehaviors.RemoveExpireLocal();
            actions.removeAsyncAction += DataCachePolicyBehaviors.TaskFuncFromRemoveAction(DataCachePolicyBehaviors.RemoveLocal() + DataCachePolicyBehaviors.RemoveExpireLocal());
            return actions;
        }

        /// <summary>
        /// This returns the bundle unchanged, so StoreLocalAndRemote behaves exactly like
        /// StoreLocal.
        /// </summary>
        private DataCachePolicy.ActionBundle AddStoreRemoteActions(DataCachePolicy.ActionBundle actions, TimeSpan timeUntilExpire)
        {
            return actions;
        }

        /// <summary>
        /// This returns the bundle unchanged, so synchronisation policies also expire on the same
        /// sliding timeout.
        /// </summary>
        private DataCachePolicy.ActionBundle AddSynchronizeActions(DataCachePolicy.ActionBundle actions, TimeSpan timeUntilExpire)
        {
            return actions;
        }
    }
}

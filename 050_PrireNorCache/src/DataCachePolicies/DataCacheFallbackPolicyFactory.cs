/*
 * Builds policies that keep data only in the context's local storage, whatever sharing the caller
 * asks for, so all three public methods return the same kind of policy. A put stores the object
 * and registers a sliding expiration in the cache service. A get renews that expiration and then
 * reads local storage. A remove clears both.
 */
using System;

namespace PrireNor.Cache.DataCachePolicies
{
    /// <summary>
    /// Factory to create cache policies that only use local (non-shared) storage.
    /// </summary>
    public class DataCacheFallbackPolicyFactory : IDataCachePolicyFactory
    {
        public IDataCachePolicy StoreLocal(TimeSpan timeUntilExpire)
        {
            return FallBackDataCachePolicy(timeUntilExpire);
        }

        public IDataCachePolicy StoreLocalAndRemote(TimeSpan timeUntilExpire)
        {
            return FallBackDataCachePolicy(timeUntilExpire);
        }

        public IDataCachePolicy StoreLocalAndRemoteWithSynchronization(TimeSpan timeUntilExpire)
        {
            return FallBackDataCachePolicy(timeUntilExpire);
        }

        private IDataCachePolicy FallBackDataCachePolicy(TimeSpan timeUntilExpire)
        {
            // The async delegates wrap the same synchronous chains and return an already completed
            // task, so their work is done before they return.
            var actions = new DataCachePolicy.ActionBundle
            {
                putAction = DataCachePolicyBehaviors.StoreLocal() + DataCachePolicyBehaviors.ExpireLocal(timeUntilExpire),
                putAsyncAction = DataCachePolicyBehaviors.TaskFuncFromPutAction(DataCachePolicyBehaviors.StoreLocal() + DataCachePolicyBehaviors.ExpireLocal(timeUntilExpire)),
                getFunction = DataCachePolicyBehaviors.GetFromLocal(),
                getAction = DataCachePolicyBehaviors.ExpireLocal(timeUntilExpire),
                removeAction = DataCachePolicyBehaviors.RemoveLocal() + DataCachePolicyBehaviors.RemoveExpireLocal(),
                removeAsyncAction = DataCachePolicyBehaviors.TaskFuncFromRemoveAction(DataCachePolicyBehaviors.RemoveLocal() + DataCachePolicyBehaviors.RemoveExpireLocal())
            };

            return new DataCachePolicy(actions);
        }
    }
}

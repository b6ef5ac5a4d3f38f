using System;

namespace PrireNor.Cache.DataCachePolicies
{
    /// <summary>
    /// Data cache policy factory. Creates data cache policies given a timeout
    /// </summary>
    public interface IDataCachePolicyFactory
    {
        /// <summary>
        /// Store a item in local cache 
        /// </summary>
        /// <param name="timeUntilExpire">Time until the item expires</param>
        /// <returns>Data cache policy</returns>
        IDataCachePolicy StoreLocal(TimeSpan timeUntilExpire);

        /// <summary>
        /// Store a item in local cache and notify remote cache
        /// </summary>
        /// <param name="timeUntilExpire">Time until the item expires</param>
        /// <returns>Data cache policy</returns>
        IDataCachePolicy StoreLocalAndRemote(TimeSpan timeUntilExpire);

        /// <summary>
        /// Store a item in local cache and notify synchronously store in remote cache
        /// if the future ends successfully
        /// </summary>
        /// <param name="timeUntilExpire">Time until the item expires</param>
        /// <returns>Data cache policy</returns>
        IDataCachePolicy StoreLocalAndRemoteWithSynchronization(TimeSpan timeUntilExpire);
    }
}

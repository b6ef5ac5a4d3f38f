namespace PrireNor.Cache.DataCachePolicies
{
    /// <summary>
    /// Data cache policy manager
    /// </summary>
    public interface IDataCachePolicyManager
    {
        /// <summary>
        /// Gets a policy using a item prefix
        /// </summary>
        IDataCachePolicy GetPolicyFromPrefix(string prefix);
    }
}

using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Cache.DataCachePolicies
{
    /// <summary>
    /// To improve backwards compatibility (no need to modify factory methods),
    /// and avoid hacks in legacy code (i.e. having to instantiate some objects with 'new')
    /// making unessessary modifications, this singleton class exposes a 
    /// reference to the instance of DataCacheManager.
    /// </summary>
    public class DataCacheManagerServiceLocator : GlobalLazyComponentForLegacyCode<IDataCacheManager>
    {

    }
}

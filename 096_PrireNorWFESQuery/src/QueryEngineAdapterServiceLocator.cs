using Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Query
{
    /// <summary>
    /// Service Locator for the PerAppDomain IQueryEngineAdapter
    /// </summary>
    internal class QueryEngineAdapterServiceLocator : GlobalLazyComponentForLegacyCode<IQueryEngineAdapter>
    {
    }
}

using Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Query
{
    /// <summary>
    /// ServiceLocator class for explicit assignament of QueryFacade
    /// </summary>
    public class QueryFacadeServiceLocator : GlobalLazyComponentForLegacyCode<IQueryFacade>
    {
    }
}

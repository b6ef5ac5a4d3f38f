/*
 * Constructing this class evaluates the business key selection once.
 */
using Prirenor.Injection.Attributes;

namespace PrireNor.Analysis.ClientFacade.ReportsKeyFacade
{
    /// <summary>
    /// Public Reports Key
    /// </summary>
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class PublicReportsKey
    {
        public PublicReportsKey()
        {
            // The result is discarded; the call reads EnableInlineDataMartForAnalytics and
            // DataStoreEnabled.
            ReportsKeyLogicSelector.GetBusinessKeyLogic();
        }
    }
}

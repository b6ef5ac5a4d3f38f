/*
 * Constructing this class evaluates the embedded-process key selection once.
 */
using Prirenor.Injection.Attributes;

namespace PrireNor.Analysis.ClientFacade.ReportsKeyFacade
{
    /// <summary>
    /// PublicEmbeddedProcessesReportsKey
    /// </summary>
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class PublicEmbeddedProcessesReportsKey
    {
        public PublicEmbeddedProcessesReportsKey()
        {
            // The returned key is discarded; only the settings read takes place.
            ReportsKeyLogicSelector.GetEmbeddedProcessKeyLogic();
        }
    }
}

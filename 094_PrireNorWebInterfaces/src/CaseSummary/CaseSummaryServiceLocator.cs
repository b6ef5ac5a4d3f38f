using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.CaseSummary
{
    /// <summary>
    /// Service Locator for Case Summary manager.
    /// </summary>
    public class CaseSummaryServiceLocator : GlobalLazyComponentForLegacyCode<ICaseSummaryFacade>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CaseSummaryServiceLocator"/> class.
        /// </summary>
        public CaseSummaryServiceLocator()
        { }
    }
}

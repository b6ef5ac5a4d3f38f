using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.BusinessRules
{
    /// <summary>
    /// Service Locator for Rules Manager.
    /// </summary>
    public class RulesManagerServiceLocator : GlobalLazyComponentForLegacyCode<IRuleManager>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RulesManagerServiceLocator"/> class.
        /// </summary>
        public RulesManagerServiceLocator()
        {
        }
    }
}

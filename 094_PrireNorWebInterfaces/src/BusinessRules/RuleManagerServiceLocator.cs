using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.BusinessRules
{
    /// <summary>
    /// Service Locator for Rule Manager.
    /// </summary>
    public class RuleManagerServiceLocator : GlobalLazyComponentForLegacyCode<IRuleManager>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RuleManagerServiceLocator"/> class.
        /// </summary>
        public RuleManagerServiceLocator()
        {
        }
    }
}

using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.BusinessRules
{
    /// <summary>
    /// Service Locator for Component Library Manager.
    /// </summary>
    public class ComponentLibraryServiceLocator : GlobalLazyComponentForLegacyCode<IComponentManagerFactory>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentLibraryServiceLocator"/> class.
        /// </summary>
        public ComponentLibraryServiceLocator()
        {
        }
    }
}

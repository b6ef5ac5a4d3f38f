using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.Deploy
{
    /// <summary>
    /// Service Locator for Deploy Manager.
    /// </summary>
    public class DeployManagerServiceLocator : GlobalLazyComponentForLegacyCode<IDeployManager>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeployManagerServiceLocator"/> class.
        /// </summary>
        public DeployManagerServiceLocator()
        {
        }
    }
}

/*
 * Holds the policy manager and authorization manager handed to the constructor and exposes them
 * through read-only properties, serving as the application object for both application interfaces.
 */
using PrireNor.Defs.Authorization;
using PrireNor.Rules.BusinessPolicies;
using Prirenor.Injection.Registration;

namespace PrireNor.UI
{
    public class LorbeRiaApplication : IApplication, PrireNor.Web.Injection.IRestApplication
    {
        private IWebAppPolicyManager _webPolicyManager;
        private IWebAppAuthorizationManager _authorizationManager;

        public IWebAppPolicyManager PolicyManager
        {
            get
            {
                return _webPolicyManager;
            }
        }

        public IWebAppAuthorizationManager AuthorizationManager
        {
            get
            {
                return _authorizationManager;
            }
        }

        /// <summary>
        /// Both arguments are stored as given, so each property returns exactly the instance passed
        /// here.
        /// </summary>
        public LorbeRiaApplication(IWebAppPolicyManager webPolicyManager, IWebAppAuthorizationManager authorizationManager)
        {
            this._webPolicyManager = webPolicyManager;
            this._authorizationManager = authorizationManager;
        }

        /// <summary>
        /// Releases nothing, and does not dispose the two managers it was given.
        /// </summary>
        public void Dispose()
        {

        }
    }
}

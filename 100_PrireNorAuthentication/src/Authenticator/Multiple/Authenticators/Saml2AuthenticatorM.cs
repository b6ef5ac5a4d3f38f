/*
 * Runs the SAML2 federated authenticator for one domain in a multi-domain setup. The shared
 * services pass to the base provider, while the domain's SamlFederateOptions and active domain are
 * stored here. Saml2Settings is overridden to return those stored options.
 */
using PrireNor.Authentication.Options;
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Authentication.Util;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.BL;
using PrireNor.OAuth2;
using PrireNor.Saml2.DA;

namespace PrireNor.Authentication.Authenticator.Multiple.Authenticators
{
    internal class Saml2AuthenticatorM : Saml2AuthenticatorProvider
    {        
        public override PrireNor.Defs.Authentication.SamlFederateOptions Saml2Settings => BaseSettingsForMultiple;

        internal Saml2AuthenticatorM(
            IOptionsManager optionsManager,
            IAuthenticationUtilities util,
            ISubTypeAuthenticatorSessionValidationMethodResolver sessionValidationMethodFactory,
            IAssertionSessionHandlerDataAccess assertionSessionHandlerDataAccess,
            PrireNor.Defs.Authentication.SamlFederateOptions saml2Settings, 
            string activeDomain,
            IBLApplicationSettings applicationSettings,
            IOAuth2AuthorizationServer oauth2AuthorizationServer
            ) : base(optionsManager, util, sessionValidationMethodFactory, assertionSessionHandlerDataAccess, applicationSettings, oauth2AuthorizationServer)
        {
            // Assigned after the base constructor has run.
            BaseSettingsForMultiple = saml2Settings;
            _activeDomain = activeDomain;
        }
    }
}

/*
 * Runs the ADFS 4 implicit flow for one domain in a multi-domain setup. The shared OAuth2 services
 * go to the base provider, while the domain's OAuth2GrantOptions and active domain are stored
 * here. OAuth2GrantSettings is overridden to return the stored options, so the base implicit flow
 * reads this domain's values.
 */
using PrireNor.Authentication.Authenticator.OAuth2.Providers.ADFS4.Flows;
using PrireNor.Authentication.Options;
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Authentication.Util;
using PrireNor.Defs.Authentication.OAuth2;
using PrireNor.OAuth2;
using PrireNor.OAuth2.OpenId;

namespace PrireNor.Authentication.Authenticator.Multiple.Authenticators
{
    internal class OAuth2ADFS4ImplicitAuthenticatorM : ADFS4ImplicitFlowProvider
    {
        public override PrireNor.Defs.Authentication.OAuth2.OAuth2GrantOptions OAuth2GrantSettings { get => BaseSettingsForMultiple; }

        internal OAuth2ADFS4ImplicitAuthenticatorM(IOAuth2AuthorizationServer oauth2AuthorizationServer,
                                                    IOAuth2Tools tools,
                                                    IAuthenticatorSessionValidationMethodResolver sessionValidationMethodFactory,
                                                    IAuthenticationUtilities authUtil,
                                                    IOptionsManager optionsManager,
                                                    IJWTTool jwtTool,
                                                    PrireNor.Defs.Authentication.OAuth2.OAuth2GrantOptions oauth2GrantSettings,
                                                    string activeDomain) : base(oauth2AuthorizationServer, tools, sessionValidationMethodFactory, authUtil, optionsManager, jwtTool)
        {
            // Set after the base constructor has run, so the grant settings are only readable from
            // then on.
            BaseSettingsForMultiple = oauth2GrantSettings;
            _activeDomain = activeDomain;
        }

    }
}

/*
 * Runs the custom authenticator with settings for one domain among several. The constructor stores
 * the domain's CustomOptions and active domain, and CustomSettings returns those stored options,
 * so base-class logic reads this domain's values.
 */
using PrireNor.Authentication.Options;
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Authentication.Util;
using PrireNor.Defs.Authentication;

namespace PrireNor.Authentication.Authenticator.Multiple.Authenticators
{
    internal class CustomAuthenticatorM : CustomAuthenticator
    {
        public override PrireNor.Defs.Authentication.CustomOptions CustomSettings => BaseSettingsForMultiple;

        internal CustomAuthenticatorM(IOptionsManager optionsManager, IAuthenticatorSessionValidationMethodResolver sessionValidationMethodFactory, IAuthenticationUtilities util, PrireNor.Defs.Authentication.CustomOptions customSettings, string activeDomain)
            : base(optionsManager, sessionValidationMethodFactory, util)
        {
            // The settings are available only after this constructor body has run.
            BaseSettingsForMultiple = customSettings;
            _activeDomain = activeDomain;
        }
    }
}

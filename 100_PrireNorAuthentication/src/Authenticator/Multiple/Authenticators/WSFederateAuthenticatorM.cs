/*
 * Runs the WS-Federation authenticator for one domain in a multi-domain setup. It stores that
 * domain's WSFederateOptions and active domain, and exposes the options through the overridden
 * WSFederateSettings.
 */
using PrireNor.Authentication.Options;
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Authentication.Util;

namespace PrireNor.Authentication.Authenticator.Multiple.Authenticators
{
    internal class WSFederateAuthenticatorM : WSFederateAuthenticatorProvider
    {        
        public override PrireNor.Defs.Authentication.WSFederateOptions WSFederateSettings => BaseSettingsForMultiple;

        internal WSFederateAuthenticatorM(IOptionsManager optionsManager, ISubTypeAuthenticatorSessionValidationMethodResolver sessionValidationMethodFactory, IAuthenticationUtilities util, PrireNor.Defs.Authentication.WSFederateOptions wsFederateSettings, string activeDomain) : base(optionsManager, sessionValidationMethodFactory, util)
        {
            BaseSettingsForMultiple = wsFederateSettings;
            _activeDomain = activeDomain;
        }
    }
}

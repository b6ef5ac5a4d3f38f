/*
 * Runs the Windows authenticator for one domain in a multi-domain setup. The MFA utilities and the
 * authentication service pass to the base class, while the domain's WindowsOptions and active
 * domain are stored here. WindowsSettings is overridden to return the stored options.
 */
using PrireNor.Authentication.Authenticator.MFA.Utils;
using PrireNor.Authentication.Options;
using PrireNor.Authentication.Service;
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Authentication.Util;
using PrireNor.Defs.Authentication;

namespace PrireNor.Authentication.Authenticator.Multiple.Authenticators
{
    internal class WindowsAuthenticatorM : WindowsAuthenticator
    {        
        public override PrireNor.Defs.Authentication.WindowsOptions WindowsSettings => BaseSettingsForMultiple;

        internal WindowsAuthenticatorM(
            IOptionsManager optionsManager, 
            IAuthenticatorSessionValidationMethodResolver sessionValidationMethodFactory, 
            IAuthenticationUtilities util,
            IMFAUtilities mfaUtilities,
            IAuthenticationService authService,
            PrireNor.Defs.Authentication.WindowsOptions windowsSettings, 
            string activeDomain) : base(optionsManager, sessionValidationMethodFactory, util, mfaUtilities, authService)
        {
            // Assigned after the base constructor has run.
            BaseSettingsForMultiple = windowsSettings;
            _activeDomain = activeDomain;
        }
    }
}

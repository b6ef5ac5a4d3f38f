/*
 * Runs the built-in Prirenor authenticator for one domain in a multi-domain setup. All services,
 * including password policy, cache control, logging and MFA utilities, go to the base
 * authenticator unchanged. The per-domain PrirenorOptions and the active domain name are stored
 * here and exposed through the overridden PrirenorSettings.
 */
using PrireNor.Authentication.Authenticator.MFA.Utils;
using PrireNor.Authentication.Cache;
using PrireNor.Authentication.Options;
using PrireNor.Authentication.PasswordPolicy;
using PrireNor.Authentication.Service;
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Authentication.Util;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.BAEnvironment;
using PrireNor.Log;
using Prirenor.MD.Services.Metadata;

namespace PrireNor.Authentication.Authenticator.Multiple.Authenticators
{
    internal class PrirenorAuthenticatorM : PrireNorAuthenticator
    {
        /// <summary>
        /// Returns the settings injected for this domain, so base-class logic that reads
        /// PrirenorSettings sees the per-domain values.
        /// </summary>
        public override PrireNor.Defs.Authentication.PrirenorOptions PrirenorSettings => BaseSettingsForMultiple;

        internal PrirenorAuthenticatorM(IOptionsManager optionsManager, IMetadataRelationalFacade relationalMetadata, IPasswordPolicyService passwordPolicyService, IAuthenticatorSessionValidationMethodResolver sessionValidationMethodFactory, ICacheAuthenticationControl cacheControl, IAuthenticationUtilities util, AuthLogService loggerService, IAuthenticationService authService, IBusinessEnvironmentService businessEnvironmentService, IMFAUtilities mfaUtilities, PrireNor.Defs.Authentication.PrirenorOptions prirenorSettings, string activeDomain)
            : base(optionsManager, relationalMetadata, passwordPolicyService, sessionValidationMethodFactory, cacheControl, util, loggerService, authService, businessEnvironmentService, mfaUtilities)
        {
            // The domain is set before the settings; both are set only once the base constructor
            // has finished.
            _activeDomain = activeDomain;
            BaseSettingsForMultiple = prirenorSettings;
        }
    }
}

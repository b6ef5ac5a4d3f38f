/*
 * Sends a one-time multifactor verification code for a sign-in that is already under way.
 * SendVerify resolves the provider named by the caller and validates the MFA cookie to recover the
 * username and domain. The utilities then decide whether another code may be sent under the
 * attempt limit, after which the provider creates and stores a verification record, the
 * authentication cookie is refreshed and the provider delivers the code. Each failure branch logs
 * a trace and fills only the response message, which GetErrorMessage swaps for localized generic
 * text unless the domain allows detailed errors.
 */
using PrireNor.Authentication.Authenticator.MFA.Model;
using PrireNor.Authentication.Authenticator.MFA.Providers;
using PrireNor.Authentication.Authenticator.MFA.Utils;
using PrireNor.Authentication.Options;
using PrireNor.Authentication.Service;
using PrireNor.Authentication.Util;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.Authentication;
using PrireNor.Configuration;
using PrireNor.Organization;
using Prirenor.Injection.Attributes;
using Prirenor.Trace;
using System;
using System.Globalization;
using System.Web;

namespace PrireNor.Authentication.Authenticator.MFA
{
    /// <summary>
    /// Service to send MFA code
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.LifetimeScoped)]
    public class MFAService : IMFAService
    {
        /// <summary>
        /// Maps MFATypes values to provider implementations; reached only through
        /// GetInstanceProvider.
        /// </summary>
        private readonly IMFAProviderTypesFactory _mfaProviderTypesFactory;

        private readonly IMFAUtilities _mfaUtilities;

        private readonly IAuthenticationUtilities _util;

        /// <summary>
        /// Environment parameters fetched once in the constructor; SendVerify reads SmsAttempts
        /// from them.
        /// </summary>
        private readonly Prirenor.Metadata.Configuration.Environment.Environment _environment;

        private readonly IAuthenticationService _authServices;

        /// <summary>
        /// Built in the constructor rather than injected, using the options manager and the
        /// Authentication trace category.
        /// </summary>
        private readonly IAuthenticationLogger _authenticationLogger;

        private readonly IResourceCatalog _iResourceCatalog;

        public MFAService(
            IMFAProviderTypesFactory mfaProviderTypesFactory,
            IMFAUtilities mfaUtilities,
            IOptionsManager optionsManager,
            IAuthenticationUtilities util,
            IConfigurationManager configurationManager,
            IAuthenticationService authServices,
            IResourceCatalog iResourceCatalog
            )
        {
            _mfaProviderTypesFactory = mfaProviderTypesFactory;
            _mfaUtilities = mfaUtilities;
            _util = util;
            // Fetched once here and reused by every SendVerify call on this instance.
            _environment = configurationManager.GetEnvironmentParams();
            _authServices = authServices;
            _authenticationLogger = new AuthenticationLogger(optionsManager, PrireNorTraces.Authentication);
            _iResourceCatalog = iResourceCatalog;
        }

        /// <summary>
        /// Send MFA code
        /// </summary>
        /// <param name="providerType">Provider type</param>
        /// <param name="context">Context info</param>
        /// <returns>Response with a result</returns>
        public SendMessageResponse SendVerify(string providerType, HttpContext context)
        {
            _authenticationLogger.TraceInfo($"BEGIN: MFAService->Send verification code: {providerType}");
            // Null when the name does not parse to an MFATypes value, which sends control to the
            // unsupported-provider branch.
            IMFAProviderTypes providerInstance = GetInstanceProvider(providerType);
            // On every failure branch this fresh object is returned with only Message set; on the
            // success path MFASend's result replaces it.
            SendMessageResponse response = new SendMessageResponse();
            // Resolved before the provider check so that even the unsupported-provider message
            // comes out in the user's UI language.
            CultureInfo culture = _authServices.GetCurrentUICulture(null, context);
            if (providerInstance != null)
            {
                // Passed by ref so ValidateMFACookie can fill Username and Domain; the
                // invalid-cookie branch logs these fields whatever state they were left in.
                var mfaVerification = new MFAVerification();
                ValidateMFACookieResponse validateCookie = _mfaUtilities.ValidateMFACookie(context, ref mfaVerification, culture.Name);
                if (!validateCookie.HasError)
                {
                    // A zero or negative setting falls back to the default: SmsAttempts 0 uses
                    // MFADefaultConstants.ATTEMPTS, while SmsAttempts 5 uses 5.
                    int attempts = _environment.Params.SmsAttempts > 0 ?
                        _environment.Params.SmsAttempts : MFADefaultConstants.ATTEMPTS;
                    // Decides from username, domain and the attempt limit whether another code may
                    // be sent now; on refusal its ErrorMessage becomes the response message.
                    var responseSendCodeValidation = _mfaUtilities.SendCodeValidation(mfaVerification.Username, mfaVerification.Domain, attempts, context, culture.Name);
                    if (responseSendCodeValidation.Success)
                    {
                        try
                        {
                            // The user record gives the provider its contact details, such as the
                            // cellphone for SMS.
                            CUser user = _util.GetUserForAuthentication(mfaVerification.Domain, mfaVerification.Username);
                            // Replaces the cookie-derived object with the newly stored record,
                            // which carries the generated code and the sender and recipient
                            // addresses.
                            mfaVerification = providerInstance.MFASave(user, culture.Name);
                            // The cookie is refreshed after the record is saved and before
                            // delivery, so it is already updated even if the send below fails.
                            _mfaUtilities.UpdateAuthenticationCookie(mfaVerification.Username,
                                                                    mfaVerification.Domain,
                                                                    context);
                            // The provider's response becomes the result, including its Success
                            // flag and message.
                            response = providerInstance.MFASend(mfaVerification, culture.Name);
                            if (response.HasError)
                            {
                                _authenticationLogger.TraceInfo($"MFAService->Can't send code, {responseSendCodeValidation.ErrorMessage}:{providerType}\\{mfaVerification.Domain}\\{mfaVerification.Username}");
                                // Keeps the provider's detailed message only when the domain
                                // allows detailed errors; otherwise the generic cannot-send text
                                // is used.
                                response.Message = GetErrorMessage(response.Message,
                                    _iResourceCatalog.GetResource(culture.Name, "workportal-login-multifactor-error-cannot-send-code"), mfaVerification.Domain);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception from loading the user, saving, refreshing the cookie
                            // or sending ends here; the response keeps its latest value and only
                            // its message changes.
                            _authenticationLogger.TraceInfo($"MFAService->Can't send code, {ex.Message}:{providerType}\\{mfaVerification.Domain}\\{mfaVerification.Username}");
                            response.Message = GetErrorMessage(ex.Message,
                                _iResourceCatalog.GetResource(culture.Name, "workportal-login-multifactor-error-cannot-send-code"), mfaVerification.Domain);
                        }
                    }
                    else
                    {
                        _authenticationLogger.TraceInfo($"MFAService->Can't send code, {responseSendCodeValidation.ErrorMessage}:{providerType}\\{mfaVerification.Domain}\\{mfaVerification.Username}");
                        response.Message = GetErrorMessage(responseSendCodeValidation.ErrorMessage,
                            _iResourceCatalog.GetResource(culture.Name, "workportal-login-multifactor-error-cannot-send-code"), mfaVerification.Domain);
                    }
                }
                else
                {
                    // The cookie check failed, so nothing is saved or sent.
                    _authenticationLogger.TraceInfo($"MFAService->{validateCookie.Error}: {providerType}\\{mfaVerification.Domain}\\{mfaVerification.Username}");
                    response.Message = GetErrorMessage(validateCookie.Error,
                        _iResourceCatalog.GetResource(culture.Name, "workportal-login-multifactor-error-invalid-auth-cookie"), mfaVerification.Domain);
                }
            }
            else
            {
                // Not localized through GetErrorMessage: this branch always uses the generic
                // resource text, because no domain is known yet.
                _authenticationLogger.TraceInfo($"MFAService->Provider type null or not supported: {providerType}");
                response.Message = (_iResourceCatalog).GetResource(culture.Name, "workportal-login-multifactor-error-provider-not-support");
            }
            _authenticationLogger.TraceInfo($"END: MFAService->Send verification code: {providerType}");
            return response;
        }
        /// <summary>
        /// GetInstanceProvider
        /// </summary>
        /// <param name="providerType"></param>
        /// <returns></returns>
        private IMFAProviderTypes GetInstanceProvider(string providerType)
        {
            // Parsing ignores case, so "sms" and "SMS" both match; Enum.TryParse also accepts
            // numeric strings, and a null or unknown name yields null.
            if (Enum.TryParse<MFATypes>(providerType, true, out MFATypes type))
            {
                return _mfaProviderTypesFactory.GetInstance(type);
            }
            return null;
        }
        /// <summary>
        /// GetErrorMessage
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <param name="genericError"></param>
        /// <param name="domain"></param>
        /// <returns></returns>
        private string GetErrorMessage(string errorMessage, string genericError, string domain)
        {
            // Chooses per domain: with detailed messages disabled the localized genericError wins,
            // otherwise the raw errorMessage is passed through.
            if (!_authServices.ShowDetailedAuthenticationErrorMessages(domain))
            {
                return genericError;
            }
            return errorMessage;
        }
    }
}

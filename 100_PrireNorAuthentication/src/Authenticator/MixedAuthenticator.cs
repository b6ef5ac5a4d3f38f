using System;
using System.Globalization;
using Prirenor.Injection.Attributes;
using PrireNor.Authentication.Authenticator.MFA.Model;
using PrireNor.Authentication.Authenticator.MFA.Utils;
using PrireNor.Authentication.Options;
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Authentication.Util;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using Prirenor.Interfaces.AuthLog;
using PrireNor.Organization;
using PrireNor.Authentication.Service;
using Prirenor.MD.Services.Forms;
#if NET50
#endif
#if NETFRAMEWORK
using System.Web;
#endif

namespace PrireNor.Authentication.Authenticator
{
    [DefaultLifetimeScope(LifetimeScopeType.Default)]
    public class MixedAuthenticator : IAuthenticator
    {
        private readonly PrireNorAuthenticator _prirenorAuthenticator;
        private readonly IAuthenticator _otherAuthenticator;
        private readonly IOptionsManager _optionsManager;
        private readonly IAuthenticatorSessionValidationMethodResolver _sessionValidationMethodFactory;
        private readonly IAuthenticationUtilities _util;
        private readonly IAuthenticationLogger _authenticationLogger;
        private readonly IMFAUtilities _mfaUtilities;
        private readonly IAuthenticationService _authService;

        private const string DefaultLoginOption = "alwaysAsk";

        protected string _activeDomain;

        public EAuthenticationType AuthenticationType => EAuthenticationType.Mixed;

        public EAuthenticationSubType AuthenticationSubType => EAuthenticationSubType.Unknown;

        public ISessionValidationMethod SessionValidationMethod =>
            _sessionValidationMethodFactory.GetInstance(AuthenticationType);

        public MixedOptions MixedSettings => _optionsManager.GetOptions<MixedOptions>();

        public bool ShowDetailedAuthenticationErrorMessages =>
            _prirenorAuthenticator.ShowDetailedAuthenticationErrorMessages
            || _otherAuthenticator.ShowDetailedAuthenticationErrorMessages;

        public int SessionTimeoutInMinutes => _prirenorAuthenticator.SessionTimeoutInMinutes;

        public bool IsFormsAuthenticationEnabled => MixedSettings.FormsAuthenticationEnabled;

        public string FormsAuthenticationCookieName =>
            !MixedSettings.FormsAuthenticationEnabled ? null : MixedSettings.FormsAuthenticationCookieName;

        public string FormsAuthenticationCookieDomain =>
            !MixedSettings.FormsAuthenticationEnabled ? null : MixedSettings.FormsAuthenticationCookieDomain;

        public string FormsAuthenticationRedirectLoginPage =>
            !MixedSettings.FormsAuthenticationEnabled ? null : MixedSettings.FormsAuthenticationRedirectLoginPage;

        public string ActiveDomain => _activeDomain;

        public CookieType CookieType => CookieType.Persistent;

        public MixedAuthenticator(IAuthenticatorFactory authenticatorFactory, IOptionsManager optionsManager, IAuthenticatorSessionValidationMethodResolver sessionValidationMethodFactory,
            IAuthenticationUtilities util, IAuthenticationService authService, IMFAUtilities mfaUtilities)
        {
            _optionsManager = optionsManager;
            _prirenorAuthenticator = authenticatorFactory.GetInstance(EAuthenticationType.PrireNor) as PrireNorAuthenticator;
            _otherAuthenticator = authenticatorFactory.GetInstance(GetSecondaryAuthenticationType());
            _sessionValidationMethodFactory = sessionValidationMethodFactory;
            _util = util;
            _authenticationLogger = new AuthenticationLogger(optionsManager, Prirenor.Trace.PrireNorTraces.Authentication);
            _authService = authService;
            _mfaUtilities = mfaUtilities;
        }

        /// <summary>
        /// Authenticates with name password.
        /// </summary>
        /// <param name="parameters">List of credentials from user.</param>
        /// <param name="httpContext">An object variable of type Object for Asp.Net applications or null for other kinds of applications</param>
        /// <param name="errorMessage">ref. Error message, contains the message of the exception</param>
        /// <returns>True if is authenticated</returns>
        public AuthenticatorResponse authenticate(CredentialsFromUser parameters, HttpContext httpContext,
            ref string errorMessage)
        {
            _authenticationLogger.TraceInfo(
                "BEGIN: MixedAuthenticator->authenticate. " + parameters.Domain + "\\" + parameters.UserName +
                ", IP:" + parameters.HostIp + ".");

            LoadCredentialsAccordingToAuthenticationMethod(ref parameters, httpContext);

            if (IsPrirenorDomain(parameters.Domain))
            {
                return _prirenorAuthenticator.authenticate(parameters, httpContext, ref errorMessage);
            }

            return _otherAuthenticator.authenticate(parameters, httpContext, ref errorMessage);
        }

        public AuthenticatorResponse AuthenticateWithMFA(string code, string hostIp, HttpContext httpContext, ref string errorMessage)
        {
            var response = new AuthenticatorResponse();
            MFAVerification model = new MFAVerification() { Code = code };
            _authenticationLogger.TraceInfo($"BEGIN: MixedAuthenticator->Mixed MFA validation: IP:{hostIp}");
            CultureInfo culture = _authService.GetCurrentUICulture(null, httpContext);
            var mfaValidationResponse = _mfaUtilities.ValidateMFACookie(httpContext, ref model, culture.Name);
            if (mfaValidationResponse.Success)
            {
                _authenticationLogger.TraceInfo($"END: MixedAuthenticator->Mixed MFA validation: IP:{hostIp}");

                if (IsPrirenorDomain(model.Domain))
                {
                    return _prirenorAuthenticator.AuthenticateWithMFA(code, hostIp, httpContext, ref errorMessage);
                }

                return _otherAuthenticator.AuthenticateWithMFA(code, hostIp, httpContext, ref errorMessage);
            }
            else
            {
                SetErrorResponseMFA(response, mfaValidationResponse.Error, "Error validating the cookie");
                return response;
            }

        }

        /// <summary>
        /// Allows PrireNor users to Log off
        /// </summary>
        /// <param name="parameters">List of credentials from user.</param>
        /// <param name="sourceLogout">Source that originated the logout</param>
        /// <param name="httpContext">An object variable of type Object for Asp.Net applications or null for other kinds of applications</param>
        /// <returns>Returns true if user is logged off of false otherwise</returns>
        public LogOutResponse logOff(CredentialsFromUser parameters, string sourceLogout, HttpContext httpContext)
        {
            _authenticationLogger.TraceInfo(
                "BEGIN: MixedAuthenticator->logOff. " + parameters.Domain + "\\" + parameters.UserName + ", IP:" +
                parameters.HostIp + ".");

            if (IsPrirenorDomain(parameters.Domain))
            {
                return _prirenorAuthenticator.logOff(parameters, sourceLogout, httpContext);
            }

            return _otherAuthenticator.logOff(parameters, sourceLogout, httpContext);
        }

        /// <summary>
        /// Allows users to change his password, is necessary introduce old password.
        /// </summary>
        public bool changePassword(string domain, string username, string hostIp, string sOldPassword,
            string sNewPassword, ref string errorMessage)
        {
            _authenticationLogger.TraceInfo(
                "BEGIN: MixedAuthenticator->changePassword. " + domain + "\\" + username + ", IP:" + hostIp + ".");

            if (!IsPrirenorDomain(domain))
            {
                return _otherAuthenticator.changePassword(domain, username, hostIp, sOldPassword, sNewPassword, ref errorMessage);
            }

            return _prirenorAuthenticator.changePassword(domain, username, hostIp, sOldPassword, sNewPassword, ref errorMessage);
        }

        public bool changePassword(string domain, string username, string hostIp, string sOldPassword,
            string sNewPassword, string sSecretQuestion, string sSecretAnswer,
            ref string errorMessage)
        {
            _authenticationLogger.TraceInfo(
                "BEGIN: MixedAuthenticator->changePassword. " + domain + "\\" + username + ", IP:" + hostIp + ".");

            if (!IsPrirenorDomain(domain))
            {
                return _otherAuthenticator.changePassword(domain, username, hostIp, sOldPassword, sNewPassword, sSecretQuestion, sSecretAnswer, ref errorMessage);
            }

            return _prirenorAuthenticator.changePassword(domain, username, hostIp, sOldPassword, sNewPassword, sSecretQuestion, sSecretAnswer, ref errorMessage);
        }

        /// <summary>
        /// Adds to authentication log.
        /// </summary>
        public void AddToAuthenticationLog(int idUser, string domain, string username, string sIpAddress,
            AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype, bool forceLog)
        {
            if (IsPrirenorDomain(domain))
            {
                _prirenorAuthenticator.AddToAuthenticationLog(idUser, domain, username,
                    sIpAddress, authEventLogtype, authEventLogSubtype, forceLog);
            }
            else
            {
                _otherAuthenticator.AddToAuthenticationLog(idUser, domain, username,
                    sIpAddress, authEventLogtype, authEventLogSubtype, forceLog);
            }
        }

        public SessionValidationMethodResponse ValidateRequest(HttpContext httpContext)
        {
            var response = _prirenorAuthenticator.ValidateRequest(httpContext);

            if (!response.IsAuthenticated)
            {
                response = _otherAuthenticator.ValidateRequest(httpContext);
            }

            return response;
        }

        public string CurrentDomainAndUsername(HttpContext httpContext)
        {
            var domainAndUsername = _prirenorAuthenticator.CurrentDomainAndUsername(httpContext);

            if (string.IsNullOrEmpty(domainAndUsername))
            {
                domainAndUsername = _otherAuthenticator.CurrentDomainAndUsername(httpContext);
            }

            return domainAndUsername;
        }

        public IAuthenticator GetAuthenticatorByDomain(string domain)
        {
            return IsPrirenorDomain(domain) ? _prirenorAuthenticator : _otherAuthenticator;
        }

        private void LoadCredentialsAccordingToAuthenticationMethod(ref CredentialsFromUser parameters, HttpContext httpContext)
        {
            if (_otherAuthenticator is WindowsAuthenticator)
            {
                var domainAndUserName = GetDomainAndUsernameFromPrincipal(httpContext);

                if ((string.IsNullOrEmpty(parameters.Domain) || "domain".Equals(parameters.Domain))
                    && string.IsNullOrEmpty(parameters.UserName)
                    && !string.IsNullOrEmpty(domainAndUserName))
                {
                    parameters.Domain = _util.ExtractDomain(domainAndUserName);
                    parameters.UserName = _util.ExtractUsername(domainAndUserName);
                }
            }
        }

        private bool IsPrirenorDomain(string domain)
        {
            return MixedSettings.Domain.Equals(domain, StringComparison.InvariantCultureIgnoreCase);
        }

        private EAuthenticationType GetSecondaryAuthenticationType()
        {
            try
            {
                return (EAuthenticationType)Enum.Parse(typeof(EAuthenticationType), MixedSettings.OtherAuthenticationType);
            }
            catch (Exception)
            {
                throw new WrongAuthenticationException();
            }
        }

        public string GetDomainAndUsernameFromPrincipal(HttpContext httpContext)
        {
            _authenticationLogger.TraceInfo("BEGIN: MixedAuthenticator->GetDomainAndUsernameFromPrincipal.");

            var result = string.Empty;

            if (httpContext != null && httpContext.User != null && httpContext.User.Identity != null && httpContext.User.Identity.IsAuthenticated)
            {
                result = AuthenticationTools.GetDomainAndUsernameFromPrincipal(httpContext.User);
            }

            _authenticationLogger.TraceInfo($"END: MixedAuthenticator->GetDomainAndUsernameFromPrincipal: {result}.");

            return result;
        }

        private void SetErrorResponseMFA(AuthenticatorResponse response, string errorMessage, string genericError)
        {
            response.Authenticate = false;
            response.CredentialsSuccess = false;
            response.IsMultiFactorAuthenticationEnabled = false;
            response.ErrorMessage = GetErrorMessage(errorMessage, genericError);
        }

        private string GetErrorMessage(string errorMessage, string genericError)
        {
            return ShowDetailedAuthenticationErrorMessages ? errorMessage : genericError;
        }
    }
}

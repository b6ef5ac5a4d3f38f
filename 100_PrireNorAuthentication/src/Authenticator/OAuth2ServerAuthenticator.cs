using System.Web;
using Prirenor.Interfaces.AuthLog;
using Prirenor.MD.Services.Forms;
using Prirenor.Trace;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using PrireNor.Authentication.Extensions;
using PrireNor.Authentication.Options;
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Defs.Authentication;
using PrireNor.OAuth2;
using EventSubType = Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;

namespace PrireNor.Authentication.Authenticator
{
    /// <summary>
    /// OAuth2 Authorizator.
    /// </summary>
    [Prirenor.Injection.Attributes.DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public class OAuth2ServerAuthenticator : IAuthenticator
    {
        /// <summary>
        /// Never assigned in the constructor, so it is always null.
        /// </summary>
        private readonly IOAuth2AuthorizationServer _oauth2AuthorizationServer;
        private readonly IAuthenticatorSessionValidationMethodResolver _sessionValidationMethodFactory;
        /// <summary>
        /// Created here rather than injected, with the authentication trace, so it cannot be
        /// replaced through the injector.
        /// </summary>
        private readonly IAuthenticationLogger _authenticationLogger;
        private readonly IOptionsManager _optionsManager;

        /// <summary>
        /// The active domain.
        /// </summary>
        protected string _activeDomain;

        /// <summary>
        /// Fixed type used as the key to resolve the session validation method.
        /// </summary>
        public EAuthenticationType AuthenticationType { get { return EAuthenticationType.OAuth2; } }
        public EAuthenticationSubType AuthenticationSubType { get { return EAuthenticationSubType.Unknown; } }

        /// <summary>
        /// Gets the authenticator session validation method.
        /// </summary>
        /// <value>The authenticator session validation method.</value>
        public ISessionValidationMethod SessionValidationMethod { get { return _sessionValidationMethodFactory.GetInstance(AuthenticationType); } }

        /// <summary>
        /// Determine if its necessary give detailed authentication error messages.
        /// In Authenticator based on Log on, its necessary to determine if the log on error messages are detailed or undetailed (anyway, it can't be displayed the "username not found" error).
        /// </summary>
        /// <value><c>true</c> if [show detailed authentication error messages]; otherwise, <c>false</c>.</value>
        public bool ShowDetailedAuthenticationErrorMessages { get { return false; } }

        /// <summary>
        /// Session timeout in minutes.
        /// </summary>
        /// <value>The session timeout.</value>
        public int SessionTimeoutInMinutes { get { return 20; } }

        /// <summary>
        /// Is the forms authentication enabled with this authenticator?
        /// </summary>
        /// <value><c>true</c> if the forms authentication is enabled; otherwise, <c>false</c>.</value>
        public bool IsFormsAuthenticationEnabled { get { return false; } }

        /// <summary>
        /// Forms authentication cookie name.
        /// </summary>
        /// <value>The name of the forms authentication cookie.</value>
        public string FormsAuthenticationCookieName { get { return null; } }

        /// <summary>
        /// Gets the name of the forms authentication cookie domain.
        /// </summary>
        /// <value>The name of the forms authentication cookie domain.</value>
        public string FormsAuthenticationCookieDomain { get { return null; } }
        /// <summary>
        /// Forms authentication redirect login page.
        /// </summary>
        /// <value>The forms authentication redirect login page.</value>
        public string FormsAuthenticationRedirectLoginPage { get { return null; } }

        /// <summary>
        /// Gets the authenticators active domain.
        /// </summary>
        /// <value>The active domain.</value>
        /// <returns>The Active Domain (the authenticator can return the default domain or saved in a cookie)</returns>
        public string ActiveDomain { get { return _activeDomain; } }

        /// <summary>
        /// Current authenticator cookie type.
        /// </summary>
        /// <value>The type of the cookie.</value>
        public CookieType CookieType { get { return CookieType.Session; } }

        public OAuth2ServerAuthenticator(IOAuth2AuthorizationServer oauth2AuthorizationServer,
            IAuthenticatorSessionValidationMethodResolver sessionValidationMethodFactory, IOptionsManager optionsManager)
        {
            _sessionValidationMethodFactory = sessionValidationMethodFactory;
            _optionsManager = optionsManager;
            // The authorization server parameter is accepted but not stored.
            _authenticationLogger = new AuthenticationLogger(optionsManager, PrireNorTraces.Authentication);
        }

        #region IAuthenticator methods

        /// <summary>
        /// This overload does nothing; logOff writes its entry through the AuditLogInfo overload
        /// instead.
        /// </summary>
        public void AddToAuthenticationLog(int idUser, string domain, string username, string sIpAddress, AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype, bool forceLog = false)
        {
        }

        /// <summary>
        /// Authentications the specified parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="httpContext">The http context.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>Authenticator Response BASE</returns>
        public AuthenticatorResponse authenticate(CredentialsFromUser parameters, HttpContext httpContext, ref string errorMessage)
        {
            // Authentication through this class only returns a response with default values; no
            // credentials are checked and no session is created.
            var auhtenticationResponse = new AuthenticatorResponse();

            return auhtenticationResponse;
        }

        /// <summary>
        /// Allows to change the user password.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="username">The username.</param>
        /// <param name="hostIp">hostIp.</param>
        /// <param name="sOldPassword">sOldPassword.</param>
        /// <param name="sNewPassword">sNewPassword.</param>
        /// <param name="errorMessage"> The error message.</param>
        /// <returns>true or false.</returns>
        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword, ref string errorMessage)
        {
            // Not implemented for this type of authenticator
            return false;
        }

        /// <summary>
        /// Allows to change the user password.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="username">The username.</param>
        /// <param name="hostIp">hostIp.</param>
        /// <param name="sOldPassword">sOldPassword.</param>
        /// <param name="sNewPassword">sNewPassword.</param>
        /// <param name="sSecretQuestion">sSecretQuestion.</param>
        /// <param name="sSecretAnswer">sSecretAnswer.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>
        /// true or false.
        /// </returns>
        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword, string sSecretQuestion, string sSecretAnswer, ref string errorMessage)
        {
            // Not implemented for this type of authenticator
            return false;
        }

        /// <summary>
        /// Logouts the specified context.
        /// </summary>
        /// <param name="parameters">The credentials from user.</param>
        /// <param name="sourceLogout">The source logout.</param>
        /// <param name="httpContext">The http context.</param>
        /// <returns>Log Out Response object.</returns>
        public LogOutResponse logOff(CredentialsFromUser parameters, string sourceLogout, HttpContext httpContext)
        {
            // Logged before the session is invalidated, so the logout is recorded even if
            // invalidation throws. Reads Domain, UserName and HostIp, so a null parameters object
            // throws here.
            this.AddToAuthenticationLog(new AuditLogInfo(parameters.Domain, parameters.UserName, parameters.HostIp, EventSubType.Authentication.Logoff), AuthenticationLogEventType.OnLogOff, AuthenticationLogEventSubType.None);

            // The cookie name is null because forms authentication is disabled for this
            // authenticator.
            SessionValidationMethod.InvalidateSession(sourceLogout, httpContext, FormsAuthenticationCookieName);

            // Logout is reported as true whenever invalidation returns without throwing.
            return new LogOutResponse { Logout = true };
        }

        /// <summary>
        /// Validates the request.
        /// </summary>
        /// <param name="httpContext">The http context.</param>
        /// <returns>The session validation method response.</returns>
        public SessionValidationMethodResponse ValidateRequest(HttpContext httpContext)
        {
            // Passes -1 as the timeout, unlike the 20 minutes reported by SessionTimeoutInMinutes
            // and the 0 passed by the basic HTTP authenticator.
            return SessionValidationMethod.ValidateRequest(-1, CookieType.Session, httpContext, FormsAuthenticationCookieName, IsFormsAuthenticationEnabled);
        }

        /// <summary>
        /// Get the current username an domain.
        /// </summary>
        /// <param name="httpContext">The http context.</param>
        /// <returns>The domain and username.</returns>
        public string CurrentDomainAndUsername(HttpContext httpContext)
        {
            return SessionValidationMethod.CurrentDomainAndUsername(httpContext, FormsAuthenticationCookieName);
        }

        /// <summary>
        /// Authenticate with MFA.
        /// </summary>
        /// <param name="code">The multi factor authentication code.</param>
        /// <param name="hostIp">The IP.</param>
        /// <param name="httpContext">The HTTP context.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>Authenticator Response BASE.</returns>
        public AuthenticatorResponse AuthenticateWithMFA(string code, string hostIp, HttpContext httpContext, ref string errorMessage)
        {
            // Always a failed, non-MFA result; this authenticator has no second factor step.
            return new AuthenticatorResponse { Authenticate = false, CredentialsSuccess = false, IsMultiFactorAuthenticationEnabled = false };
        }

        #endregion IAuthenticator methods
    }
}

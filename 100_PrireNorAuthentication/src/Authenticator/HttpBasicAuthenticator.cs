using System.Web;
using Prirenor.Interfaces.AuthLog;
using Prirenor.MD.Services.Forms;
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Defs.Authentication;

namespace PrireNor.Authentication.Authenticator
{
    /// <summary>
    /// Authentication based on basic HTTP authorization.
    /// </summary>
    [Prirenor.Injection.Attributes.DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public partial class HttpBasicAuthenticator : IAuthenticator
    {
        /// <summary>
        /// Resolves the session validation method by authentication type on every access rather
        /// than holding one instance.
        /// </summary>
        private readonly IAuthenticatorSessionValidationMethodResolver _sessionValidationMethodFactory;

        /// <summary>
        /// The active domain.
        /// </summary>
        protected string _activeDomain;

        /// <summary>
        /// Fixed type used as the key to resolve the session validation method.
        /// </summary>
        public EAuthenticationType AuthenticationType { get { return EAuthenticationType.HttpBasic; } }
        public EAuthenticationSubType AuthenticationSubType { get { return EAuthenticationSubType.Unknown; } }

        /// <summary>
        /// Gets the authenticator session validation method.
        /// </summary>
        /// <value>The authenticator session validation method.</value>
        public ISessionValidationMethod SessionValidationMethod { get { return _sessionValidationMethodFactory.GetInstance(AuthenticationType); } }

        /// <summary>
        /// Determine if its necessary give detailed authentication error messages.
        /// In Authenticator based on Log on, its necessary to determine if the log on error messages are detailed or undetailed (
        /// anyway, it can't be displayed the "username not found" error).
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

        public HttpBasicAuthenticator(IAuthenticatorSessionValidationMethodResolver sessionValidationMethodFactory)
        {
            _sessionValidationMethodFactory = sessionValidationMethodFactory;
        }

        #region IAuthenticator methods

        /// <summary>
        /// Authentications the specified parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="httpContext">The http context.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>
        /// Authenticator Response BASE
        /// </returns>
        public AuthenticatorResponse authenticate(CredentialsFromUser parameters, HttpContext httpContext, ref string errorMessage)
        {
            // Returned with its default values; the outcome of AuthenticateRequest is not
            // reflected in it.
            var auhtenticationResponse = new AuthenticatorResponse();

            // Timeout 0 and a null cookie name are passed because forms authentication is off for
            // this authenticator.
            SessionValidationMethod.AuthenticateRequest(parameters, 0, CookieType.Session, httpContext, FormsAuthenticationCookieName);

            return auhtenticationResponse;
        }

        /// <summary>
        /// Logouts the specified context.
        /// </summary>
        /// <param name="parameters">The context.</param>
        /// <param name="sourceLogout">The source logout.</param>
        /// <param name="httpContext">The http context.</param>
        /// <returns>LogOutResponse.</returns>
        public LogOutResponse logOff(CredentialsFromUser parameters, string sourceLogout, HttpContext httpContext)
        {
            var logOutResponse = new LogOutResponse();

            // The response is returned with defaults, so Logout stays at its default value even
            // after the session is invalidated.
            SessionValidationMethod.InvalidateSession(sourceLogout, httpContext, FormsAuthenticationCookieName);
            return logOutResponse;
        }

        /// <summary>
        /// Validates the request.
        /// </summary>
        /// <param name="httpContext">The http context.</param>
        /// <returns>The session validation method response.</returns>
        public SessionValidationMethodResponse ValidateRequest(HttpContext httpContext)
        {
            // Timeout 0 here, where the OAuth2 server authenticator passes -1; both differ from
            // the 20 minutes reported by SessionTimeoutInMinutes.
            return SessionValidationMethod.ValidateRequest(0, CookieType.Session, httpContext, FormsAuthenticationCookieName, IsFormsAuthenticationEnabled);
        }

        /// <summary>
        /// Get the current username an domain.
        /// </summary>
        /// <param name="httpContext">The http context.</param>
        /// <returns>
        /// The domain and username.
        /// </returns>
        public string CurrentDomainAndUsername(HttpContext httpContext)
        {
            return SessionValidationMethod.CurrentDomainAndUsername(httpContext, FormsAuthenticationCookieName);
        }

        public AuthenticatorResponse AuthenticateWithMFA(string code, string hostIp, HttpContext httpContext, ref string errorMessage)
        {
            // Multi factor authentication is not offered by basic HTTP; always a failed, non-MFA
            // result.
            return new AuthenticatorResponse { Authenticate = false, CredentialsSuccess = false, IsMultiFactorAuthenticationEnabled = false };
        }

        #endregion IAuthenticator methods
    }
}

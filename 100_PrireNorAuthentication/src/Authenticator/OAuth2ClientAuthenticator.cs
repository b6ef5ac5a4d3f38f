using System.Security;
using System.Web;
using Prirenor.Injection.Factories;
using Prirenor.Interfaces.AuthLog;
using Prirenor.MD.Services.Forms;
using PrireNor.Authentication.Authenticator.OAuth2.Providers;
using PrireNor.Authentication.Options;
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Defs.Authentication;
using PrireNor.OAuth2;
using PrireNor.OAuth2.Exceptions;
using PrireNor.OAuth2.Model;

namespace PrireNor.Authentication.Authenticator
{
    /// <summary>
    /// The OAuth2 (as a client) authenticator
    /// </summary>
    public class OAuth2ClientAuthenticator : IAuthenticator, IOAuth2ClientProvider
    {
        /// <summary>
        /// This handles every authenticator operation except the token exchange and the
        /// multi-factor sign-in.
        /// </summary>
        private readonly IAuthenticator _authenticator;
        /// <summary>
        /// This is used only for obtaining the access token from the authorization server.
        /// </summary>
        private readonly IOAuth2ClientProvider _provider;

        /// <summary>
        /// Initializes a new instance of the <see cref="OAuth2ClientAuthenticator" /> class.
        /// </summary>
        /// <param name="optionsManager">The options manager.</param>
        /// <param name="oauth2AuthenticatorFactory">The OAuth2 authenticator factory.</param>
        /// <param name="providerFactory">The OAuth2 client provider factory.</param>
        public OAuth2ClientAuthenticator(IOptionsManager optionsManager,
            IOAuth2AuthenticatorFactory oauth2AuthenticatorFactory, IOAuth2ProviderFactory providerFactory)
        {
            // Both collaborators are resolved from the same active subtype. This keeps the
            // authenticator and the token provider paired for one provider kind. The subtype is
            // read separately for each factory, so a change in the options between the two calls
            // could pair them differently.
            _authenticator = oauth2AuthenticatorFactory.GetInstance(optionsManager.GetActiveSubType());
            // The provider is fixed at construction. A later change of the active subtype does not
            // reach this instance until a new one is built.
            _provider = providerFactory.GetInstance(optionsManager.GetActiveSubType());
        }

        #region Implementation of IAuthenticator

        /// <summary>
        /// Gets the type of the authentication.
        /// </summary>
        /// <value>
        /// The type of the authentication.
        /// </value>
        public EAuthenticationType AuthenticationType
        {
            get { return _authenticator.AuthenticationType; }
        }

        /// <summary>
        /// Gets the subtype of the authentication.
        /// </summary>
        /// <value>
        /// The subtype of the authentication.
        /// </value>
        public EAuthenticationSubType AuthenticationSubType
        {
            get { return _authenticator.AuthenticationSubType; }
        }

        /// <summary>
        /// Gets the session validation method.
        /// </summary>
        /// <value>
        /// The session validation method.
        /// </value>
        public ISessionValidationMethod SessionValidationMethod
        {
            get { return _authenticator.SessionValidationMethod; }
        }

        /// <summary>
        /// Gets a value indicating whether [show detailed authentication error messages].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show detailed authentication error messages]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowDetailedAuthenticationErrorMessages
        {
            get { return _authenticator.ShowDetailedAuthenticationErrorMessages; }
        }

        /// <summary>
        /// Gets a value indicating whether [form authentication enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [form authentication enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool IsFormsAuthenticationEnabled
        {
            // This is reported by the delegated authenticator, while the cookie name, domain and
            // redirect page below are always null. A true value here therefore comes with no
            // cookie details from this class.
            get { return _authenticator.IsFormsAuthenticationEnabled; }
        }

        /// <summary>
        /// Gets the name of the forms authentication cookie.
        /// </summary>
        /// <value>
        /// The name of the forms authentication cookie.
        /// </value>
        public string FormsAuthenticationCookieName
        {
            // The forms authentication cookie name is always null here and is not taken from the
            // delegated authenticator. Callers that build a cookie from it must handle null.
            get { return null; }
        }

        /// <summary>
        /// Gets the forms authentication cookie domain.
        /// </summary>
        /// <value>
        /// The forms authentication cookie domain.
        /// </value>
        public string FormsAuthenticationCookieDomain
        {
            // The cookie domain is always null, independent of the delegated authenticator.
            get { return null; }
        }

        /// <summary>
        /// Gets the forms authentication redirect login page.
        /// </summary>
        /// <value>
        /// The forms authentication redirect login page.
        /// </value>
        public string FormsAuthenticationRedirectLoginPage
        {
            // No redirect login page is supplied for forms authentication. It is always null, even
            // when the delegated authenticator reports forms authentication as enabled.
            get { return null; }
        }

        /// <summary>
        /// Gets the active domain.
        /// </summary>
        /// <value>
        /// The active domain.
        /// </value>
        public string ActiveDomain
        {
            get { return _authenticator.ActiveDomain; }
        }


        /// <summary>
        /// Gets the session timeout in minutes.
        /// </summary>
        /// <value>
        /// The session timeout in minutes.
        /// </value>
        public int SessionTimeoutInMinutes
        {
            get { return _authenticator.SessionTimeoutInMinutes; }
        }

        /// <summary>
        /// The cookie type is taken from the delegated authenticator.
        /// </summary>
        public CookieType CookieType
        {
            get { return _authenticator.CookieType; }
        }


        /// <summary>
        /// Adds to authentication log.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <param name="domain">The domain.</param>
        /// <param name="username">The username.</param>
        /// <param name="sIpAddress">The s ip address.</param>
        /// <param name="authEventLogtype">The authentication event logtype.</param>
        /// <param name="authEventLogSubtype">The authentication event log subtype.</param>
        /// <param name="forceLog">if set to <c>true</c> [force log].</param>
        public void AddToAuthenticationLog(int idUser, string domain, string username, string sIpAddress,
            AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype,
            bool forceLog = false)
        {
            // Log entries are written by the delegated authenticator, and forceLog is passed on
            // with its default of false kept.
            _authenticator.AddToAuthenticationLog(idUser, domain, username, sIpAddress, authEventLogtype,
                authEventLogSubtype, forceLog);
        }

        /// <summary>
        /// Authenticates the specified parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="httpContext">The HTTP context.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public AuthenticatorResponse authenticate(CredentialsFromUser parameters, HttpContext httpContext,
            ref string errorMessage)
        {
            // Sign-in, including the error message written back through the reference, is left
            // entirely to the delegated authenticator.
            return _authenticator.authenticate(parameters, httpContext, ref errorMessage);
        }

        /// <summary>
        /// Changes the password.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="username">The username.</param>
        /// <param name="hostIp">The host ip.</param>
        /// <param name="sOldPassword">The s old password.</param>
        /// <param name="sNewPassword">The s new password.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public bool changePassword(string domain, string username, string hostIp, string sOldPassword,
            string sNewPassword, ref string errorMessage)
        {
            // Password changes are passed through unchanged. Whether they are supported depends on
            // the delegated authenticator.
            return _authenticator.changePassword(domain, username, hostIp, sOldPassword, sNewPassword, ref errorMessage);
        }

        /// <summary>
        /// Changes the password.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="username">The username.</param>
        /// <param name="hostIp">The host IP.</param>
        /// <param name="sOldPassword">The s old password.</param>
        /// <param name="sNewPassword">The s new password.</param>
        /// <param name="sSecretQuestion">The s secret question.</param>
        /// <param name="sSecretAnswer">The s secret answer.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public bool changePassword(string domain, string username, string hostIp, string sOldPassword,
            string sNewPassword, string sSecretQuestion, string sSecretAnswer, ref string errorMessage)
        {
            // The overload with a secret question and answer is also passed through unchanged.
            return _authenticator.changePassword(domain, username, hostIp, sOldPassword, sNewPassword, sSecretQuestion,
                sSecretAnswer, ref errorMessage);
        }

        /// <summary>
        /// Validates the request.
        /// </summary>
        /// <param name="httpContext">The HTTP context.</param>
        /// <returns></returns>
        public SessionValidationMethodResponse ValidateRequest(HttpContext httpContext)
        {
            // Session checks for each request use the delegated authenticator's validation.
            return _authenticator.ValidateRequest(httpContext);
        }


        /// <summary>
        /// Gets the Access Token from the authorization server.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="oauth2Token">The oauth2 token.</param>
        /// <param name="oauth2ClientConfiguration">The oauth2 client configuration.</param>
        /// <param name="httpContext">The HTTP context.</param>
        /// <returns>OAuth2ServerToken.</returns>
        /// <exception cref="PrireNor.OAuth2.Exceptions.OAuth2StateInvalidException"></exception>
        public OAuth2ServerToken GetAccessTokenFromAuthorizationServer(string code,
            OAuth2ServerToken oauth2Token,
            OAuth2ClientConfiguration oauth2ClientConfiguration, HttpContext httpContext)
        {
            // Only the Id of the OAuth2 token is checked here. A token with no Id fails as an
            // invalid state before any call reaches the provider, so the provider always receives
            // a token whose Id has a value. Dropping this check would let a request with no
            // matching stored state go on to the code exchange.
            if (!oauth2Token.Id.HasValue)
            {
                throw new OAuth2StateInvalidException();
            }

            // The access token comes from the provider chosen for the active subtype, not from the
            // delegated authenticator. The code, token, configuration and context are handed on
            // unchanged.
            return _provider.GetAccessTokenFromAuthorizationServer(code, oauth2Token, oauth2ClientConfiguration,
                httpContext);
        }

        /// <summary>
        /// Logs off.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="sourceLogout">The source logout.</param>
        /// <param name="httpContext">The HTTP context.</param>
        /// <returns></returns>
        public LogOutResponse logOff(CredentialsFromUser parameters, string sourceLogout, HttpContext httpContext)
        {
            // Logout is delegated along with its source marker and the HTTP context.
            return _authenticator.logOff(parameters, sourceLogout, httpContext);
        }

        /// <summary>
        /// Currents the name of the domain and user.
        /// </summary>
        /// <param name="httpContext">The HTTP context.</param>
        /// <returns></returns>
        public string CurrentDomainAndUsername(HttpContext httpContext)
        {
            // The current domain and username are resolved by the delegated authenticator.
            return _authenticator.CurrentDomainAndUsername(httpContext);
        }

        /// <summary>
        /// Authenticate user with multi factor authentication
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="hostIp">the host ip.</param>
        /// <param name="httpContext">The HTTP context.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>The authenticator response.</returns>
        public AuthenticatorResponse AuthenticateWithMFA(string code, string hostIp, HttpContext httpContext,
            ref string errorMessage)
        {
            // Multi-factor sign-in is never delegated. Every call returns a response that fails
            // both authentication and the credentials check and reports multi-factor as disabled.
            // The code, host IP and context are ignored, and the error message is left as the
            // caller passed it.
            return new AuthenticatorResponse()
            {
                Authenticate = false,
                CredentialsSuccess = false,
                IsMultiFactorAuthenticationEnabled = false
            };
        }

        #endregion
    }
}

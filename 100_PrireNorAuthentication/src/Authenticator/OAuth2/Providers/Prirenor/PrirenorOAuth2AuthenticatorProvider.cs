using System.Web;
using PrireNor.Authentication;
using PrireNor.Authentication.Authenticator.OAuth2.Providers.Prirenor.Flows;
using PrireNor.Authentication.Options;
using PrireNor.Authentication.SessionValidationMethod;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Interfaces.AuthLog;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.Authentication.OAuth2;
using PrireNor.Log;
using Prirenor.MD.Services.Forms;
using PrireNor.OAuth2;
using PrireNor.OAuth2.Model;
using PrireNor.Resources;
using PrireNor.Web.Interfaces;

namespace PrireNor.Authentication.Authenticator.OAuth2.Providers.Prirenor
{
	#region Implementation

	/// <summary>
	/// Implements Prirenor's OAuth2 Authenticator Provider
	/// </summary>
	[DefaultLifetimeScope(LifetimeScopeType.Singleton)]
	public class PrirenorOAuth2AuthenticatorProvider : BaseOAuth2Authenticator, IAuthenticator, IOAuth2ClientProvider
	{
		/// <summary>
		/// The flow picked for the active grant type. Every IAuthenticator member below except
		/// AuthenticateWithMFA is passed on to it unchanged, including the ref error message.
		/// </summary>
		private readonly IAuthenticator _authenticator;
		/// <summary>
		/// The flow picked for the active grant type in its IOAuth2ClientProvider role. The
		/// code-to-token exchange goes only through it.
		/// </summary>
		private readonly IOAuth2ClientProvider _provider;
        private readonly IOptionsManager _optionsManager;

		/// <summary>
		/// Gets the authentication type.
		/// </summary>
		/// <value>The authentication type.</value>
		public EAuthenticationType AuthenticationType => _authenticator.AuthenticationType;

        /// <summary>
        /// Gets the authentication sub type.
        /// </summary>
        /// <value>The authentication sub type.</value>
        public EAuthenticationSubType AuthenticationSubType => _authenticator.AuthenticationSubType;

        /// <summary>
        /// Gets the session validation method.
        /// </summary>
        /// <value>The session validation method.</value>
        public ISessionValidationMethod SessionValidationMethod => _authenticator.SessionValidationMethod;

        /// <summary>
        /// Gets a value indicating whether [show detailed authentication error messages].
        /// </summary>
        /// <value><c>true</c> if [show detailed authentication error messages]; otherwise, <c>false</c>.</value>
        public bool ShowDetailedAuthenticationErrorMessages => _authenticator.ShowDetailedAuthenticationErrorMessages;

        /// <summary>
        /// Gets the session timeout in minutes.
        /// </summary>
        /// <value>The session timeout in minutes.</value>
        public int SessionTimeoutInMinutes => _authenticator.SessionTimeoutInMinutes;

		/// <summary>
		/// Gets OAuth2 Properties, Authentication Flow should implement own OAuth2Properties
		/// </summary>
		/// <value>OAuth2 Properties</value>
		public IOAuth2Properties OAuth2Properties => OAuth2GrantSettings.ActiveFlow.Properties;

		/// <summary>
		/// Gets a value indicating whether this instance is forms authentication enabled.
		/// </summary>
		/// <value><c>true</c> if this instance is forms authentication enabled; otherwise, <c>false</c>.</value>
		public bool IsFormsAuthenticationEnabled => false;

        /// <summary>
        /// Gets the name of the forms authentication cookie.
        /// </summary>
        /// <value>The name of the forms authentication cookie.</value>
        public string FormsAuthenticationCookieName => null;

        /// <summary>
        /// Gets the forms authentication cookie domain.
        /// </summary>
        /// <value>The forms authentication cookie domain.</value>
        public string FormsAuthenticationCookieDomain => null;

        /// <summary>
        /// Gets the forms authentication redirect login page.
        /// </summary>
        /// <value>The forms authentication redirect login page.</value>
        public string FormsAuthenticationRedirectLoginPage => null;

        /// <summary>
        /// Gets the active domain.
        /// </summary>
        /// <value>The active domain.</value>
        public string ActiveDomain => _authenticator.ActiveDomain;

        /// <summary>
        /// Get Cookies type used when common cookies are enabled
        /// </summary>
        public CookieType CookieType => _authenticator.CookieType;

		/// <summary>
		/// Initializes a new instance of the <see cref="PrirenorOAuth2AuthenticatorProvider"/> class.
		/// </summary>
		/// <param name="optionsManager"></param>
		/// <param name="prirenorProviderFlowFactory"></param>
		/// <param name="prirenorAuthFlowFactory"></param>
		public PrirenorOAuth2AuthenticatorProvider(
		    IOptionsManager optionsManager,
		    IOAuth2PrirenorProviderFlowFactory prirenorProviderFlowFactory,
		    IOAuth2PrirenorAuthFlowFactory prirenorAuthFlowFactory)
		    : base(optionsManager)
		{
			// The options manager is also handed to the base class, which gives
			// OAuth2GrantSettings. The grant name read from there picks the flows below.
			_optionsManager = optionsManager;
			// Both lookups use the same grant name. The Prirenor factories bind only the
			// authorization code grant, so that is the only grant this provider maps to a flow.
			// The flows are picked once, in the constructor. This class is a singleton, so a grant
			// type set later has no effect until a new instance is built.
			_provider = prirenorProviderFlowFactory.GetInstance(OAuth2GrantSettings.ActiveFlowName);
			// Both fields are set once here and never reassigned. Every call passed on below
			// relies on them, so a failed lookup shows up at construction and not at the first
			// sign-in.
			_authenticator = prirenorAuthFlowFactory.GetInstance(OAuth2GrantSettings.ActiveFlowName);
		}

        /// <see cref="IAuthenticationLog.AddToAuthenticationLog"/>
        public void AddToAuthenticationLog(int idUser, string domain, string username, string sIpAddress,
            AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype,
            bool forceLog = false)
        {
            // Logging is left to the flow, so the event types and forceLog reach it unchanged.
            _authenticator.AddToAuthenticationLog(idUser, domain, username, sIpAddress, authEventLogtype, authEventLogSubtype, forceLog);
        }

        /// <summary>
        /// Receives login credentials from the application, verify them and connects to Prirenor.
        /// </summary>
        /// <param name="parameters">Authentication credentials</param>
        /// <param name="httpContext">HTTP Context</param>
        /// <param name="errorMessage">Message of the error, if there is one</param>
        /// <returns>
        /// The response of the active flow
        /// </returns>
        public AuthenticatorResponse authenticate(CredentialsFromUser parameters, HttpContext httpContext, ref string errorMessage)
        {
            // The flow alone decides the outcome. errorMessage is passed by ref, so any message
            // the flow writes reaches the caller.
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
        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword,
            ref string errorMessage)
        {
            // Password changes go to the flow. This provider adds no checks of its own on the old
            // or new password.
            return _authenticator.changePassword(domain, username, hostIp, sOldPassword, sNewPassword, ref errorMessage);
        }

        /// <summary>
        /// Changes the password.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="username">The username.</param>
        /// <param name="hostIp">The host ip.</param>
        /// <param name="sOldPassword">The s old password.</param>
        /// <param name="sNewPassword">The s new password.</param>
        /// <param name="sSecretQuestion">The s secret question.</param>
        /// <param name="sSecretAnswer">The s secret answer.</param>
        /// <param name="errorMessage">The error message.</param>
        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword,
            string sSecretQuestion, string sSecretAnswer, ref string errorMessage)
        {
            // The overload with a secret question and answer also goes to the flow with every
            // argument unchanged.
            return _authenticator.changePassword(domain, username, hostIp, sOldPassword, sNewPassword, sSecretQuestion, sSecretAnswer, ref errorMessage);
        }

		/// <summary>
		/// Closes the session.
		/// </summary>
		/// <param name="parameters">The parameters.</param>
		/// <param name="sourceLogout">The source logout.</param>
		/// <param name="httpContext">The HTTP context.</param>
		/// <returns></returns>
		public LogOutResponse logOff(CredentialsFromUser parameters, string sourceLogout, HttpContext httpContext)
		{
			// Logout, and any token or session cleanup it needs, is left to the flow.
			return _authenticator.logOff(parameters, sourceLogout, httpContext);
		}

		/// <summary>
		/// Validates the request.
		/// </summary>
		/// <param name="httpContext">The HTTP context.</param>
		/// <returns></returns>
		public SessionValidationMethodResponse ValidateRequest(HttpContext httpContext)
		{
			// Checking the session on each request depends only on the flow's session validation
			// method.
			return _authenticator.ValidateRequest(httpContext);
		}
        
		/// <summary>
		/// Current domain and username in the format domain\username.
		/// </summary>
		/// <param name="httpContext">The HTTP context.</param>
		/// <returns></returns>
		public string CurrentDomainAndUsername(HttpContext httpContext)
		{
			return _authenticator.CurrentDomainAndUsername(httpContext);
		}

		/// <summary>
		/// Gets an OAuth2 access token from the Authorization server.
		/// </summary>
		/// <param name="code">Code to get the token. Authorization code.</param>
		/// <param name="oauth2Token">The OAuth2 previous token.</param>
		/// <param name="oauth2ClientConfiguration">The OAuth2 client configuration.</param>
		/// <param name="httpContext">The HTTP context.</param>
		/// <returns></returns>
		public OAuth2ServerToken GetAccessTokenFromAuthorizationServer(string code, OAuth2ServerToken oauth2Token, OAuth2ClientConfiguration oauth2ClientConfiguration, HttpContext httpContext)
		{
			// The code-to-token exchange, and any reuse of the previous token, is done by the flow
			// picked for the active grant type.
			return _provider.GetAccessTokenFromAuthorizationServer(code, oauth2Token, oauth2ClientConfiguration, httpContext);
		}

		/// <summary>
		/// Multi-factor authentication is not supported by this authenticator provider.
		/// </summary>
		/// <param name="code">OTP token</param>
		/// <param name="hostIp">Client IP</param>
		/// <param name="httpContext">Http Context of the request</param>
		/// <param name="errorMessage">Message of the error, if there is one</param>
		/// <returns>
		/// A response that is never authenticated
		/// </returns>
		public AuthenticatorResponse AuthenticateWithMFA(
			string code,
			string hostIp,
			HttpContext httpContext,
			ref string errorMessage)
		{
			// MFA is refused here without asking any flow, and errorMessage is left unchanged. All
			// three flags are false, so the caller gets failed credentials and is not offered an
			// MFA step.
			return new AuthenticatorResponse
			{
				Authenticate = false,
				CredentialsSuccess = false,
				IsMultiFactorAuthenticationEnabled = false
			};
		}
	}
	#endregion
}

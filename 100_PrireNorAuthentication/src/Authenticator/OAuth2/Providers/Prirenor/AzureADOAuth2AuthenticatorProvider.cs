/*
 * Azure AD authenticator that picks its implementation by the active OAuth2 grant flow name and
 * forwards calls to it. At construction it asks two factories, keyed by
 * OAuth2GrantSettings.ActiveFlowName, for the IAuthenticator and the IOAuth2ClientProvider of that
 * flow. With the bindings in this document, both resolve to AzureADAuthorizationCodeFlowProvider
 * for the authorization code grant. Login, logoff, session validation, auditing and most settings
 * go to the authenticator, and only the token exchange goes to the provider. The flow is fixed
 * when the instance is built, and the class is registered as a singleton.
 */
using PrireNor.Authentication.Options;
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.Authentication.OAuth2;
using Prirenor.Injection.Attributes;
using PrireNor.OAuth2;
using PrireNor.OAuth2.Model;
using Prirenor.Interfaces.AuthLog;
using System.Web;

namespace PrireNor.Authentication.Authenticator.OAuth2.Providers.Prirenor
{
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    public class AzureADOAuth2AuthenticatorProvider : BaseOAuth2Authenticator, IAuthenticator, IOAuth2ClientProvider
    {
        #region Members
        /// <summary>
        /// Flow authenticator that handles login, logoff, password calls, session checks and audit
        /// logging.
        /// </summary>
        private readonly IAuthenticator _authenticator;
        /// <summary>
        /// Flow client that performs the code-for-token exchange with the authorization server.
        /// </summary>
        private readonly IOAuth2ClientProvider _provider;
        private readonly IOptionsManager _optionsManager;
        #endregion

        #region Properties

        public global::Prirenor.MD.Services.Forms.EAuthenticationType AuthenticationType
        {
            get
            {
                return _authenticator.AuthenticationType;
            }
        }

        public global::Prirenor.MD.Services.Forms.EAuthenticationSubType AuthenticationSubType
        {
            get
            {
                return _authenticator.AuthenticationSubType;
            }
        }

        public ISessionValidationMethod SessionValidationMethod
        {
            get
            {
                return _authenticator.SessionValidationMethod;
            }
        }

        public bool ShowDetailedAuthenticationErrorMessages
        {
            get
            {
                return _authenticator.ShowDetailedAuthenticationErrorMessages;
            }
        }

        public int SessionTimeoutInMinutes
        {
            get
            {
                return _authenticator.SessionTimeoutInMinutes;
            }
        }

        /// <summary>
        /// Read from this class's own grant settings rather than forwarded, unlike the other
        /// settings properties.
        /// </summary>
        public IOAuth2Properties OAuth2Properties
        {
            get
            {
                return this.OAuth2GrantSettings.ActiveFlow.Properties;
            }
        }

        /// <summary>
        /// Forms authentication is fixed to off, and the cookie members below return null to match.
        /// </summary>
        public bool IsFormsAuthenticationEnabled
        {
            get
            {
                return false;
            }
        }
        public string FormsAuthenticationCookieName
        {
            get
            {
                return null;
            }
        }

        public string FormsAuthenticationCookieDomain
        {
            get
            {
                return null;
            }
        }

        public string FormsAuthenticationRedirectLoginPage
        {
            get
            {
                return null;
            }
        }
        public string ActiveDomain
        {
            get
            {
                return _authenticator.ActiveDomain;
            }
        }

        /// <summary>
        /// Forwarded like the other session settings, so the cookie type follows the wrapped flow.
        /// </summary>
        public CookieType CookieType { get { return _authenticator.CookieType; } }
        #endregion

        #region Constructor
        public AzureADOAuth2AuthenticatorProvider(
            IOptionsManager optionsManager,
            IOAuth2AzureADProviderFlowFactory azureProviderFlowFactory,
            IOAuth2AzureADAuthFlowFactory azureAuthFlowFactory) : base(optionsManager)
        {
            _optionsManager = optionsManager;
            // Both lookups use the same active flow name, so the provider and the authenticator
            // come from the same grant flow.
            _provider = azureProviderFlowFactory.GetInstance(OAuth2GrantSettings.ActiveFlowName);
            _authenticator = azureAuthFlowFactory.GetInstance(OAuth2GrantSettings.ActiveFlowName);
        }
        #endregion

        #region IAuthenticator methods
        public void AddToAuthenticationLog(int idUser, string domain, string username, string sIpAddress, AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype, bool forceLog = false)
        {
            // Forwarding keeps the wrapped flow's own rule for whether audit logging is switched
            // on.
            _authenticator.AddToAuthenticationLog(idUser, domain, username, sIpAddress, authEventLogtype, authEventLogSubtype, forceLog);
        }

        public AuthenticatorResponse authenticate(CredentialsFromUser parameters, HttpContext httpContext, ref string errorMessage)
        {
            // The wrapped flow handles the whole login, including the exceptions it raises for
            // unknown or disabled users.
            return _authenticator.authenticate(parameters, httpContext, ref errorMessage);
        }

        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword, ref string errorMessage)
        {
            return _authenticator.changePassword(domain, username, hostIp, sOldPassword, sNewPassword, ref errorMessage);
        }

        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword, string sSecretQuestion, string sSecretAnswer, ref string errorMessage)
        {
            return _authenticator.changePassword(domain, username, hostIp, sOldPassword, sNewPassword, sSecretQuestion, sSecretAnswer, ref errorMessage);
        }

        public LogOutResponse logOff(CredentialsFromUser parameters, string sourceLogout, HttpContext httpContext)
        {
            return _authenticator.logOff(parameters, sourceLogout, httpContext);
        }

        public SessionValidationMethodResponse ValidateRequest(HttpContext httpContext)
        {
            return _authenticator.ValidateRequest(httpContext);
        }

        public string CurrentDomainAndUsername(HttpContext httpContext)
        {
            return _authenticator.CurrentDomainAndUsername(httpContext);
        }

        #endregion IAuthenticator methods

        #region IOAuth2ClientProvider methods

        public OAuth2ServerToken GetAccessTokenFromAuthorizationServer(string code, OAuth2ServerToken oauth2Token, OAuth2ClientConfiguration oauth2ClientConfiguration, HttpContext httpContext)
        {
            // The only member routed to the client provider instead of the authenticator.
            return _provider.GetAccessTokenFromAuthorizationServer(code, oauth2Token, oauth2ClientConfiguration, httpContext);
        }

        /// <summary>
        /// This method is not used in this implementation
        /// </summary>
        /// <param name="code"></param>
        /// <param name="hostIp"></param>
        /// <param name="httpContext"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public AuthenticatorResponse AuthenticateWithMFA(string code, string hostIp, HttpContext httpContext, ref string errorMessage)
        {
            return new AuthenticatorResponse
            {
                Authenticate = false,
                CredentialsSuccess = false,
                IsMultiFactorAuthenticationEnabled = false,
            };
        }

        #endregion IOAuth2ClientProvider methods
    }
}

/*
 * Connects an ADFS 4 OAuth2 login to the authenticator contract by passing calls on to flow
 * objects chosen by grant name. The constructor reads OAuth2GrantSettings.ActiveFlowName and asks
 * two factories for the matching flow: one serves the IAuthenticator role, the other serves token
 * exchange. Because the class is a singleton, the flows are fixed for its lifetime, while
 * OAuth2Properties reads the active flow on each access. Forms-authentication members and MFA
 * return fixed values and call no flow.
 */
using System.Web;
using PrireNor.Authentication.Options;
using PrireNor.Authentication.SessionValidationMethod;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.AuthLog;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.Authentication.OAuth2;
using Prirenor.MD.Services.Forms;
using PrireNor.OAuth2.Model;

namespace PrireNor.Authentication.Authenticator.OAuth2.Providers.Prirenor
{
    /// <summary>
    /// OAuth2 authenticator provider for ADFS 4. Every call goes to the flow
    /// selected by the active grant type.
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    public class ADFS4OAuth2AuthenticatorProvider : BaseOAuth2Authenticator, IAuthenticator, IOAuth2ClientProvider
    {
        /// <summary>
        /// Flow that answers every IAuthenticator member here, from session settings to
        /// authenticate, logOff and logging.
        /// </summary>
        private readonly IAuthenticator _authenticator;
        /// <summary>
        /// Flow used only by GetAccessTokenFromAuthorizationServer.
        /// </summary>
        private readonly IOAuth2ClientProvider _provider;
        private readonly IOptionsManager _optionsManager;

        public EAuthenticationType AuthenticationType => _authenticator.AuthenticationType;

        public EAuthenticationSubType AuthenticationSubType => _authenticator.AuthenticationSubType;

        public ISessionValidationMethod SessionValidationMethod => _authenticator.SessionValidationMethod;

        public bool ShowDetailedAuthenticationErrorMessages => _authenticator.ShowDetailedAuthenticationErrorMessages;

        public int SessionTimeoutInMinutes => _authenticator.SessionTimeoutInMinutes;

        /// <summary>
        /// Properties of the active OAuth2 flow.
        /// </summary>
        public IOAuth2Properties OAuth2Properties => OAuth2GrantSettings.ActiveFlow.Properties;

        /// <summary>
        /// Forms authentication is off for this provider, so the cookie name, domain and login page
        /// below are null.
        /// </summary>
        public bool IsFormsAuthenticationEnabled => false;

        public string FormsAuthenticationCookieName => null;

        public string FormsAuthenticationCookieDomain => null;

        public string FormsAuthenticationRedirectLoginPage => null;

        public string ActiveDomain => _authenticator.ActiveDomain;

        public CookieType CookieType => _authenticator.CookieType;

        /// <summary>
        /// Picks the ADFS 4 flow implementations for the active grant type.
        /// </summary>
        public ADFS4OAuth2AuthenticatorProvider(
            IOptionsManager optionsManager,
            IOAuth2ADFS4ProviderFlowFactory adfs4ProviderFlowFactory,
            IOAuth2ADFS4AuthFlowFactory adfs4AuthFlowFactory)
            : base(optionsManager)
        {
            _optionsManager = optionsManager;
            // The grant name is the key into both factories. These bind only the authorization
            // code and implicit grants, each to one class, so both roles get the same flow class.
            var activeFlowName = OAuth2GrantSettings.ActiveFlowName;
            _provider = adfs4ProviderFlowFactory.GetInstance(activeFlowName);
            // Reads ActiveFlowName a second time instead of reusing activeFlowName, so both
            // lookups depend on the setting staying the same between the two reads.
            _authenticator = adfs4AuthFlowFactory.GetInstance(OAuth2GrantSettings.ActiveFlowName);
        }

        public void AddToAuthenticationLog(int idUser, string domain, string username, string sIpAddress,
            AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype,
            bool forceLog = false)
        {
            _authenticator.AddToAuthenticationLog(idUser, domain, username, sIpAddress, authEventLogtype, authEventLogSubtype, forceLog);
        }

        /// <summary>
        /// The response and any errorMessage come straight from the flow picked in the constructor.
        /// </summary>
        public AuthenticatorResponse authenticate(CredentialsFromUser parameters, HttpContext httpContext, ref string errorMessage)
        {
            return _authenticator.authenticate(parameters, httpContext, ref errorMessage);
        }

        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword,
            ref string errorMessage)
        {
            return _authenticator.changePassword(domain, username, hostIp, sOldPassword, sNewPassword, ref errorMessage);
        }

        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword,
            string sSecretQuestion, string sSecretAnswer, ref string errorMessage)
        {
            return _authenticator.changePassword(domain, username, hostIp, sOldPassword, sNewPassword,
                sSecretQuestion, sSecretAnswer, ref errorMessage);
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

        /// <summary>
        /// Token exchange goes to _provider, not _authenticator, even though both come from the
        /// same grant name.
        /// </summary>
        public OAuth2ServerToken GetAccessTokenFromAuthorizationServer(string code, OAuth2ServerToken oauth2Token,
            OAuth2ClientConfiguration oauth2ClientConfiguration, HttpContext httpContext)
        {
            return _provider.GetAccessTokenFromAuthorizationServer(code, oauth2Token, oauth2ClientConfiguration, httpContext);
        }

        /// <summary>
        /// Multi-factor authentication is not offered by this provider; the response is always negative.
        /// </summary>
        public AuthenticatorResponse AuthenticateWithMFA(string code, string hostIp, HttpContext httpContext, ref string errorMessage)
        {
            // Every argument is ignored. The response reports failed credentials, no
            // authentication and MFA not enabled.
            var response = new AuthenticatorResponse();
            response.Authenticate = false;
            response.CredentialsSuccess = false;
            response.IsMultiFactorAuthenticationEnabled = false;
            return response;
        }
    }
}

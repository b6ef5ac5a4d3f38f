/*
 * Wraps whichever federated sign-on authenticator is active and forwards calls to it. The
 * constructor reads the active subtype from the options manager once and asks the factory for the
 * matching IAuthenticator, so the choice is fixed for the life of this instance. Authentication,
 * logoff, password changes, request validation and logging pass straight through as IAuthenticator
 * calls. The federation URL and SAML methods cast the same inner object to IFederateProvider.
 * Multi-factor authentication is the one call answered here without consulting the inner
 * authenticator.
 */
using System.Web;
using Prirenor.Interfaces.AuthLog;
using Prirenor.MD.Services.Forms;
using PrireNor.Authentication.Authenticator.Federate.Providers;
using PrireNor.Authentication.Options;
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Defs.Authentication;

namespace PrireNor.Authentication.Authenticator
{
    /// <summary>
    /// Federate Authentication, needs to provide an URL to the user to federate and sign the SAML assertion. Then receive the 
    /// assertion.
    /// Used to implement the SSO services: it does not request authentication to the user, instead it redirects the user to a 
    /// identity provider, the identify provider signs an assertion (SAML 1.0 or 2.0, WS-Federation and WS-Trust) and the 
    /// authenticator validates it and creates
    /// the Prirenor session.
    /// </summary>
    public class FederateAuthenticator : IAuthenticator, IFederateProvider
    {
        /// <summary>
        /// Inner authenticator resolved at construction. Every forwarded member reads from it, so
        /// it must not be null, and the federation methods also need it to implement
        /// IFederateProvider.
        /// </summary>
        private readonly IAuthenticator _authenticator;

        public FederateAuthenticator(IOptionsManager optionsManager, IFederateAuthenticatorFactory federateAuthenticatorFactory)
        {
            // The subtype is read only here, so changing the active subtype in the options later
            // does not affect an existing instance; a new FederateAuthenticator must be built to
            // pick it up.
            _authenticator = federateAuthenticatorFactory.GetInstance(optionsManager.GetActiveSubType());
        }

        /// <summary>
        /// These getters are evaluated on each access, so they report whatever the inner
        /// authenticator returns at that moment, including its active domain and cookie settings.
        /// </summary>
        public EAuthenticationType AuthenticationType { get { return _authenticator.AuthenticationType; } }
        public EAuthenticationSubType AuthenticationSubType { get { return _authenticator.AuthenticationSubType; } }
        public ISessionValidationMethod SessionValidationMethod { get { return _authenticator.SessionValidationMethod; } }
        public bool ShowDetailedAuthenticationErrorMessages { get { return _authenticator.ShowDetailedAuthenticationErrorMessages; } }
        public int SessionTimeoutInMinutes { get { return _authenticator.SessionTimeoutInMinutes; } }
        public bool IsFormsAuthenticationEnabled { get { return _authenticator.IsFormsAuthenticationEnabled; } }
        public string FormsAuthenticationCookieName { get { return _authenticator.FormsAuthenticationCookieName; } }
        public string FormsAuthenticationCookieDomain { get { return _authenticator.FormsAuthenticationCookieDomain; } }
        public string FormsAuthenticationRedirectLoginPage { get { return _authenticator.FormsAuthenticationRedirectLoginPage; } }
        public string ActiveDomain { get { return _authenticator.ActiveDomain; } }
        public CookieType CookieType { get { return _authenticator.CookieType; } }

        public void AddToAuthenticationLog(int idUser, string domain, string username, string sIpAddress, AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype, bool forceLog = false)
        {
            // forceLog is passed through unchanged, so whether the event is written is left to the
            // inner authenticator.
            _authenticator.AddToAuthenticationLog(idUser, domain, username, sIpAddress, authEventLogtype, authEventLogSubtype, forceLog);
        }

        public AuthenticatorResponse authenticate(CredentialsFromUser parameters, HttpContext httpContext, ref string errorMessage)
        {
            // errorMessage is passed by reference, so any message the inner authenticator sets
            // reaches the caller directly.
            return _authenticator.authenticate(parameters, httpContext, ref errorMessage);
        }

        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword, ref string errorMessage)
        {
            return _authenticator.changePassword(domain, username, hostIp, sOldPassword, sNewPassword, ref errorMessage);
        }

        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword, string sSecretQuestion,
            string sSecretAnswer, ref string errorMessage)
        {
            return _authenticator.changePassword(domain, username, hostIp, sOldPassword, sNewPassword, sSecretQuestion, sSecretAnswer,
                ref errorMessage);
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

        public string GetLogOffURL(string domain, string state, string assertionId, string invalidateAccessToken, HttpContext context)
        {
            // Explicit cast: if the inner authenticator does not implement IFederateProvider, this
            // and the following federation methods throw InvalidCastException when called, not at
            // construction.
            return ((IFederateProvider)_authenticator).GetLogOffURL(domain, state, assertionId, invalidateAccessToken, context);
        }

        public string GetLogOffURLByUsername(string state, string domainAndUsername, HttpContext httpContext)
        {
            return ((IFederateProvider)_authenticator).GetLogOffURLByUsername(state, domainAndUsername, httpContext);
        }

        public string GetLogInUrl(string domain, string relayState, HttpContext context)
        {
            return ((IFederateProvider)_authenticator).GetLogInUrl(domain, relayState, context);
        }

        public string GetFederationLoginBindingProtocol(string domain, HttpContext context)
        {
            return ((IFederateProvider)_authenticator).GetFederationLoginBindingProtocol(domain, context);
        }

        public string GetFederationLogoutBindingProtocol(string domain, HttpContext context)
        {
            return ((IFederateProvider)_authenticator).GetFederationLogoutBindingProtocol(domain, context);
        }

        public AuthenticatorResponse AuthenticateWithMFA(string code, string hostIp, HttpContext httpContext, ref string errorMessage)
        {
            // Not forwarded. Every call returns a response with Authenticate, CredentialsSuccess
            // and IsMultiFactorAuthenticationEnabled all false, and errorMessage is left
            // untouched, whatever the inner authenticator supports.
            return new AuthenticatorResponse { Authenticate = false, CredentialsSuccess = false, IsMultiFactorAuthenticationEnabled = false };
        }

        public string GetNameIDFromSamlAssertionRequest(HttpContext httpContext)
        {
            // Extracting the NameID from the incoming SAML assertion is left entirely to the inner
            // provider through the same cast.
            return ((IFederateProvider)_authenticator).GetNameIDFromSamlAssertionRequest(httpContext);
        }
    }
}

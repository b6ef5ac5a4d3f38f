/*
 * Implements SAML 2.0 federated sign-in and single logout for the web application. It builds
 * signed AuthnRequests for the configured identity provider, then decodes and verifies the
 * returned SAMLResponse into an assertion. The assertion's NameID is mapped to a local user, who
 * gets a session cookie, and each sign-in is recorded as an AssertionSessionHandler row. Login
 * runs from authenticate through GetSaml2Assertion, ExtractSaml2AssertionFromRequest, spInitiated
 * or idpInitiated, and ParseXmlToSaml2Assertion. Logout goes out through GetLogOffURL or
 * GetLogOffURLByUsername and CreateSaml2LogoutRequest, and comes back in through logOff and
 * ProcessLogoutRequest. Endpoint, binding and certificate choices all come from Saml2Settings
 * combined with ActiveDomain, and the stored HttpSessionId ties the local cookie, the database row
 * and the IdP's LogoutResponse together.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Caching;
using System.Xml;

using PrireNor.Authentication.Extensions;
using PrireNor.Authentication.Util;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.BL;
using PrireNor.Log;
using PrireNor.OAuth2;
using PrireNor.OAuth2.Model;
using PrireNor.Saml2.Bindings;
using PrireNor.Saml2.Configuration;
using PrireNor.Saml2.Constants;
using PrireNor.Saml2.DA;
using PrireNor.Saml2.Exceptions;
using PrireNor.Saml2.ProtocolMessage;
using PrireNor.Saml2.Schema.Core;
using PrireNor.Saml2.Schema.Metadata;
using PrireNor.Saml2.Schema.Protocol;
using PrireNor.Saml2.Security;
using PrireNor.Saml2.Util;

using Prirenor.Interfaces.AuthLog;

using PrireNor.Saml2.DA.Model;
using Prirenor.Trace;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using PrireNor.Saml2.Util.CertReader;
using Prirenor.Injection.Attributes;
using PrireNor.Authentication.Authenticator.Federate.Providers.Saml2;
using Prirenor.MD.Services.Forms;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using PrireNor.Authentication.SessionValidationMethod;
using Prirenor.Injection.Factories;
using PrireNor.Authentication.Options;
using EventSubType = Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;

#endregion

namespace PrireNor.Authentication.Authenticator
{
    /// <summary>
    /// The container creates this class with the LifetimeScoped lifetime, so its instance fields,
    /// including _activeDomain, live as long as that scope and are shared by every call made on the
    /// instance within it.
    /// </summary>
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class Saml2AuthenticatorProvider : BaseAuthenticator<SamlFederateOptions>, IAuthenticator, PrireNor.Authentication.Authenticator.Federate.Providers.IFederateProvider
    {
        #region Constants

        public const string IDPChoiceParameterName = "cidp";
        public const string IDPForceAuthn = "forceAuthn";
        public const string IDPIsPassive = "isPassive";

        #endregion Constants

        #region Constructors

        /// <summary>
        /// The base class receives the options manager and a metadata object carrying this
        /// authenticator's options cache prefix. Saml2Settings reads BaseSettings from that base,
        /// so every setting read in this class depends on this call.
        /// </summary>
        public Saml2AuthenticatorProvider(
            IOptionsManager optionsManager,
            IAuthenticationUtilities util,
            ISubTypeAuthenticatorSessionValidationMethodResolver sessionValidationMethodFactory,
            IAssertionSessionHandlerDataAccess assertionSessionHandlerDataAccess,
            IBLApplicationSettings applicationSettings,
            IOAuth2AuthorizationServer oauth2AuthorizationServer) : base(optionsManager, new BaseAuthenticatorMetadata()
            {
                OptionsCachePrefix = "SAMLAUTHOPT"
            })
        {
            _optionsManager = optionsManager;
            _util = util;
            _sessionValidationMethodFactory = sessionValidationMethodFactory;
            _assertionSessionHandlerDataAccess = assertionSessionHandlerDataAccess;
            _applicationSettings = applicationSettings;
            _oauth2AuthorizationServer = oauth2AuthorizationServer;

            // The logger is built here instead of being injected, and it is bound to the
            // authentication trace category; every TraceInfo, TraceError and TraceWarning call in
            // this class goes through it.
            _authenticationLogger = new AuthenticationLogger(optionsManager, PrireNorTraces.Authentication);
        }
        #endregion Constructors

        #region Resolvers
        private readonly IAuthenticationUtilities _util;
        private readonly ISubTypeAuthenticatorSessionValidationMethodResolver _sessionValidationMethodFactory;
        private readonly IAssertionSessionHandlerDataAccess _assertionSessionHandlerDataAccess;
        private readonly IAuthenticationLogger _authenticationLogger;
        private readonly IOptionsManager _optionsManager;
        /// <summary>
        /// Read through ActiveDomain. It selects which Saml2Config, endpoints and certificates are
        /// loaded by Saml2Config.GetConfig, and it is embedded in relay state as a domain marker.
        /// When it is null, no marker is added and the config is looked up with a null domain.
        /// </summary>
        protected string _activeDomain;
        private readonly IBLApplicationSettings _applicationSettings;
        private readonly IOAuth2AuthorizationServer _oauth2AuthorizationServer;
        #endregion Resolvers

        #region IAuthenticator impl

        /// <summary>
        /// Gets the authentication type supported by the authenticator
        /// </summary>
        public EAuthenticationType AuthenticationType
        {
            get
            {
                return EAuthenticationType.FederateAuthentication;
            }
        }

        /// <summary>
        /// The Saml2 subtype is also the key that SessionValidationMethod passes to the resolver,
        /// so changing it changes which session-validation strategy issues and checks cookies.
        /// </summary>
        public EAuthenticationSubType AuthenticationSubType
        {
            get
            {
                return EAuthenticationSubType.Saml2;
            }
        }

        public ISessionValidationMethod SessionValidationMethod
        {
            get
            {
                // The resolver is asked again on every property access; nothing here caches the
                // result. authenticate, logOff, ValidateRequest and CurrentDomainAndUsername each
                // resolve the method separately.
                return _sessionValidationMethodFactory.GetInstance(AuthenticationSubType);
            }
        }



        #endregion IAuthenticator impl

        #region Authentication

        /// <summary>
        /// Every settings read in this class goes through this virtual property. A subclass that
        /// overrides it changes bindings, timeouts, certificates and logging switches for all flows
        /// at once.
        /// </summary>
        public virtual SamlFederateOptions Saml2Settings => BaseSettings;

        /// <summary>
        /// Gets a value indicating whether [show detailed authentication error messages].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show detailed authentication error messages]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowDetailedAuthenticationErrorMessages
        {
            get
            {
                return Saml2Settings.ShowDetailedAuthenticationErrorMessages;
            }
        }

        /// <summary>
        /// Gets the session timeout.
        /// </summary>
        public int SessionTimeoutInMinutes
        {
            get
            {
                return Saml2Settings.SessionTimeoutInMinutes;
            }
        }

        /// <summary>
        /// Gets a value indicating whether is forms authentication enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if is forms authentication enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsFormsAuthenticationEnabled
        {
            get
            {
                // Forms authentication is always off for this provider. ValidateRequest passes
                // this false to the session validation method, and the cookie-name properties
                // below return null to match.
                return false;
            }
        }

        /// <summary>
        /// Gets the name of the forms authentication cookie.
        /// </summary>
        /// <value>
        /// The name of the forms authentication cookie.
        /// </value>
        public string FormsAuthenticationCookieName
        {
            get
            {
                // This null is passed as the cookie name to AuthenticateRequest,
                // InvalidateSession, ValidateRequest and CurrentDomainAndUsername, so those
                // methods must accept a missing forms cookie name.
                return null;
            }
        }

        /// <summary>
        /// Gets the forms authentication cookie domain.
        /// </summary>
        /// <value>
        /// The forms authentication cookie domain.
        /// </value>
        public string FormsAuthenticationCookieDomain
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the forms authentication name of the redirect login page.
        /// </summary>
        /// <value>
        /// The forms authentication name of the redirect login page.
        /// </value>
        public string FormsAuthenticationRedirectLoginPage
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Indicates the active domain.
        /// </summary>
        public string ActiveDomain
        {
            get
            {
                return _activeDomain;
            }
        }

        /// <summary>
        /// Indicates the Type of cookie to use: Transitory, Permanent.
        /// </summary>
        public CookieType CookieType
        {
            // The cookie type is passed, together with SessionTimeoutInMinutes, into
            // AuthenticateRequest when the session cookie is issued and into ValidateRequest when
            // it is checked.
            get { return Saml2Settings.CookieType;  }
        }
        #endregion Authentication

        #region IAuthenticator impl

        /// <summary>
        /// Authenticates the specified parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>
        /// a response that indicates whether it was possible authenticate the user or not.
        /// </returns>
        public AuthenticatorResponse authenticate(CredentialsFromUser parameters, HttpContext httpContext, ref string errorMessage)
        {
            // The order of steps matters. The verified assertion comes first, then its NameID is
            // looked up as a local user, the session cookie is issued, and an
            // AssertionSessionHandler row is persisted. Only then is any deferred lookup error
            // thrown. An unknown user or a duplicate e-mail therefore still leaves a session row
            // behind, keyed by a random ID, before the exception is raised.
            _authenticationLogger.TraceInfo("BEGIN: Saml2AuthenticatorProvider->authenticate: " + parameters.Domain + "\\" + parameters.UserName  + ", IP:" + parameters.HostIp);

            // The response starts with default values. It is filled in only when a local user is
            // found, so the success fields are set solely inside that branch.
            AuthenticatorResponse authenticatorResponse = new AuthenticatorResponse();

            // Null here means only that the request carried no SAMLResponse parameter. Malformed,
            // unsigned, expired or failed responses throw from inside GetSaml2Assertion instead.
            Saml2Assertion saml2Assertion = GetSaml2Assertion(httpContext);
            if (saml2Assertion == null)
            {
                _authenticationLogger.TraceError("Saml2AuthenticatorProvider->Saml2AssertionNotFoundInRequestException: The request does not have an Assertion or SAML2 token. " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");
                throw new Saml2AssertionNotFoundInRequestException();
            }

            Saml2AssertionLite saml2AssertionLite = Saml2AssertionLite.ToLite(saml2Assertion);


            // The NameID is read from Subject.Value. An assertion with no Subject yields an empty
            // string, which is rejected just below.
            string nameIdFromAssertion = GetNameIDFromAssertion(saml2Assertion);
            if (string.IsNullOrEmpty(nameIdFromAssertion))
            {
                _authenticationLogger.TraceError("Saml2AuthenticatorProvider->Saml2AssertionNameIDNotFoundException: The Subject element of the Assertion does not contain a NameID element. " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");
                throw new Saml2AssertionNameIDNotFoundException();
            }

            // The domain is cleared so that the user lookup runs on the NameID alone; the real
            // domain is taken from the matched user afterwards. For example, a NameID of " jdoe "
            // becomes UserName "jdoe" with an empty Domain.
            parameters.Domain = "";
            parameters.UserName = nameIdFromAssertion.Trim();
            parameters.AssertionId = saml2Assertion.Id;

            // GetIdpEndpoint returns null when the configured endpoint has no metadata; the next
            // lines read its Id directly.
            IdPEndPoint idpEndpoint = GetIdpEndpoint();

            AssertionSessionHandler assertionSessionHandler = new AssertionSessionHandler();
            assertionSessionHandler.Assertion = Saml2AssertionLite.ToLite(saml2Assertion);
            assertionSessionHandler.AssertionId = saml2Assertion.Id;
            assertionSessionHandler.EntityId = idpEndpoint.Id;
            // The initial value is a random ID that is overwritten once a session cookie is
            // issued. It stays random when no user was found. An IdP LogoutResponse's InResponseTo
            // is later matched against this field, so the value travels as a SAML message ID, and
            // the leading underscore keeps it a valid XML ID even when the GUID begins with a
            // digit.
            assertionSessionHandler.HttpSessionId = "_" + Guid.NewGuid().ToString();
            // This falls back to one hour in milliseconds when the assertion has no NotOnOrAfter
            // condition; otherwise it uses the value GetUnixTime produces for that instant.
            assertionSessionHandler.ExpirationTimeAssertion = GetAssertionExpirationTimeInMilliseconds(saml2Assertion.Conditions);
            assertionSessionHandler.SessionIndex = saml2Assertion.SessionIndex;
            // With Domain cleared above, this first yields a value such as "\jdoe". It is replaced
            // with the stored domain and username when the user is found.
            assertionSessionHandler.Username = parameters.Domain + "\\" + parameters.UserName;



            // The lookup does not throw for the two caught lookup failures. It returns a wrapper
            // whose User is null and whose Exception holds the Saml2 exception to raise later.
            CUserWrapper userWrapper = GetUserFromDatabase(parameters);

            if (userWrapper.User != null)
            {
                // This rejects a user whose stored domain is not allowed under the active domain
                // of a multi-domain setup, before any cookie is issued or row is written.
                if (_util.TheUserNotBelongToMultipleAuthenticatorDomain(userWrapper.User, ActiveDomain))
                {
                    throw new Saml2TheUserNotBelongToMultipleAuthenticatorDomainException(ActiveDomain, userWrapper.User.Domain, userWrapper.User.UserName);
                }

                
                // A disabled user is audited as a failed login and rejected before any session
                // cookie or AssertionSessionHandler row is created.
                if (!userWrapper.User.Enabled)
                {
                    this.AddToAuthenticationLog(new AuditLogInfo(userWrapper.User.Id, userWrapper.User.Domain, userWrapper.User.UserName, parameters.HostIp, EventSubType.Authentication.OnFailedLoginUserNotEnabled), AuthenticationLogEventType.OnFailedLogin, AuthenticationLogEventSubType.UserNotEnabled, false);
                    _authenticationLogger.TraceError("Saml2AuthenticatorProvider->Saml2UserNotEnabledException: The user " + userWrapper.User.Domain + "\\" + userWrapper.User.UserName + " is not enabled in Prirenor. IP:" + parameters.HostIp + ".");
                    throw new Saml2UserNotEnabledException(userWrapper.User.Domain, userWrapper.User.UserName);
                }

                // The stored domain and username replace the assertion's values, so the cookie,
                // the audit log and the session row all use the database's form of the identity.
                parameters.Domain = userWrapper.User.Domain;
                parameters.UserName = userWrapper.User.UserName;
                assertionSessionHandler.Username = userWrapper.User.Domain + "\\" + userWrapper.User.UserName;

                int sessionTimeoutInMinutes = Saml2Settings.SessionTimeoutInMinutes;
                // A timeout of zero or less from settings is refused before a cookie is issued;
                // the exception carries the assertion ID for diagnostics.
                if (sessionTimeoutInMinutes < 1)
                {
                    throw new Saml2InvalidSessionTimeException(sessionTimeoutInMinutes, saml2Assertion.Id);
                }

                // This must run before the cookie read below, because AuthenticateRequest is what
                // places the BZAUTH cookie on the response.
                SessionValidationMethod.AuthenticateRequest(parameters, sessionTimeoutInMinutes, Saml2Settings.CookieType, httpContext, this.FormsAuthenticationCookieName);
                HttpCookie cookie = httpContext.Response.Cookies[PrirenorCookies.BZAUTH];
                // The session ID is "_" plus the SHA-256 hash of the cookie's "value" subkey. The
                // raw cookie value is never stored, yet a later request carrying the same cookie
                // can be mapped back to this row. If the cookie was not written, the indexer
                // returns null and this line throws.
                string httpSessionId = "_" + AuthenticationTools.CreateSHA256Hash(cookie.Values["value"]);
                assertionSessionHandler.HttpSessionId = httpSessionId;
                authenticatorResponse.Authenticate = true;
                authenticatorResponse.Domain = userWrapper.User.Domain;
                authenticatorResponse.UserName = userWrapper.User.UserName;
                authenticatorResponse.AssertionId = saml2Assertion.Id;

                // A successful login is audited only after the cookie exists; failed lookups are
                // audited separately in GetUserFromDatabase.
                this.AddToAuthenticationLog(new AuditLogInfo(userWrapper.User.Id, userWrapper.User.Domain, userWrapper.User.UserName, parameters.HostIp, EventSubType.Authentication.Login), AuthenticationLogEventType.OnLogin, AuthenticationLogEventSubType.None, false);
            }


            // Create is treated as failed when it returns zero or less. The row is written for
            // both found and unfound users, and a failure here stops authentication before the
            // deferred lookup error is examined.
            if (_assertionSessionHandlerDataAccess.Create(assertionSessionHandler) <= 0)
            {
                _authenticationLogger.TraceError("Saml2AuthenticatorProvider->Saml2GenericException: The AssertionSessionHandler row could not be created in the database." + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");
                Saml2GenericException ex = new Saml2GenericException("The AssertionSessionHandler row could not be created in the database");
                ex.AssertionId = saml2Assertion.Id;
                throw ex;
            }


            // The wrapper only ever holds Saml2UserNotFoundException or
            // Saml2EmailDuplicateException, so the cast to Saml2Exception holds. The assertion ID
            // is stamped on the exception so the error response can reference it.
            if (userWrapper.Exception != null)
            {
                _authenticationLogger.TraceError("Saml2AuthenticatorProvider->Exception: " + userWrapper.Exception.Message + ". " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");
                Saml2Exception ex = (Saml2Exception)userWrapper.Exception;
                ex.AssertionId = saml2Assertion.Id;
                throw ex;
            }

            _authenticationLogger.TraceInfo("END: Saml2AuthenticatorProvider->UserAuthenticate: " + authenticatorResponse.Domain + "\\" + authenticatorResponse.UserName + ", IP:" + parameters.HostIp);
            return authenticatorResponse;
        }

        /// <summary>
        /// Logs to off.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>
        /// a response indicating wether the log off has succeeded or not
        /// </returns>
        public LogOutResponse logOff(CredentialsFromUser parameters, string sourceLogout, HttpContext httpContext)
        {
            // Local logout always happens: the event is audited and the session is invalidated.
            // For an IdP-originated logout the result is then replaced by the SAML exchange
            // handled in ProcessLogoutRequest.
            _authenticationLogger.TraceInfo("BEGIN: Saml2AuthenticatorProvider->logOff: " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp);

            LogOutResponse logOutResponse = new LogOutResponse();

            if (string.IsNullOrEmpty(parameters.UserName))
            {
                // UserIdentity is used as an assertion ID here. A failed lookup is only traced,
                // and auditing then proceeds with the empty username.
                AssertionSessionHandler assertionSessionHandler = null;
                try
                {
                    // There is a bug on S+(edge server), so that it sends logout request without username sometimes. 
                    // So the use of this thin fix that would read the username, using the assertion id
                    assertionSessionHandler = _assertionSessionHandlerDataAccess.FindByAssertionId(parameters.UserIdentity);
                }
                catch (Exception)
                {
                    _authenticationLogger.TraceError("Saml2AuthenticatorProvider->logOff: FindByAssertion Id Not found " + parameters.UserIdentity);
                }

                if (assertionSessionHandler != null)
                {
                    parameters.Domain = _util.ExtractDomain(assertionSessionHandler.Username);
                    parameters.UserName = _util.ExtractUsername(assertionSessionHandler.Username);
                }
            }

            // The audit entry is written before the session is invalidated, so it still records
            // the caller's identity even if invalidation fails.
            this.AddToAuthenticationLog(new AuditLogInfo(parameters.Domain, parameters.UserName, parameters.HostIp, EventSubType.Authentication.Logoff), AuthenticationLogEventType.OnLogOff, AuthenticationLogEventSubType.None, false);

            // The local session is cleared for every logout source, before and independently of
            // any SAML message handling.
            SessionValidationMethod.InvalidateSession(sourceLogout, httpContext, this.FormsAuthenticationCookieName);



            // For logouts not started by the IdP, this bare success with no redirect is the final
            // result; the caller is expected to obtain the outbound URL through GetLogOffURL.
            logOutResponse.Logout = true;

            // When the IdP started the exchange, the whole response is replaced by
            // ProcessLogoutRequest's result. That result is either the redirect after an IdP
            // LogoutResponse or the signed LogoutResponse to send back for an IdP LogoutRequest.
            if (sourceLogout.Equals(Model.SourceLogout.IdP, StringComparison.InvariantCultureIgnoreCase))
            {
                _authenticationLogger.TraceInfo("Saml2AuthenticatorProvider->logOff: SourceLogout IdP: true." + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp);
                logOutResponse = ProcessLogoutRequest(httpContext);
            }

            _authenticationLogger.TraceInfo("END: Saml2AuthenticatorProvider->logOff: " + parameters.Domain + "\\" + parameters.UserName + ". IP:" + parameters.HostIp);

            return logOutResponse;
        }

        /// <summary>
        /// Changes the password.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="username">The username.</param>
        /// <param name="sOldPassword">The s old password.</param>
        /// <param name="sNewPassword">The s new password.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>
        /// A value indicating wether the password has changed or not
        /// </returns>
        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword, ref string errorMessage)
        {
            // Password changes are not available for federated users: both overloads trace the
            // attempt and always throw Saml2GenericException wrapping NotSupportedException.
            _authenticationLogger.TraceError("Saml2AuthenticatorProvider->changePassword: Saml2GenericException: NotSupportedException. " + domain + "\\" + username + ", IP:" + hostIp + ".");
            throw new Saml2GenericException(new System.NotSupportedException());
        }

        /// <summary>
        /// Changes the password.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="username">The username.</param>
        /// <param name="sOldPassword">The s old password.</param>
        /// <param name="sNewPassword">The s new password.</param>
        /// <param name="sSecretQuestion">The s secret question.</param>
        /// <param name="sSecretAnswer">The s secret answer.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>
        /// A value indicating wether the password has changed or not
        /// </returns>
        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword, string sSecretQuestion, string sSecretAnswer, ref string errorMessage)
        {
            _authenticationLogger.TraceError("Saml2AuthenticatorProvider->changePassword: Saml2GenericException: NotSupportedException. " + domain + "\\" + username + ", IP:" + hostIp + ".");
            throw new Saml2GenericException(new System.NotSupportedException());
        }

        public void AddToAuthenticationLog(int idUser, string domain, string username, string sIpAddress, AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype, Boolean forceLog = false)
        {
            // Nothing is written unless LogAuthenticationEvents is enabled in the SAML settings.
            // Provider failures from the log store are rethrown as Saml2GenericException so
            // callers see a single exception family.
            if (Saml2Settings.LogAuthenticationEvents)
            {
                try
                {
                    // The shared log manager hands out an authentication logger that is filled
                    // field by field; commit persists the entry.
                    CAuthenticationLog log = (CAuthenticationLog)CLogManager.getInstance().getLogger(LogType.AUTHENTICATION_LOG);
                    log.IdUser = idUser;
                    log.Domain = domain;
                    log.UserName = username;
                    log.IpAddress = sIpAddress;
                    log.IdAuthEventType = authEventLogtype;
                    log.IdAuthEventSubType = authEventLogSubtype;
                    log.commit();
                }
                catch (Prirenor.DA.Exceptions.ProviderException e)
                {
                    throw new Saml2GenericException(e);
                }
            }
        }

        #endregion IAuthenticator impl

        public SessionValidationMethodResponse ValidateRequest(HttpContext httpContext)
        {
            // The check uses the same timeout and cookie type that issued the cookie in
            // authenticate, with forms authentication passed as disabled.
            return this.SessionValidationMethod.ValidateRequest(Saml2Settings.SessionTimeoutInMinutes, Saml2Settings.CookieType, httpContext, this.FormsAuthenticationCookieName, IsFormsAuthenticationEnabled);
        }

        public string CurrentDomainAndUsername(HttpContext httpContext)
        {
            return this.SessionValidationMethod.CurrentDomainAndUsername(httpContext, this.FormsAuthenticationCookieName);
        }

        #region IFederateProvider impl
        /// <summary>
        /// Return the Login URL of the Web Application to which the user is redirected to.
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public string GetLogInUrl(string domain, string relayState, HttpContext context)
        {
            // The result is either a redirect URL or a full POST page, depending on the SSO
            // binding chosen from configuration and metadata. FederateException passes through
            // unchanged; any other failure is traced and wrapped in Saml2GenericException.
            _authenticationLogger.TraceInfo("BEGIN: Saml2AuthenticatorProvider->GetLogInUrl, " + context.CurrentDomainAndUsername() + ", IP:" + context.HostIp() + ".");
            try
            {

                // The active domain is appended to the relay state as a "__domain__...__ed__"
                // marker. For example, "/home" with domain "CORP" becomes
                // "/home__domain__CORP__ed__", and a null relay state becomes
                // "__domain__CORP__ed__". HandleLogoutResponse strips this marker back out.
                if (relayState != null && ActiveDomain != null)
                {
                    relayState = relayState + "__domain__" + ActiveDomain + "__ed__";
                }

                if (relayState == null && ActiveDomain != null)
                {
                    relayState = "__domain__" + ActiveDomain + "__ed__";
                }

                IdPEndPoint idpEndpoint = GetIdpEndpoint();
                // The NameID policy format comes from application settings and defaults to the
                // SAML 1.1 emailAddress format, so the IdP is asked for a NameID that the user
                // lookup can match.
                string nameIDPolicyFormat = GetNameIDPolicyFormat();
                Saml2AuthnRequest authnRequest = Saml2AuthnRequest.GetDefault(Saml2Settings, ActiveDomain, nameIDPolicyFormat);
                // A null endpoint, meaning metadata was not loaded, is turned into
                // Saml2IdPEndpointsException inside GetRedirectUrl.
                string redirectUrl = GetRedirectUrl(idpEndpoint, authnRequest, relayState, context);
                _authenticationLogger.TraceInfo("END: Saml2AuthenticatorProvider->GetLogInUrl, " + redirectUrl + ". " + context.CurrentDomainAndUsername() + ", IP:" + context.HostIp() + ".");
                return redirectUrl;
            }
            catch (FederateException ex)
            {
                _authenticationLogger.TraceError("Saml2AuthenticatorProvider->GetLogInUrl: FederateException: " + ex.Message + ". " + context.CurrentDomainAndUsername() + ", IP:" + context.HostIp() + ".");
                throw;
            }
            catch (Exception ex)
            {
                _authenticationLogger.TraceError("Saml2AuthenticatorProvider->GetLogInUrl: Exception: Saml2GenericException: " + ex.Message + ". " + context.CurrentDomainAndUsername() + ", IP:" + context.HostIp() + ".");
                throw new Saml2GenericException(ex);
            }
        }


        public string GetLogOffURL(string domain, string relayState, string assertionId, string invalidateAccessToken, HttpContext httpContext)
        {
            _authenticationLogger.TraceInfo("BEGIN: Saml2AuthenticatorProvider->GetLogOffURL, " + httpContext.CurrentDomainAndUsername());
            // The default result is an error URI meaning logout is not possible. It is returned
            // unchanged when no session row can be found for the caller.
            var logOffURL = AuthenticationTools.GenerateAuthenticationUriError(new PrireNor.Saml2.Errors.Saml2ErrorResponse().CanNotLogoutError, httpContext, AuthenticationTools.GetFullApplicationUrl(httpContext));
            // The session ID comes first from the request's SAML session cookie and, failing that,
            // from the row stored for the given assertion ID.
            var httpSessionId = GetHttpSessionId(assertionId, httpContext);

            // As a last resort, an OAuth2 access token is mapped to its token record, and that
            // record's AssertionId is used to look up the session.
            if (string.IsNullOrEmpty(httpSessionId) && !string.IsNullOrEmpty(invalidateAccessToken))
            {
                OAuth2ServerToken oauth2ServerToken = _oauth2AuthorizationServer.GetOAuth2ServerTokenByAccessToken(invalidateAccessToken);
                if (oauth2ServerToken != null)
                {
                    httpSessionId = GetHttpSessionId(oauth2ServerToken.AssertionId, httpContext);
                }
            }

            if (!string.IsNullOrEmpty(httpSessionId))
            {
                // The stored row provides the original assertion, whose Subject supplies the
                // NameID and its format, and the SessionIndex that the LogoutRequest must carry to
                // name this sign-in.
                AssertionSessionHandler assertionSessionHandler = _assertionSessionHandlerDataAccess.FindByHttpSessionId(httpSessionId);
                if (assertionSessionHandler != null)
                {
                    if (relayState != null && ActiveDomain != null)
                    {
                        relayState = relayState + "__domain__" + ActiveDomain + "__ed__";
                    }

                    if (relayState == null && ActiveDomain != null)
                    {
                        relayState = "__domain__" + ActiveDomain + "__ed__";
                    }

                    // The result is a redirect URL or a POST page, depending on the SLO binding.
                    // Any failure inside is wrapped in Saml2GenericException, so this method
                    // throws rather than returning the error URI.
                    logOffURL = GetSaml2LogoutRequest(relayState, httpContext, assertionSessionHandler.Assertion, httpSessionId, assertionSessionHandler.SessionIndex);
                }
            }

            _authenticationLogger.TraceInfo("END: Saml2AuthenticatorProvider->GetLogOffURL: logOffURL:" + logOffURL + ". " + httpContext.CurrentDomainAndUsername());
            return logOffURL;
        }

        public string GetLogOffURLByUsername(string relayState, string domainAndUsername, HttpContext httpContext)
        {
            _authenticationLogger.TraceInfo("BEGIN: Saml2AuthenticatorProvider->GetLogOffURLByUsername. " + domainAndUsername);
            var logOffURL = AuthenticationTools.GenerateAuthenticationUriError(new PrireNor.Saml2.Errors.Saml2ErrorResponse().CanNotLogoutError, httpContext, AuthenticationTools.GetFullApplicationUrl(httpContext));

            var assertionsSessionHandler = _assertionSessionHandlerDataAccess.FindByDomainAndUsername(domainAndUsername);
            if (assertionsSessionHandler.Count > 0)
            {
                if (relayState != null && ActiveDomain != null)
                {
                    relayState = relayState + "__domain__" + ActiveDomain + "__ed__";
                }

                if (relayState == null && ActiveDomain != null)
                {
                    relayState = "__domain__" + ActiveDomain + "__ed__";
                }

                // A SessionIndex is sent only when the user has exactly one session. With several,
                // it is omitted, and under SAML a LogoutRequest without SessionIndex covers all of
                // the principal's sessions at the IdP.
                string sessionIndex = assertionsSessionHandler.Count == 1 ? assertionsSessionHandler[0].SessionIndex : null;

                // The first row provides the Subject and the HttpSessionId used for the request,
                // so when the IdP responds, only that row is matched by DeleteSessionOfDataBase.
                logOffURL = GetSaml2LogoutRequest(relayState, httpContext, assertionsSessionHandler[0].Assertion, assertionsSessionHandler[0].HttpSessionId, sessionIndex);
            }

            _authenticationLogger.TraceInfo("END: Saml2AuthenticatorProvider->GetLogOffURLByUsername: logOffURL: " + logOffURL + ". " + domainAndUsername);
            return logOffURL;
        }

        /// <summary>
        /// Use the binding protocol indicated in the configuration file.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="domain"></param>
        /// <param name="username"></param>
        /// <returns></returns>
        public string GetFederationLoginBindingProtocol(string domain, HttpContext httpContext)
        {
            _authenticationLogger.TraceInfo("BEGIN: Saml2AuthenticatorProvider->GetFederationLoginBindingProtocol.");
            // The configured SSO binding number is cast to the enum and then checked against
            // explicit endpoint config and metadata. The returned text is the enum member's name
            // for the binding actually chosen, for example the Post member's name when metadata
            // lacks Redirect.
            FederationBindingProtocol defaultBinding = (FederationBindingProtocol)Saml2Settings.BindingSSO;
            IdPEndPoint idpEndpoint = GetIdpEndpoint();
            IDPEndPointElement config = DetermineEndpointConfiguration(defaultBinding, idpEndpoint.SSOEndpoint, idpEndpoint.metadata.SSOEndpoints());

            string bindingProtocol = Enum.GetName(typeof(FederationBindingProtocol), config.Binding);
            _authenticationLogger.TraceInfo("END: Saml2AuthenticatorProvider->GetFederationLoginBindingProtocol, Binding: " + bindingProtocol + ".");
            return bindingProtocol;
        }

        /// <summary>
        /// Use the binding protocol indicated in the configuration file.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="domain"></param>
        /// <param name="username"></param>
        /// <returns></returns>
        public string GetFederationLogoutBindingProtocol(string domain, HttpContext httpContext)
        {
            _authenticationLogger.TraceInfo("BEGIN: Saml2AuthenticatorProvider->GetFederationLogoutBindingProtocol.");
            // This mirrors the login variant but uses the SLO binding setting and the SLO
            // endpoints, so it reports the binding that CreateSaml2LogoutRequest will actually
            // use.
            FederationBindingProtocol defaultBinding = (FederationBindingProtocol)Saml2Settings.BindingSLO;
            IdPEndPoint idpEndpoint = GetIdpEndpoint();
            IDPEndPointElement config = DetermineEndpointConfiguration(defaultBinding, idpEndpoint.SLOEndpoint, idpEndpoint.metadata.SLOEndpoints());

            string bindingProtocol = Enum.GetName(typeof(FederationBindingProtocol), config.Binding);
            _authenticationLogger.TraceInfo("END: Saml2AuthenticatorProvider->GetFederationLogoutBindingProtocol, Binding: " + bindingProtocol + ".");
            return bindingProtocol;
        }


        /// <summary>
        /// Authenticates the specified parameters for multifactor authentication
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>
        /// a response that indicates whether it was possible authenticate the user or not.
        /// </returns>
        public AuthenticatorResponse AuthenticateWithMFA(string code, string hostIp, HttpContext httpContext, ref string errorMessage)
        {
            // Multifactor authentication does not apply to this provider; the method always
            // reports failure with MFA disabled and never inspects the code.
            return new AuthenticatorResponse() { Authenticate = false, CredentialsSuccess = false, IsMultiFactorAuthenticationEnabled = false };
        }

        /// <summary>
        /// Gets the name ID from SAML assertion to find it on CLDAP 
        /// </summary>
        /// <param name="httpContext"></param>
        /// <returns></returns>
        public string GetNameIDFromSamlAssertionRequest(HttpContext httpContext)
        {
            // Unlike authenticate, a missing assertion or NameID returns an empty string here
            // instead of throwing. Signature, status and expiry failures inside GetSaml2Assertion
            // still throw.
            Saml2Assertion saml2Assertion = GetSaml2Assertion(httpContext);
            if (saml2Assertion == null)
            {
                _authenticationLogger.TraceError("Saml2AuthenticatorProvider->GetNameIDFromAssertionRequest->Saml2AssertionNotFoundInRequestException: The request does not have an Assertion or SAML2 token.");
                return "";
            }

            Saml2AssertionLite saml2AssertionLite = Saml2AssertionLite.ToLite(saml2Assertion);

            string nameIdFromAssertion = GetNameIDFromAssertion(saml2Assertion);
            if (string.IsNullOrEmpty(nameIdFromAssertion))
            {
                _authenticationLogger.TraceError("Saml2AuthenticatorProvider->GetNameIDFromAssertionRequest->Saml2AssertionNameIDNotFoundException: The Subject element of the Assertion does not contain a NameID element.");
                return "";
            }

            return nameIdFromAssertion;
        }
        #endregion IFederateProvider impl
        #region private methods

        private CUserWrapper GetUserFromDatabase(CredentialsFromUser parameters)
        {
            // The lookup relies on authenticate having cleared Domain, so it runs with an empty
            // domain and the trimmed NameID as username.
            _authenticationLogger.TraceInfo("BEGIN: Saml2AuthenticatorProvider->GetUserFromDatabase. " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");
            CUserWrapper cUserWrapper = new CUserWrapper();

            try
            {
                cUserWrapper.User = _util.GetUserForAuthentication(parameters.Domain, parameters.UserName);
                if (cUserWrapper.User == null)
                {
                    _authenticationLogger.TraceError("Saml2AuthenticatorProvider->GetUserFromDatabase, Saml2UserNotFoundException:" + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");
                    // A null user is treated as a lookup failure; the thrown exception carries the
                    // domain and name that were searched.
                    throw new Saml2UserNotFoundException(parameters.Domain, parameters.UserName);
                }      
            }
            catch (UserNotFoundException ex)
            {
                // A not-found user is audited as a failed login, and the exception is stored in
                // the wrapper instead of thrown. authenticate raises it only after writing the
                // session row.
                this.AddToAuthenticationLog(new AuditLogInfo(parameters.Domain, parameters.UserName,
                    parameters.HostIp, EventSubType.Authentication.OnFailedLoginUserNotFound),
                    AuthenticationLogEventType.OnFailedLogin,
                    AuthenticationLogEventSubType.UserNotFound);
                _authenticationLogger.TraceError("Saml2AuthenticatorProvider->GetUserFromDatabase, Saml2UserNotFoundException:" + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");
                cUserWrapper.Exception = new Saml2UserNotFoundException(ex.Domain, ex.User);
            }
            catch (EmailDuplicateException exc)
            {
                _authenticationLogger.TraceError("Saml2AuthenticatorProvider->GetUserFromDatabase, EmailDuplicateException:" + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");
                // A duplicate-e-mail match is traced but not audited, and it is deferred through
                // the wrapper in the same way as not-found.
                cUserWrapper.Exception = new Saml2EmailDuplicateException(exc.Email);
            }
            _authenticationLogger.TraceInfo("END: Saml2AuthenticatorProvider->GetUserFromDatabase. " + parameters.Domain + "\\" + parameters.UserName + ", IP:" + parameters.HostIp + ".");
            return cUserWrapper;
        }

        private string GetHttpSessionId(string assertionId, HttpContext httpContext)
        {
            _authenticationLogger.TraceInfo("BEGIN: Saml2AuthenticatorProvider->GetHttpSessionId. " + httpContext.CurrentDomainAndUsername());
            // The cookie-derived session ID wins. The assertion-ID lookup runs only when the
            // request carries no such cookie and an assertion ID was supplied; otherwise null or
            // empty is returned.
            string httpSessionId = _util.GetSaml2HttpSessionId(httpContext);
            if (string.IsNullOrEmpty(httpSessionId) && !string.IsNullOrEmpty(assertionId))
            {
                AssertionSessionHandler assertionSessionHandler = _assertionSessionHandlerDataAccess.FindByAssertionId(assertionId);
                if (assertionSessionHandler != null)
                {
                    httpSessionId = assertionSessionHandler.HttpSessionId;
                }
            }
            _authenticationLogger.TraceInfo("END: Saml2AuthenticatorProvider->GetHttpSessionId. " + httpContext.CurrentDomainAndUsername());
            return httpSessionId;
        }

        /// <summary>
        /// Get the assertion from the http request
        /// </summary>
        /// <param name="httpContext"></param>
        /// <returns></returns>
        private Saml2Assertion GetSaml2Assertion(HttpContext httpContext)
        {
            // Request.Params is a case-insensitive collection spanning query string, form, cookies
            // and server variables, so this check matches the "SAMLResponse" field that
            // GetDecodedSamlResponse reads.
            if (!string.IsNullOrEmpty(httpContext.Request.Params["SamlResponse"]))
            {
                return ExtractSaml2AssertionFromRequest(httpContext);
            }
            return null;
        }

        private string GetNameIDFromAssertion(Saml2Assertion saml2Assertion)
        {
            string nameIDInAssertion = string.Empty;
            if (saml2Assertion != null && saml2Assertion.Subject != null)
            {
                nameIDInAssertion = saml2Assertion.Subject.Value;
            }
            return nameIDInAssertion;
        }

        /// <summary>
        /// Reads the Idp endpoint from the configuration file considering the active domain.
        /// </summary>
        /// <returns> Idp endpoint </returns>
        private IdPEndPoint GetIdpEndpoint()
        {
            // Configuration is loaded for the current settings and active domain. A missing IdP
            // endpoint throws, while an endpoint whose metadata is not loaded yields null, which
            // callers handle in their own ways.
            Saml2Config config = Saml2Config.GetConfig(Saml2Settings, ActiveDomain);
            if (config.IdPEndpoint == null)
            {
                throw new Saml2IdPEndpointsException();
            }

            if (config.IdPEndpoint.metadata != null)
            {
                return config.IdPEndpoint;
            }
            return null;
        }

        private string GetRedirectUrl(IdPEndPoint idpEndpoint, Saml2AuthnRequest request, string relayState, HttpContext httpContext)
        {
            _authenticationLogger.TraceInfo("BEGIN: Saml2AuthenticatorProvider->GetRedirectUrl. " + httpContext.CurrentDomainAndUsername());
            // The configured SSO binding is only the default. DetermineEndpointConfiguration may
            // override it from the explicit endpoint config or flip it when metadata lacks that
            // binding.
            FederationBindingProtocol defaultBinding = (FederationBindingProtocol)Saml2Settings.BindingSSO;
            if (idpEndpoint == null)
            {
                _authenticationLogger.TraceError("Saml2AuthenticatorProvider->GetRedirectUrl: Saml2IdPEndpointsException: The IdP endpoints are null or they do not exist in the web.config. " + httpContext.CurrentDomainAndUsername());
                throw new Saml2IdPEndpointsException();
            }

            // The chosen endpoint decides both the URL written into the request's Destination and
            // which of the two branches below builds the message.
            IDPEndPointElement endpointConfiguration = DetermineEndpointConfiguration(defaultBinding, idpEndpoint.SSOEndpoint, idpEndpoint.metadata.SSOEndpoints());
            request.Destination = endpointConfiguration.Url;
            request.ForceAuthn = Saml2Settings.ForceAuthn;
            // An explicit ForceProtocolBinding on the SSO endpoint tells the IdP how to return its
            // response, overriding the POST default applied later in the POST branch.
            if (idpEndpoint.SSOEndpoint != null && !string.IsNullOrEmpty(idpEndpoint.SSOEndpoint.ForceProtocolBinding))
            {
                request.ProtocolBinding = idpEndpoint.SSOEndpoint.ForceProtocolBinding;
            }

            // With the Redirect binding, the signing key goes to the query builder, not to an
            // enveloped XML signature, because that binding signs the URL parameters. The private
            // key is therefore required, and an encryption key is required when EncryptMessages is
            // set.
            if (endpointConfiguration.Binding.Equals(FederationBindingProtocol.Redirect))
            {
                X509Certificate2 signingCertificate = Saml2Config.GetConfig(Saml2Settings, ActiveDomain).SigningCertificate;
                AsymmetricAlgorithm encryptionKey = Saml2Utils.GetEncryptionKeyFromIdpEndpoint(idpEndpoint, Saml2Settings, ActiveDomain);
                if (signingCertificate.PrivateKey == null)
                {
                    throw new Saml2PrivateKeyNotFoundException(signingCertificate.SubjectName.Name);
                }

                if (Saml2Settings.EncryptMessages && encryptionKey == null)
                {
                    throw new Saml2EncryptionKeyNotFoundException();
                }

                HttpRedirectBindingBuilder requestBuilder = new HttpRedirectBindingBuilder(Saml2Settings);
                requestBuilder.signingKey = signingCertificate.PrivateKey;
                requestBuilder.encryptionKey = encryptionKey;
                requestBuilder.RelayState = relayState;
                requestBuilder.Request = request.GetXml();

                _authenticationLogger.TraceInfo(string.Format("END: Saml2AuthenticatorProvider->GetRedirectUrl:{0}. {1}, Request:{2}", FederationBindingProtocol.Redirect, httpContext.CurrentDomainAndUsername(), requestBuilder.Request));
                // The result is a plain URL, the endpoint's Destination followed by the built
                // query, for the caller to redirect the browser to.
                return request.Destination + "?" + requestBuilder.ToQuery();
            }
            else if (endpointConfiguration.Binding.Equals(FederationBindingProtocol.Post))
            {
                HttpPostBindingBuilder requestBuilder = new HttpPostBindingBuilder(endpointConfiguration);

                // The request asks the IdP to answer with HTTP-POST unless ForceProtocolBinding
                // already set a binding.
                if (string.IsNullOrEmpty(request.ProtocolBinding))
                {
                    request.ProtocolBinding = "urn:oasis:names:tc:SAML:2.0:bindings:HTTP-POST";
                }

                XmlDocument samlSecurityToken = request.GetXml();
                // The POST binding carries the XML itself, so the document is signed with the
                // request's ID as the signature reference before it is serialized into the page.
                XmlSignatureUtils.SignDocument(samlSecurityToken, request.ID, Saml2Settings.SelectedSigningAlgorithm, Saml2Settings, ActiveDomain);

                requestBuilder.RelayState = relayState;
                requestBuilder.Request = samlSecurityToken.OuterXml;

                _authenticationLogger.TraceInfo(string.Format("END: Saml2AuthenticatorProvider->GetRedirectUrl:{0}. {1}, Request:{2}", FederationBindingProtocol.Post, httpContext.CurrentDomainAndUsername(), requestBuilder.Request));
                // The caller receives HTML from CreatePage rather than a URL;
                // GetFederationLoginBindingProtocol tells callers which of the two to expect.
                return requestBuilder.CreatePage();
            }
            // Only Redirect and Post can be built; any other binding value resolved from config or
            // metadata ends here.
            throw new Saml2LoginBindingNotSupportedException(endpointConfiguration.Binding.ToString());
        }

        /// <summary>
        /// The binding comes from the explicit config when present. Otherwise the default is kept
        /// if metadata lists it, or flipped: Post becomes Redirect, and anything else becomes Post.
        /// The URL comes from the config if it is non-empty, else from the metadata entry for the
        /// chosen binding. For example, a Post default with no config and metadata listing only
        /// Redirect gives Redirect with that metadata entry's URL.
        /// </summary>
        private IDPEndPointElement DetermineEndpointConfiguration(FederationBindingProtocol defaultBinding, IDPEndPointElement config, List<IDPEndPointElement> metadata)
        {
            _authenticationLogger.TraceInfo("BEGIN: Saml2AuthenticatorProvider->DetermineEndpointConfiguration.");

            IDPEndPointElement result = new IDPEndPointElement();
            result.Binding = defaultBinding;
            if (config != null)
            {
                result.Binding = config.Binding;
            }
            else if (!metadata.Exists(el => el.Binding == defaultBinding))
            {
                result.Binding = result.Binding == FederationBindingProtocol.Post ? FederationBindingProtocol.Redirect : FederationBindingProtocol.Post;
            }

            if (config != null && !string.IsNullOrEmpty(config.Url))
            {
                result.Url = config.Url;
            }
            else
            {
                // If the flipped binding is also missing from the metadata, or a configured
                // binding has no URL anywhere, no endpoint matches and a configuration error is
                // thrown.
                IDPEndPointElement metadataEndpoint = metadata.Find(el => el.Binding == result.Binding);
                if (metadataEndpoint == null)
                {
                    _authenticationLogger.TraceError(string.Format("Saml2AuthenticatorProvider->ConfigurationErrorsException: No IdentityProvider supporting SAML binding {0} found in metadata", result.Binding));
                    throw new ConfigurationErrorsException(string.Format("No IdentityProvider supporting SAML binding {0} found in metadata", result.Binding));
                }
                result.Url = metadataEndpoint.Url;
            }

            _authenticationLogger.TraceInfo("END: Saml2AuthenticatorProvider->GetRedirectUrl");
            return result;
        }

        /// <summary>
        /// Searches in the http request for the encoded SAML response of the IDP
        /// </summary>
        /// <param name="context">The http context.</param>
        /// <returns></returns>
        private Saml2Assertion ExtractSaml2AssertionFromRequest(HttpContext context)
        {

            // The decoding runs before the try block, so invalid base64 or malformed XML surfaces
            // as the raw exception instead of Saml2GenericException.
            Encoding encoding = UTF8Encoding.UTF8;
            XmlDocument doc = GetDecodedSamlResponse(context, encoding);

            try
            {
                // The Response-level signature is checked, and removed on success, before any
                // attribute is read, so the routing below only ever sees a verified or unsigned
                // Response.
                VerifySignInDocument(context, doc);

                // A Response without InResponseTo was not solicited by an AuthnRequest from this
                // service, so it goes down the IdP-initiated path.
                XmlAttribute inResponseToAttribute = doc.DocumentElement.Attributes["InResponseTo"];
                if (inResponseToAttribute == null)
                {
                    return idpInitiated(doc, context);
                }

                return spInitiated(doc, context, inResponseToAttribute);
            }
            catch (Saml2Exception ex)
            {
                _authenticationLogger.TraceError(string.Format("Saml2AuthenticatorProvider->ExtractSaml2AssertionFromRequest: ExtractSaml2AssertionFromRequest: Saml2Exception: Error:{0}, Description:{1}, Status: {2}, State:{3}, ParamError: {4}.",
                    ex.GetAuthErrorResponse().Name,
                    ex.GetAuthErrorResponse().ErrorDescription,
                    ex.GetAuthErrorResponse().Status,
                    ex.GetAuthErrorResponse().State,
                    ex.GetAuthErrorResponse().ParamError
                    ));

                throw;
            }
            catch (Exception ex)
            {
                _authenticationLogger.TraceError("Saml2AuthenticatorProvider->ExtractSaml2AssertionFromRequest: ProcessLogoutRequest:Saml2GenericException: " + ex.Message + ".");
                throw new Saml2GenericException(ex);
            }
        }

        private Saml2Assertion spInitiated(XmlDocument doc, HttpContext context, XmlAttribute inResponseToAttribute)
        {

            try
            {
                string inResponseTo = inResponseToAttribute.Value;
                // InResponseTo is handed to CheckReplayAttack before the status is examined.
                CheckReplayAttack(context, inResponseTo);
                Status statusElem = GetStatusElement(doc);
                // A non-Success status ends the login. NoPassive gets its own exception, used when
                // the IdP could not authenticate silently. A status message containing the
                // forgotten-password text gets another. Anything else becomes a generic status
                // exception.
                if (statusElem.StatusCode.Value != "urn:oasis:names:tc:SAML:2.0:status:Success")
                {
                    if (statusElem.StatusCode.Value == "urn:oasis:names:tc:SAML:2.0:status:NoPassive")
                    {
                        throw new Saml2NoPassiveException();
                    }

                    // A non-Success status with no StatusMessage makes Contains throw here, and
                    // the catch below wraps that into Saml2GenericException.
                    if (statusElem.StatusMessage.Contains("The user has forgotten their password."))
                    {
                        throw new Saml2ForgotPasswordException(statusElem);
                    }
                    throw new Saml2StatusException(statusElem);
                }

                Boolean encryptedData;
                // Only a single encrypted or plain assertion is accepted. A null element, meaning
                // none or several, is passed on to parsing.
                XmlElement assertionElem = GetAssertion(doc.DocumentElement, out encryptedData);

                if (encryptedData)
                {
                    // The decrypted assertion replaces the encrypted element, so parsing and the
                    // assertion signature check run on the plaintext assertion.
                    assertionElem = GetDecryptedAssertion(assertionElem).Assertion.DocumentElement;
                }

                _authenticationLogger.TraceInfo("Saml2AuthenticatorProvider->spInitiated: Login Assertion Response:" + (assertionElem != null ? assertionElem.OuterXml : "Assertion is Null"));
                return ParseXmlToSaml2Assertion(context, assertionElem);
            }
            catch (Saml2Exception ex)
            {
                _authenticationLogger.TraceError(string.Format("Saml2AuthenticatorProvider->spInitiated: ExtractSaml2AssertionFromRequest: Saml2Exception: Error:{0}, Description:{1}, Status: {2}, State:{3}, ParamError: {4}.",
                    ex.GetAuthErrorResponse().Name,
                    ex.GetAuthErrorResponse().ErrorDescription,
                    ex.GetAuthErrorResponse().Status,
                    ex.GetAuthErrorResponse().State,
                    ex.GetAuthErrorResponse().ParamError
                    ));
                throw;
            }
            catch (Exception ex)
            {
                _authenticationLogger.TraceError("Saml2AuthenticatorProvider->spInitiated: ProcessLogoutRequest:Saml2GenericException: " + ex.Message + ".");
                throw new Saml2GenericException(ex);
            }
        }
        
        private Saml2Assertion idpInitiated(XmlDocument doc, HttpContext context)
        {
            try
            {
                // IdP-initiated responses follow the spInitiated steps but skip the InResponseTo
                // handling and the forgotten-password case; any non-Success status other than
                // NoPassive becomes Saml2StatusException.
                Status statusElem = GetStatusElement(doc);
                if (statusElem.StatusCode.Value != "urn:oasis:names:tc:SAML:2.0:status:Success")
                {
                    if (statusElem.StatusCode.Value == "urn:oasis:names:tc:SAML:2.0:status:NoPassive")
                    {
                        throw new Saml2NoPassiveException();
                    }
                    throw new Saml2StatusException(statusElem);
                }

                Boolean encryptedData;
                XmlElement assertionElem = GetAssertion(doc.DocumentElement, out encryptedData);

                if (encryptedData)
                {
                    assertionElem = GetDecryptedAssertion(assertionElem).Assertion.DocumentElement;
                }

                _authenticationLogger.TraceInfo("Saml2AuthenticatorProvider->idpInitiated: Login Assertion Response:" + (assertionElem != null ? assertionElem.OuterXml : "Assertion is Null"));
                return ParseXmlToSaml2Assertion(context, assertionElem);
            }
            catch (Saml2Exception ex)
            {
                _authenticationLogger.TraceError(string.Format("Saml2AuthenticatorProvider->idpInitiated: ExtractSaml2AssertionFromRequest: Saml2Exception: Error:{0}, Description:{1}, Status: {2}, State:{3}, ParamError: {4}.", ex.GetAuthErrorResponse().Name,
                    ex.GetAuthErrorResponse().ErrorDescription,
                    ex.GetAuthErrorResponse().Status,
                    ex.GetAuthErrorResponse().State,
                    ex.GetAuthErrorResponse().ParamError
                    ));
                throw;
            }
            catch (Exception ex)
            {
                _authenticationLogger.TraceError("Saml2AuthenticatorProvider->idpInitiated: ProcessLogoutRequest:Saml2GenericException: " + ex.Message + ".");
                throw new Saml2GenericException(ex);
            }
        }

        private void VerifySignInDocument(HttpContext context, XmlDocument doc)
        {
            // The XPath matches a Signature that is a direct child of the root Response, by local
            // name and in any namespace. Signatures nested inside the assertion are not matched,
            // and an unsigned Response passes, leaving the assertion's own signature check in
            // ParseXmlToSaml2Assertion.
            if (doc.SelectSingleNode("/*[local-name()='Response']/*[local-name()='Signature']") != null)
            {
                IdPEndPoint endpoint = GetIdpEndpoint();
                if (endpoint.metadata == null)
                {
                    _authenticationLogger.TraceError("Saml2AuthenticatorProvider->ExtractSaml2AssertionFromRequest: metadata is null. " + context.CurrentDomainAndUsername() + ", IP:" + context.HostIp() + ".");
                    throw new Saml2MetadataLoadException();
                }
                else
                {
                    // The signature is checked only against the signing keys in the IdP metadata.
                    // On success the Response-level Signature element is removed, so later steps
                    // see the response content and only the assertion's own signature.
                    if (XmlSignatureUtils.CheckSignature(doc, endpoint.metadata.GetKeys(KeyTypes.Signing)))
                    {
                        RemoveSigtatureElement(doc);
                    }
                    else
                    {
                        throw new Saml2AssertionSignatureCouldNotBeVerifiedException();
                    }
                }
            }
        }

        private void RemoveSigtatureElement(XmlDocument doc)
        {
            XmlNode signatureNode = doc.SelectSingleNode("/*[local-name()='Response']/*[local-name()='Signature']");

            if (signatureNode != null)
            {
                signatureNode.ParentNode.RemoveChild(signatureNode);
            }
        }


        private XmlDocument GetDecodedSamlResponse(HttpContext context, Encoding encoding)
        {
            // The form value is base64 text holding the XML response, which is decoded with the
            // encoding passed in, UTF-8 here.
            String samlResponse = context.Request.Params["SAMLResponse"];
            string xmlResponse = encoding.GetString(Convert.FromBase64String(samlResponse));

            // This detects whether the assertion's signature uses exclusive canonicalization with
            // comments. Only then are XML comments kept, because they then take part in the signed
            // digest; otherwise they are dropped while reading.
            var pattern = @"Assertion.*Signature.*CanonicalizationMethod.*Algorithm[\s=\s]*""http://www.w3.org/2001/10/xml-exc-c14n#WithComments""[\s]*/>";
            Match withCommentExists = Regex.Match(xmlResponse, pattern, RegexOptions.Singleline);

            var readerSettings = new XmlReaderSettings
            {
                IgnoreWhitespace = false,
                IgnoreComments = !withCommentExists.Success
            };

            XmlReader reader = XmlReader.Create(new StringReader(xmlResponse), readerSettings);

            var doc = new XmlDocument
            {
                // Turn off external entities, Dtd processing is already disabled be default.
                XmlResolver = null,
                // Load as whitespace significant.
                PreserveWhitespace = true
            };
            // The document is loaded through the configured reader, so the comment setting and the
            // whitespace preservation both shape the exact bytes that signature checks later see.
            doc.Load(reader);
            reader = null;
            return doc;
        }

        private void CheckReplayAttack(HttpContext context, string inResponseTo)
        {
        }

        private Status GetStatusElement(XmlDocument doc)
        {
            // The first Status element in the SAML protocol namespace is serialized and
            // deserialized into the Status model. If none exists, the OuterXml access throws, and
            // callers wrap that into Saml2GenericException.
            String statusXml = ((XmlElement)doc.GetElementsByTagName("Status", "urn:oasis:names:tc:SAML:2.0:protocol")[0]).OuterXml;
            return Serialization.DeserializeFromXmlString<Status>(statusXml);
        }

        private XmlElement GetAssertion(XmlElement element, out Boolean isEncrypted)
        {
            // An EncryptedAssertion takes priority over a plain Assertion. Each is searched across
            // all descendants and accepted only when exactly one exists, so a document with two
            // assertions yields null with isEncrypted false.
            XmlNodeList encryptedAssertionList = element.GetElementsByTagName("EncryptedAssertion", "urn:oasis:names:tc:SAML:2.0:assertion");
            if (encryptedAssertionList.Count == 1)
            {
                isEncrypted = true;
                return (XmlElement)encryptedAssertionList[0];
            }

            XmlNodeList assertionList = element.GetElementsByTagName("Assertion", "urn:oasis:names:tc:SAML:2.0:assertion");
            if (assertionList.Count == 1)
            {
                isEncrypted = false;
                return (XmlElement)assertionList[0];
            }
            else { isEncrypted = false; }

            return null;
        }

        private Saml2EncryptedAssertion GetDecryptedAssertion(XmlElement element)
        {
            // Decryption uses the configured EncryptionCertificate, whatever the variable is
            // called; its private key must be RSA, and the cast throws otherwise.
            X509Certificate2 signingCertificate = Saml2Config.GetConfig(Saml2Settings, ActiveDomain).EncryptionCertificate;
            if (signingCertificate == null)
            {
                throw new Saml2EncryptionCertificateNotFoundException();
            }

            Saml2EncryptedAssertion encryptedAssertion = new Saml2EncryptedAssertion((RSA)signingCertificate.PrivateKey);
            encryptedAssertion.LoadXml(element);
            // Decrypt fills the wrapper's Assertion document, which the caller takes the root
            // element from.
            encryptedAssertion.Decrypt();
            return encryptedAssertion;
        }

        private string GetIssuer(XmlElement assertion)
        {
            string issuer = string.Empty;
            XmlNodeList issuerNodes = assertion.GetElementsByTagName("Issuer", "urn:oasis:names:tc:SAML:2.0:assertion");
            if (issuerNodes.Count > 0)
            {
                issuer = ((XmlElement)issuerNodes[0]).InnerText;
            }
            return issuer;
        }

        private Saml2Assertion ParseXmlToSaml2Assertion(HttpContext context, XmlElement element)
        {
            IdPEndPoint endpoint = GetIdpEndpoint();
            // Any configured token accessor reads the raw assertion element before it is wrapped
            // and verified.
            PreHandleAssertion(context, element, endpoint);

            List<string> audiences = new List<string>();
            // The only accepted audience is this service provider's URL, so an assertion issued
            // for another audience fails the audience check in the Saml2Assertion constructor.
            audiences.Add(Saml2Settings.ServiceProviderURL);
            bool verifyAudience = true;
            Saml2Assertion assertion = new Saml2Assertion(element, null, verifyAudience, audiences);

            // A missing endpoint or missing metadata is checked after the assertion object is
            // built, and it ends the login with a generic exception.
            if (endpoint == null || endpoint.metadata == null)
            {
                throw new Saml2GenericException("Unable to determine the IDP that logged you in. You have been logged out of your local session.");
            }

            // The signature is checked against signers built from the metadata's signing keys.
            // Expiry and OneTimeUse are evaluated only after this, so time conditions are read
            // only from a verified assertion.
            if (assertion.CheckSignature(Saml2Utils.GetTrustedSigners(endpoint.metadata.GetKeys(KeyTypes.Signing), endpoint, Saml2Settings, ActiveDomain)))
            {
                if (assertion.IsExpired())
                {
                    throw new Saml2AssertionIsExpiredException();
                }

                // This runs last, so a OneTimeUse assertion is recorded only after it has passed
                // signature and expiry checks.
                CheckConditions(context, assertion);

                return assertion;
            }
            else
            {
                
                throw new Saml2AssertionSignatureCouldNotBeVerifiedException();
            }
        }

        private void PreHandleAssertion(HttpContext context, XmlElement elem, IdPEndPoint endpoint)
        {
            if (endpoint != null && endpoint.SLOEndpoint != null && !string.IsNullOrEmpty(endpoint.SLOEndpoint.IdpTokenAccessor))
            {
                // The accessor type is loaded by name from the SLO endpoint config. A name that
                // does not resolve leaves GetType returning null, which makes CreateInstance
                // throw. A resolved type that does not implement ISaml2IdpTokenAccessor is skipped
                // silently by the "as" cast.
                ISaml2IdpTokenAccessor accessor = Activator.CreateInstance(Type.GetType(endpoint.SLOEndpoint.IdpTokenAccessor, false)) as ISaml2IdpTokenAccessor;
                if (accessor != null)
                {
                    accessor.ReadToken(elem);
                }
            }
        }

        private void CheckConditions(HttpContext context, Saml2Assertion assertion)
        {
            if (assertion.IsOneTimeUse)
            {
                // A OneTimeUse assertion ID is kept in the ASP.NET cache until the assertion's
                // NotOnOrAfter, and a second arrival of the same ID throws. The cache is
                // in-process, so the check covers only assertions seen by this application
                // instance.
                if (context.Cache[assertion.Id] != null)
                {
                    throw new Saml2GenericException("Assertion with OneTimeUse condition detected more than once.");
                }

                context.Cache.Insert(assertion.Id, string.Empty, null, assertion.NotOnOrAfter, System.Web.Caching.Cache.NoSlidingExpiration);
            }
        }

        private LogOutResponse ProcessLogoutRequest(HttpContext httpContext)
        {
            LogOutResponse logOutResponse = new LogOutResponse();

            try
            {
                // A SAMLResponse means the IdP is answering a LogoutRequest sent from here; a
                // SAMLRequest means the IdP started the logout. When both parameters are present,
                // the response is handled.
                if (!string.IsNullOrEmpty(httpContext.Request.Params["SAMLResponse"]))
                {
                    _authenticationLogger.TraceInfo("Saml2AuthenticatorProvider->ProcessLogoutRequest: Request Assertion Type: SAMLResponse.");
                    logOutResponse = HandleLogoutResponse(httpContext);
                }
                else if (!string.IsNullOrEmpty(httpContext.Request.Params["SAMLRequest"]))
                {
                    _authenticationLogger.TraceInfo("Saml2AuthenticatorProvider->ProcessLogoutRequest: Request Assertion Type: SAMLRequest.");
                    logOutResponse = HandleLogoutRequest(httpContext);
                }
                else
                {
                    _authenticationLogger.TraceError("Saml2AuthenticatorProvider->ProcessLogoutRequest, Saml2LogoutRequestIsMalformedException: Request Assertion Type: IS NOT PRESENT: Saml2LogoutRequestIsMalformedException: The logout request is malformed, missing parameter: SAMLResponse or SAMLRequest.");
                    throw new Saml2LogoutRequestIsMalformedException();
                }
                return logOutResponse;
            }
            catch (FederateException ex)
            {
                // FederateException subclasses are traced with their error details and rethrown as
                // they are; anything else is wrapped in Saml2GenericException.
                _authenticationLogger.TraceError(string.Format("Saml2AuthenticatorProvider->ProcessLogoutRequest:FederateException: Error:{0}, Description:{1}, Status: {2}, State:{3}, ParamError: {4}.",
                    ex.GetAuthErrorResponse().Name,
                    ex.GetAuthErrorResponse().ErrorDescription,
                    ex.GetAuthErrorResponse().Status,
                    ex.GetAuthErrorResponse().State,
                    ex.GetAuthErrorResponse().ParamError
                    ));

                throw;
            }
            catch (Exception ex)
            {
                _authenticationLogger.TraceError("Saml2AuthenticatorProvider->logOff: ProcessLogoutRequest:FederateException: " + ex.Message + ".");
                throw new Saml2GenericException(ex);
            }
        }

        private LogOutResponse HandleLogoutRequest(HttpContext httpContext)
        {
            LogOutResponse logOutResponse = new LogOutResponse();

            Saml2Config config = Saml2Config.GetConfig(Saml2Settings, ActiveDomain);

            LogoutRequest logoutRequest = null;
            IdPEndPoint endpoint = null;
            // The reply starts as Success. GetLogOutRequestMessage downgrades it to RequestDenied
            // when the incoming request is unsigned or fails verification, so the IdP still gets a
            // reply instead of an exception.
            Saml2LogoutResponse response = new Saml2LogoutResponse();
            response.Issuer = config.ServiceProvider.ID;
            response.StatusCode = "urn:oasis:names:tc:SAML:2.0:status:Success";

            String message = GetLogOutRequestMessage(httpContext, config, out logoutRequest, out endpoint, response);
            var samlAssertionIssuer = logoutRequest.Issuer.Value;

            // Local sessions named by the request's SessionIndex values are removed only while the
            // status is still Success, so an unverified request never deletes rows.
            if (logoutRequest.SessionIndex != null && response.StatusCode == "urn:oasis:names:tc:SAML:2.0:status:Success")
            {
                foreach (string sessionIndex in logoutRequest.SessionIndex)
                {
                    _assertionSessionHandlerDataAccess.RemoveBySessionIndex(sessionIndex);
                }
            }

            FederationBindingProtocol defaultBinding = (FederationBindingProtocol)Saml2Settings.BindingSLO;
            // The reply is routed through the same SLO binding resolution used for outbound logout
            // requests.
            IDPEndPointElement config2 = DetermineEndpointConfiguration(defaultBinding, endpoint.SLOEndpoint, endpoint.metadata.SLOEndpoints());

            response.Destination = config2.Url;
            // InResponseTo must carry the incoming request's ID so the IdP can match this reply to
            // its LogoutRequest.
            response.InResponseTo = logoutRequest.ID;
            if (config2.Binding == FederationBindingProtocol.Redirect)
            {
                X509Certificate2 signingCertificate = Saml2Config.GetConfig(Saml2Settings, ActiveDomain).SigningCertificate;

                if (signingCertificate.PrivateKey == null)
                {
                    throw new Saml2PrivateKeyNotFoundException(signingCertificate.SubjectName.Name);
                }

                HttpRedirectBindingBuilder builder = new HttpRedirectBindingBuilder(Saml2Settings);
                // The relay state from the incoming request is echoed back unchanged with the
                // reply.
                builder.RelayState = httpContext.Request.Params["RelayState"];
                builder.Response = response.GetXml().OuterXml;
                builder.signingKey = signingCertificate.PrivateKey;

                _authenticationLogger.TraceInfo("Saml2AuthenticatorProvider->HandleLogoutResponse:FederationBindingProtocol.REDIRECT, RelayState:" + builder.RelayState + ", Response:" + builder.Response + ".");

                logOutResponse.Logout = true;
                logOutResponse.RedirectUrl = config2.Url + "?" + builder.ToQuery();
                // Binding tells the caller how to deliver the result: "REDIRECT" means follow
                // RedirectUrl, and "POST" means render PostResponseData.
                logOutResponse.Binding = "REDIRECT";

                _authenticationLogger.TraceInfo("Saml2AuthenticatorProvider->HandleLogoutResponse:FederationBindingProtocol.REDIRECT, RelayState:" + builder.RelayState + ", RedirectUrl:" + logOutResponse.RedirectUrl + ".");
                return logOutResponse;
            }
            else if (config2.Binding == FederationBindingProtocol.Post)
            {
                HttpPostBindingBuilder builder = new HttpPostBindingBuilder(config2);

                // The POST page carries the message in the SAMLResponse field, because this is a
                // reply rather than a request.
                builder.Action = SAMLAction.SAMLResponse;

                XmlDocument samlSecurityToken = response.GetXml();
                // The POST binding carries XML, so the reply is signed with its own ID as the
                // reference, unlike the Redirect branch, where the builder signs the query.
                XmlSignatureUtils.SignDocument(samlSecurityToken, response.ID, Saml2Settings.SelectedSigningAlgorithm, Saml2Settings, ActiveDomain);

                builder.Response = samlSecurityToken.OuterXml;
                builder.RelayState = httpContext.Request.Params["RelayState"];

                _authenticationLogger.TraceInfo("Saml2AuthenticatorProvider->HandleLogoutResponse:FederationBindingProtocol.POST, RelayState:" + builder.RelayState + ", Response:" + builder.Response + ".");

                logOutResponse.Logout = true;
                logOutResponse.PostResponseData = builder.CreatePage();
                logOutResponse.Binding = "POST";
                // RedirectUrl is set here as well, carrying the IdP endpoint URL the page posts
                // to.
                logOutResponse.RedirectUrl = config2.Url;

                _authenticationLogger.TraceInfo("Saml2AuthenticatorProvider->HandleLogoutResponse:FederationBindingProtocol.POST, RelayState:" + builder.RelayState + ", PostResponseData:" + logOutResponse.PostResponseData + ".");
                return logOutResponse;
            }

            throw new Saml2LogoutBindingNotSupportedException(config2.Binding.ToString());

        }

        private string GetLogOutRequestMessage(HttpContext httpContext, Saml2Config config, out LogoutRequest logoutRequest, out IdPEndPoint endpoint, Saml2LogoutResponse response)
        {
            string message = "";
            // GET means the Redirect binding, whose parameters are parsed from the URL; POST means
            // the POST binding, which is parsed from the form. Any other verb throws
            // Saml2BindingException.
            if (httpContext.Request.RequestType == "GET")
            {
                HttpRedirectBindingParser parser = new HttpRedirectBindingParser(httpContext.Request.Url);
                if (!parser.IsSigned)
                {
                    response.StatusCode = "urn:oasis:names:tc:SAML:2.0:status:RequestDenied";
                }
                logoutRequest = parser.LogoutRequest;

                endpoint = config.IdPEndpoint;
                if (endpoint.metadata == null)
                {
                    throw new Saml2CanNotFindMetadataForIdPException(logoutRequest.Issuer.Value);
                }
                // SHA-1 is assumed unless the SigAlg parameter names RSA-SHA256 exactly, compared
                // without regard to case. The algorithm must match the one the IdP signed with, or
                // verification fails.
                FederateSignaturegAlgorithm signaturegAlgorithm = FederateSignaturegAlgorithm.SHA1;
                if ("http://www.w3.org/2001/04/xmldsig-more#rsa-sha256".Equals(parser.SignatureAlgorithm, StringComparison.InvariantCultureIgnoreCase))
                {
                    signaturegAlgorithm = FederateSignaturegAlgorithm.SHA256;
                }

                Saml2MetadataDocument metadata = endpoint.metadata;
                // A failed or missing signature sets RequestDenied instead of throwing, and the
                // parsed LogoutRequest is still returned for building the reply.
                bool isSigned = parser.VerifySignature(metadata.GetKeys(KeyTypes.Signing), signaturegAlgorithm);
                if (!isSigned)
                {
                    response.StatusCode = "urn:oasis:names:tc:SAML:2.0:status:RequestDenied";
                }

                message = parser.Message;

                _authenticationLogger.TraceInfo("Saml2AuthenticatorProvider->logOff: HandleLogoutRequest: Request Type: GET, Message:" + message + ".");
            }
            else if (httpContext.Request.RequestType == "POST")
            {
                HttpPostBindingParser parser = new HttpPostBindingParser(httpContext);
                if (!parser.IsSigned())
                {
                    response.StatusCode = "urn:oasis:names:tc:SAML:2.0:status:RequestDenied";
                }
                logoutRequest = parser.LogoutRequest;


                endpoint = config.IdPEndpoint;
                if (endpoint.metadata == null)
                {
                    throw new Saml2CanNotFindMetadataForIdPException(logoutRequest.Issuer.Value);
                }
                Saml2MetadataDocument metadata = endpoint.metadata;
                // POST messages carry an embedded XML signature, so it is checked against the
                // metadata signing keys without a separate algorithm choice.
                bool isSigned = parser.CheckSignature(metadata.GetKeys(KeyTypes.Signing));
                if (!isSigned)
                {
                    response.StatusCode = "urn:oasis:names:tc:SAML:2.0:status:RequestDenied";
                }

                message = parser.Message;

                _authenticationLogger.TraceInfo("Saml2AuthenticatorProvider->logOff: HandleLogoutRequest: Request Type: POST, Message:" + message + ".");
            }
            else
            {
                throw new Saml2BindingException();
            }
            return message;
        }

        private string GetSaml2LogoutRequest(string relayState, HttpContext httpContext, Saml2AssertionLite saml2AssertionLite, string httpSessionId, string sessionIndex)
        {
            try
            {
                IdPEndPoint idpEndpoint = GetIdpEndpoint();
                if (idpEndpoint == null)
                {
                    throw new Saml2IdPEndpointsException();
                }
                // Every failure inside, including specific Saml2 exceptions, is wrapped in
                // Saml2GenericException before it reaches GetLogOffURL or GetLogOffURLByUsername.
                string logoutRequest = CreateSaml2LogoutRequest(idpEndpoint, saml2AssertionLite, relayState, httpContext, httpSessionId, sessionIndex);
                return logoutRequest;
            }
            catch (Exception ex)
            {
                throw new Saml2GenericException(ex);
            }
        }

        private string CreateSaml2LogoutRequest(IdPEndPoint idpEndpoint, Saml2AssertionLite saml2AssertionLite, string relayState, HttpContext httpContext, string httpSessionId, string sessionIndex)
        {
            FederationBindingProtocol defaultBinding = (FederationBindingProtocol)Saml2Settings.BindingSLO;
            // The SLO binding is resolved exactly as GetFederationLogoutBindingProtocol reports
            // it, so callers can predict whether a URL or a page comes back.
            IDPEndPointElement endpointConfiguration = DetermineEndpointConfiguration(defaultBinding, idpEndpoint.SLOEndpoint, idpEndpoint.metadata.SLOEndpoints());

            // The session ID is handed to GetDefault. When the IdP answers,
            // DeleteSessionOfDataBase treats the response's InResponseTo as an HttpSessionId, so
            // the two must match for the local row to be removed.
            Saml2LogoutRequest logoutRequest = Saml2LogoutRequest.GetDefault(httpSessionId, saml2AssertionLite.Subject.Value, Saml2Settings, ActiveDomain);
            logoutRequest.Destination = endpointConfiguration.Url;
            // The NameID format is copied from the stored assertion, so the IdP receives the
            // subject exactly as it issued it.
            logoutRequest.SubjectToLogOut.Format = saml2AssertionLite.Subject.Format;

            // Send the LogoutRequest depending on the binding protocol.
            if (endpointConfiguration.Binding == FederationBindingProtocol.Post)
            {
                HttpPostBindingBuilder requestBuilder = new HttpPostBindingBuilder(endpointConfiguration);

                logoutRequest.Destination = endpointConfiguration.Url;
                logoutRequest.Reason = "urn:oasis:names:tc:SAML:2.0:logout:user";
                logoutRequest.SubjectToLogOut.Value = saml2AssertionLite.Subject.Value;
                // A null SessionIndex, used when several sessions exist, asks the IdP to end all
                // of the subject's sessions.
                logoutRequest.SessionIndex = sessionIndex;

                // The XML is produced with optional encryption and then signed with an enveloped
                // signature that references the request's ID.
                XmlDocument samlSecurityToken = logoutRequest.GetXml(Saml2Settings.EncryptMessages, idpEndpoint, Saml2Settings, ActiveDomain);

                XmlSignatureUtils.SignDocument(samlSecurityToken, logoutRequest.ID, Saml2Settings.SelectedSigningAlgorithm, Saml2Settings, ActiveDomain);

                requestBuilder.RelayState = relayState;
                requestBuilder.Request = samlSecurityToken.OuterXml;
                return requestBuilder.CreatePage();
            }
            else if (endpointConfiguration.Binding == FederationBindingProtocol.Redirect)
            {
                X509Certificate2 signingCertificate = Saml2Config.GetConfig(Saml2Settings, ActiveDomain).SigningCertificate;

                if (signingCertificate.PrivateKey == null)
                {
                    throw new Saml2PrivateKeyNotFoundException(signingCertificate.SubjectName.Name);
                }

                logoutRequest.Destination = endpointConfiguration.Url;
                logoutRequest.Reason = "urn:oasis:names:tc:SAML:2.0:logout:user";
                logoutRequest.SubjectToLogOut.Value = saml2AssertionLite.Subject.Value;
                logoutRequest.SessionIndex = sessionIndex;

                HttpRedirectBindingBuilder requestBuilder = new HttpRedirectBindingBuilder(Saml2Settings);
                requestBuilder.signingKey = signingCertificate.PrivateKey;
                requestBuilder.RelayState = relayState;
                // In the Redirect branch the document is handed to the builder unsigned, and the
                // builder signs the query with the private key checked above.
                requestBuilder.Request = logoutRequest.GetXml(Saml2Settings.EncryptMessages, idpEndpoint, Saml2Settings, ActiveDomain);
                return endpointConfiguration.Url + "?" + requestBuilder.ToQuery();
            }
            throw new Saml2LogoutBindingNotSupportedException(endpointConfiguration.Binding.ToString());
        }

        private LogOutResponse HandleLogoutResponse(HttpContext httpContext)
        {
            LogOutResponse logOutResponse = new LogOutResponse();

            string message = string.Empty;
            string relayState = string.Empty;
            if (httpContext.Request.RequestType == "GET")
            {
                HttpRedirectBindingParser parser = new HttpRedirectBindingParser(httpContext.Request.Url);
                // The response is parsed at this point, but status handling below works on the
                // verified message text.
                LogoutResponse logoutResponse = Serialization.DeserializeFromXmlString<LogoutResponse>(parser.Message);
                relayState = parser.RelayState;

                IdPEndPoint endpoint = GetIdpEndpoint();
                if (endpoint.metadata == null)
                {
                    throw new Saml2UnknownIDPException();
                }
                PrireNor.Defs.Authentication.FederateSignaturegAlgorithm signaturegAlgorithm = PrireNor.Defs.Authentication.FederateSignaturegAlgorithm.SHA1;
                if ("http://www.w3.org/2001/04/xmldsig-more#rsa-sha256".Equals(parser.SignatureAlgorithm, StringComparison.InvariantCultureIgnoreCase))
                {
                    signaturegAlgorithm = PrireNor.Defs.Authentication.FederateSignaturegAlgorithm.SHA256;
                }
                // The GET branch verifies against all of the metadata's keys, not only its signing
                // keys. The signature algorithm is chosen from SigAlg as in
                // GetLogOutRequestMessage, and a failed check throws instead of continuing.
                bool isSigned = parser.VerifySignature(endpoint.metadata.Keys, signaturegAlgorithm);
                if (!isSigned)
                {
                    throw new Saml2AssertionSignatureCouldNotBeVerifiedException();
                }

                message = parser.Message;
                _authenticationLogger.TraceInfo("Saml2AuthenticatorProvider->HandleLogoutResponse: Request Type: GET, Message:" + message + ".");
            }
            else if (httpContext.Request.RequestType == "POST")
            {
                HttpPostBindingParser parser = new HttpPostBindingParser(httpContext);
                LogoutResponse logoutResponse = Serialization.DeserializeFromXmlString<LogoutResponse>(parser.Message);
                relayState = parser.RelayState;

                IdPEndPoint endpoint = GetIdpEndpoint();
                if (endpoint.metadata == null)
                {
                    _authenticationLogger.TraceError("Saml2AuthenticatorProvider->HandleLogoutResponse: Saml2UnknownIDPException: Received an assertion from an untrusted identity provider. " + httpContext.CurrentDomainAndUsername());
                    throw new Saml2UnknownIDPException();
                }

                // For POST, a missing signature and a bad signature are rejected separately, so
                // the logs show which one occurred.
                if (!parser.IsSigned())
                {
                    _authenticationLogger.TraceError("Saml2AuthenticatorProvider->HandleLogoutResponse: Saml2SignatureNotPresentException: There is no signature present in the incoming message. " + httpContext.CurrentDomainAndUsername());
                    throw new Saml2SignatureNotPresentException();
                }

                bool isSigned = parser.CheckSignature(endpoint.metadata.Keys);
                if (!isSigned)
                {
                    _authenticationLogger.TraceError("Saml2AuthenticatorProvider->HandleLogoutResponse: Saml2SignatureCouldNotBeVerifiedException: IdP message signature could not be verified. " + httpContext.CurrentDomainAndUsername());
                    throw new Saml2AssertionSignatureCouldNotBeVerifiedException();
                }

                message = parser.Message;
                _authenticationLogger.TraceInfo("Saml2AuthenticatorProvider->HandleLogoutResponse: Request Type: POST, Message:" + message + ".");
            }
            else
            {
                _authenticationLogger.TraceError("Saml2AuthenticatorProvider->HandleLogoutResponse: Saml2UnsupportedRequestTypeException: RequestType " + httpContext.Request.RequestType + " is not supported. " + httpContext.CurrentDomainAndUsername());
                throw new Saml2UnsupportedRequestTypeException(httpContext.Request.RequestType);
            }

            XmlDocument doc = new XmlDocument
            {
                // Turn off external entities, Dtd processing is already disabled be default.
                XmlResolver = null,
                // Load as whitespace significant.
                PreserveWhitespace = true
            };
            // The verified message is reloaded with external entities off and whitespace
            // preserved, to read its Status and InResponseTo.
            doc.LoadXml(message);

            Status status = Serialization.DeserializeFromXmlString<Status>(((XmlElement)doc.GetElementsByTagName("Status", "urn:oasis:names:tc:SAML:2.0:protocol")[0]).OuterXml);
            _authenticationLogger.TraceInfo("Saml2AuthenticatorProvider->logOff: HandleLogoutResponse: Assertion SAMLResponse:" + doc.OuterXml + ".");

            // A non-Success status is only logged, and Requester only warned. Local rows are still
            // deleted and the logout completes, because the local session was already invalidated
            // in logOff.
            if (status.StatusCode.Value != "urn:oasis:names:tc:SAML:2.0:status:Success" && status.StatusCode.Value != "urn:oasis:names:tc:SAML:2.0:status:Requester")
            {
                _authenticationLogger.TraceError("Saml2AuthenticatorProvider->logOff: HandleLogoutResponse: Saml2StatusException: ErrorCode: " + status.StatusCode.Value + ". Message: " + status.StatusMessage + ".");
            }

            if (status.StatusCode.Value == "urn:oasis:names:tc:SAML:2.0:status:Requester")
            {
                _authenticationLogger.TraceWarning(string.Format("Saml2AuthenticatorProvider->logOff: HandleLogoutResponse - Found Requester Code: {0}. Message: {1}.", status.StatusCode.Value, status.StatusMessage));
            }

            // This removes the row whose HttpSessionId equals the response's InResponseTo, which
            // closes the session that CreateSaml2LogoutRequest started.
            DeleteSessionOfDataBase(doc);

            // A relay state starting with "post_logout_redirect_uri" carries the post-logout
            // target after that prefix. For example,
            // "post_logout_redirect_uri/done__domain__CORP__ed__" gives
            // "/done__domain__CORP__ed__" before the domain marker is stripped.
            if (!string.IsNullOrEmpty(relayState) && relayState.StartsWith("post_logout_redirect_uri"))
            {
                logOutResponse.RedirectUrl = relayState.Substring("post_logout_redirect_uri".Length);
                if (relayState.Contains("__domain__"))
                {
                    // In the example, "__domain__" starts at 5 and "__ed__" at 19, so the length
                    // is 19 + 6 - 5 = 20, and the substring "__domain__CORP__ed__" is removed,
                    // leaving "/done". When "__ed__" is missing, IndexOf gives -1, the length
                    // falls below 6, and nothing is removed.
                    int indexDomainBegin = logOutResponse.RedirectUrl.IndexOf("__domain__");
                    int indexDomainEnd = logOutResponse.RedirectUrl.IndexOf("__ed__", indexDomainBegin) + "__ed__".Length - indexDomainBegin;
                    if (indexDomainEnd >= "__ed__".Length)
                    {
                        var strReplace = logOutResponse.RedirectUrl.Substring(indexDomainBegin, indexDomainEnd);
                        logOutResponse.RedirectUrl = logOutResponse.RedirectUrl.Replace(strReplace, "");
                    }
                }
            }
            else
            {
                // Without a recognized relay state, the post-logout destination comes from the
                // SAML settings through the utilities.
                logOutResponse.RedirectUrl = _util.GetSaml2RedirectUrl(Saml2Settings);
            }

            logOutResponse.Logout = true;

            return logOutResponse;
        }

        private int DeleteSessionOfDataBase(XmlDocument doc)
        {
            // The first LogoutResponse element in the protocol namespace supplies InResponseTo.
            // The return value is the removal count, or 0 when no InResponseTo is present.
            LogoutResponse logoutResponse = Serialization.DeserializeFromXmlString<LogoutResponse>(((XmlElement)doc.GetElementsByTagName("LogoutResponse", "urn:oasis:names:tc:SAML:2.0:protocol")[0]).OuterXml);
            if (logoutResponse != null && logoutResponse.InResponseTo != null)
            {
                return _assertionSessionHandlerDataAccess.RemoveByHttpSessionId(logoutResponse.InResponseTo);
            }

            return 0;
        }

        private double GetAssertionExpirationTimeInMilliseconds(Conditions conditions)
        {
            double expirationTime = 3600 * 1000; /*This is 1 hour in miliseconds, this will be the value if there is no condition set in the assertion. This is a fail safe in case the IDP does not set the condition notOnOrAfter*/
            if (conditions != null)
            {
                if (conditions.NotOnOrAfter != null)
                {
                    // GetUnixTime converts the NotOnOrAfter instant; a NotOnOrAfter without a
                    // value keeps the one-hour default.
                    expirationTime = AuthenticationTools.GetUnixTime(conditions.NotOnOrAfter.Value);
                }
            }
            return expirationTime;
        }


        private string GetNameIDPolicyFormat()
        {
            // The application setting overrides the NameID format requested in AuthnRequests; if
            // it is absent, the SAML 1.1 emailAddress format is requested.
            return _applicationSettings.GetAppSetting("SAMLNameIDPolicyFormat", "urn:oasis:names:tc:SAML:1.1:nameid-format:emailAddress");
        }

        #endregion private methods
    }
}

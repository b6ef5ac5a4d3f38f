/*
 * Routes each authentication operation to one of several inner authenticators, chosen by domain,
 * so one site can serve PrireNor, custom, LDAP, Windows, SAML2, WS-Federation and OAuth2 logins
 * side by side. The map from domain to authenticator is built once from the configured
 * MultipleOptions and kept in the process-wide global cache. The per-domain option maps are filled
 * when that map is built, or on demand through EnsureOptionsByDomain. Operations that receive a
 * domain look it up directly. The rest recover the domain from the request, trying the SAML
 * RelayState, forms cookies, the OAuth2 token and principal injection in that order. When no inner
 * authenticator matches, most operations return an empty response, false or an empty string rather
 * than throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using PrireNor.Authentication.Authenticator.Federate.Providers;
using PrireNor.Authentication.Authenticator.MFA.Utils;
using PrireNor.Authentication.Authenticator.Multiple.Authenticators;
using PrireNor.Authentication.Authenticator.OAuth2.Providers;
using PrireNor.Authentication.Cache;
using PrireNor.Authentication.Options;
using PrireNor.Authentication.PasswordPolicy;
using PrireNor.Authentication.Service;
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Authentication.Util;
using PrireNor.Cache;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.Authentication.Multiple;
using PrireNor.Defs.Authentication.OAuth2;
using PrireNor.Defs.BAEnvironment;
using PrireNor.Defs.BL;
using Prirenor.Injection.Attributes;
using PrireNor.Log;
using Prirenor.Injection.Factories;
using Prirenor.Interfaces.AuthLog;
using PrireNor.OAuth2;
using PrireNor.OAuth2.Model;
using PrireNor.OAuth2.OpenId;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Security.Authentication.Multiple;
using Prirenor.MD.Services.Forms;
using Prirenor.Settings;
using PrireNor.Saml2.DA;
using PrireNor.Saml2;
using Prirenor.Trace;
using Prirenor.Metadata.Interfaces;
using PrireNor.Saml2.Errors;
using Prirenor.MD.Services.Metadata;

namespace PrireNor.Authentication.Authenticator.Multiple
{
    /// <summary>
    /// Authenticator that delegates to a different authenticator for each domain
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.LifetimeScoped)]
    public class MultipleAuthenticator : BaseAuthenticator<MultipleOptions>, IAuthenticator, IFederateProvider, IOAuth2ClientProvider
    {
        /// <summary>
        /// Used by SessionValidationMethod to resolve the method for type Multiple. It is also
        /// handed to most of the inner authenticators built in CreateAuthenticatorM.
        /// </summary>
        private readonly IAuthenticatorSessionValidationMethodResolver _sessionValidationMethodResolverFactory;
        private readonly ISessionValidationMethodFactory _sessionValidationMethodFactory;
        /// <summary>
        /// In the code here, this factory is used only to fetch the OAuth2Server authenticator.
        /// That happens when a request carries OAuth2 data but no user can be tied to it.
        /// </summary>
        private readonly IAuthenticatorFactory _authenticatorFactory;
        private readonly AuthLogService _loggerService;
        private readonly IAuthenticationLogger _authenticationLogger;
        private readonly IOptionsManager _optionsManager;
        private readonly IOAuth2Tools _oauth2Tools;
        /// <summary>
        /// These session validation methods are fetched once in the constructor. The cookie, OAuth2
        /// token and principal injection methods are the ones GetCurrenteUsedAuthenticator reads to
        /// find which user, and so which domain, a request belongs to.
        /// </summary>
        private readonly CookieMethod _cookieMethod;
        private readonly Saml2TokenMethod _saml2Method;
        private readonly CustomMethod _customMethod;
        private readonly PrincipalInjectionMethod _principalInjectionMethod;

        private readonly OAuth2TokenMethod _oauth2Method;
        /// <summary>
        /// Along with the other injected services below, these are stored mainly so they can be
        /// passed into the constructors of the per-domain authenticators.
        /// </summary>
        private readonly IMetadataRelationalFacade _relationalMetadata;
        private readonly IPasswordPolicyService _passwordPolicyService;
        private readonly ICacheAuthenticationControl _cacheControl;
        private readonly IAuthenticationUtilities _util;
        private readonly IAuthenticationService _authService;
        private readonly IBusinessEnvironmentService _businessEnvironmentService;
        private readonly IMFAUtilities _mfaUtilities;
        private readonly IMetadataManager _metadataManager;
        private readonly ICacheManager _cacheManager;
        private readonly ISubTypeAuthenticatorSessionValidationMethodResolver _subtypeSessionValidationMethodFactory;
        private readonly IAssertionSessionHandlerDataAccess _assertionSessionHandlerDataAccess;
        private readonly IMetadataRelationalFacade _metadataRelational;
        private readonly IOAuth2AuthorizationServer _oauth2AuthorizationServer;
        private readonly IOAuth2Tools _tools;
        private readonly IJWTTool _jwtTool;

        //Validation fields
        protected string _activeDomain;

        private object _gatewaySettings = new object();
        private object _gatewayAuthenticators = new object();
        /// <summary>
        /// Cache of the forms cookie names filled by GetFormsAuthenticationCookieNames. It is held
        /// per instance and stays null until the first call.
        /// </summary>
        private List<string> _formsAuthenticationCookieNames;
        /// <summary>
        /// Builds config.Error in GetAuthenticationConfigForMultipleAuthenticatorByDomain for any
        /// exception other than FederateException.
        /// </summary>
        private readonly ISaml2ErrorResponse _errors;
        /// <summary>
        /// Handed only to the Saml2AuthenticatorM instances created in CreateAuthenticatorM.
        /// </summary>
        private readonly IBLApplicationSettings _applicationSettings;
        /// <summary>
        /// Gets the EAuthentication type.
        /// </summary>
        public EAuthenticationType AuthenticationType
        {
            get
            {
                // The wrapper reports itself as Multiple, and SessionValidationMethod keys its
                // lookup on this value. The real type of a domain comes from the inner
                // authenticator, as GetAuthenticationConfigForMultipleAuthenticatorByDomain shows.
                return EAuthenticationType.Multiple;
            }
        }

        public EAuthenticationSubType AuthenticationSubType
        {
            get
            {
                // The wrapper has no subtype of its own; subtypes belong to the inner
                // authenticators.
                return EAuthenticationSubType.Unknown;
            }
        }
        /// <summary>
        /// Current method that session validation
        /// </summary>
        public ISessionValidationMethod SessionValidationMethod
        {
            get
            {
                // Resolved again on every access rather than stored. Because AuthenticationType is
                // constant, it always asks for the method registered for Multiple.
                return _sessionValidationMethodResolverFactory.GetInstance(AuthenticationType);
            }
        }
        /// <summary>
        /// Determines if the authenticator will return detailed error messages in case of failed logins, to be used during access to portal.
        /// </summary>
        public bool ShowDetailedAuthenticationErrorMessages => true;
        /// <summary>
        /// Gets the number of minutes before session timeouts
        /// </summary>
        public int SessionTimeoutInMinutes => 20;

        /// <summary>
        /// Determines if authenticator support Forms Authentification
        /// </summary>
        public bool IsFormsAuthenticationEnabled
        {
            get
            {
                // The wrapper itself runs no forms login. The cookie names of the inner
                // authenticators that do are gathered by GetFormsAuthenticationCookieNames.
                return false;
            }
        }

        /// <summary>
        /// Gets the name of cookie for Forms Authentification
        /// </summary>
        public string FormsAuthenticationCookieName
        {
            get
            {
                // Because this is null, the first cookie lookup in GetCurrenteUsedAuthenticator
                // passes a null cookie name. So do the OAuth2 and principal-injection lookups
                // there.
                return null;
            }
        }
        /// <summary>
        /// Gets the domain of cookie for Forms Authentication
        /// </summary>
        public string FormsAuthenticationCookieDomain
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the redirect login page for Forms Authentification
        /// </summary>
        /// <remarks>cshtml or aspx</remarks>
        public string FormsAuthenticationRedirectLoginPage
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Exposes the protected _activeDomain field as it stands.
        /// </summary>
        public string ActiveDomain => _activeDomain;

        /// <summary>
        /// Gets the type of cookie to use with multiple authenticator for Forms Authentincation
        /// </summary>
        public CookieType CookieType
        {
            get
            {
                // Always reports a session cookie, whatever the inner authenticators use.
                return CookieType.Session;
            }
        }

        /// <summary>
        /// Gets the multiple authenticator settings
        /// </summary>
        public MultipleOptions MultipleSettings
        {
            get
            {
                // BaseSettings is supplied by the base class, which receives the options manager
                // and the "MULTOPT" cache prefix in the constructor.
                return BaseSettings;
            }
        }

        /// <summary>
        /// Gets a collection containing all the internal authenticators to be used
        /// </summary>
        public Dictionary<string, IAuthenticator> Authenticators
        {
            get
            {
                // The map lives in the global cache under "AUTHOPT"/"MULTAUTH" and is created
                // under a lock on first use. After that, every instance and every request shares
                // one dictionary. Keys are lowered domain names, which is why every lookup lowers
                // the domain first. Creating the map also runs CreateOptionsByDomain, but only on
                // the instance that happens to build it; other instances fill their option maps
                // later through EnsureOptionsByDomain.
                return (Dictionary<string, IAuthenticator>)((CCacheManagerBase)CCacheManager.GlobalCache).GetOrCreateUsingLock("AUTHOPT", "MULTAUTH", () =>
                {
                    return CreateAuthenticators(MultipleSettings);
                });
            }
        }

        /// <summary>
        /// Gets or sets a dictionary to recover AuthenticationOptions for domains.
        /// </summary>
        public Dictionary<string, IAuthenticationOptions> AuthenticationOptionsByDomain
        {
            // Keyed by lowered domain name. It stays null until CreateOptionsByDomain runs on this
            // instance.
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets a dictionary to recover OAuth2Options for domains.
        /// </summary>
        public Dictionary<string, IOAuth2Options> OAuth2OptionsByDomain
        {
            // Filled at the same time and with the same first-wins rule as
            // AuthenticationOptionsByDomain, from each entry's OAuth2Options.
            get;
            private set;
        }

        /// <summary>
        /// Creates a new instance of a class <see cref="MultipleAuthenticator" />.
        /// </summary>
        public MultipleAuthenticator(
                            IOptionsManager optionsManager,
                            AuthLogService loggerService,
                            IAuthenticatorSessionValidationMethodResolver sessionValidationMethodResolverFactory,
                            IMetadataRelationalFacade relationalMetadata,
                            IPasswordPolicyService passwordPolicyService,
                            ICacheAuthenticationControl cacheControl,
                            IAuthenticationUtilities util,
                            IAuthenticationService authService,
                            IBusinessEnvironmentService businessEnvironmentService,
                            IMFAUtilities mfaUtilities,
                            IOAuth2Tools oauth2Tools,
                            ISessionValidationMethodFactory sessionValidationMethodFactory,
                            IAuthenticatorFactory authenticatorFactory,
                            IMetadataManager metadataManager,
                            ICacheManager cacheManager,
                            ISubTypeAuthenticatorSessionValidationMethodResolver subtypeSessionValidationMethodFactory,
                            IAssertionSessionHandlerDataAccess assertionSessionHandlerDataAccess,
                            IMetadataRelationalFacade metadataRelational,
                            IOAuth2AuthorizationServer oauth2AuthorizationServer,
                            IOAuth2Tools tools,
                            IJWTTool jwtTool,
                            ISaml2ErrorResponse errors,
                            IBLApplicationSettings applicationSettings) : base(optionsManager, new BaseAuthenticatorMetadata { OptionsCachePrefix = "MULTOPT" })
        {
            // Most of these assignments only keep services for later hand-off to the inner
            // authenticators. No authenticator is built here; building waits for the first read of
            // Authenticators.
            _optionsManager = optionsManager;
            _sessionValidationMethodResolverFactory = sessionValidationMethodResolverFactory;
            _loggerService = loggerService;
            // Unlike the other services, the logger is not injected. It is built here from the
            // options manager and the Authentication trace category.
            _authenticationLogger = new AuthenticationLogger(optionsManager, PrireNorTraces.Authentication);
            _sessionValidationMethodFactory = sessionValidationMethodFactory;
            _authenticatorFactory = authenticatorFactory;
            // Each of the five methods is fetched once from the factory. The `as` cast gives null
            // if the factory returns an instance of another class.
            _cookieMethod = _sessionValidationMethodFactory.GetInstance(SessionValidationMethodType.Cookie) as CookieMethod;
            _saml2Method = _sessionValidationMethodFactory.GetInstance(SessionValidationMethodType.SAML2) as Saml2TokenMethod;
            _customMethod = _sessionValidationMethodFactory.GetInstance(SessionValidationMethodType.Custom) as CustomMethod;
            _principalInjectionMethod = _sessionValidationMethodFactory.GetInstance(SessionValidationMethodType.PrincipalInjection) as PrincipalInjectionMethod;
            _oauth2Method = _sessionValidationMethodFactory.GetInstance(SessionValidationMethodType.OAuth2Token) as OAuth2TokenMethod;
            _relationalMetadata = relationalMetadata;
            _passwordPolicyService = passwordPolicyService;
            _cacheControl = cacheControl;
            _util = util;
            _authService = authService;
            _businessEnvironmentService = businessEnvironmentService;
            _mfaUtilities = mfaUtilities;
            _oauth2Tools = oauth2Tools;
            _metadataManager = metadataManager;
            _cacheManager = cacheManager;
            _subtypeSessionValidationMethodFactory = subtypeSessionValidationMethodFactory;
            _assertionSessionHandlerDataAccess = assertionSessionHandlerDataAccess;
            _metadataRelational = metadataRelational;
            _tools = tools;
            _jwtTool = jwtTool;
            _oauth2AuthorizationServer = oauth2AuthorizationServer;
            _errors = errors;
            _applicationSettings = applicationSettings;
        }

        /// <summary>
        /// Authenticate the current user with user and password
        /// </summary>
        /// <param name="parameters">Parameter provides data from the current user</param>
        /// <param name="httpContext">Private http context</param>
        /// <param name="errorMessage">If errors, this variable contains error message. if not value is null or emtpy</param>
        /// <returns>AuthenticatorResponse with informatión from authentication</returns>
        public AuthenticatorResponse authenticate(CredentialsFromUser parameters, System.Web.HttpContext httpContext, ref string errorMessage)
        {
            // An empty domain is not an error here: GetCurrentUsedAuthenticator then falls back to
            // detecting the authenticator from the request.
            var authenticator = this.GetCurrentUsedAuthenticator(parameters.Domain, httpContext);
            if(authenticator != null)
            {
                return authenticator.authenticate(parameters, httpContext, ref errorMessage);
            }
            else
            {
                // try to get the authenticator from SAMLResponse
                if(!string.IsNullOrEmpty(httpContext.Request.Params["SamlResponse"]))
                {
                    // When neither the domain nor the request state points to an authenticator, a
                    // posted SAML response can still identify the user. Each SAML2 authenticator
                    // in turn tries to read its NameID, and the domain part of that NameID selects
                    // the authenticator that then handles the whole login.
                    var nameID = this.GetNameIDFromSamlAssertionRequest(httpContext);
                    if(!string.IsNullOrEmpty(nameID))
                    {
                        // If the extracted domain is not configured, the lookup gives null and
                        // control falls through to the empty response below.
                        authenticator = this.GetCurrentUsedAuthenticator(_util.ExtractDomain(nameID), httpContext);
                        if(authenticator != null)
                        {
                            return authenticator.authenticate(parameters, httpContext, ref errorMessage);
                        }
                    }
                }
            }

            // Reached when nothing matched. The response is a fresh default object, and
            // errorMessage is left as the caller passed it.
            return new AuthenticatorResponse();
        }

        public AuthenticatorResponse AuthenticateWithMFA(string code, string hostIp, System.Web.HttpContext httpContext, ref string errorMessage)
        {
            // No domain parameter exists here, so the authenticator can come only from the
            // request: RelayState, cookies, OAuth2 token or principal injection.
            var authenticator = this.GetCurrenteUsedAuthenticator(httpContext);
            if(authenticator != null)
            {
                return authenticator.AuthenticateWithMFA(code, hostIp, httpContext, ref errorMessage);
            }
            else
            {
                return new AuthenticatorResponse();
            }
        }


        /// <summary>
        /// Perform logout for current web session
        /// </summary>
        /// <param name="parameters">Parameters used to establish connection with Prirenor Database</param>
        /// <param name="sourceLogout">logout source</param>
        /// <param name="httpContext">HTTP context.</param>
        public LogOutResponse logOff(CredentialsFromUser parameters, string sourceLogout, HttpContext httpContext)
        {
            // Logout likewise depends on the session state in the request. Without a recognisable
            // session it returns a default LogOutResponse and logs nothing out.
            var authenticator = this.GetCurrenteUsedAuthenticator(httpContext);
            if(authenticator != null)
            {
                return authenticator.logOff(parameters, sourceLogout, httpContext);
            }
            else
            {
                return new LogOutResponse();
            }
        }

        /// <summary>
        /// Changes the password.
        /// </summary>
        /// <param name="domain">Domain</param>
        /// <param name="username">Current user</param>
        /// <param name="hostIp">Host IP</param>
        /// <param name="sOldPassword">Old password</param>
        /// <param name="sNewPassword">New password</param>
        /// <param name="errorMessage">Error message to return</param>
        /// <returns>True or false</returns>
        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword, ref string errorMessage)
        {
            // The method receives no context, so it reads HttpContext.Current. That context is
            // used only when domain is null or empty and detection falls back to the request.
            var authenticator = (IAuthenticator)this.GetCurrentUsedAuthenticator(domain, HttpContext.Current);
            if(authenticator != null)
            {
                return authenticator.changePassword(domain, username, hostIp, sOldPassword, sNewPassword, ref errorMessage);
            }
            else
            {
                // An unknown domain gives false without setting errorMessage, so callers cannot
                // tell it apart from a rejected change by the message alone.
                return false;
            }
        }

        /// <summary>
        /// Changes the password.
        /// </summary>
        /// <param name="domain">Domain</param>
        /// <param name="username">Current user</param>
        /// <param name="hostIp">Host IP</param>
        /// <param name="sOldPassword">Old password</param>
        /// <param name="sNewPassword">New password</param>
        /// <param name="sSecretQuestion">Secret question</param>
        /// <param name="sSecretAnswer">Secret answer</param>
        /// <param name="errorMessage">Error message to return</param>
        /// <returns>True or false</returns>
        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword, string sSecretQuestion, string sSecretAnswer, ref string errorMessage)
        {
            // Same routing as the five-argument overload. The secret question and answer are
            // passed through unchanged to the domain's authenticator.
            var authenticator = (IAuthenticator)this.GetCurrentUsedAuthenticator(domain, HttpContext.Current);
            if(authenticator != null)
            {
                return authenticator.changePassword(domain, username, hostIp, sOldPassword, sNewPassword, sSecretQuestion, sSecretAnswer, ref errorMessage);
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Return the domain and username from the session; If not exist return an empty string
        /// </summary>
        /// <param name="httpContext">current http context</param>
        /// <returns>string</returns>
        public string CurrentDomainAndUsername(HttpContext httpContext)
        {
            // The inner authenticator, not this wrapper, decides how the session is read.
            var authenticator = this.GetCurrenteUsedAuthenticator(httpContext);
            if(authenticator != null)
            {
                return authenticator.CurrentDomainAndUsername(httpContext);
            }
            else
            {
                // Empty string, not null, when no session can be tied to a configured domain.
                return string.Empty;
            }
        }


        /// <summary>
        /// Add records to re_authenticationlog
        /// </summary>
        /// <param name="idUser">In case of success, idUser</param>
        /// <param name="domain">Target domain</param>
        /// <param name="username">Username</param>
        /// <param name="sIpAddress">Source addres</param>
        /// <param name="authEventLogtype"><see cref="AuthenticationLogEventType" /></param>
        /// <param name="authEventLogSubtype"><see cref="AuthenticationLogEventSubType" /></param>
        /// <param name="forceLog">Determinate if log event without of user license</param>
        public void AddToAuthenticationLog(int idUser, string domain, string username, string sIpAddress, AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype, bool forceLog = false)
        {
            // If the domain is unknown, nothing is logged and no error is raised; even forceLog
            // has no effect then.
            var authenticator = this.GetCurrentUsedAuthenticator(domain, HttpContext.Current);
            if(authenticator != null)
            {
                authenticator.AddToAuthenticationLog(idUser, domain, username, sIpAddress, authEventLogtype, authEventLogSubtype, forceLog);
            }
        }

        /// <summary>
        /// Determine if session is valid
        /// </summary>
        /// <param name="httpContext">Current http context</param>
        /// <returns><see cref="SessionValidationMethodResponse" /></returns>
        public SessionValidationMethodResponse ValidateRequest(HttpContext httpContext)
        {
            // The request must already carry something that names the domain (RelayState, cookie,
            // token or principal), or no inner validation runs.
            var authenticator = this.GetCurrenteUsedAuthenticator(httpContext);
            if(authenticator != null)
            {
                return authenticator.ValidateRequest(httpContext);
            }
            else
            {
                // A default response is returned when no authenticator applies, rather than an
                // exception.
                return new SessionValidationMethodResponse();
            }
        }

        /// <summary>
        /// Describes, for a login page, how a given domain signs in: the lowered type and subtype
        /// names, the federation login URL and binding protocol, the quick-login flag, and forms
        /// settings. Every exception is caught and stored in config.Error, so the caller always
        /// gets an object back, possibly only partly filled.
        /// </summary>
        public MultipleAuthenticatorConfiguration GetAuthenticationConfigForMultipleAuthenticatorByDomain(string domain, HttpContext httpContext)
        {
            var config = new MultipleAuthenticatorConfiguration();
            try
            {
                var authenticator = GetCurrentUsedAuthenticator(domain, httpContext);
                if(authenticator != null)
                {
                    // Names are lowered so the page can compare them without regard to case.
                    config.AuthenticationType = EAuthenticationTypeParser.ToName(authenticator.AuthenticationType).ToLower();
                    config.AuthenticationSubType = EAuthenticationSubTypeParser.ToName(authenticator.AuthenticationSubType).ToLower();

                    if(authenticator.AuthenticationType == EAuthenticationType.FederateAuthentication)
                    {
                        //SSO Scenario
                        IFederateProvider federateProvider = null;
                        if(authenticator.AuthenticationSubType == EAuthenticationSubType.Saml2)
                        {
                            // Only the Saml2 and WSFederation subtypes are cast, each to its
                            // concrete provider class. If the cast gives null,
                            // HomeRealmDiscoveryURL and FederationLoginBindingProtocol stay unset.
                            federateProvider = authenticator as Saml2AuthenticatorProvider;
                        }
                        else if(authenticator.AuthenticationSubType == EAuthenticationSubType.WSFederation)
                        {
                            federateProvider = authenticator as WSFederateAuthenticatorProvider;
                        }

                        if(federateProvider != null)
                        {
                            // A new random GUID serves as the state of each call, so two calls for
                            // the same domain give different login URLs.
                            string sState = Guid.NewGuid().ToString();
                            config.HomeRealmDiscoveryURL = federateProvider.GetLogInUrl(domain, sState, httpContext);
                            config.FederationLoginBindingProtocol = federateProvider.GetFederationLoginBindingProtocol(domain, httpContext);
                        }
                    }
                    else if(authenticator.AuthenticationType == EAuthenticationType.PrireNor)
                    {
                        // Quick login (Only valid for Prirenor Authentication)
                        config.IsQuickLogin = (authenticator as PrirenorAuthenticatorM)?.PrirenorSettings?.EnableQuickLogin ?? false;
                    }

                    config.IsFormsAuthenticationEnabled = authenticator.IsFormsAuthenticationEnabled;
                    config.FormsAuthenticationRedirectLoginPage = authenticator.FormsAuthenticationRedirectLoginPage;
                }
                else
                {
                    // For an unconfigured domain the type is reported as None and the subtype as
                    // Unknown; every other field keeps its default.
                    config.AuthenticationType = EAuthenticationTypeParser.ToName(EAuthenticationType.None).ToLower();
                    config.AuthenticationSubType = EAuthenticationSubTypeParser.ToName(EAuthenticationSubType.Unknown).ToLower();
                }
            }
            catch(FederateException ex)
            {
                // A federation failure keeps its own prepared error response.
                config.Error = ex.GetAuthErrorResponse();
            }
            catch(Exception ex)
            {
                // Any other exception becomes a generic error built from its message text.
                config.Error = _errors.GenericError(ex.Message);
            }

            return config;
        }

        /// <summary>
        /// Get the Urls to remote authentication server sign-in process
        /// </summary>
        /// <param name="domain">Target domain</param>
        /// <param name="state">Status of process to retrieve after the login process (p.e.: return Url)</param>
        /// <param name="httpContext">Current http context</param>
        /// <returns></returns>
        public string GetLogInUrl(string domain, string state, HttpContext httpContext)
        {
            // Only federated authenticators yield a URL. Every authenticator that reports
            // FederateAuthentication must implement IFederateProvider, or the direct cast throws
            // InvalidCastException.
            var authenticator = this.GetCurrentUsedAuthenticator(domain, httpContext);
            if(authenticator != null && authenticator.AuthenticationType == EAuthenticationType.FederateAuthentication)
            {
                return ((IFederateProvider)authenticator).GetLogInUrl(domain, state, httpContext);
            }
            else
            {
                // An empty string, not null, covers both an unknown domain and a non-federated
                // one.
                return "";
            }
        }

        /// <summary>
        /// Get the Urls to remote authentication server sign-out process
        /// </summary>
        /// <param name="domain">Target domain</param>
        /// <param name="state">Status of process to retrieve after the login process (p.e.: return Url)</param>
        /// <param name="assertionId">Assertion Id</param>
        /// <param name="oauth2AuthorizationServer">Oauth2 Authorization Server</param>
        /// <param name="httpContext">Current http context</param>
        /// <returns></returns>
        public string GetLogOffURL(string domain, string state, string assertionId, string oauth2AuthorizationServer, HttpContext httpContext)
        {
            // Same routing and cast rule as GetLogInUrl. assertionId and oauth2AuthorizationServer
            // are passed through without being read here.
            var authenticator = this.GetCurrentUsedAuthenticator(domain, httpContext);
            if(authenticator != null && authenticator.AuthenticationType == EAuthenticationType.FederateAuthentication)
            {
                return ((IFederateProvider)authenticator).GetLogOffURL(domain, state, assertionId, oauth2AuthorizationServer, httpContext);
            }
            else
            {
                return "";
            }
        }


        /// <summary>
        /// Get the Urls to remote authentication server sign-out process passing username (usernameAndDomain, i.e: domain.username)
        /// </summary>
        /// <param name="state">Status of process to retrieve after the login process (p.e.: return Url)</param>
        /// <param name="domainAndUsername">Domain and Username, format: domain.username</param>
        /// <param name="httpContext">Current http context</param>
        /// <returns></returns>
        public string GetLogOffURLByUsername(string state, string domainAndUsername, HttpContext httpContext)
        {
            // The authenticator is chosen from the request, not from domainAndUsername. That value
            // is only forwarded to the federated provider.
            var authenticator = this.GetCurrenteUsedAuthenticator(httpContext);
            if(authenticator != null && authenticator.AuthenticationType == EAuthenticationType.FederateAuthentication)
            {
                return ((IFederateProvider)authenticator).GetLogOffURLByUsername(state, domainAndUsername, httpContext);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Get the Url to establish the federation login binding protocol
        /// </summary>
        /// <param name="domain">Target domain</param>
        /// <param name="httpContext">Current http context</param>
        /// <returns></returns>
        public string GetFederationLoginBindingProtocol(string domain, HttpContext httpContext)
        {
            // Same routing and cast rule as GetLogInUrl. Non-federated or unknown domains give an
            // empty string.
            var authenticator = this.GetCurrentUsedAuthenticator(domain, httpContext);
            if(authenticator != null && authenticator.AuthenticationType == EAuthenticationType.FederateAuthentication)
            {
                return ((IFederateProvider)authenticator).GetFederationLoginBindingProtocol(domain, httpContext);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Get the Url to establish the federation logout binding protocol
        /// </summary>
        /// <param name="domain">Target domain</param>
        /// <param name="httpContext">Current http context</param>
        /// <returns></returns>
        public string GetFederationLogoutBindingProtocol(string domain, HttpContext httpContext)
        {
            // Mirrors GetFederationLoginBindingProtocol for the logout side, under the same cast
            // rule.
            var authenticator = this.GetCurrentUsedAuthenticator(domain, httpContext);
            if(authenticator != null && authenticator.AuthenticationType == EAuthenticationType.FederateAuthentication)
            {
                return ((IFederateProvider)authenticator).GetFederationLogoutBindingProtocol(domain, httpContext);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// If type of authenticator is an OAuth2Client, this method get Access Token from Authorization Server.
        /// </summary>
        /// <param name="code">Grant authorization code</param>
        /// <param name="oauth2Token">OAuth2 access token</param>
        /// <param name="oauth2ClientConfiguration">OAuth2 Client configuration</param>
        /// <param name="httpContext">Current http context</param>
        /// <returns></returns>
        public OAuth2ServerToken GetAccessTokenFromAuthorizationServer(string code, OAuth2ServerToken oauth2Token, OAuth2ClientConfiguration oauth2ClientConfiguration, HttpContext httpContext)
        {
            // A null token gives a null domain. That makes GetCurrentUsedAuthenticator fall back
            // to detecting the authenticator from the request.
            var authenticator = this.GetCurrentUsedAuthenticator(oauth2Token?.UserDomain, httpContext);
            // Only authenticators of type OAuth2 are used, and they must implement
            // IOAuth2ClientProvider for the cast to succeed.
            if(authenticator != null && authenticator.AuthenticationType == EAuthenticationType.OAuth2)
            {
                return ((IOAuth2ClientProvider)authenticator).GetAccessTokenFromAuthorizationServer(code, oauth2Token, oauth2ClientConfiguration, httpContext);
            }
            else
            {
                // An empty token object, not null, comes back when no OAuth2 client authenticator
                // applies.
                return new OAuth2ServerToken();
            }
        }

        /// <summary>
        /// Gets the current authentication provider instance.
        /// </summary>
        /// <param name="domain">Domain, it will be obtained from session.</param>
        /// <returns></returns>
        public IAuthenticator GetCurrentUsedAuthenticator(string domain, HttpContext httpContext)
        {
            IAuthenticator authenticator = null;
            // The lookup ignores case because the key is lowered. An unknown non-empty domain
            // returns null without trying request detection; only a null or empty domain falls
            // back to it.
            if(!string.IsNullOrEmpty(domain))
            {
                Authenticators.TryGetValue(domain.ToLower(), out authenticator);
            }
            else
            {
                return this.GetCurrenteUsedAuthenticator(httpContext);
            }

            return authenticator;
        }

        /// <summary>
        /// Gets the current authentication provider instance.
        /// </summary>
        /// <returns></returns>
        public IAuthenticator GetCurrenteUsedAuthenticator(HttpContext httpContext)
        {
            // Finds the authenticator from the request alone. It tries, in this order, the domain
            // inside RelayState, the forms cookie named by FormsAuthenticationCookieName, the
            // cookies of every inner forms authenticator, the OAuth2 token method and principal
            // injection. The first source that yields a domain-and-username string decides the
            // domain. A request with only OAuth2 data gets the OAuth2Server authenticator from the
            // factory.
            IAuthenticator returnAuthenticator = null;
            string domainAndUsername = "";

            // Get Authenticator in RelayState in the callback request from Identity Provider in SAML-Response
            if(!string.IsNullOrEmpty(httpContext.Request?.Params?["RelayState"]))
            {
                // The domain sits between the markers "__domain__" and "__ed__". For RelayState
                // "__domain__acme__ed__" the start is 0 + 10 = 10 and "__ed__" is found at 14, so
                // Substring(10, 4) gives "acme".
                var relayState = httpContext.Request.Params["RelayState"];
                var SSOdomain = "";
                if(relayState.Contains("__domain__"))
                {
                    var iDomainBegin = relayState.IndexOf("__domain__") + "__domain__".Length;
                    var iDomainEnd = relayState.IndexOf("__ed__", iDomainBegin);
                    // If "__ed__" is missing, IndexOf returns -1, which is below iDomainBegin, so
                    // SSOdomain stays empty.
                    if(iDomainEnd >= iDomainBegin)
                    {
                        SSOdomain = relayState.Substring(iDomainBegin, iDomainEnd - iDomainBegin);
                    }
                }

                // An empty or unconfigured domain simply misses here. Detection then goes on with
                // the cookies instead of stopping.
                Authenticators.TryGetValue(SSOdomain.ToLower(), out returnAuthenticator);

                if(returnAuthenticator != null)
                {
                    return returnAuthenticator;
                }
            }
            HttpCookie cookie;


            // check the forms authentication cookie
            cookie = _cookieMethod.GetAuthenticationCookie(httpContext, FormsAuthenticationCookieName);

            if(cookie != null)
            {
                // Only the "value" subkey is read for this cookie, unlike the loop below, which
                // also falls back to the whole cookie value.
                domainAndUsername = _cookieMethod.GetDomainAndUsernameFromEncriptedData(cookie.Values["value"]);
            }

            // try all other FormsAuthenticationCookieNames
            if(string.IsNullOrEmpty(domainAndUsername))
            {
                // Every name is tried without stopping, and each cookie found overwrites
                // domainAndUsername. So the last name in the list whose cookie is present decides
                // the result.
                foreach(var item in GetFormsAuthenticationCookieNames())
                {
                    cookie = _cookieMethod.GetAuthenticationCookie(httpContext, item);
                    if(cookie != null)
                    {
                        // Falls back to the whole cookie value when the cookie has no "value"
                        // subkey.
                        var encryptedData = cookie.Values["value"] != null ? cookie.Values["value"] : cookie.Value;
                        domainAndUsername = _cookieMethod.GetDomainAndUsernameFromEncriptedData(encryptedData);
                    }
                }
            }

            //Validate OAuth2 Token
            if(string.IsNullOrEmpty(domainAndUsername))
            {
                // The OAuth2 token and then principal injection are consulted only while no user
                // has been found.
                domainAndUsername = _oauth2Method.CurrentDomainAndUsername(httpContext, FormsAuthenticationCookieName);
            }

            //Validate Principal Injection
            if(string.IsNullOrEmpty(domainAndUsername))
            {
                domainAndUsername = _principalInjectionMethod.CurrentDomainAndUsername(httpContext, FormsAuthenticationCookieName);
            }

            // The OAuth2Server authenticator does not come from the domain map. It is taken only
            // when no user is known and the request is recognised as an OAuth2 request.
            if(string.IsNullOrEmpty(domainAndUsername) && _oauth2Tools.IsOAuth2Request(httpContext))
            {
                returnAuthenticator = _authenticatorFactory.GetInstance(EAuthenticationType.OAuth2Server);
            }

            if(!string.IsNullOrEmpty(domainAndUsername))
            {
                //Gets the domain
                string domain = _util.ExtractDomain(domainAndUsername);
                // Once a user is known, this lookup replaces returnAuthenticator. A domain missing
                // from the map therefore yields null.
                Authenticators.TryGetValue(domain.ToLower(), out returnAuthenticator);
            }

            return returnAuthenticator;
        }

        public List<string> GetFormsAuthenticationCookieNames()
        {
            // Built once per instance from the shared map. Names are kept in the order first seen,
            // and duplicates are dropped, so authenticators that share a cookie name add it once.
            if(_formsAuthenticationCookieNames == null)
            {
                _formsAuthenticationCookieNames = new List<string>();
                foreach(var item in Authenticators.Values.ToList())
                {
                    if(item.IsFormsAuthenticationEnabled)
                    {
                        if(!_formsAuthenticationCookieNames.Contains(item.FormsAuthenticationCookieName))
                        {
                            _formsAuthenticationCookieNames.Add(item.FormsAuthenticationCookieName);
                        }
                    }
                }

            }
            return _formsAuthenticationCookieNames;
        }

        /// <summary>
        /// Tries to get authentication options by domain.
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public bool TryGetAuthenticationOptionsByDomain(string domain, out IAuthenticationOptions options)
        {
            // Lookups here use the domain as given, but keys were stored lowered, so callers must
            // pass a lowered domain. A missing map is built from the settings first.
            EnsureOptionsByDomain();
            return AuthenticationOptionsByDomain.TryGetValue(domain, out options);
        }

        /// <summary>
        /// Tries to get OAuth2 options by domain.
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public bool TryGetOAuth2OptionsByDomain(string domain, out IOAuth2Options options)
        {
            // Like TryGetAuthenticationOptionsByDomain, the domain must already be lowered to
            // match the stored keys.
            EnsureOptionsByDomain();
            return OAuth2OptionsByDomain.TryGetValue(domain, out options);
        }

        private void EnsureOptionsByDomain()
        {
            // Both maps are required; if either is missing, both are rebuilt from
            // MultipleSettings.
            if(AuthenticationOptionsByDomain != null && OAuth2OptionsByDomain != null)
            {
                return;
            }
            CreateOptionsByDomain(MultipleSettings);
        }

        /// <summary>
        /// Fills AuthenticationOptionsByDomain and OAuth2OptionsByDomain from the configured
        /// authenticators.
        /// </summary>
        private void CreateOptionsByDomain(MultipleOptions options)
        {
            // New dictionaries replace any earlier ones, so every call rebuilds both maps from
            // scratch.
            AuthenticationOptionsByDomain = new Dictionary<string, IAuthenticationOptions>();
            OAuth2OptionsByDomain = new Dictionary<string, IOAuth2Options>();

            // With no options or no authenticator list, both maps end up empty but not null, so
            // EnsureOptionsByDomain does not rebuild them again.
            if(options != null && options.Authenticators != null)
            {
                foreach(var item in options.Authenticators)
                {
                    foreach(var domain in item.Domains)
                    {
                        // The option maps follow the same first-wins rule as the authenticators.
                        // They are filled even when no authenticator could be built for the
                        // domain, so they can hold domains that Authenticators lacks.
                        if(item.Options != null && !AuthenticationOptionsByDomain.ContainsKey(domain.Name.ToLower()))
                        {
                            AuthenticationOptionsByDomain.Add(domain.Name.ToLower(), item.Options);
                        }

                        if(item.OAuth2Options != null && !OAuth2OptionsByDomain.ContainsKey(domain.Name.ToLower()))
                        {
                            OAuth2OptionsByDomain.Add(domain.Name.ToLower(), item.OAuth2Options);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first non-empty NameID that any SAML2 authenticator can read from the
        /// request. Authenticators are tried in the enumeration order of the shared map, and an
        /// empty string is returned when none succeeds.
        /// </summary>
        public string GetNameIDFromSamlAssertionRequest(HttpContext httpContext)
        {
            List<IFederateProvider> samlAuthenticators = this.GetSamlAuthenticators();
            string nameID = "";

            foreach(var authenticator in samlAuthenticators)
            {
                if(this.TryGetNameIDFromSamlAssertionRequest(authenticator, httpContext, out nameID))
                {
                    return nameID;
                }
            }

            return "";
        }

        /// <summary>
        /// Create all internal authenticators.
        /// </summary>
        /// <returns>Authenticators</returns>
        private Dictionary<string, IAuthenticator> CreateAuthenticators(MultipleOptions options)
        {
            var authenticators = new Dictionary<string, IAuthenticator>();

            // This also fills the option maps of the instance running it, as a side effect.
            CreateOptionsByDomain(options);

            //Creates each authenticator selected
            if(options.Authenticators != null)
            {
                foreach(var item in options.Authenticators)
                {
                    foreach(var domain in item.Domains)
                    {
                        // A separate authenticator is built for each domain, even when several
                        // domains share one configured entry, and each carries its own
                        // activeDomain.
                        IAuthenticator authenticator = CreateAuthenticatorM(item, domain.Name);

                        // First wins. For a domain listed under entries A and then B, A's
                        // authenticator is kept. If A yields null for it, B can still claim the
                        // domain.
                        if(authenticator != null && !authenticators.ContainsKey(domain.Name.ToLower()))
                        {
                            authenticators.Add(domain.Name.ToLower(), authenticator);
                        }
                    }
                }
            }
            return authenticators;
        }

        /// <summary>
        /// Create a Multiple Authenticator based on type
        /// </summary>
        /// <param name="authenticator"> Authenticator configuration </param>
        /// <param name="activeDomain"> Active domain</param>
        /// <returns>Multiple authenticator</returns>
        private IAuthenticator CreateAuthenticatorM(AuthenticatorImported authenticator, string activeDomain)
        {
            // Each case casts Options with `as` to the class that type expects. A mismatched
            // options class therefore reaches the constructor as null rather than failing here.
            switch(authenticator.Type)
            {
                case EAuthenticationType.PrireNor:

                    return new PrirenorAuthenticatorM(
                        _optionsManager,
                        _relationalMetadata,
                        _passwordPolicyService,
                        _sessionValidationMethodResolverFactory,
                        _cacheControl,
                        _util,
                        _loggerService,
                        _authService,
                        _businessEnvironmentService,
                        _mfaUtilities,
                        authenticator.Options as PrirenorOptions,
                        activeDomain);

                case EAuthenticationType.Custom:
                    return new CustomAuthenticatorM(
                        _optionsManager,
                        _sessionValidationMethodResolverFactory,
                        _util,
                        authenticator.Options as CustomOptions,
                        activeDomain);
                case EAuthenticationType.LDAPAuthentication:
                    return new LdapAuthenticatorM(
                        _optionsManager,
                        _metadataManager,
                        _cacheManager,
                        _sessionValidationMethodResolverFactory,
                        _util,
                        authenticator.Options as LdapOptions,
                        activeDomain);
                case EAuthenticationType.Windows:
                    return new WindowsAuthenticatorM(
                        _optionsManager,
                        _sessionValidationMethodResolverFactory,
                        _util,
                        _mfaUtilities,
                        _authService,
                        authenticator.Options as WindowsOptions,
                        activeDomain);
                case EAuthenticationType.FederateAuthentication:
                    if(authenticator.Subtype == EAuthenticationSubType.Saml2)
                    {
                        return new Saml2AuthenticatorM(
                            _optionsManager,
                            _util,
                            _subtypeSessionValidationMethodFactory,
                            _assertionSessionHandlerDataAccess,
                            authenticator.Options as SamlFederateOptions,
                            activeDomain,
                            _applicationSettings,
                            _oauth2AuthorizationServer);
                    }
                    else if(authenticator.Subtype == EAuthenticationSubType.WSFederation)
                    {
                        return new WSFederateAuthenticatorM(
                            _optionsManager,
                            _subtypeSessionValidationMethodFactory,
                            _util,
                            authenticator.Options as WSFederateOptions,
                            activeDomain);
                    }
                    // Federated entries whose subtype is neither Saml2 nor WSFederation reach this
                    // break and yield null.
                    break;
                case EAuthenticationType.OAuth2:
                    var options = authenticator.OAuth2Options as OAuth2GrantOptions;
                    // Only the authorization code flow is supported for the Prirenor and MSAzureAD
                    // subtypes. ADFSv4_WSTrust also accepts the implicit flow. Any other flow
                    // gives null, so the domain is left out.
                    if(authenticator.Subtype == EAuthenticationSubType.PrirenorOAuth2)
                    {
                        if(options.ActiveFlowName == AuthorizationGrantType.AUTHORIZATION_CODE_GRANT)
                        {
                            return new OAuth2PrirenorAuthCodeAuthenticatorM(
                                _oauth2AuthorizationServer,
                                _tools,
                                _sessionValidationMethodResolverFactory,
                                _util,
                                _optionsManager,
                                _jwtTool,
                                options,
                                activeDomain);
                        }
                    }
                    else if(authenticator.Subtype == EAuthenticationSubType.ADAzureOAuth2)
                    {
                        if(options.ActiveFlowName == AuthorizationGrantType.AUTHORIZATION_CODE_GRANT)
                        {
                            return new OAuth2AzureADAuthCodeAuthenticatorM(
                                _oauth2AuthorizationServer,
                                _tools,
                                _sessionValidationMethodResolverFactory,
                                _util,
                                _optionsManager,
                                _jwtTool,
                                options,
                                activeDomain);
                        }
                    }
                    else if(authenticator.Subtype == EAuthenticationSubType.ADFS4)
                    {
                        if(options.ActiveFlowName == AuthorizationGrantType.AUTHORIZATION_CODE_GRANT)
                        {
                            return new OAuth2ADFS4AuthCodeAuthenticatorM(
                                _oauth2AuthorizationServer,
                                _tools,
                                _sessionValidationMethodResolverFactory,
                                _util,
                                _optionsManager,
                                _jwtTool,
                                options,
                                activeDomain);
                        }
                        else if(options.ActiveFlowName == AuthorizationGrantType.IMPLICIT_GRANT)
                        {
                            return new OAuth2ADFS4ImplicitAuthenticatorM(
                                _oauth2AuthorizationServer,
                                _tools,
                                _sessionValidationMethodResolverFactory,
                                _util,
                                _optionsManager,
                                _jwtTool,
                                options,
                                activeDomain);
                        }
                    }
                    break;
                // Types not handled above, OAuth2Server among them, yield null, so they never
                // enter the domain map.
                default:
                    break;
            }
            // Null tells CreateAuthenticators to skip the domain. That leaves it out of
            // Authenticators while its options may still be in the option maps.
            return null;
        }

        /// <summary>
        /// This internal method returns a list of authenticator type saml.
        /// </summary>
        /// <returns>List authenticator</returns>
        private List<IFederateProvider> GetSamlAuthenticators()
        {
            var authenticators = new List<IFederateProvider>();
            IAuthenticator authenticator = null;
            // Each key is read back through the Authenticators property, which goes to the global
            // cache on every access.
            foreach(var item in Authenticators.Keys)
            {
                if(Authenticators.TryGetValue(item, out authenticator) &&
                    authenticator.AuthenticationType == EAuthenticationType.FederateAuthentication
                    && authenticator.AuthenticationSubType == EAuthenticationSubType.Saml2)
                {
                    // Every authenticator kept here reports FederateAuthentication with subtype
                    // Saml2, and it must implement IFederateProvider for this cast to succeed.
                    authenticators.Add((IFederateProvider)authenticator);
                }
            }

            return authenticators;
        }

        // Gets the NameID parameter placed into the SAML assertion request
        private bool TryGetNameIDFromSamlAssertionRequest(IFederateProvider samlAuthenticator, HttpContext httpContext, out string nameID)
        {
            nameID = null;
            try
            {
                // Any exception from one authenticator is swallowed and treated as no NameID. The
                // next SAML2 authenticator is then still tried.
                var nameIDFromAuthenticator = samlAuthenticator.GetNameIDFromSamlAssertionRequest(httpContext);
                if(!string.IsNullOrEmpty(nameIDFromAuthenticator))
                {
                    nameID = nameIDFromAuthenticator;
                    return true;
                }
            }
            catch
            {

            }
            return false;
        }
    }
}

namespace PrireNor.Authentication.SessionValidationMethod
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Claims;
    using System.Security.Principal;
    using System.Web;
    using Prirenor.MD.Services.Forms;
    using Prirenor.Injection.Attributes;
    using PrireNor.Defs;
    using Defs.Authentication;
    using Options;
    using Util;
    using PrireNor.Web.Interfaces;
    using Web;

    /// <summary>
    /// Principal injection Method
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Default)]
    internal class PrincipalInjectionMethod : ISessionValidationMethod
    {        
        private readonly IOptionsManager _optionsManager;
        private readonly IAuthenticationUtilities _util;
       
        /// <summary>
        /// Guards the one-time build of _authenticationExcludeUris. It is per instance, so each
        /// instance builds its own list from the first request it sees.
        /// </summary>
        private object _lockObj = new object();
        private List<string> _authenticationExcludeUris;
        private readonly Organization.IUserManager _userManager;
        private readonly ISessionValidationMethodFactory _sessionValidationMethodFactory;
        private readonly CookieMethod _cookieMethod;
        private readonly IAuthenticationLogger _authenticationLogger;
        private readonly ICookieSSOService _cookieSSOService;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrincipalInjectionMethod" /> class.
        /// </summary>
        /// <param name="optionsManager">The forms options manager.</param>
        /// <param name="util">The util class.</param>
        /// <param name="userManager">The services user manager.</param>
        /// <param name="sessionValidationMethodFactory">The method of class definition method</param>
        /// <param name="cookieSSOService">The cookie sso service.</param>
        public PrincipalInjectionMethod(IOptionsManager optionsManager, IAuthenticationUtilities util, Organization.IUserManager userManager, ISessionValidationMethodFactory sessionValidationMethodFactory, ICookieSSOService cookieSSOService)
        {
            _optionsManager = optionsManager;
            _util = util;
            // The factory result is cast to the concrete CookieMethod, so the factory must return
            // that type for SessionValidationMethodType.Cookie or this constructor throws
            // InvalidCastException.
            _cookieMethod = (CookieMethod)sessionValidationMethodFactory.GetInstance(SessionValidationMethodType.Cookie);
            _authenticationLogger = new AuthenticationLogger(optionsManager, Prirenor.Trace.PrireNorTraces.Authentication);
            _userManager = userManager;
            _sessionValidationMethodFactory = sessionValidationMethodFactory;
            _cookieSSOService = cookieSSOService;
        }

        /// <summary>
        /// Gets the active authentication method from the config file
        /// </summary>
        private EAuthenticationType CurrentAuthenticationType
        {
            get
            {
                // Read from the options on every access, not captured at construction.
                return _optionsManager.Options.Active;
            }
        }

        /// <summary>
        /// Authenticate the request 
        /// </summary>
        /// <param name="credentialsUser">The credentials user.</param>
        /// <param name="expirationTimeInMinutes">The expiration time in minutes.</param>
        /// <param name="cookieType">Type of the cookie.</param>
        /// <param name="httpContext">The HTTP context.</param>
        /// <param name="cookieName">The name of the authentication cookie.</param>
        public void AuthenticateRequest(CredentialsFromUser credentialsUser, int expirationTimeInMinutes, CookieType cookieType, HttpContext httpContext, string cookieName)
        {
            _authenticationLogger.TraceInfo("BEGIN: PrincipalInjectionMethod->AuthenticateRequest: " + credentialsUser.Domain + "\\" + credentialsUser.UserName);
            // Same guard as in CookieMethod. All cookie and principal work is handed to it.
            if (!string.IsNullOrEmpty(credentialsUser.Domain) && !string.IsNullOrEmpty(credentialsUser.UserName))
            {
                _cookieMethod.AuthenticateRequest(credentialsUser, expirationTimeInMinutes, cookieType, httpContext, cookieName);
            }

            _authenticationLogger.TraceInfo("END: PrincipalInjectionMethod->AuthenticateRequest: " + credentialsUser.Domain + "\\" + credentialsUser.UserName);
        }

        /// <summary>
        /// Validate the request if the session has expired
        /// </summary>
        /// <param name="expirationTimeInMinutes">The expiration time in minutes.</param>
        /// <param name="cookieType">Type of the cookie.</param>
        /// <param name="httpContext">The HTTP context.</param>
        /// <param name="cookieName">The name of the authentication cookie.</param>
        /// <param name="isFormsAuthentication">Whether forms authentication is used.</param>
        /// <returns>
        /// SessionValidationMethodResponse with information about the authentication
        /// </returns>
        /// <remarks>
        /// This method is going to validate whether the Authentication Cookie has expired
        /// </remarks>
        public SessionValidationMethodResponse ValidateRequest(int expirationTimeInMinutes, CookieType cookieType, HttpContext httpContext, string cookieName, bool isFormsAuthentication)
        {
            _authenticationLogger.TraceInfo("BEGIN: PrincipalInjectionMethod->ValidateRequest Current user = " + httpContext.CurrentDomainAndUsername());
            var sessionValidationMethodResponse = new SessionValidationMethodResponse();
            var domainAndUserName = string.Empty;

            try
            {
                // The marker is set first, so it is present even if an exception follows.
                // CookieMethod.ValidateRequest overwrites it with ImplicitCookie when it
                // authenticates the cookie.
                httpContext.Items[ValidationMethod.Name] = ValidationMethod.ImplicitPrincipalInjection;
                domainAndUserName = this.CurrentDomainAndUsername(httpContext, cookieName);

                // An excluded path is marked authenticated, but processing goes on, so a known
                // user still has their identity fields filled below.
                if (this.IsCurrentUrlAnExcludeUri(httpContext))
                {
                    _authenticationLogger.TraceInfo("PrincipalInjectionMethod->ValidateRequest. The path is on the URL exclusion list");

                    sessionValidationMethodResponse.IsAuthenticated = true;
                }

                if (!string.IsNullOrEmpty(domainAndUserName))
                {
                    var domain = _util.ExtractDomain(domainAndUserName);
                    var username = _util.ExtractUsername(domainAndUserName);

                    _authenticationLogger.TraceInfo("PrincipalInjectionMethod->ValidateRequest: user to validate = " + domain + "\\" + username);
                    var user = _util.GetUserForAuthentication(domain, username);

                    if (user != null)
                    {
                        sessionValidationMethodResponse.UserDomain = domain;
                        sessionValidationMethodResponse.UserName = username;

                        // With an existing cookie, UserIdentity is its "value" subkey, or the
                        // whole cookie value if there is no subkey.
                        var cookie = _cookieMethod.GetAuthenticationCookie(httpContext, cookieName);
                        if (cookie != null)
                        {
                            sessionValidationMethodResponse.UserIdentity = cookie.Values["value"] != null ? cookie.Values["value"] : cookie.Value;
                        }
                        else
                        {
                            // No cookie yet: one is issued for the account's own domain and name,
                            // with AlwaysAsk as the login option and the client's host IP. It is
                            // then read back through GetAuthenticationCookie to take its ticket.
                            var credentialsFromUser = new CredentialsFromUser
                            {
                                Domain = user.Domain,
                                UserName = user.UserName,
                                GuidUser = user.UserGuid,
                                LoginOption = Model.LoginOptions.AlwaysAsk,
                                HostIp = _util.GetHostIpFromRequest(httpContext.Request)
                            };

                            _cookieMethod.AuthenticateRequest(credentialsFromUser, expirationTimeInMinutes, cookieType, httpContext, cookieName);
                            cookie = _cookieMethod.GetAuthenticationCookie(httpContext, cookieName);
                            sessionValidationMethodResponse.UserIdentity = cookie.Values["value"] != null ? cookie.Values["value"] : cookie.Value;
                        }

                        // The returned response is discarded. This call runs for its side effects:
                        // placing the cookie's principal on the context and refreshing the cookie
                        // expiry, or invalidating an expired persistent session. The decision here
                        // rests only on user.Enabled.
                        _cookieMethod.ValidateRequest(expirationTimeInMinutes, cookieType, httpContext, cookieName, isFormsAuthentication);

                        _authenticationLogger.TraceInfo("PrincipalInjectionMethod->ValidateRequest: UserIdentity set = " + !string.IsNullOrEmpty(sessionValidationMethodResponse.UserIdentity));

                        if (user.Enabled)
                        {
                            sessionValidationMethodResponse.IsAuthenticated = true;
                            _authenticationLogger.TraceInfo("PrincipalInjectionMethod->ValidateRequest: User enabled = " + domain + "\\" + username);
                        }
                        else
                        {
                            _authenticationLogger.TraceError("PrincipalInjectionMethod->ValidateRequest: User diabled = " + domain + "\\" + username);
                            // A disabled account leaves IsAuthenticated unchanged and records the
                            // user under the not-enabled error key.
                            httpContext.Items[AuthenticationErrors.AuthenticationUserNotEnabledCode] = domainAndUserName;
                        }
                    }
                    else
                    {
                        _authenticationLogger.TraceInfo(string.Format("PrincipalInjectionMethod->ValidateRequest: Authentication:{0}, User is null, {1}", sessionValidationMethodResponse.IsAuthenticated, domainAndUserName));
                        // An unknown account is recorded under the not-found error key, while
                        // IsAuthenticated keeps any value set by the exclusion check.
                        httpContext.Items[AuthenticationErrors.AuthenticationUserNotFoundCode] = domainAndUserName;
                    }
                }
                else
                {
                    _authenticationLogger.TraceInfo(string.Format("PrincipalInjectionMethod->ValidateRequest: Authentication:{0}, User and domain is null", sessionValidationMethodResponse.IsAuthenticated));
                    // With no principal, the whole response is replaced by CookieMethod's own
                    // validation, so plain cookie sessions still work through this method.
                    sessionValidationMethodResponse = _cookieMethod.ValidateRequest(expirationTimeInMinutes, cookieType, httpContext, cookieName, isFormsAuthentication);
                }
            }
            catch (UserNotFoundException ex)
            {
                // Failures are logged and recorded in httpContext.Items but not rethrown. The
                // caller always receives a response object.
                _authenticationLogger.TraceError("PrincipalInjectionMethod->ValidateRequest: UserNotFoundException:" + ex.Message);
                httpContext.Items[AuthenticationErrors.AuthenticationUserNotFoundCode] = domainAndUserName;
            }
            catch (EmailDuplicateException ex)
            {
                _authenticationLogger.TraceError("PrincipalInjectionMethod->ValidateRequest: EmailDuplicateException:" + ex.Message);
                httpContext.Items[AuthenticationErrors.AuthenticationEmailDuplicateExceptionMessage] = domainAndUserName;
            }
            catch (Exception ex)
            {
                _authenticationLogger.TraceError("PrincipalInjectionMethod->ValidateRequest: Exception:" + ex.Message);
            }

            _authenticationLogger.TraceInfo("END: PrincipalInjectionMethod->ValidateRequest Current user = " + httpContext.CurrentDomainAndUsername());
            
            return sessionValidationMethodResponse;
        }

        /// <summary>
        /// Invalidate the user session, in this case the authentication cookie
        /// </summary>
        /// <param name="sourceLogout">Source from where the logout method is invoked: "SessionTimeOut" and "QueryParameter</param>
        /// <param name="httpContext">The HTTP context.</param>
        /// <param name="cookieName">The name of the authentication cookie.</param>
        public void InvalidateSession(string sourceLogout, HttpContext httpContext, string cookieName)
        {
            _authenticationLogger.TraceInfo("BEGIN: PrincipalInjectionMethod->InvalidateSession Current user = " + httpContext.CurrentDomainAndUsername());
            // Under Windows authentication, logout leaves the context and all cookies untouched.
            // Otherwise the principal is cleared before the cookie session is invalidated.
            if (CurrentAuthenticationType != EAuthenticationType.Windows)
            {
                httpContext.User = null;
                _cookieMethod.InvalidateSession(sourceLogout, httpContext, cookieName);
                _cookieSSOService.ClearSSOCookie(httpContext);
            }

            _authenticationLogger.TraceInfo("END: PrincipalInjectionMethod->InvalidateSession Current user = " + httpContext.CurrentDomainAndUsername());
        }

        /// <summary>
        /// Returns the current domain and username from the currente HTTP context, returns empty string if user is null or if it is not authenticated
        /// </summary>
        /// <param name="httpContext">HTTP context</param>
        /// <param name="cookieName">The name of the authentication cookie.</param>
        /// <returns>Current domain and username</returns>
        public string CurrentDomainAndUsername(HttpContext httpContext, string cookieName)
        {
            string domainAndUsername = string.Empty;
            // Only an authenticated principal is read. An anonymous one falls through to the
            // CookieMethod lookup at the end.
            if (httpContext.User != null && httpContext.User.Identity != null && httpContext.User.Identity.IsAuthenticated)
            {
                domainAndUsername = AuthenticationTools.GetDomainAndUsernameFromPrincipal(httpContext.User);

                if (string.IsNullOrEmpty(domainAndUsername)
                    && this.CurrentAuthenticationType == EAuthenticationType.FederateAuthentication)
                {
                    ClaimsIdentity claimsIdentity = httpContext.User.Identity as ClaimsIdentity;
                    var userName = claimsIdentity.Claims.Where(x => x.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/upn").FirstOrDefault()
                        ?? claimsIdentity.Claims.Where(x => x.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress").FirstOrDefault()
                        ?? claimsIdentity.Claims.Where(x => x.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name").FirstOrDefault();

                    var userNameValue = userName != null ? userName.Value : string.Empty;
                    domainAndUsername = ReplaceArrobaByBackslash(userNameValue);

                    // A principal is created from the claim-derived name with the session ID, if
                    // any, as identity data. Later calls then resolve the name without reading
                    // claims.
                    AuthenticationTools.CreatePrincipal(_util.ExtractDomain(domainAndUsername), _util.ExtractUsername(domainAndUsername), httpContext.Session?.SessionID, httpContext);
                }
            }

            if (string.IsNullOrEmpty(domainAndUsername))
            {
                // The fallback reads whatever principal CookieMethod left on the context, without
                // an IsAuthenticated check.
                domainAndUsername = _cookieMethod.CurrentDomainAndUsername(httpContext, cookieName);
            }

            return domainAndUsername;
        }

        /// <summary>
        /// Gets the principal by user identity.
        /// </summary>
        /// <param name="userIdentity">The user identity.</param>
        /// <param name="cookieName">The name of the authentication cookie.</param>
        /// <returns>Principal.</returns>
        public IPrincipal GetPrincipalByUserIdentity(string userIdentity, string cookieName)
        {
            // First resolves the identity it was given. If that yields nothing, it retries with
            // the "value" subkey of the current request's authentication cookie, read through
            // HttpContext.Current because no context is passed in.
            var principal = _cookieMethod.GetPrincipalByUserIdentity(userIdentity, cookieName);
            if (principal == null)
            {
                var cookie = _cookieMethod.GetAuthenticationCookie(System.Web.HttpContext.Current, cookieName);
                if (cookie != null)
                {
                    var tmp = cookie.Values["value"];
                    principal = _cookieMethod.GetPrincipalByUserIdentity(tmp, cookieName);
                }
            }
            return principal;
        }

        /// <summary>
        /// Gets the XSRF Token
        /// </summary>
        /// <param name="httpContext">http context</param>
        /// <param name="cookieName">The name of the authentication cookie.</param>
        /// <returns>Returns the token to be used</returns>
        public string GetXSRFToken(HttpContext httpContext, string cookieName)
        {
            return _cookieMethod.GetXSRFToken(httpContext, cookieName);
        }

        /// <summary>
        /// Replaces the arroba by backslash for the user if it contains the character @.
        /// </summary>
        /// <param name="domainAndUsername">The domain and username.</param>
        /// <returns>The user domain and username.</returns>
        private string ReplaceArrobaByBackslash(string domainAndUsername)
        {
            string response = domainAndUsername;
            if (domainAndUsername.Contains("@"))
            {
                // The string is split on every '@' and only the first two parts are used.
                // "ann@corp" becomes "corp\ann", and a string with no '@' is returned unchanged.
                string[] usernameSplit = domainAndUsername.Split('@');
                if (usernameSplit.Length >= 2) 
                {
                    response = usernameSplit[1] + "\\" + usernameSplit[0];
                }
            }

            return response;
        }

        /// <summary>
        /// Detects if the url is excluded of authentication
        /// </summary>
        /// <param name="httpContext">Http Context</param>
        /// <returns>True if it is excluded url. False, otherwise</returns>
        private bool IsCurrentUrlAnExcludeUri(HttpContext httpContext)
        {
            var requestPath = httpContext.Request.Path ?? string.Empty;
            // A case-insensitive prefix match. With ApplicationPath "/app", the entry "/app/css"
            // matches "/app/css/site.css" and also "/app/cssx". Empty entries are skipped, and a
            // null path is treated as empty.
            return GetAuthenticationExcludeUris(httpContext).Any(x => !string.IsNullOrEmpty(x) && requestPath.StartsWith(x, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Gets the authentication exclude uris.
        /// </summary>
        /// <param name="httpContext">The HTTP context.</param>
        /// <returns>List of Uris.</returns>
        private List<string> GetAuthenticationExcludeUris(HttpContext httpContext)
        {
            // Double-checked lazy build. The check inside the lock returns the list if another
            // thread built it while this one waited.
            if (_authenticationExcludeUris == null)
            {
                lock (_lockObj)
                {
                    if (_authenticationExcludeUris != null)
                    {
                        return _authenticationExcludeUris;
                    }

                    // Prefixes are built once from the ApplicationPath of the request that first
                    // reaches here, and later requests reuse them. They cover static assets, error
                    // and logout pages, and the endpoints used before login.
                    _authenticationExcludeUris = new List<string>();
                    _authenticationExcludeUris.Add(httpContext.Request.ApplicationPath + "/favicon");
                    _authenticationExcludeUris.Add(httpContext.Request.ApplicationPath + "/jquery");
                    _authenticationExcludeUris.Add(httpContext.Request.ApplicationPath + "/error.html");
                    _authenticationExcludeUris.Add(httpContext.Request.ApplicationPath + "/auth-error.html");
                    _authenticationExcludeUris.Add(httpContext.Request.ApplicationPath + "/logout.html");
                    _authenticationExcludeUris.Add(httpContext.Request.ApplicationPath + "/WebServices");
                    _authenticationExcludeUris.Add(httpContext.Request.ApplicationPath + "/Api/Authentication/PrirenorConfig");
                    _authenticationExcludeUris.Add(httpContext.Request.ApplicationPath + "/Rest/Users/UserAuthentication");
                    _authenticationExcludeUris.Add(httpContext.Request.ApplicationPath + "/Api/Authentication/PrirenorConfig");
                    _authenticationExcludeUris.Add(httpContext.Request.ApplicationPath + "/Rest/Authentication/AllDomains");
                    _authenticationExcludeUris.Add(httpContext.Request.ApplicationPath + "/Rest/Authentication/Domains");
                    _authenticationExcludeUris.Add(httpContext.Request.ApplicationPath + "/Api/Authentication/User");
                    _authenticationExcludeUris.Add(httpContext.Request.ApplicationPath + "/Api/Authentication/ReadUserCookies");
                    _authenticationExcludeUris.Add(httpContext.Request.ApplicationPath + "/Rest/Multilanguage/Client");
                    _authenticationExcludeUris.Add(httpContext.Request.ApplicationPath + "/Rest/Util/Version");
                    _authenticationExcludeUris.Add(httpContext.Request.ApplicationPath + "/Rest/Theme/LogoImage");
                    _authenticationExcludeUris.Add(httpContext.Request.ApplicationPath + "/prirenor.cache.appcache");
                    _authenticationExcludeUris.Add(httpContext.Request.ApplicationPath + "/css");
                    _authenticationExcludeUris.Add(httpContext.Request.ApplicationPath + "/img");
                    _authenticationExcludeUris.Add(httpContext.Request.ApplicationPath + "/webservices");
                    _authenticationExcludeUris.Add(httpContext.Request.ApplicationPath + "/post-logout.html");
                    _authenticationExcludeUris.Add(httpContext.Request.ApplicationPath + "/sites");
                }
            }

            return _authenticationExcludeUris;
        }
    }
}

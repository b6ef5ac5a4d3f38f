/*
 * Issues and checks a cookie-based login session for ASP.NET requests. AuthenticateRequest builds
 * a ticket from the domain, user name, a new GUID and a Unix timestamp, encrypts it, and writes it
 * into the "value" subkey of the authentication cookie. ValidateRequest later reads that cookie
 * back, finds the user through the cache or by decrypting, and checks the cached expiry and the
 * account state. On success it moves the expiry forward. InvalidateSession expires the cookie and
 * drops its cache entries. All three share one cache keyed by the encrypted ticket string, so
 * entries written at login or on decryption are the ones later lookups and logout rely on.
 */
namespace PrireNor.Authentication.SessionValidationMethod
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Net.Http.Formatting;
    using System.Security.Principal;
    using System.Web;
    using Prirenor.Injection.Attributes;
    using PrireNor.Defs;
    using Cache;
    using Defs.Authentication;
    using Model;
    using Util;
    using Options;
    using PrireNor.Web.Interfaces;

    /// <summary>
    /// Cookies method class.
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Default)]
    internal class CookieMethod : ISessionValidationMethod
    {
        private readonly IAuthenticationUtilities _util;
        private readonly ICacheAuthenticationControl _cacheControl;
        private readonly IAuthenticationLogger _authenticationLogger;
        private readonly ICookieSSOService _cookieSSOService;

        /// <summary>
        /// Initializes a new instance of the <see cref="CookieMethod" /> class.
        /// </summary>
        /// <param name="util">The util class.</param>
        /// <param name="optionsManager">The forms options manager.</param>
        /// <param name="cacheControl">The cache control.</param>
        /// <param name="cookieSSOService">The cookie sso service.</param>
        public CookieMethod(IAuthenticationUtilities util, IOptionsManager optionsManager, ICacheAuthenticationControl cacheControl, ICookieSSOService cookieSSOService)
        {
            _util = util;
            _cacheControl = cacheControl;
            // The logger is built here, not injected, from the options manager and the
            // authentication trace category.
            _authenticationLogger = new AuthenticationLogger(optionsManager, Prirenor.Trace.PrireNorTraces.Authentication);
            _cookieSSOService = cookieSSOService;
        }

        /// <summary>
        /// Gets the name of the authentication cookie.
        /// </summary>
        public string AuthenticationCookieName
        {
            // Default name used whenever a caller passes a null cookieName to the methods below.
            get { return PrirenorCookies.BZAUTH; }
        }

        /// <summary>
        /// Authenticate the request 
        /// </summary>
        /// <param name="credentialsUser">The credentials user.</param>
        /// <param name="expirationTimeInMinutes">The expiration time in minutes.</param>
        /// <param name="cookieType">Type of the cookie.</param>
        /// <param name="httpContext">The HTTP context.</param>
        /// <param name="cookieName">The name of the authentication cookie.</param>
        public virtual void AuthenticateRequest(CredentialsFromUser credentialsUser, int expirationTimeInMinutes, CookieType cookieType, HttpContext httpContext, string cookieName)
        {
            _authenticationLogger.TraceInfo("BEGIN: CookieMethod->AuthenticateRequest: User = " + credentialsUser.Domain + "\\" + credentialsUser.UserName);
            // Both domain and user name must be non-empty. If either is missing, no cookie, cache
            // entry or principal is created and the method only logs.
            if (!string.IsNullOrEmpty(credentialsUser.Domain) && !string.IsNullOrEmpty(credentialsUser.UserName))
            {
                DateTime expireTime = DateTime.UtcNow.AddMinutes(expirationTimeInMinutes);
                string ticketEncrypted = _util.EncryptDataForCookie(string.Format("{0}\\{1} _{2}{3}", credentialsUser.Domain, credentialsUser.UserName, Guid.NewGuid().ToString(), _util.GetUnixUtcTimeStamp()), expireTime);

                var cookie = new HttpCookie(cookieName ?? this.AuthenticationCookieName);
                // With no name given, the cookie takes the default name and is scoped to the
                // application path. A named cookie is scoped to the site root. The same expression
                // recurs wherever the cookie is rewritten, because the path must match for the
                // browser to treat it as the same cookie.
                cookie.Path = string.IsNullOrEmpty(cookieName) ? httpContext.Request.ApplicationPath : "/";
                cookie.Values.Add("value", ticketEncrypted);

                // Only persistent cookies get an explicit expiry and a cached expiry. Session
                // cookies carry no Expires, and ValidateRequest accepts them without checking any
                // cached value.
                if (cookieType == CookieType.Persistent)
                {
                    _util.SetCookieExpiresValue(cookie, expireTime, httpContext.Request);
                    _util.SetSecurityToCookie(cookie, httpContext.Request, string.IsNullOrEmpty(cookieName) ? httpContext.Request.ApplicationPath : "/");
                    // The browser sends back only the cookie's value, never its expiry, so
                    // ValidateRequest compares this cached time against the clock instead.
                    _cacheControl.StoreAuthenticationCookieExpiration(ticketEncrypted, expireTime);
                }

                // Set replaces any cookie of the same name already queued on this response.
                httpContext.Response.Cookies.Set(cookie);
                _util.SetLoginOptionsCookies(credentialsUser.Domain, credentialsUser.UserName, credentialsUser.Password, credentialsUser.LoginOption, httpContext);
                // The principal is created with the encrypted ticket as its identity data, the
                // same value GetPrincipalByUserIdentity accepts later.
                CreatePrincipal(credentialsUser, httpContext, ticketEncrypted);

                _authenticationLogger.TraceInfo("CookieMethod->AuthenticateRequest: Principal Identity Name: " + credentialsUser.Domain + "\\" + credentialsUser.UserName);
            }

            _authenticationLogger.TraceInfo("END: CookieMethod->AuthenticateRequest: User =  " + credentialsUser.Domain + "\\" + credentialsUser.UserName);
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
        public virtual SessionValidationMethodResponse ValidateRequest(int expirationTimeInMinutes, CookieType cookieType, HttpContext httpContext, string cookieName, bool isFormsAuthentication)
        {
            _authenticationLogger.TraceInfo("BEGIN: CookieMethod->ValidateRequest, Current user = " + httpContext.CurrentDomainAndUsername());

            var sessionValidationMethodResponse = new SessionValidationMethodResponse();
            var domainAndUserName = string.Empty;

            try
            {
                // A null cookieName falls back to the default cookie name inside
                // GetAuthenticationCookie.
                var authenticationCookie = this.GetAuthenticationCookie(httpContext, cookieName);

                if (authenticationCookie != null)
                {
                    // A "value" subkey that fails to decrypt comes back as an empty string. So a
                    // tampered ticket is replaced before any cache lookup below.
                    var encryptedData = GetEncryptedData(authenticationCookie);

                    var expireTime = _cacheControl.GetAuthenticationCookieExpiration(encryptedData);
                    var currentUserPrincipal = GetPrincipalByUserIdentity(encryptedData, cookieName);

                    domainAndUserName = AuthenticationTools.GetDomainAndUsernameFromPrincipal(currentUserPrincipal);
                    sessionValidationMethodResponse.UserDomain = _util.ExtractDomain(domainAndUserName);
                    sessionValidationMethodResponse.UserName = _util.ExtractUsername(domainAndUserName);
                    sessionValidationMethodResponse.UserIdentity = encryptedData;

                    _authenticationLogger.TraceInfo("CookieMethod->ValidateRequest: Current user = " + domainAndUserName);

                    // The session passes if the cached expiry is still in the future, or without
                    // that check for session cookies or forms authentication. For example, a
                    // persistent non-forms cookie cached to expire at 10:30 UTC and checked at
                    // 10:31 goes to the else branch and is invalidated.
                    if (expireTime.Ticks > DateTime.UtcNow.Ticks || cookieType == CookieType.Session || isFormsAuthentication)
                    {
                        // If the account is missing or disabled, IsAuthenticated stays false and
                        // the user is recorded in httpContext.Items under an error-code key for
                        // later handlers to read.
                        var user = _util.GetUserForAuthentication(sessionValidationMethodResponse.UserDomain, sessionValidationMethodResponse.UserName);
                        if (user != null)
                        {
                            if (user.Enabled)
                            {
                                // The principal and the validation-method marker are set before
                                // the cookies are refreshed. Each successful validation pushes
                                // both cookies forward by expirationTimeInMinutes, giving a
                                // sliding window.
                                httpContext.User = currentUserPrincipal;
                                httpContext.Items[ValidationMethod.Name] = ValidationMethod.ImplicitCookie;
                                UpdateLoginOptionCookieExpirationTime(httpContext, expirationTimeInMinutes);
                                UpdateAuthenticationCookieExpirationTime(httpContext, expirationTimeInMinutes, cookieType, cookieName, isFormsAuthentication);
                                sessionValidationMethodResponse.IsAuthenticated = true;

                                _authenticationLogger.TraceInfo("CookieMethod->ValidateRequest: Authentication:true, User enable = " + domainAndUserName);
                            }
                            else
                            {
                                _authenticationLogger.TraceInfo("CookieMethod->ValidateRequest: Authentication:false, User disable = " + domainAndUserName);
                                httpContext.Items[AuthenticationErrors.AuthenticationUserNotEnabledCode] = domainAndUserName;
                            }
                        }
                        else
                        {
                            _authenticationLogger.TraceInfo("CookieMethod->ValidateRequest: Authentication:false, User is null, " + domainAndUserName);
                            httpContext.Items[AuthenticationErrors.AuthenticationUserNotFoundCode] = domainAndUserName;
                        }
                    }
                    else
                    {
                        _authenticationLogger.TraceInfo("CookieMethod->ValidateRequest: Authentication:false, expireTime: true, " + domainAndUserName);
                        // An expired persistent session is logged out here.
                        // SourceLogout.InternalLogic is not SourceLogout.User, so the password
                        // cookie is kept.
                        this.InvalidateSession(SourceLogout.InternalLogic, httpContext, cookieName);
                    }
                }
                else
                {
                    _authenticationLogger.TraceInfo("CookieMethod->ValidateRequest: Authentication:false, authenticationCookie is null");
                }
            }
            catch (UserNotFoundException ex)
            {
                // Lookup exceptions record the user under their own error key. Any other exception
                // is only logged and leaves the response unauthenticated. Nothing is rethrown to
                // the caller.
                _authenticationLogger.TraceError("CookieMethod->ValidateRequest: UserNotFoundException:" + ex.Message);
                httpContext.Items[AuthenticationErrors.AuthenticationUserNotFoundCode] = domainAndUserName;
            }
            catch (EmailDuplicateException ex)
            {
                _authenticationLogger.TraceError("CookieMethod->ValidateRequest: EmailDuplicateException:" + ex.Message);
                httpContext.Items[AuthenticationErrors.AuthenticationEmailDuplicateExceptionMessage] = domainAndUserName;
            }
            catch (Exception ex)
            {
                _authenticationLogger.TraceInfo("CookieMethod->ValidateRequest: Authentication:false, Exception:" + ex.Message);
                sessionValidationMethodResponse.IsAuthenticated = false;
            }

            _authenticationLogger.TraceInfo("END: CookieMethod->ValidateRequest, Current user = " + httpContext.CurrentDomainAndUsername());

            return sessionValidationMethodResponse;
        }

        /// <summary>
        /// Invalidate the user session, deleting the authenticatiopn cookie
        /// </summary>
        /// <param name="sourceLogout">Source from where the logout method is invoked: "SessionTimeOut" and "QueryParameter</param>
        /// <param name="httpContext">The HTTP context.</param>
        /// <param name="cookieName">The name of the authentication cookie.</param>
        public virtual void InvalidateSession(string sourceLogout, HttpContext httpContext, string cookieName)
        {
            var authenticationCookie = this.GetAuthenticationCookie(httpContext, cookieName);

            if (authenticationCookie != null)
            {
                // An expiry two days in the past makes the browser drop the cookie when this
                // response arrives. The path is recomputed the same way as at login so that it
                // matches the stored cookie.
                _util.SetCookieExpiresValue(authenticationCookie, DateTime.UtcNow.AddDays(-2), httpContext.Request);
                _util.SetSecurityToCookie(authenticationCookie, httpContext.Request, string.IsNullOrEmpty(cookieName) ? httpContext.Request.ApplicationPath : "/");

                httpContext.Response.Cookies.Set(authenticationCookie);
                // The cached user name and expiry were stored under this encrypted subkey value,
                // so they are removed with the same key.
                var encryptedValue = authenticationCookie.Values["value"];
                _cacheControl.RemoveUserPrincipalByCookieEncryptedData(encryptedValue);
                _cacheControl.RemoveAuthenticationCookieExpiration(encryptedValue);
            }

            // The SSO cookie is cleared even when no authentication cookie was present.
            _cookieSSOService.ClearSSOCookie(httpContext);

            // Only a logout started by the user removes the password cookie. Internal expiry keeps
            // it.
            if (SourceLogout.User.Equals(sourceLogout))
            {
                _util.RemovePasswordCookie(httpContext);
            }            

            httpContext.User = null;
        }

        /// <summary>
        /// Returns the current domain and username from the currente HTTP context, returns empty string if user is null or if it is not authenticated
        /// </summary>
        /// <param name="httpContext">HTTP context</param>
        /// <param name="cookieName">The name of the authentication cookie.</param>
        /// <remarks>We do not validate if user is authenticated, we consider the user logged by the API cookie</remarks>
        /// <returns>Current domain and username</returns>
        public virtual string CurrentDomainAndUsername(HttpContext httpContext, string cookieName)
        {
            // cookieName is unused. The result depends only on the principal that ValidateRequest
            // or CreatePrincipal placed on httpContext.User.
            return AuthenticationTools.GetDomainAndUsernameFromPrincipal(httpContext.User);
        }

        /// <summary>
        /// Gets the principal by user identity.
        /// </summary>
        /// <param name="userIdentity">The user identity.</param>
        /// <param name="cookieName">The name of the authentication cookie.</param>
        /// <returns>Principal.</returns>
        public virtual IPrincipal GetPrincipalByUserIdentity(string userIdentity, string cookieName)
        {
            IPrincipal principal = null;
            var domainAndUsername = GetDomainAndUsernameFromEncriptedData(userIdentity);

            if (!string.IsNullOrEmpty(domainAndUsername))
            {
                principal = AuthenticationTools.CreatePrincipal(_util.ExtractDomain(domainAndUsername), _util.ExtractUsername(domainAndUsername), userIdentity);
            }

            return principal;
        }

        /// <summary>
        /// Gets the authentication cookie.
        /// </summary>
        /// <param name="httpContext">The HTTP context.</param>
        /// <param name="cookieName">The name of the authentication cookie.</param>
        /// <returns>Cookie instance.</returns>
        public HttpCookie GetAuthenticationCookie(HttpContext httpContext, string cookieName)
        {
            return httpContext.Request.Cookies[cookieName ?? this.AuthenticationCookieName];
        }

        /// <summary>
        /// Gets the XSRF Token
        /// </summary>
        /// <param name="httpContext">http context</param>
        /// <param name="cookieName">The name of the authentication cookie.</param>
        /// <returns>Returns the token to be used</returns>
        public string GetXSRFToken(HttpContext httpContext, string cookieName)
        {
            string xsrfToken = null;
            var cookie = GetAuthenticationCookie(httpContext, cookieName);

            if (cookie != null)
            {
                // Prefers the "value" subkey written by AuthenticateRequest, and falls back to the
                // whole cookie value for cookies that have no such subkey.
                var encryptedData = cookie.Values["value"];
                if (string.IsNullOrEmpty(encryptedData))
                {
                    encryptedData = cookie.Value;
                }

                // A cache hit skips decryption. On a miss, the payload is decrypted once and
                // cached under the encrypted string.
                var decryptedData = _cacheControl.GetDecryptedDataByCookieEncryptedData(encryptedData);
                // Get the plain value if it does not exists on cache. This occurs when use another servers for welcome page
                if (string.IsNullOrEmpty(decryptedData))
                {
                    decryptedData = _util.DecryptDataForCookie(encryptedData);
                    // Save 4 hours the decrypted data
                    _cacheControl.StoreDecryptedDataByCookieEncryptedData(encryptedData, decryptedData, 240);
                }

                // The token is the part after the first space. For example, "CORP\ann _abc123"
                // splits into ["CORP\ann", "_abc123"], giving "_abc123". If the payload has no
                // space and the request is authenticated, the principal's name is split instead.
                var usernameSplitted = decryptedData.Split(' ');
                if (usernameSplitted.Length <= 1 && httpContext.Request.IsAuthenticated)
                {
                    // Sometimes does not contains the username space token
                    usernameSplitted = httpContext.User.Identity.Name.Split(' ');
                }

                xsrfToken = usernameSplitted.Length >= 2 ? usernameSplitted[1] : null;
                // If is null, the authentication is performed by another mechanism like, saml or kerberos
                if (xsrfToken == null)
                {
                    // When neither source has a second part, the encrypted cookie data itself
                    // serves as the token.
                    xsrfToken = encryptedData;
                }
            }

            return xsrfToken;
        }

        /// <summary>
        /// Gets the domain and username of user from encripted data
        /// </summary>
        /// <param name="encriptedData">The encripted data</param>
        /// <returns>The username</returns>
        public string GetDomainAndUsernameFromEncriptedData(string encriptedData)
        {
            var domainAndUsername = _cacheControl.GetUserPrincipalByCookieEncryptedData(encriptedData);
            if (string.IsNullOrEmpty(domainAndUsername))
            {
                try
                {
                    var dataPhrase = _util.DecryptDataForCookie(encriptedData).Split(' ');
                    domainAndUsername = dataPhrase != null && dataPhrase.Any() ? dataPhrase[0] : null;
                    if (!string.IsNullOrEmpty(domainAndUsername))
                    {
                        _cacheControl.StoreUserPrincipalByCookieEncryptedData(encriptedData, domainAndUsername, 240);
                    }
                }
                catch (Exception ex)
                {
                    // Any decryption failure is logged and turned into an empty string, so callers
                    // see "no user" rather than an exception.
                    domainAndUsername = "";
                    _authenticationLogger.TraceError("GetDomainAndUsernameFromEncriptedData: Detail:" + ex.Message);
                }
            }

            return domainAndUsername;
        }

        /// <summary>
        /// Create the user principal
        /// </summary>
        /// <param name="credentialsUser">The user credentials.</param>
        /// <param name="httpContext">The HTTP context.</param>
        /// <param name="ticketEncrypted">The encrypted ticket.</param>
        protected virtual void CreatePrincipal(CredentialsFromUser credentialsUser, HttpContext httpContext, string ticketEncrypted)
        {
            AuthenticationTools.CreatePrincipal(credentialsUser.Domain, credentialsUser.UserName, ticketEncrypted, httpContext);
        }

        /// <summary>
        /// Update expiration time of user if it is persistent
        /// </summary>
        /// <param name="httpContext">HTTP context</param>
        /// <param name="expirationTime">expiration Time</param>
        /// <param name="cookieType">Type of the cookie.</param>
        /// <param name="cookieName">The name of the authentication cookie.</param>
        /// <param name="isFormsAuthentication">Whether forms authentication is used.</param>
        protected void UpdateAuthenticationCookieExpirationTime(HttpContext httpContext, int expirationTime, CookieType cookieType, string cookieName, bool isFormsAuthentication)
        {
            // Only persistent cookies get a new expiry, written to both the cookie and the cache
            // so ValidateRequest sees the same time. The security settings and path are reapplied
            // for both cookie types.
            var authenticationCookie = this.GetAuthenticationCookie(httpContext, cookieName);
            if (authenticationCookie != null)
            {
                if (cookieType == CookieType.Persistent)
                {
                    var newExpireDate = DateTime.UtcNow.AddMinutes(expirationTime);
                    _util.SetCookieExpiresValue(authenticationCookie, newExpireDate, httpContext.Request);

                    _cacheControl.StoreAuthenticationCookieExpiration(authenticationCookie.Values["value"], newExpireDate);
                }

                _util.SetSecurityToCookie(authenticationCookie, httpContext.Request, string.IsNullOrEmpty(cookieName) ? httpContext.Request.ApplicationPath : "/");

                // Remove then Add leaves exactly one copy of the cookie on the response, replacing
                // anything queued earlier in the request.
                httpContext.Response.Cookies.Remove(authenticationCookie.Name);
                httpContext.Response.Cookies.Add(authenticationCookie);
            }
        }

        /// <summary>
        /// Update expiration time of user if it is persistent
        /// </summary>
        /// <param name="httpContext">HTTP context</param>
        /// <param name="expirationTime">expiration Time</param>
        protected void UpdateLoginOptionCookieExpirationTime(HttpContext httpContext, int expirationTime)
        {
            // The login-options cookie slides with the session by the same number of minutes and
            // is scoped to the application path.
            var loginOptionsCookie = httpContext.Request.Cookies["loginOptions"];
            if (loginOptionsCookie != null)
            {
                var newExpireDate = DateTime.UtcNow.AddMinutes(expirationTime);
                _util.SetCookieExpiresValue(loginOptionsCookie, newExpireDate, httpContext.Request);
                _util.SetSecurityToCookie(loginOptionsCookie, httpContext.Request, httpContext.Request.ApplicationPath);

                httpContext.Response.Cookies.Remove(loginOptionsCookie.Name);
                httpContext.Response.Cookies.Add(loginOptionsCookie);
            }

            var passwordCookie = httpContext.Request.Cookies["Password"];
            if (passwordCookie != null)
            {
                // The password cookie gets a fixed ten days from now on each validated request, so
                // it keeps living while the user returns within that span.
                _util.SetCookieExpiresValue(passwordCookie, DateTime.UtcNow.AddDays(10), httpContext.Request);
                _util.SetSecurityToCookie(passwordCookie, httpContext.Request, httpContext.Request.ApplicationPath);

                httpContext.Response.Cookies.Remove(passwordCookie.Name);
                httpContext.Response.Cookies.Add(passwordCookie);
            }
        }

        /// <summary>
        /// Gets the encrypted data.
        /// </summary>
        /// <param name="authenticationCookie">The authentication cookie.</param>
        /// <returns>Returns the encrypted data.</returns>
        private string GetEncryptedData(HttpCookie authenticationCookie)
        {
            // A present subkey is trial-decrypted only to check it, and the result is discarded. A
            // failure logs and returns an empty string. A missing subkey returns the whole cookie
            // value as is.
            var encryptedData = authenticationCookie.Values["value"];
            if (string.IsNullOrEmpty(encryptedData))
            {
                encryptedData = authenticationCookie.Value;
            }
            else
            {
                try
                {
                    _util.DecryptDataForCookie(encryptedData);
                }
                catch (Exception ex)
                {
                    _authenticationLogger.TraceError("GetEncryptedData: Detail:" + ex.Message);
                    encryptedData = "";
                }
            }

            return encryptedData;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Web;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.Forms;
using Prirenor.Metadata.Authentication.OAuth2;
using Prirenor.Organization;
using PrireNor.Authentication.Model;
using PrireNor.Authentication.Options;
using PrireNor.Authentication.Util;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.Authentication.OAuth2;
using PrireNor.OAuth2;
using PrireNor.OAuth2.Cache;
using PrireNor.OAuth2.DA;
using PrireNor.OAuth2.Errors;
using PrireNor.OAuth2.Exceptions;
using PrireNor.OAuth2.Model;
using PrireNor.OAuth2.Responses;
using Prirenor.Trace;
using Newtonsoft.Json.Linq;
using ValidationMethod = PrireNor.Authentication.SessionValidationMethod.ValidationMethod;

namespace PrireNor.Authentication.SessionValidationMethod
{
    /// <summary>
    /// One instance is created per lifetime scope, so the fields below live as long as that scope;
    /// lockObj is static and therefore shared by every instance.
    /// </summary>
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class OAuth2TokenMethod : ISessionValidationMethod
    {
        #region Private properties/constants

        private readonly IOAuth2AuthorizationServer _oauth2AuthorizationServer;
        private readonly IOAuth2ErrorResponse _errors;
        private readonly IAuthenticationUtilities _authUtil;
        private readonly IOAuth2Tools _oauth2Tools;
        private readonly OAuth2GrantOptions _oauth2Options;
        private readonly IOptionsManager _optionsManager;
        private readonly ICacheOAuth2Control _cacheControl;
        private readonly IAuthenticationLogger _authenticationLogger;
        private readonly ICookieSSOService _cookieSSOService;
        private readonly IOAuth2ServerTokenDataAccess _tokenDataAccess;
        #endregion

        /// <summary>
        /// Serialises token refreshes across all instances and threads in the process, so
        /// concurrent requests holding the same expired token do not both call the token endpoint
        /// at once.
        /// </summary>
        private static readonly object lockObj = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="OAuth2TokenMethod"/> class.
        /// </summary>
        /// <param name="authorizationServer">The authorization server.</param>
        /// <param name="errors">The errors.</param>
        /// <param name="util">The util.</param>
        /// <param name="oauth2Tools">The oauth2 tools.</param>
        /// <param name="optionsManager"></param>
        /// <param name="cacheControl"></param>
        /// <param name="cookieSSOService"></param>
        /// <param name="tokenDataAccess"></param>
        public OAuth2TokenMethod(IOAuth2AuthorizationServer authorizationServer, IOAuth2ErrorResponse errors, IAuthenticationUtilities util, IOAuth2Tools oauth2Tools, IOptionsManager optionsManager, ICacheOAuth2Control cacheControl, ICookieSSOService cookieSSOService, IOAuth2ServerTokenDataAccess tokenDataAccess)
        {
            _oauth2AuthorizationServer = authorizationServer;
            _errors = errors;
            _authUtil = util;
            _oauth2Tools = oauth2Tools;
            _optionsManager = optionsManager;
            // The grant options are read once, here; later option changes are not seen by this
            // instance, while _optionsManager.Options is re-read on each call.
            _oauth2Options = optionsManager.GetOAuth2Options<OAuth2GrantOptions>();
            _cacheControl = cacheControl;
            _authenticationLogger = new AuthenticationLogger(optionsManager, PrireNorTraces.Authentication);
            _cookieSSOService = cookieSSOService;
            _tokenDataAccess = tokenDataAccess;
        }

        #region ISessionValidationMethod implementation

        /// <summary>
        /// Gets OAuth2 cookie name.
        /// </summary>
        /// <value>
        /// The HTTP cookie name
        /// </value>
        public string OAuth2CookieName
        {
            get
            {
                // The cookie name is a fixed constant; CreateCookie, RefreshToken and the cookie
                // lookups in _oauth2Tools all rely on the same name.
                return PrirenorCookies.BZOAUTH2;
            }
        }

        /// <summary>
        /// Authenticate the specified credentialsUser request
        /// </summary>
        /// <param name="credentialsUser"></param>
        /// <param name="expirationTimeInMinutes"></param>
        /// <param name="cookieType"></param>
        /// <param name="httpContext"></param>
        /// <param name="cookieName"></param>
        public void AuthenticateRequest(CredentialsFromUser credentialsUser, int expirationTimeInMinutes, CookieType cookieType, HttpContext httpContext, string cookieName)
        {
            _authenticationLogger.TraceInfo("BEGIN: OAuth2TokenMethod->AuthenticateRequest: User = " + credentialsUser.Domain + "\\" + credentialsUser.UserName);

            // CreateOrUpdate token in Database (TokenServer).
            string
            domainAndUsernameSSO = _cookieSSOService.GetDomainAndUserNameFromSSOCookie(httpContext);
            // A token is minted from the SSO cookie only when the caller supplied no access token
            // and an SSO identity is present; the helper writes the new token back into
            // credentialsUser, which must happen before the lookup below.
            if (string.IsNullOrEmpty(credentialsUser.AccessToken) && !string.IsNullOrEmpty(domainAndUsernameSSO))
            {
                CreateAccessTokenFromCookieSSO(credentialsUser, expirationTimeInMinutes, domainAndUsernameSSO);
            }
            // A lookup that finds nothing is detected through a null Id rather than a null result,
            // so the Id check below decides success.
            var oauth2Token = _oauth2AuthorizationServer.GetOAuth2ServerTokenByAccessToken(credentialsUser.AccessToken);
            
            if (oauth2Token.Id.HasValue)
            {
                // The cookie is issued only under OAuth2 or Multiple. The principal below is
                // created whatever the active type.
                if (_optionsManager.Options.Active == EAuthenticationType.OAuth2 || _optionsManager.Options.Active == EAuthenticationType.Multiple)
                {
                    // The ticket binds the user name to the token and is encrypted with the same
                    // expiry that the cookie gets below.
                    var ticketEncrypted = CreateDataEncrypted(credentialsUser.Domain, credentialsUser.UserName, oauth2Token.AccessToken, expirationTimeInMinutes);
                    var cookie = CreateCookie(ticketEncrypted, expirationTimeInMinutes, cookieType, httpContext);

                    httpContext.Response.Cookies.Add(cookie);
                    var oauth2ServerApp = _oauth2AuthorizationServer.GetApplicationById(oauth2Token.IdApplication);
                    // Only applications with an absolute lifetime get a cached deadline;
                    // ValidateRequest reads it back and never extends it. For example, with 30
                    // minutes at 10:00 the deadline is 10:30 however often the user returns.
                    if (oauth2ServerApp != null && oauth2ServerApp.TokenLifetimeType == TokenLifetimeType.Absolute)
                    {
                        _cacheControl.StoreAccessTokenExpirationTime(oauth2Token.AccessToken, DateTime.UtcNow.AddMinutes(expirationTimeInMinutes));
                    }
                    _authenticationLogger.TraceInfo("OAuth2TokenMethod->AuthenticateRequest: OAuth2: Active, Domain:" + cookie.Domain + ", Name:" + cookie.Name);
                }
                else
                {
                    _authenticationLogger.TraceInfo("OAuth2TokenMethod->AuthenticateRequest: OAuth2: Inactive, Domain:" + credentialsUser.Domain + ", Name:" + credentialsUser.UserName);
                }
                // The principal is set even when the cookie was not issued, so the current request
                // is authenticated under any active type as long as the token exists.
                AuthenticationTools.CreatePrincipal(credentialsUser.Domain, credentialsUser.UserName, oauth2Token.AccessToken, httpContext);
            } else
            {
                _authenticationLogger.TraceInfo("OAuth2TokenMethod->AuthenticateRequest: Invalid Token, " + credentialsUser.Domain + "\\" + credentialsUser.UserName);
            }
            _authenticationLogger.TraceInfo("END: OAuth2TokenMethod->AuthenticateRequest: User =  " + credentialsUser.Domain + "\\" + credentialsUser.UserName);
        }

        /// <summary>
        /// Registers a new token row for the per-domain SSO application, then overwrites the
        /// caller's credentials with the domain, user and token taken from the SSO cookie. The
        /// application must exist, because .Value on a missing Id throws.
        /// </summary>
        private void CreateAccessTokenFromCookieSSO(CredentialsFromUser credentialsUser, int expirationTimeInMinutes, string domainAndUsernameSSO)
        {
            // The application name is derived from the domain part of the SSO identity;
            // CreatePrincipal later compares against the same name to tag the request as implicit.
            var ssoAppName = OAuth2Constants.SSO_AUTHENTICATION_APPLICATION_NAME(AuthenticationTools.ExtractDomain(domainAndUsernameSSO));
            var oauth2ServerApp = _oauth2AuthorizationServer.GetApplicationByName(ssoAppName);
            var oauth2ServerToken = new OAuth2ServerToken();
            oauth2ServerToken.Id = Guid.NewGuid();
            oauth2ServerToken.IdApplication = oauth2ServerApp.Id.Value;
            oauth2ServerToken.AccessToken = _oauth2Tools.GenerateToken();
            oauth2ServerToken.AccessTokenExpirationTimeUTC = _oauth2Tools.CalculateUTCExpirationTime(expirationTimeInMinutes);
            oauth2ServerToken.TokenType = "bearer";
            // The new token gets the application's full allowed scope and no refresh token, so
            // IsAllowRefreshToken returns false for it once it expires.
            oauth2ServerToken.Scope = oauth2ServerApp.AllowedScope;
            oauth2ServerToken.UserDomain = AuthenticationTools.ExtractDomain(domainAndUsernameSSO);
            oauth2ServerToken.UserName = AuthenticationTools.ExtractUsername(domainAndUsernameSSO);
            oauth2ServerToken.CreationTimeUTC = DateTime.UtcNow;

            _tokenDataAccess.Create(oauth2ServerToken);

            credentialsUser.AccessToken = oauth2ServerToken.AccessToken;
            credentialsUser.Domain = oauth2ServerToken.UserDomain;
            credentialsUser.UserName = oauth2ServerToken.UserName;
        }

        /// <summary>
        /// Validate the specified request
        /// </summary>
        /// <param name="expirationTimeInMinutes"></param>
        /// <param name="cookieType"></param>
        /// <param name="httpContext"></param>
        /// <param name="cookieName"></param>
        /// <param name="isFormsAuthentication"></param>
        /// <returns></returns>
        public SessionValidationMethodResponse ValidateRequest(int expirationTimeInMinutes, CookieType cookieType, HttpContext httpContext, string cookieName, bool isFormsAuthentication)
        {
            _authenticationLogger.TraceInfo("BEGIN: OAuth2TokenMethod->ValidateRequest, Current user = " + httpContext.CurrentDomainAndUsername());
            SessionValidationMethodResponse response = new SessionValidationMethodResponse();
            // HTTPS is checked before anything else; a failing request never reaches the token
            // lookup and ends in OAuth2HttpsRequiredException.
            if (_oauth2Tools.HttpsValidationSuccess(httpContext.Request))
            {
                // The token may come from the cookie or the request, depending on _oauth2Tools;
                // either way it is resolved against the server store.
                var accessToken = _oauth2Tools.GetAccessToken(httpContext);
                var oauth2Token = _oauth2AuthorizationServer.GetOAuth2ServerTokenByAccessToken(accessToken);
                if (oauth2Token.Id.HasValue)
                {
                    // The token's user must still exist and be enabled; each failure is logged
                    // with the client IP and raised as a distinct exception instead of being
                    // returned in the response.
                    var userServer = _authUtil.GetUserForAuthentication(oauth2Token.UserDomain, oauth2Token.UserName);
                    if (userServer == null)
                    {
                        _authenticationLogger.TraceError("OAuth2TokenMethod->ValidateRequest, UserNotFoundException: The user " + oauth2Token.UserDomain + "\\" + oauth2Token.UserName + " does not exists in Prirenor. IP:" + httpContext.HostIp() + ".");
                        throw new OAuth2UserNotFoundException(oauth2Token.UserDomain, oauth2Token.UserName);
                    }
                    if (!userServer.Enabled)
                    {
                        _authenticationLogger.TraceError("OAuth2TokenMethod->ValidateRequest, UserNotEnabledException: The user " + oauth2Token.UserDomain + "\\" + oauth2Token.UserName + " is not enabled in Prirenor. IP:" + httpContext.HostIp() + ".");
                        throw new OAuth2UserDisabledException();
                    }

                    response.UserDomain = userServer.Domain;
                    response.UserName = userServer.UserName;
                    // The token's Id serves as the user identity; GetPrincipalByUserIdentity turns
                    // it back into a principal through GetOAuth2ServerTokenById.
                    response.UserIdentity = oauth2Token.Id.ToString();
                    var oauth2ServerApp = _oauth2AuthorizationServer.GetApplicationById(oauth2Token.IdApplication);

                    // The token counts as expired only when every deadline has passed. See
                    // AccessTokenHasNotExpired.
                    // The cached absolute deadline is read once; the expiry check and the renewal
                    // below both use it.
                    DateTime? cachedExpiration = oauth2ServerApp.TokenLifetimeType == TokenLifetimeType.Absolute ? _cacheControl.GetAccessTokenExpirationTime(oauth2Token.AccessToken) : null;
                    if (AccessTokenHasNotExpired(oauth2Token, _oauth2Tools.GetOAuth2Cookie(httpContext), cookieType, cachedExpiration))
                    {
                        // A negative value means "no caller preference": the application's own
                        // lifetime is used, or 20 minutes if it has none. For example, -1 with no
                        // lifetime set gives 20.
                        if (expirationTimeInMinutes < 0)
                        {
                            expirationTimeInMinutes = (oauth2ServerApp.AccessTokenLifetimeInMinutes.HasValue) ? oauth2ServerApp.AccessTokenLifetimeInMinutes.Value : 20;
                        }
                        // Sliding renewal: each valid request pushes the cookie expiry forward by
                        // expirationTimeInMinutes. For an absolute lifetime, the cached deadline
                        // is set only when none is cached yet.
                        UpdateCookieExpires(_oauth2Tools.GetOAuth2Cookie(httpContext), expirationTimeInMinutes, cookieType, httpContext);
                        // Security flags are set again here because UpdateCookieExpires skips
                        // session cookies, so for CookieType.Session this is the only place the
                        // flags are applied.
                        _authUtil.SetSecurityToCookie(_oauth2Tools.GetOAuth2Cookie(httpContext), httpContext.Request, httpContext.Request.ApplicationPath);
                        if (oauth2ServerApp.TokenLifetimeType == TokenLifetimeType.Absolute && !cachedExpiration.HasValue)
                        {
                            _cacheControl.StoreAccessTokenExpirationTime(oauth2Token.AccessToken, DateTime.UtcNow.AddMinutes(expirationTimeInMinutes));
                        }
                        // The principal is built from the stored user record, not the token's
                        // copy, so the current domain and user-name spelling is used.
                        CreatePrincipal(userServer.Domain, userServer.UserName, oauth2Token.IdApplication, accessToken, httpContext);
                        // Being authenticated also requires the principal's user to exist and its
                        // identity to report IsAuthenticated; otherwise HasValidPrincipal records
                        // the name under the user-not-found error code.
                        response.IsAuthenticated = HasValidPrincipal(httpContext);
                    } 
                    else 
                    {
                        // The stale absolute deadline is dropped so that a refreshed or newly
                        // issued token starts with no cached deadline.
                        _cacheControl.RemoveAccessTokenExpirationTime(accessToken);
                        // A refresh is attempted only when OAuth2 alone is active; under Multiple
                        // or any other type the expired token ends in OAuth2InvalidTokenException.
                        if (IsOAuth2CurrentAuthentication())
                        {
                            response.IsAuthenticated = RefreshToken(userServer.Domain, userServer.UserName, accessToken, oauth2Token, expirationTimeInMinutes, cookieType, httpContext, cookieName);
                        }
                        else
                        {
                            _authenticationLogger.TraceError("OAuth2TokenMethod->ValidateRequest, OAuth2InvalidTokenException: The access token provided is expired, revoked, malformed, or invalid for other reasons. " + httpContext.CurrentDomainAndUsername());
                            throw new OAuth2InvalidTokenException();
                        }
                    }
                }
                else
                {
                    // An unknown token is only logged; the response goes back without user fields,
                    // and the caller decides what an unauthenticated response means.
                    _authenticationLogger.TraceInfo("OAuth2TokenMethod->AuthenticateRequest: Invalid Token, " + oauth2Token.UserDomain + "\\" + oauth2Token.UserName);
                }
            }
            else
            {
                _authenticationLogger.TraceError("OAuth2TokenMethod->ValidateRequest, OAuth2HttpsRequiredException: The request requires HTTPS. Current username = " + httpContext.CurrentDomainAndUsername());
                throw new OAuth2HttpsRequiredException();
            }

            _authenticationLogger.TraceInfo("END: OAuth2TokenMethod->ValidateRequest, Current user = " + httpContext.CurrentDomainAndUsername());
            return response;
        }

        /// <summary>
        /// Invalidate the session
        /// </summary>
        /// <param name="sourceLogout">The source logout</param>
        /// <param name="httpContext">The current context. </param>
        /// <param name="cookieName"></param>
        public void InvalidateSession(string sourceLogout, HttpContext httpContext, string cookieName)
        {
            _authenticationLogger.TraceInfo("BEGIN: OAuth2TokenMethod->InvalidateSession, Current user = " + httpContext.CurrentDomainAndUsername());

            // The browser cookie is expired rather than simply deleted: dating it two days back
            // and sending it again makes the client discard it.
            var oauth2CookieClient = _oauth2Tools.GetOAuth2Cookie(httpContext);
            if (oauth2CookieClient != null)
            {
                _authUtil.SetCookieExpiresValue(oauth2CookieClient, DateTime.UtcNow.AddDays(-2), httpContext.Request);
                _authUtil.SetSecurityToCookie(oauth2CookieClient, httpContext.Request, httpContext.Request.ApplicationPath);
                // Removing before Set makes sure only one response cookie with this name is sent,
                // replacing any cookie added earlier in the same request.
                httpContext.Response.Cookies.Remove(oauth2CookieClient.Name);
                httpContext.Response.Cookies.Set(oauth2CookieClient);

                // The cache maps the encrypted cookie value to its access token. That token has to
                // be looked up, and its deadline removed, before the mapping itself is removed, or
                // the lookup would find nothing.
                var oauth2CookieValueClient = oauth2CookieClient.Values["value"];
                _cacheControl.RemoveAccessTokenExpirationTime(_cacheControl.GetAccessTokenByCookieEncryptedData(oauth2CookieValueClient));
                _cacheControl.RemoveAccessTokenByCookieEncryptedData(oauth2CookieValueClient);
            }

            // A token in the Authorization header is also revoked on the server, so API clients
            // are logged out as well as cookie sessions.
            var accessTokenAPI = _oauth2Tools.GetAccessTokenFromAuthorizationHeader(httpContext.Request);
            if (!string.IsNullOrEmpty(accessTokenAPI))
            {
                _oauth2AuthorizationServer.InvalidAccessToken(accessTokenAPI);
                _cacheControl.RemoveAccessTokenExpirationTime(accessTokenAPI);
            }

            _cookieSSOService.ClearSSOCookie(httpContext);
            // Clearing the user ensures that nothing later in this request sees the old principal;
            // RefreshToken depends on this before it builds a new one.
            httpContext.User = null;
            _authenticationLogger.TraceInfo("END: OAuth2TokenMethod->InvalidateSession, Current user = " + httpContext.CurrentDomainAndUsername());
        }

        /// <summary>
        /// Returns the current domain and username.
        /// If the current principal has no user, this method
        /// returns the DOMAIN\\USERNAME combination from the OAuth2 access token.
        /// </summary>
        /// <param name="httpContext">The current context. </param>
        /// <returns>
        /// string:
        /// The DOMAIN\\USERNAME combination current logged in username.
        /// </returns>
        public string CurrentDomainAndUsername(HttpContext httpContext, string cookieName)
        {
            // The principal is preferred; the token store is only consulted when no principal name
            // is available. If neither yields a name, the empty or null value from the principal
            // lookup is returned.
            var domainAndUsername = AuthenticationTools.GetDomainAndUsernameFromPrincipal(httpContext.User);
            if (string.IsNullOrEmpty(domainAndUsername))
            {
                var accessToken = _oauth2Tools.GetAccessToken(httpContext);
                var oauth2Token = _oauth2AuthorizationServer.GetOAuth2ServerTokenByAccessToken(accessToken);
                if (oauth2Token.Id.HasValue)
                {
                    domainAndUsername = string.Concat(oauth2Token.UserDomain, "\\", oauth2Token.UserName);
                }
            }
            return domainAndUsername;
        }

        /// <summary>
        /// get principal by user identity
        /// </summary>
        /// <param name="userIdentity"></param>
        /// <returns></returns>
        public IPrincipal GetPrincipalByUserIdentity(string userIdentity, string cookieName) 
        {
            IPrincipal principal = null;
            // The identity string is the token Id that ValidateRequest put into UserIdentity; an
            // unknown Id gives a null principal.
            var token = _oauth2AuthorizationServer.GetOAuth2ServerTokenById(userIdentity);
            if (token.Id.HasValue) 
            {
                principal = AuthenticationTools.CreatePrincipal(token.UserDomain, token.UserName, token.AccessToken);
            }
            return principal;
        }

        /// <summary>
        /// Generate hash data from access token
        /// </summary>
        /// <returns>XSRF Token</returns>
        public string GetXSRFToken(HttpContext httpContext, string cookieName)
        {
            string result = null;
            var accessToken = _oauth2Tools.GetAccessToken(httpContext);
            if (!string.IsNullOrEmpty(accessToken))
            {
                // The hash is cached per access token, so repeated calls return the same value
                // without rehashing until the cache entry, stored with a lifetime argument of 240,
                // lapses.
                var hashData = _cacheControl.GetHashedDataByAccessToken(accessToken);
                if (string.IsNullOrEmpty(hashData))
                {
                    var sha256 = new SHA256Cng();
                    /* When this method is invoked, the object's state is initialized to its original state. 
                     * That is, the hash value is initialized to zero, and the initial array returned as part of the HMAC object is set to null.*/
                    byte[] hashDataBytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(accessToken));
                    // BitConverter.ToString gives uppercase hex pairs joined by hyphens, so a
                    // 32-byte SHA-256 hash becomes 95 characters, and 96 with the leading
                    // underscore.
                    hashData = "_" + BitConverter.ToString(hashDataBytes);
                    _cacheControl.StoreHashedDataByAccessToken(accessToken, hashData, 240);
                }
                result = hashData;
            }
            return result;
        }

        private void CreatePrincipal(string domain, string username, Guid idOAuth2Application, string accessToken, HttpContext httpContext)
        {
            AuthenticationTools.CreatePrincipal(domain, username, accessToken, httpContext);
            var oauth2ServerApp = _oauth2AuthorizationServer.GetApplicationById(idOAuth2Application);
            // Tokens belonging to the domain's SSO application, as created by
            // CreateAccessTokenFromCookieSSO, are tagged implicit; all others are tagged as API
            // tokens. Downstream code reads the tag from httpContext.Items.
            if (OAuth2Constants.SSO_AUTHENTICATION_APPLICATION_NAME(domain).Equals(oauth2ServerApp.Name))
            {
                httpContext.Items[ValidationMethod.Name] = ValidationMethod.ImplicitOAuth2Token;
            }
            else 
            {
                httpContext.Items[ValidationMethod.Name] = ValidationMethod.ApiOAuth2Token;
            }
        }

        /// <summary>
        /// Performs a refresh-token grant against the configured token URL, authenticating with the
        /// application's client id and secret as Basic credentials. When refreshing is not allowed,
        /// no request is sent and the returned response carries UnsupportedGrantType as its error.
        /// </summary>
        private AccessTokenResponse RefreshTokenRequest(OAuth2ServerToken oauth2Token)
        {
            AccessTokenResponse accessTokenResponse = new AccessTokenResponse();
            if (IsAllowRefreshToken(oauth2Token))
            {
                var oauth2ServerApp = _oauth2AuthorizationServer.GetApplicationById(oauth2Token.IdApplication);
                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Authorization = _oauth2Tools.CreateBasicAuthorizationHeader(oauth2ServerApp.ClientId, oauth2ServerApp.ClientSecret);
                    var parameters = new Dictionary<string, string>();
                    parameters.Add("grant_type", AuthorizationGrantType.REFRESH_TOKEN_GRANT);
                    parameters.Add("refresh_token", oauth2Token.RefreshToken);
                    parameters.Add("scope", _oauth2Tools.ParseScopes(oauth2Token.Scope));

                    string fullyQualifiedUrl = _oauth2Options.ActiveFlow.Properties.TokenUrl;

                    // The call waits synchronously on both the POST and the body read, and the
                    // body must be JSON for JObject.Parse to succeed.
                    JObject json = JObject.Parse(httpClient.PostAsync(fullyQualifiedUrl, new FormUrlEncodedContent(parameters)).
                    Result.Content.ReadAsStringAsync().Result);
                    accessTokenResponse.PopulateFromJson(json);
                }
            }
            else
            {
                accessTokenResponse.Error = _errors.UnsupportedGrantType;
            }
            return accessTokenResponse;
        }

        private bool IsAllowRefreshToken(OAuth2ServerToken oauth2Token)
        {
            // Both the token must hold a refresh token and the active flow must have refreshing
            // enabled.
            return (!string.IsNullOrEmpty(oauth2Token.RefreshToken) && _oauth2Options.ActiveFlow.Properties.IsRefreshTokenEnable);
        }

        private bool IsOAuth2CurrentAuthentication()
        {
            var authSetting = _optionsManager.Options.Active;
            return authSetting == EAuthenticationType.OAuth2;
        }

        /// <summary>
        /// Returns false only when all three deadlines lie in the past: the cached absolute
        /// deadline, the stored token expiry and the cookie expiry. Any one still in the future
        /// keeps the token valid.
        /// </summary>
        /// <param name="cachedExpiration">The cached absolute deadline; null for a non-absolute lifetime.</param>
        private bool AccessTokenHasNotExpired(OAuth2ServerToken oauth2Token, HttpCookie oauth2Cookie, CookieType cookieType, DateTime? cachedExpiration)
        {
            DateTime cookieExpiration = _authUtil.GetCookieExpires(oauth2Cookie);

            // With no cached deadline, a time one day in the past is used, so that term never
            // keeps the token alive. For example, with token expiry 09:50, cookie expiry 10:15 and
            // now 10:05, the result is true because the cookie is still in the future.
            var accessTokenExpiration = cachedExpiration ?? DateTime.UtcNow.AddDays(-1);
            // A deadline equal to the current instant counts as passed, because the comparisons
            // use <=.
            if (accessTokenExpiration.Ticks <= DateTime.UtcNow.Ticks && oauth2Token.AccessTokenExpirationTimeUTC.Ticks <= DateTime.UtcNow.Ticks && cookieExpiration.Ticks <= DateTime.UtcNow.Ticks)
            {
                return false;
            }
            return true;
        }

        private OAuth2ServerToken UpdateOAuth2TokenServer(OAuth2ServerToken oauth2Token, AccessTokenResponse accessTokenResponse)
        {
            oauth2Token.AccessToken = accessTokenResponse.AccessToken;
            // ExpiresIn is in seconds and must have a value; .Value on a null throws
            // InvalidOperationException before anything is saved.
            oauth2Token.AccessTokenExpirationTimeUTC = DateTime.UtcNow.AddSeconds((double)accessTokenResponse.ExpiresIn.Value);
            oauth2Token.RefreshToken = accessTokenResponse.RefreshToken;
            oauth2Token.Scope = _oauth2Tools.ParseScopes(accessTokenResponse.Scope);
            oauth2Token.TokenType = accessTokenResponse.TokenType;
            /* The redirect_uri is avoided using UpdateOAuth2Token */
            oauth2Token = _oauth2AuthorizationServer.UpdateOAuth2Token(oauth2Token);
            return oauth2Token;
        }

        /// <summary>
        /// Verify if the current token is valid
        /// </summary>
        /// <returns>True: Current token is valid</returns>
        private bool HasValidPrincipal(HttpContext httpContext)
        {
            bool hasValidPrincipal = false;
            if (_authUtil.UserExist(AuthenticationTools.GetDomainAndUsernameFromPrincipal(httpContext.User)))
            {
                hasValidPrincipal = httpContext.User.Identity.IsAuthenticated;
            }
            else
            {
                httpContext.Items[AuthenticationErrors.AuthenticationUserNotFoundCode] = AuthenticationTools.GetDomainAndUsernameFromPrincipal(httpContext.User);
            }
            return hasValidPrincipal;
        }

        /// <summary>
        /// The encrypted ticket sits under the "value" sub-key; InvalidateSession reads that same
        /// key to find the cached token.
        /// </summary>
        private HttpCookie CreateCookie(string ticketEncrypted, int expirationTimeInMinutes, CookieType cookieType, HttpContext httpContext)
        {
            HttpCookie cookie = new HttpCookie(OAuth2CookieName);
            cookie.Path = httpContext.Request.ApplicationPath;
            cookie.Values.Set("value", ticketEncrypted);

            _authUtil.SetSecurityToCookie(cookie, httpContext.Request, httpContext.Request.ApplicationPath);
            UpdateCookieExpires(cookie, expirationTimeInMinutes, cookieType, httpContext);
            return cookie;
        }

        /// <summary>
        /// Create encrypted data.
        /// </summary>
        /// <param name="domain">Domain.</param>
        /// <param name="userName">User name.</param>
        /// <param name="accessToken">Access token.</param>
        /// <param name="expirationTimeInMinutes">Expiration time.</param>
        /// <returns></returns>
        private string CreateDataEncrypted(string domain, string userName, string accessToken, int expirationTimeInMinutes)
        {
            string domainAndUserName = string.Concat(domain, "\\", userName);

            return _authUtil.EncryptDataForCookie(domainAndUserName + " " + accessToken, DateTime.UtcNow.AddMinutes((double)expirationTimeInMinutes));
        }

        private void UpdateCookieExpires(HttpCookie cookie, int expirationTimeInMinutes, CookieType cookieType, HttpContext httpContext)
        {
            // Session cookies are left untouched, so they keep no explicit expiry and end with the
            // browser session; a null cookie is ignored.
            if (cookie != null && cookieType != CookieType.Session)
            {
                cookie.Path = httpContext.Request.ApplicationPath;
                _authUtil.SetSecurityToCookie(cookie, httpContext.Request, httpContext.Request.ApplicationPath);
                _authUtil.SetCookieExpiresValue(cookie, DateTime.UtcNow.AddMinutes((double)expirationTimeInMinutes), httpContext.Request);
                // Remove-then-Add keeps a single response cookie with this name carrying the new
                // expiry.
                httpContext.Response.Cookies.Remove(cookie.Name);
                httpContext.Response.Cookies.Add(cookie);
            }
        }

        private bool RefreshToken(string domain, string username, string accessToken, OAuth2ServerToken oauth2Token, int expirationTimeInMinutes, CookieType cookieType, HttpContext httpContext, string cookieName)
        {
            AccessTokenResponse accessTokenResponse = null;
            // Inside the lock, the token is fetched again by access token. If another request
            // already replaced it, the old token no longer resolves, and this call skips the
            // refresh and returns false.
            lock (lockObj)
            {
                var oauth2TokenServerTemp = _oauth2AuthorizationServer.GetOAuth2ServerTokenByAccessToken(accessToken);
                if (oauth2TokenServerTemp != null)
                {
                    if (oauth2TokenServerTemp.Id.HasValue)
                    {
                        // The request uses the oauth2Token passed in; a successful response is
                        // written back to the store while the lock is still held.
                        accessTokenResponse = RefreshTokenRequest(oauth2Token);
                        if (!accessTokenResponse.HasError)
                        {
                            oauth2Token = UpdateOAuth2TokenServer(oauth2Token, accessTokenResponse);
                        }
                    }
                }
            }

            // A null response means no refresh was attempted, because the token was no longer
            // found.
            if (accessTokenResponse == null)
            {
                return false;
            }

            if (accessTokenResponse.HasError)
            {
                // A failed refresh logs the session out completely: the cookie, the cache entries,
                // the SSO cookie and httpContext.User.
                InvalidateSession(SourceLogout.InternalLogic, httpContext, cookieName);
                return false;
            }
            else
            {
                if (_optionsManager.Options.Active == EAuthenticationType.OAuth2) 
                {
                    // The old session is cleared first, and the new cookie is added only
                    // afterwards. Both the request and response collections are purged of the old
                    // cookie name, so later reads in this request see only the new one.
                    InvalidateSession(SourceLogout.InternalLogic, httpContext, cookieName);
                    var ticketEncrypted = CreateDataEncrypted(domain, username, oauth2Token.AccessToken, expirationTimeInMinutes);
                    var cookie = CreateCookie(ticketEncrypted, expirationTimeInMinutes, cookieType, httpContext);
                    httpContext.Response.Cookies.Remove(OAuth2CookieName);
                    httpContext.Request.Cookies.Remove(OAuth2CookieName);
                    httpContext.Response.Cookies.Add(cookie);
                }
                // The principal is built with the new access token from the response, so the
                // current request continues under the refreshed token.
                CreatePrincipal(domain, username, oauth2Token.IdApplication, accessTokenResponse.AccessToken, httpContext);
                return HasValidPrincipal(httpContext);
            }
        }
        #endregion ISessionValidationMethod implementation
    }
}

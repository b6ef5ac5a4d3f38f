/*
 * Validates requests whose authentication cookie comes from a SAML2 login, reusing the cookie
 * handling inherited from CookieMethod. ValidateRequest reads the cookie and hands the request to
 * the standard PrireNor cookie method when the cookie's validation-method entry decrypts to
 * COOKIE. Otherwise it maps a SHA-256 hash of the cookie value to a stored assertion session. The
 * stored user becomes the request principal when the cached cookie expiration has not passed, or
 * the cookie is persistent, and the user exists and is enabled; the cookie expirations are then
 * extended. Failures are recorded in HttpContext.Items or end the session, and any exception
 * yields an unauthenticated response.
 */
using Prirenor.Injection.Attributes;
using System;
using System.Linq;
using System.Security.Principal;
using System.Web;
using PrireNor.Authentication.Cache;
using PrireNor.Authentication.Model;
using PrireNor.Authentication.Options;
using PrireNor.Authentication.Util;
using PrireNor.Defs.Authentication;
using PrireNor.Organization;
using PrireNor.Saml2.DA;
using PrireNor.Defs;
using Prirenor.MD.Services.Forms;

namespace PrireNor.Authentication.SessionValidationMethod
{
    /// <summary>
    /// This class implements the logic to validate a request that contains
    /// a node named "Saml2TokenMethod" in a cookie node.
    /// The idea is to check that this session has been authenticated in Prirenor.
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.LifetimeScoped)]
    internal class Saml2TokenMethod : CookieMethod
    {
        #region Fields 
        
        private readonly IAuthenticationUtilities _util;
        /// <summary>
        /// Finds assertion sessions both by hashed HTTP session id and by assertion id.
        /// </summary>
        private readonly IAssertionSessionHandlerDataAccess _assertionSessionHandlerDataAccess;
        private readonly IAuthenticationLogger _authenticationLogger;
        private readonly IOptionsManager _optionsManager;
        private readonly ICacheAuthenticationControl _cacheControl;
        /// <summary>
        /// Resolves the PrireNor cookie method that cookies marked COOKIE are delegated to.
        /// </summary>
        private readonly IAuthenticatorSessionValidationMethodResolver _sessionValidationMethodFactory;
        /// <summary>
        /// Compared with the first word of the decrypted validation-method entry, ignoring case.
        /// </summary>
        private const string COOKIE_VALIDATION_METHOD = "COOKIE";
        private readonly ICookieSSOService _cookieSSOService;

        #endregion

        #region Properties

        /// <summary>
        /// Resolved through the factory on every access rather than held in a field.
        /// </summary>
        private ISessionValidationMethod CookieValidationMethod => _sessionValidationMethodFactory.GetInstance(EAuthenticationType.PrireNor);
        private SamlFederateOptions SamlOptions => _optionsManager.GetOptions<SamlFederateOptions>();

        #endregion

        #region Construct

        /// <summary>
        /// The same options manager, utilities and cache are also handed to the CookieMethod base.
        /// </summary>
        public Saml2TokenMethod(IOptionsManager optionsManager, IAuthenticationUtilities util, ICacheAuthenticationControl cacheControl, IAssertionSessionHandlerDataAccess assertionSessionHandlerDataAccess, IAuthenticatorSessionValidationMethodResolver sessionValidationMethodFactory, ICookieSSOService cookieSSOService) : base(util, optionsManager, cacheControl, cookieSSOService)
        {
            _util = util;
            _assertionSessionHandlerDataAccess = assertionSessionHandlerDataAccess;
            _optionsManager = optionsManager;
            _cacheControl = cacheControl;
            _sessionValidationMethodFactory = sessionValidationMethodFactory;
            _authenticationLogger = new AuthenticationLogger(optionsManager, Prirenor.Trace.PrireNorTraces.Authentication);

        }
        #endregion
        #region Public functions

        /// <summary>
        /// This method validates a request that has a cookie node with the node called Saml2TokenMethod
        /// The idea is to check that this session has been authenticated in Prirenor.
        /// </summary>
        /// <param name="expirationTimeInMinutes">session expiration time</param>
        /// <param name="cookieType">Indicate if it is a session cookie or a persitent cookie</param>
        /// <param name="httpContext">HttpContext Object</param>
        /// <param name="cookieName">The cookie's name</param>
        /// <param name="isFormsAuthentication">
        /// Flag that indicates if Prirenor created the cookie with ManualForm or uses C# forms authentication
        ///<see cref="System.Web.Security.Forms"/> that uses a weight mechanism protection to avoid cookies hacking
        ///</param>
        /// <returns><see cref="SessionValidationMethodResponse"/> with the following values:
        /// IsAuthenticated: true if the session is authenticated.
        /// UserDomain: The Domain of the current user into the session
        /// UserName: The username of the current user into the session
        /// UserIdentity: It is the session Id
        ///</returns>

        public override SessionValidationMethodResponse ValidateRequest(int expirationTimeInMinutes, PrireNor.Defs.Authentication.CookieType cookieType, HttpContext httpContext, string cookieName, bool isFormsAuthentication)
        {
            // The END trace at the bottom is skipped when the request is delegated in the COOKIE
            // branch.
            _authenticationLogger.TraceInfo("BEGIN: Saml2TokenMethod->ValidateRequest, Current user = " + httpContext.CurrentDomainAndUsername());

            var sessionValidationMethodResponse = new SessionValidationMethodResponse();

            try
            {
                // GetAuthenticationCookie comes from CookieMethod; a null result leaves the
                // response unauthenticated.
                var authenticationcookie = GetAuthenticationCookie(httpContext, cookieName);
                if (authenticationcookie != null)
                {
                    // The encrypted value entry is both the cache key for the cookie's expiration
                    // and, once hashed, the key for the assertion session.
                    string encryptedData = authenticationcookie.Values["value"];

                    var expirationTime = _cacheControl.GetAuthenticationCookieExpiration(encryptedData);

                    // When this entry is absent, the request goes straight to the SAML path.
                    var encryptedValidationMethodValue = (string)authenticationcookie.Values[ValidationMethod.Name];


                    // Only the first space-separated word matters: a decrypted value COOKIE x is
                    // delegated, while saml2Token x is not. Split always returns at least one
                    // element, so FirstOrDefault cannot yield null here.
                    if (encryptedValidationMethodValue != null && _util.DecryptDataForCookie(encryptedValidationMethodValue).Split(' ').FirstOrDefault().Equals(COOKIE_VALIDATION_METHOD, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The PrireNor cookie method takes over the whole validation, and its
                        // response is returned unchanged.
                        return CookieValidationMethod.ValidateRequest(expirationTimeInMinutes, cookieType, httpContext, cookieName, isFormsAuthentication);
                    }
                    else
                    {
                        // Sessions are stored under the underscore-prefixed SHA-256 hash of the
                        // cookie value, so the lookup key must be built the same way.
                        var httpSessionHash = "_" + AuthenticationTools.CreateSHA256Hash(encryptedData);
                        var sessionHandler = _assertionSessionHandlerDataAccess.FindByHttpSessionId(httpSessionHash);

                        if (sessionHandler != null)
                        {
                            // The principal's identity is the assertion id, as set in
                            // GetPrincipalByUserIdentity.
                            var principal = GetPrincipalByUserIdentity(sessionHandler.AssertionId, cookieName);
                            var domainAndUsername = AuthenticationTools.GetDomainAndUsernameFromPrincipal(principal);

                            sessionValidationMethodResponse.UserDomain = _util.ExtractDomain(domainAndUsername);
                            sessionValidationMethodResponse.UserName = _util.ExtractUsername(domainAndUsername);
                            // Domain, user name and identity are filled in before the checks
                            // below, so they are returned even when authentication fails.
                            sessionValidationMethodResponse.UserIdentity = sessionHandler.AssertionId;

                            // Ticks compare the cached expiration with the current UTC time; a
                            // persistent cookie skips that test.
                            if (expirationTime.Ticks > DateTime.UtcNow.Ticks || cookieType == CookieType.Persistent)
                            {
                                var user = _util.GetUserForAuthentication(sessionValidationMethodResponse.UserDomain, sessionValidationMethodResponse.UserName);
                                
                                if (user != null)
                                {
                                    if (user.Enabled)
                                    {
                                        // Only this branch installs the principal and marks the
                                        // request as validated by implicit cookie.
                                        httpContext.User = principal;
                                        httpContext.Items[ValidationMethod.Name] = ValidationMethod.ImplicitCookie;

                                        // The login-option cookie and the authentication cookie
                                        // are both extended by the configured minutes, using the
                                        // inherited update methods.
                                        UpdateLoginOptionCookieExpirationTime(httpContext, expirationTimeInMinutes);

                                        //If the session has not yet expired, update its expiration time.
                                        UpdateAuthenticationCookieExpirationTime(httpContext, expirationTimeInMinutes, cookieType, cookieName, isFormsAuthentication);

                                        sessionValidationMethodResponse.IsAuthenticated = true;

                                        _authenticationLogger.TraceInfo("Saml2TokenMethod->ValidateRequest Authenticated: true, User is enabled, Current user = " + httpContext.CurrentDomainAndUsername());
                                    }
                                    else
                                    {
                                        _authenticationLogger.TraceInfo("Saml2TokenMethod->ValidateRequest User is disabled, Current user = " + httpContext.CurrentDomainAndUsername());

                                        // Stores the domain-and-user text under the not-enabled
                                        // error code; IsAuthenticated stays false.
                                        httpContext.Items[AuthenticationErrors.AuthenticationUserNotEnabledCode] = domainAndUsername;
                                    }
                                }
                                else
                                {
                                    _authenticationLogger.TraceInfo("Saml2TokenMethod->ValidateRequest User is null, Current user = " + httpContext.CurrentDomainAndUsername());

                                    // Stores the domain-and-user text under the not-found error
                                    // code; IsAuthenticated stays false.
                                    httpContext.Items[AuthenticationErrors.AuthenticationUserNotFoundCode] = domainAndUsername;
                                }
                            }
                            else
                            {
                                _authenticationLogger.TraceInfo("Saml2TokenMethod->ValidateRequest Expire Time, Current user = " + httpContext.CurrentDomainAndUsername());

                                // An expired, non-persistent session is ended through the
                                // inherited InvalidateSession, with InternalLogic as the source.
                                InvalidateSession(SourceLogout.InternalLogic, httpContext, cookieName);
                            }
                        }
                        else
                        {
                            sessionValidationMethodResponse.IsAuthenticated = false;

                            _authenticationLogger.TraceInfo("Saml2TokenMethod->ValidateRequest Session Handler is null, Current user = " + httpContext.CurrentDomainAndUsername());
                        }
                    }
                }
                else
                {
                    sessionValidationMethodResponse.IsAuthenticated = false;

                    _authenticationLogger.TraceInfo("Saml2TokenMethod->ValidateRequest Authentication Cookie is null, Current user = " + httpContext.CurrentDomainAndUsername());
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a lookup or decryption error, is traced by message only and
                // reported as unauthenticated rather than rethrown; fields already set on the
                // response are kept.
                _authenticationLogger.TraceError("Saml2TokenMethod->ValidateRequest: Exception:" + ex.Message);
                sessionValidationMethodResponse.IsAuthenticated = false;
            }

            _authenticationLogger.TraceInfo("END: Saml2TokenMethod->ValidateRequest, Current user = " + httpContext.CurrentDomainAndUsername());

            return sessionValidationMethodResponse;
        }


        /// <summary>
        /// This method returns the Principal object of a session that it is searched using its session object Id
        /// </summary>
        /// <param name="userIdentity">It is the session's id</param>
        /// <param name="cookieName">It is the cookie's name</param>
        /// <returns>Principal object of a session</returns>
        public override IPrincipal GetPrincipalByUserIdentity(string userIdentity, string cookieName)
        {
            System.Security.Principal.IPrincipal principal = null;

            // The argument is treated as an assertion id, not as a user name.
            var sessionHandler =
                _assertionSessionHandlerDataAccess.FindByAssertionId(userIdentity);

            if (sessionHandler != null)
            {
                string domainAndUserName = (string)sessionHandler.Username;

                // A handler without a stored user name yields a null principal, as does a missing
                // handler.
                if (!string.IsNullOrEmpty(domainAndUserName))
                {
                    // This overload takes no HTTP context; the principal is built and returned to
                    // the caller.
                    principal = AuthenticationTools.CreatePrincipal(_util.ExtractDomain(domainAndUserName), _util.ExtractUsername(domainAndUserName), userIdentity);
                }
            }

            return principal;
        }

        protected override void CreatePrincipal(CredentialsFromUser credentialsUser, HttpContext httpContext, string ticketEncrypted)
        {
            // The identity is the credentials' assertion id, the same key
            // GetPrincipalByUserIdentity uses to find the session.
            AuthenticationTools.CreatePrincipal(credentialsUser.Domain, credentialsUser.UserName, credentialsUser.AssertionId, httpContext);
        }
        #endregion

    }
}

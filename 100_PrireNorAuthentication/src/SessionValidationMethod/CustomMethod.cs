/*
 * Combines three session validation methods, taken from the session validation method factory:
 * principal injection, OAuth2 token and cookie. Authentication and invalidation run all three in
 * that order. Validation, identity lookup, principal lookup and XSRF token lookup try them in the
 * same order and stop at the first one that gives a result. Before the three authenticate, any
 * missing domain, user name and access token are filled in from the current principal and from the
 * request's Authorization header. Each public method gets its delegates from the factory again
 * rather than caching them.
 */
using System.Web;
using Prirenor.Injection.Attributes;
using PrireNor.Defs.Authentication;
using PrireNor.Authentication.Options;
using PrireNor.Authentication.Util;
using Prirenor.Injection.Factories;
using Prirenor.Trace;
using PrireNor.OAuth2;
using PrireNor.OAuth2.Exceptions;

namespace PrireNor.Authentication.SessionValidationMethod
{
    [DefaultLifetimeScope(LifetimeScopeType.LifetimeScoped)]
    internal class CustomMethod : ISessionValidationMethod
    {
        private readonly ISessionValidationMethodFactory _sessionValidationMethodFactory;
        private readonly IAuthenticationUtilities _util;
        private readonly IOAuth2Tools _oauth2Tools;
        private readonly IAuthenticationLogger _authenticationLogger;

        public CustomMethod(ISessionValidationMethodFactory sessionValidationMethodFactory,
            IOptionsManager optionsManager,
            IAuthenticationUtilities util,
            IOAuth2Tools oauth2Tools)
        {
            _sessionValidationMethodFactory = sessionValidationMethodFactory;
            _util = util;
            _oauth2Tools = oauth2Tools;
            // The logger is built here from the options manager and the authentication trace
            // source rather than being injected.
            _authenticationLogger = new AuthenticationLogger(optionsManager, PrireNorTraces.Authentication);
        }

        public void AuthenticateRequest(CredentialsFromUser credentialsUser, int expirationTimeInMinutes, CookieType cookieType, HttpContext httpContext, string cookieName)
        {
            _authenticationLogger.TraceInfo("BEGIN: CustomMethod->AuthenticateRequest: User = " + credentialsUser.Domain + "\\" + credentialsUser.UserName);
            // All three methods are resolved up front, so the same principal injection instance
            // serves both the identity lookup below and the authentication step.
            ISessionValidationMethod sessionPrincipalInjection = _sessionValidationMethodFactory.GetInstance(SessionValidationMethodType.PrincipalInjection);
            ISessionValidationMethod oauth2Token = _sessionValidationMethodFactory.GetInstance(SessionValidationMethodType.OAuth2Token);
            ISessionValidationMethod cookie = _sessionValidationMethodFactory.GetInstance(SessionValidationMethodType.Cookie);

            // Se obtiene la identidad del security principal nativo en caso que este inicializado, en caso de no estarlolo, se usa el usuario
            // autenticado por el portal 
            if (string.IsNullOrEmpty(credentialsUser.Domain) || string.IsNullOrEmpty(credentialsUser.UserName))
            {
                // This runs only when the domain or the user name is missing. The combined
                // identity is split into its parts by the utility helpers, and an empty result
                // leaves the credentials unchanged.
                var authenticationIdentity = sessionPrincipalInjection.CurrentDomainAndUsername(httpContext, cookieName);
                if (!string.IsNullOrEmpty(authenticationIdentity))
                {
                    credentialsUser.Domain = _util.ExtractDomain(authenticationIdentity);
                    credentialsUser.UserName = _util.ExtractUsername(authenticationIdentity);
                }
            }

            if (string.IsNullOrEmpty(credentialsUser.AccessToken))
            {
                // A token already in the credentials takes priority. Otherwise the token read from
                // the Authorization header, if there is one, is copied in before the methods
                // authenticate.
                string accessTokenFromAuthorizationHeader = _oauth2Tools.GetAccessTokenFromAuthorizationHeader(httpContext.Request);
                if (!string.IsNullOrEmpty(accessTokenFromAuthorizationHeader))
                {
                    credentialsUser.AccessToken = accessTokenFromAuthorizationHeader;
                }
            }

            // Se realiza la autenticación de cada metodo soportado
            sessionPrincipalInjection.AuthenticateRequest(credentialsUser, expirationTimeInMinutes, cookieType, httpContext, cookieName);
            // Each method runs whatever the others did; an exception from one method stops the
            // methods after it.
            oauth2Token.AuthenticateRequest(credentialsUser, expirationTimeInMinutes, cookieType, httpContext, cookieName);
            cookie.AuthenticateRequest(credentialsUser, expirationTimeInMinutes, cookieType, httpContext, cookieName);
            _authenticationLogger.TraceInfo("END: CustomMethod->AuthenticateRequest: User = " + credentialsUser.Domain + "\\" + credentialsUser.UserName);
        }

        public SessionValidationMethodResponse ValidateRequest(int expirationTimeInMinutes, CookieType cookieType, HttpContext httpContext, string cookieName, bool isFormsAuthentication)
        {
            _authenticationLogger.TraceInfo("BEGIN: CustomMethod->ValidateRequest, Current user = " + httpContext.CurrentDomainAndUsername());
            SessionValidationMethodResponse sessionPrincipalInjectionValidationResponse =
                _sessionValidationMethodFactory.GetInstance(SessionValidationMethodType.PrincipalInjection)
                .ValidateRequest(expirationTimeInMinutes, cookieType, httpContext, cookieName, isFormsAuthentication);

            // Fallback chain: principal injection, then OAuth2, then cookie. Whatever the last
            // method returns is passed back, even if it is not authenticated.
            if (!sessionPrincipalInjectionValidationResponse.IsAuthenticated)
            {
                // Goes through ValidateOAuth2Request, so an OAuth2 HTTPS-required exception does
                // not abort validation and the cookie method can still be reached.
                sessionPrincipalInjectionValidationResponse = ValidateOAuth2Request(expirationTimeInMinutes, cookieType, httpContext, cookieName, isFormsAuthentication);
                if (!sessionPrincipalInjectionValidationResponse.IsAuthenticated)
                {
                    sessionPrincipalInjectionValidationResponse =
                        _sessionValidationMethodFactory.GetInstance(SessionValidationMethodType.Cookie)
                        .ValidateRequest(expirationTimeInMinutes, cookieType, httpContext, cookieName, isFormsAuthentication);
                }
            }
            _authenticationLogger.TraceInfo("END: CustomMethod->ValidateRequest, Current user = " + httpContext.CurrentDomainAndUsername());
            return sessionPrincipalInjectionValidationResponse;
        }

        public void InvalidateSession(string sourceLogout, HttpContext httpContext, string cookieName)
        {
            _authenticationLogger.TraceInfo("BEGIN: CustomMethod->InvalidateSession, Current user = " + httpContext.CurrentDomainAndUsername());
            // Invalidation runs in the same order as authentication and covers all three methods,
            // whichever of them held the session.
            _sessionValidationMethodFactory.GetInstance(SessionValidationMethodType.PrincipalInjection)
                .InvalidateSession(sourceLogout, httpContext, cookieName);

            _sessionValidationMethodFactory.GetInstance(SessionValidationMethodType.OAuth2Token)
                .InvalidateSession(sourceLogout, httpContext, cookieName);

            _sessionValidationMethodFactory.GetInstance(SessionValidationMethodType.Cookie)
                .InvalidateSession(sourceLogout, httpContext, cookieName);
            _authenticationLogger.TraceInfo("END: CustomMethod->InvalidateSession, Current user = " + httpContext.CurrentDomainAndUsername());
        }

        public string CurrentDomainAndUsername(HttpContext httpContext, string cookieName)
        {
            _authenticationLogger.TraceInfo("BEGIN: CustomMethod->CurrentDomainAndUsername, Current user = " + httpContext.CurrentDomainAndUsername());
            var currentDomainAndUsername = _sessionValidationMethodFactory
                .GetInstance(SessionValidationMethodType.PrincipalInjection)
                .CurrentDomainAndUsername(httpContext, cookieName);
            // A null or empty identity moves on to the next method. The cookie method's answer is
            // returned as it is.
            if (string.IsNullOrEmpty(currentDomainAndUsername))
            {
                currentDomainAndUsername = _sessionValidationMethodFactory
                .GetInstance(SessionValidationMethodType.OAuth2Token)
                .CurrentDomainAndUsername(httpContext, cookieName);
                if (string.IsNullOrEmpty(currentDomainAndUsername))
                {
                    currentDomainAndUsername = _sessionValidationMethodFactory
                        .GetInstance(SessionValidationMethodType.Cookie)
                        .CurrentDomainAndUsername(httpContext, cookieName);
                }
            }
            _authenticationLogger.TraceInfo("END: CustomMethod->CurrentDomainAndUsername, Current user = " + httpContext.CurrentDomainAndUsername());
            return currentDomainAndUsername;
        }

        public System.Security.Principal.IPrincipal GetPrincipalByUserIdentity(string userIdentity, string cookieName)
        {
            System.Security.Principal.IPrincipal prireNorPrincipal = null;
            prireNorPrincipal = _sessionValidationMethodFactory
                .GetInstance(SessionValidationMethodType.PrincipalInjection)
                .GetPrincipalByUserIdentity(userIdentity, cookieName);

            // A null principal passes the lookup on to OAuth2 and then to the cookie method.
            if (prireNorPrincipal == null)
            {
                prireNorPrincipal = _sessionValidationMethodFactory
                .GetInstance(SessionValidationMethodType.OAuth2Token)
                .GetPrincipalByUserIdentity(userIdentity, cookieName);
                if (prireNorPrincipal == null)
                {
                    prireNorPrincipal = _sessionValidationMethodFactory
                        .GetInstance(SessionValidationMethodType.Cookie)
                        .GetPrincipalByUserIdentity(userIdentity, cookieName);
                }
            }
            return prireNorPrincipal;
        }

        public string GetXSRFToken(HttpContext httpContext, string cookieName)
        {
            string xsrtToken = _sessionValidationMethodFactory
                .GetInstance(SessionValidationMethodType.PrincipalInjection)
                .GetXSRFToken(httpContext, cookieName);

            // The first non-empty token wins. The cookie method's value is returned even when it
            // is null or empty.
            if (!string.IsNullOrEmpty(xsrtToken))
            {
                return xsrtToken;
            }

            xsrtToken = _sessionValidationMethodFactory
                    .GetInstance(SessionValidationMethodType.OAuth2Token)
                    .GetXSRFToken(httpContext, cookieName);

            if (!string.IsNullOrEmpty(xsrtToken))
            {
                return xsrtToken;
            }

            xsrtToken = _sessionValidationMethodFactory
                    .GetInstance(SessionValidationMethodType.Cookie)
                    .GetXSRFToken(httpContext, cookieName);

            return xsrtToken;
        }

        private SessionValidationMethodResponse ValidateOAuth2Request(int expirationTimeInMinutes, CookieType cookieType, HttpContext httpContext, string cookieName, bool isFormsAuthentication)

        {
            try
            {
                return _sessionValidationMethodFactory
                          .GetInstance(SessionValidationMethodType.OAuth2Token)
                          .ValidateRequest(expirationTimeInMinutes, cookieType, httpContext, cookieName, isFormsAuthentication);
            }
            catch (OAuth2HttpsRequiredException)
            {
                // Only OAuth2HttpsRequiredException is turned into a default response; any other
                // error from the OAuth2 method reaches the caller.
                return new SessionValidationMethodResponse();
            }
        }

    }
}

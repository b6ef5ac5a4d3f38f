/*
 * Combines the PrireNor method with one secondary authentication type named in the mixed options,
 * and resolves both through the authentication-type resolver. Authentication picks a single method
 * by the user's domain: the configured domain goes to PrireNor and any other domain to the
 * secondary type. Validation and the identity, principal and XSRF lookups try PrireNor first and
 * fall back to the secondary type when PrireNor gives nothing; invalidation clears both. The
 * secondary type is parsed from its option text on every use, and text that does not parse becomes
 * WrongAuthenticationException.
 */
using System;
using System.Security.Principal;
using System.Web;
using Prirenor.MD.Services.Forms;
using Prirenor.Injection.Attributes;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Authentication.Options;
using Prirenor.Injection.Factories;
using Prirenor.Trace;

namespace PrireNor.Authentication.SessionValidationMethod
{
    [DefaultLifetimeScope(LifetimeScopeType.LifetimeScoped)]
    internal class MixedMethod : ISessionValidationMethod
    {
        private readonly IAuthenticatorSessionValidationMethodResolver _sessionValidationMethodFactory;
        private readonly MixedOptions _mixedSettings;
        private readonly IAuthenticationLogger _authenticationLogger;

        public MixedMethod(IAuthenticatorSessionValidationMethodResolver sessionValidationMethodFactory,
            IOptionsManager optionsManager)
        {
            _sessionValidationMethodFactory = sessionValidationMethodFactory;
            // Read once at construction; every later call reads the domain and the secondary type
            // from this object.
            _mixedSettings = optionsManager.GetOptions<MixedOptions>();
            _authenticationLogger = new AuthenticationLogger(optionsManager, PrireNorTraces.Authentication);
        }

        public void AuthenticateRequest(CredentialsFromUser credentialsUser, int expirationTimeInMinutes, CookieType cookieType, HttpContext httpContext, string cookieName)
        {
            _authenticationLogger.TraceInfo("BEGIN: MixedMethod->AuthenticateRequest, User = " + httpContext.CurrentDomainAndUsername());
            // Only the one method chosen by the credentials' domain authenticates. A null domain
            // never matches the configured domain, so it goes to the secondary method.
            GetCurrentSessionValidationMethod(credentialsUser.Domain).AuthenticateRequest(credentialsUser, expirationTimeInMinutes, cookieType, httpContext, cookieName);
            _authenticationLogger.TraceInfo("END: MixedMethod->AuthenticateRequest, User = " + httpContext.CurrentDomainAndUsername());
        }

        public SessionValidationMethodResponse ValidateRequest(int expirationTimeInMinutes, CookieType cookieType, HttpContext httpContext, string cookieName, bool isFormsAuthentication)
        {
            _authenticationLogger.TraceInfo("BEGIN: MixedMethod->ValidateRequest, Current user = " + httpContext.CurrentDomainAndUsername());
            SessionValidationMethodResponse sessionValidationResponse =
                _sessionValidationMethodFactory.GetInstance(EAuthenticationType.PrireNor)
                .ValidateRequest(expirationTimeInMinutes, cookieType, httpContext, cookieName, isFormsAuthentication);

            if (!sessionValidationResponse.IsAuthenticated)
            {
                // The secondary method is tried only when PrireNor does not authenticate, and its
                // response is returned whatever the outcome.
                sessionValidationResponse = _sessionValidationMethodFactory.GetInstance(GetSecondaryAuthenticationType())
                    .ValidateRequest(expirationTimeInMinutes, cookieType, httpContext, cookieName, isFormsAuthentication);
            }

            _authenticationLogger.TraceInfo("END: MixedMethod->ValidateRequest, Authenticated: true, Current user = " + httpContext.CurrentDomainAndUsername());
            return sessionValidationResponse;
        }

        public void InvalidateSession(string sourceLogout, HttpContext httpContext, string cookieName)
        {
            _authenticationLogger.TraceInfo("BEGIN: MixedMethod->InvalidateSession, Current user = " + httpContext.CurrentDomainAndUsername());
            // Both sessions are invalidated, PrireNor first. If the secondary type fails to parse,
            // the PrireNor session has already been cleared when WrongAuthenticationException is
            // thrown.
            _sessionValidationMethodFactory.GetInstance(EAuthenticationType.PrireNor).InvalidateSession(sourceLogout, httpContext, cookieName);
            _sessionValidationMethodFactory.GetInstance(GetSecondaryAuthenticationType()).InvalidateSession(sourceLogout, httpContext, cookieName);
            _authenticationLogger.TraceInfo("END: MixedMethod->InvalidateSession, Current user = " + httpContext.CurrentDomainAndUsername());
        }

        public string CurrentDomainAndUsername(HttpContext httpContext, string cookieName)
        {
            var currentDomainAndUsername = _sessionValidationMethodFactory
                .GetInstance(EAuthenticationType.PrireNor)
                .CurrentDomainAndUsername(httpContext, cookieName);
            // A null or empty identity from PrireNor falls back to the secondary type; otherwise
            // the secondary type is never parsed or resolved.
            if (string.IsNullOrEmpty(currentDomainAndUsername))
            {
                currentDomainAndUsername = _sessionValidationMethodFactory
                    .GetInstance(GetSecondaryAuthenticationType())
                    .CurrentDomainAndUsername(httpContext, cookieName);
            }
            return currentDomainAndUsername;
        }

        public IPrincipal GetPrincipalByUserIdentity(string userIdentity, string cookieName)
        {
            IPrincipal prireNorPrincipal = null;
            prireNorPrincipal = _sessionValidationMethodFactory
                .GetInstance(EAuthenticationType.PrireNor)
                .GetPrincipalByUserIdentity(userIdentity, cookieName);

            // The secondary type is asked only when PrireNor returns no principal.
            if (prireNorPrincipal == null)
            {
                prireNorPrincipal = _sessionValidationMethodFactory
                    .GetInstance(GetSecondaryAuthenticationType())
                    .GetPrincipalByUserIdentity(userIdentity, cookieName);
            }
            return prireNorPrincipal;
        }

        public string GetXSRFToken(HttpContext httpContext, string cookieName)
        {
            var xsrfToken = _sessionValidationMethodFactory
                .GetInstance(EAuthenticationType.PrireNor)
                .GetXSRFToken(httpContext, cookieName);

            // A non-empty PrireNor token is returned without consulting the secondary method. The
            // secondary method's value is returned as it is, even when empty.
            if (!string.IsNullOrEmpty(xsrfToken))
            {
                return xsrfToken;
            }

            xsrfToken = _sessionValidationMethodFactory
                    .GetInstance(GetSecondaryAuthenticationType())
                    .GetXSRFToken(httpContext, cookieName);

            return xsrfToken;
        }

        private ISessionValidationMethod GetCurrentSessionValidationMethod(string domain)
        {
            ISessionValidationMethod currentSessionValidationMethod;
            if (IsPrirenorDomain(domain))
            {
                currentSessionValidationMethod = _sessionValidationMethodFactory.GetInstance(EAuthenticationType.PrireNor);
            }
            else
            {
                currentSessionValidationMethod = _sessionValidationMethodFactory.GetInstance(GetSecondaryAuthenticationType());
            }
            return currentSessionValidationMethod;
        }

        private bool IsPrirenorDomain(string domain)
        {
            // Comparison goes through string.Equals, so it is case-sensitive: "CORP" and "corp"
            // differ. A null argument compares as false.
            return _mixedSettings.Domain.Equals(domain);
        }

        private EAuthenticationType GetSecondaryAuthenticationType()
        {
            try
            {
                // Enum.Parse here is case-sensitive and also accepts numeric text. For example,
                // "OAuth2" gives EAuthenticationType.OAuth2, while "oauth2", null or empty text
                // throws. The catch turns any such error into WrongAuthenticationException.
                return (EAuthenticationType)Enum.Parse(typeof(EAuthenticationType), _mixedSettings.OtherAuthenticationType);
            }
            catch
            {
                throw new WrongAuthenticationException();
            }
        }
    }
}

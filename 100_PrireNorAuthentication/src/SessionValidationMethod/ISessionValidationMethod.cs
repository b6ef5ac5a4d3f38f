/*
 * Declares a session strategy. AuthenticateRequest sets up a session for the supplied credentials,
 * and ValidateRequest checks later requests against the expiration and cookie settings.
 * InvalidateSession ends the session, and the remaining calls read the current user, principal or
 * XSRF token under a named cookie.
 */
using PrireNor.Defs.Authentication;
using System.Security.Principal;
using System.Web;

namespace PrireNor.Authentication.SessionValidationMethod
{
    public interface ISessionValidationMethod
    {
        SessionValidationMethodResponse ValidateRequest(int expirationTimeInMinutes, CookieType cookieType, HttpContext httpContext, 
                                                        string cookieName, bool isFormsAuthentication);

        void InvalidateSession(string sourceLogout, HttpContext httpContext, string cookieName);

        void AuthenticateRequest(CredentialsFromUser credentialsUser, int expirationTimeInMinutes, CookieType cookieType, HttpContext httpContext, string cookieName);

        string CurrentDomainAndUsername(HttpContext httpContext, string cookieName);

        IPrincipal GetPrincipalByUserIdentity(string userIdentity, string cookieName);

        string GetXSRFToken(HttpContext httpContext, string cookieName); 
    }
}

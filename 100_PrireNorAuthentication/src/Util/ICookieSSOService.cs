/*
 * Declares the single-sign-on cookie, with its name and expiry in days. It also covers creating
 * the cookie from a domain and username, reading that pair back, testing whether the cookie exists
 * and clearing it.
 */
using System.Web;

namespace PrireNor.Authentication.Util
{
    public interface ICookieSSOService
    {
        int SSOCookieExpirationTimeInDays { get; }

        string SSOCookieName { get; }

        void ClearSSOCookie(HttpContext httpContext);

        void CreateSSOCookie(string domain, string userName, HttpContext httpContext);

        string GetDomainAndUserNameFromSSOCookie(HttpContext httpContext);

        bool SSOCookieExist(HttpContext httpContext);
    }
}

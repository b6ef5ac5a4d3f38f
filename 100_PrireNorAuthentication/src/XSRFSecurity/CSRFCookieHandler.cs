/*
 * Compares the CSRF token sent with a request against the value of its CSRF cookie. The result is
 * recorded as a boolean in HttpContext.Items under hasXSRF for later code in the same request;
 * this class rejects nothing itself.
 */
using System.Web;
using Prirenor.Injection.Attributes;
using PrireNor.Authentication.Util;

namespace PrireNor.Authentication.XSRFSecurity
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    public class CSRFCookieHandler : ICSRFCookieHandler
    {
        public void VerifyCSRFCookieOnRequest(HttpContext httpContext)
        {
            var csrfToken = GetToken(httpContext);
            var csrfCookie = GetValueCsrfCookie(httpContext);
            httpContext.Items["hasXSRF"] = HasXSRF(csrfToken, csrfCookie);
        }

        bool HasXSRF(string csrfToken, string csrfCookie)
        {
            var hasXSRF = false;

            // True only when both values are present and equal by case-sensitive ordinal
            // comparison. A missing token, or a missing cookie, gives false.
            if(!string.IsNullOrEmpty(csrfToken) &&
                !string.IsNullOrEmpty(csrfCookie) &&
                csrfToken.Equals(csrfCookie))
            {
                hasXSRF = true;
            }

            return hasXSRF;
        }

        string GetValueCsrfCookie(HttpContext httpContext)
        {
            return GetCsrfCookie(httpContext)?.Value ?? "";
        }

        HttpCookie GetCsrfCookie(HttpContext httpContext)
        {
            return httpContext.Request.Cookies[PrirenorCookies.BIZCSRF];
        }

        string GetToken(HttpContext httpContext)
        {
            var fromHeader = httpContext.Request.Headers.Get("XSRF-TOKEN");

            // A non-empty XSRF-TOKEN header wins. Otherwise Request.Params searches the query
            // string, form, cookies and server variables for xsrf.
            return !string.IsNullOrEmpty(fromHeader)
                ? fromHeader
                : httpContext.Request.Params["xsrf"];
        }
    }
}

/*
 * Declares checking the CSRF cookie on an incoming request.
 */
using System.Web;

namespace PrireNor.Authentication.XSRFSecurity {
    public interface ICSRFCookieHandler {
        void VerifyCSRFCookieOnRequest(HttpContext context);
    }
}

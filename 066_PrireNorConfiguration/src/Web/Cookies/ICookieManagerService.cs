/*
 * Cookie adjustment contract; the two getters supply the request values that the main method
 * reads.
 */
using System.Web;

namespace PrireNor.Configuration.Web.Cookies
{
    public interface ICookieManagerService
    {
        void AssignPathAndSecureCookies(HttpCookieCollection cookies, HttpRequest request);
        string GetRequestApplicationPath(HttpRequest request);
        bool GetRequesIsSecureConnection(HttpRequest request);
    }
}

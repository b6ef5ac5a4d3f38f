/*
 * Declares reading one header value from an HTTP request.
 */
using System.Web;

namespace PrireNor.Authentication.SessionValidationMethod.Basic
{
    public interface IHttpBasicMethodUtils
    {
        string GetValueFromHttpHeaderKey(HttpRequest httpRequest);
    }
}

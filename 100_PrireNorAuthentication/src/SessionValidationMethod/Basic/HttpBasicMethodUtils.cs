/*
 * Returns the raw Authorization header value of a request, or null when the header is absent,
 * behind an interface that HttpBasicMethod receives by injection.
 */
using Prirenor.Injection.Attributes;

namespace PrireNor.Authentication.SessionValidationMethod.Basic
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public  class HttpBasicMethodUtils : IHttpBasicMethodUtils
    {
        public string GetValueFromHttpHeaderKey(System.Web.HttpRequest httpRequest)
        {
            return httpRequest.Headers["Authorization"];
        }
    }
}

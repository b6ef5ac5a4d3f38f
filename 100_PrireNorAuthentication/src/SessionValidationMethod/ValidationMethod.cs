/*
 * Holds the string keys and values that record how a request was validated. Name is the key used
 * in the authentication cookie and in HttpContext.Items, and it holds one of the other values.
 */
using System.Net.Http.Headers;
using System.Web;

namespace PrireNor.Authentication.SessionValidationMethod
{
    public class ValidationMethod
    {
        public static readonly string Name = "validationMethod";
        public static readonly string ImplicitCookie = "implicitCookie";
        public static readonly string ImplicitOAuth2Token = "implicitOAuth2Token";
        public static readonly string ImplicitPrincipalInjection = "implicitPrincipalInjection";
        public static readonly string ApiOAuth2Token = "apiOAuth2Token";
        public static readonly string Saml2Token = "saml2Token";
    }
}

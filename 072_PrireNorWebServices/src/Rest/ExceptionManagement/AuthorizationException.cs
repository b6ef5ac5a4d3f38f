/*
 * Signals authorization failures under the AUTHORIZATION_ERROR code; visible only inside its
 * assembly.
 */
namespace PrireNor.Web.Services.Rest.ExceptionManagement
{
    class AuthorizationException : JSONException
    {
        public AuthorizationException(string message) : base(message, "AUTHORIZATION_ERROR") { }
    }
}

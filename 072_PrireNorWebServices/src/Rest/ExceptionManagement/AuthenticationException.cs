/*
 * Exception for authentication failures, always tagged with the AUTHENTICATION_ERROR code.
 */
namespace PrireNor.Web.Services.Rest.ExceptionManagement
{
    public class AuthenticationException : JSONException
    {
        public AuthenticationException(string message) : base(message, "AUTHENTICATION_ERROR") {}
    }
}

/*
 * Reports invalid request arguments with the ARGUMENT_ERROR code; the parameterless form supplies
 * a default message.
 */
namespace PrireNor.Web.Services.Rest.ExceptionManagement
{
    class ServiceArgumentException : JSONException
    {
        public ServiceArgumentException(string message) : base(message, "ARGUMENT_ERROR") { }
        public ServiceArgumentException() : base("Invalid request arguments.", "ARGUMENT_ERROR") { }
    }
}

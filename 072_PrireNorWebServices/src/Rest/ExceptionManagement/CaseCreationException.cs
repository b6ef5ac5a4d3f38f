/*
 * Signals case creation failures, always carrying the CASE_CREATION_ERROR code string.
 */
namespace PrireNor.Web.Services.Rest.ExceptionManagement
{
    public class CaseCreationException : JSONException
    {
        public CaseCreationException(string message) : base(message, "CASE_CREATION_ERROR") {}
    }
}

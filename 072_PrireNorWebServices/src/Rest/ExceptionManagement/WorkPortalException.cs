/*
 * Service exception whose code is chosen by the caller rather than fixed.
 */
namespace PrireNor.Web.Services.Rest.ExceptionManagement
{
    public class WorkPortalException : JSONException
    {
        public WorkPortalException(string message, string jsonCode) : base(message, jsonCode) { }
    }
}

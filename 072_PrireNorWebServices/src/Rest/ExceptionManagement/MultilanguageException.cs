/*
 * Signals multilanguage failures, always tagged with the MULTILANGUAGE_ERROR code string.
 */
using PrireNor.UI.WFBase;


namespace PrireNor.Web.Services.Rest.ExceptionManagement
{
    public class MultilanguageException : JSONException
    {
        public MultilanguageException(string message) : base(message, "MULTILANGUAGE_ERROR") { }
    }
}

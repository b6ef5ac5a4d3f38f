using PrireNor.Web.Services.Rest.Security.Rules;
using System.Web;

namespace PrireNor.Web.Services.Rest.Security.Errors
{
    /// <summary>
    /// This inteface is used to create errors response (401 -UNAUTHORIZED)
    /// This is localized in the interface for allow API access/use
    /// </summary>
    public interface IOldResponseError
    {

        /// <summary>
        /// enviromentRule carries the class and method attribute flags for the action being
        /// rejected.
        /// </summary>
        void SendResponseError(HttpContext httpContext, IOldAttributeRestActionRule enviromentRule);
    }
}

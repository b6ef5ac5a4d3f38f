/*
 * Validates a request against its IHttpHandler, and writes an unauthorized response into the
 * context as a separate step.
 */
using System.Web;

namespace PrireNor.Web.Services.Rest.Security
{
    interface IHandlerSecurity
    {
        bool ValidateSecurity(HttpContext context,IHttpHandler handler);
        void BuildUnauthorizedResponse(HttpContext context);
    }
}

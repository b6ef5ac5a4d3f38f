/*
 * Maps the "MultiAction" ashx path, for user-authenticated or OAuth2 callers, to a new
 * MultiActionAshxHandler per request.
 */
using System.Web;
using System.Web.UI;
using Prirenor.Web.RestServices.Framework.AshxRedirection.ConcreteAshxHandlers.Interfaces.AshxHandlers;
using Prirenor.Web.RestServices.Framework.GenericRestHandler.Attributes;
using PrireNor.Authentication.CustomAttributes;
using PrireNor.OAuth2.CustomAttributes;

namespace PrireNor.Web.Services.AshxRedirection.MultiAction
{
    [AllowUserAuthenticated]
    [AllowOAuth2]
    [AshxPath("MultiAction")]
    public class MultiActionRedirection : IAshxHandler
    {
        public void HandleRequest(HttpContext context)
        {
            // Calls its overridden ProcessRequest, which adds the operation cache and error
            // logging.
            Page page = new MultiActionAshxHandler();
            page.ProcessRequest(context);
        }
    }
 
}

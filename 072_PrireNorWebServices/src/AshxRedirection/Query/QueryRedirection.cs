/*
 * Maps the "Query" ashx path, open to user-authenticated or OAuth2 callers, to a new
 * QueryHandlerController for each request.
 */
using System.Web;
using System.Web.UI;
using Prirenor.Web.RestServices.Framework.AshxRedirection.ConcreteAshxHandlers.Interfaces.AshxHandlers;
using Prirenor.Web.RestServices.Framework.GenericRestHandler.Attributes;
using PrireNor.Authentication.CustomAttributes;
using PrireNor.OAuth2.CustomAttributes;
using PrireNor.Web.Services.Rest.QueryHandler.Controller;

namespace PrireNor.Web.Services.AshxRedirection.Query
{
    [AllowUserAuthenticated]
    [AllowOAuth2]
    [AshxPath("Query")]
    public class QueryRedirection : IAshxHandler
    {
        public void HandleRequest(HttpContext context)
        {
            // The controller runs as a Page, so its page processing handles the whole request.
            Page page = new QueryHandlerController();
            page.ProcessRequest(context);
        }
    }
}

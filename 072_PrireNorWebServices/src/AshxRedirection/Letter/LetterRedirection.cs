/*
 * Maps the "Letter" ashx path, for user-authenticated or OAuth2 callers, to a new
 * LetterAshxHandler for each request.
 */
using System.Web;
using System.Web.UI;
using Prirenor.Web.RestServices.Framework.AshxRedirection.ConcreteAshxHandlers.Interfaces.AshxHandlers;
using Prirenor.Web.RestServices.Framework.GenericRestHandler.Attributes;
using PrireNor.Authentication.CustomAttributes;
using PrireNor.OAuth2.CustomAttributes;

namespace PrireNor.Web.Services.AshxRedirection.Letter
{
    [AllowUserAuthenticated]
    [AllowOAuth2]
    [AshxPath("Letter")]
    public class LetterRedirection : IAshxHandler
    {
        public void HandleRequest(HttpContext context)
        {
            // A fresh instance per call, matching the handler's IsReusable of false.
            LetterAshxHandler page = new LetterAshxHandler();
            page.ProcessRequest(context);
        }
    }
}

/*
 * Maps the "RenderFile" ashx path, for user-authenticated or OAuth2 callers, to
 * RenderFileAspxHandler's file rendering.
 */
using System.Web;
using Prirenor.Web.RestServices.Framework.AshxRedirection.ConcreteAshxHandlers.Interfaces.AshxHandlers;
using Prirenor.Web.RestServices.Framework.GenericRestHandler.Attributes;
using PrireNor.Authentication.CustomAttributes;
using PrireNor.OAuth2.CustomAttributes;

namespace PrireNor.Web.Services.AshxRedirection.RenderFile
{
    [AllowUserAuthenticated]
    [AllowOAuth2]
    [AshxPath("RenderFile")]
    public class RenderFileRedirection : IAshxHandler
    {
        public void HandleRequest(HttpContext context)
        {
            RenderFileAspxHandler renderFile = new RenderFileAspxHandler();
            // Called directly, so the handler's OnInit and Page_Load do not run on this path.
            renderFile.ProcessRenderFileRequest(context);
        }
    }
}

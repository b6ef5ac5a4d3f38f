/*
 * Maps the "Render/Upload" ashx path, open to user-authenticated or OAuth2 callers, to a new
 * RenderUploadAshxHandler per request.
 */
using System.Web;
using System.Web.UI;
using Prirenor.Web.RestServices.Framework.AshxRedirection.ConcreteAshxHandlers.Interfaces.AshxHandlers;
using Prirenor.Web.RestServices.Framework.GenericRestHandler.Attributes;
using PrireNor.Authentication.CustomAttributes;
using PrireNor.OAuth2.CustomAttributes;

namespace PrireNor.Web.Services.AshxRedirection.RenderUpload
{
    [AllowUserAuthenticated]
    [AllowOAuth2]
    [AshxPath("Render/Upload")]
    public class RenderUploadRedirection : IAshxHandler
    {
        public void HandleRequest(HttpContext context)
        {
            Page page = new RenderUploadAshxHandler();
            // That handler checks the session and accepts only ADDFILE, savefile and
            // SAVEUSERIMAGE.
            page.ProcessRequest(context);
        }
    }
}

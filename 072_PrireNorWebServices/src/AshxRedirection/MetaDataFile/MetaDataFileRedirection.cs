/*
 * Maps the "MetadataFile" ashx path, open to user-authenticated or OAuth2 callers, to a new
 * MetadataFileHandlerController for each request.
 */
using System.Web;
using System.Web.UI;
using Prirenor.Web.RestServices.Framework.AshxRedirection.ConcreteAshxHandlers.Interfaces.AshxHandlers;
using Prirenor.Web.RestServices.Framework.GenericRestHandler.Attributes;
using PrireNor.Authentication.CustomAttributes;
using PrireNor.OAuth2.CustomAttributes;
using PrireNor.Web.Services.Rest.MetadataFileHandler.Ashx.Controller;

namespace PrireNor.Web.Services.AshxRedirection.MetaDataFile
{
    [AllowUserAuthenticated]
    [AllowOAuth2]
    [AshxPath("MetadataFile")]
    public class MetadataFileRedirection : IAshxHandler
    {
        public void HandleRequest(HttpContext context)
        {
            // Runs it through Page.ProcessRequest, so the controller's page processing handles the
            // whole request.
            Page page = new MetadataFileHandlerController();
            page.ProcessRequest(context);
        }
    }
}

/*
 * Maps two ashx paths to metadata controllers, each open to user-authenticated or OAuth2 callers.
 * "MetadataMultiAction" runs its controller inside a registered operation cache, so cached objects
 * can be reused within the request. "Metadata" hands the request straight to its controller with
 * no such cache.
 */
using System.Web;
using System.Web.UI;
using Prirenor.Web.RestServices.Framework.AshxRedirection.ConcreteAshxHandlers.Interfaces.AshxHandlers;
using Prirenor.Web.RestServices.Framework.GenericRestHandler.Attributes;
using PrireNor.Authentication.CustomAttributes;
using PrireNor.Cache;
using PrireNor.OAuth2.CustomAttributes;
using PrireNor.Web.Services.Rest.MetadataHandler.Ashx.Controller;
using PrireNor.Web.Services.Rest.MetadataHandler.Controller;

namespace PrireNor.Web.Services.AshxRedirection.Metadata
{
    [AllowUserAuthenticated]
    [AllowOAuth2]
    [AshxPath("MetadataMultiAction")]
    public class MetadataMultiActionRedirection : IAshxHandler
    {
        public void HandleRequest(HttpContext context)
        {
            try
            {
                // Register cache operation to reuse cached objects
                CCacheManager.RegisterOperationCache();
                InternalProcessRequest(context);
            }
            finally
            {
                // Runs in finally, so the operation cache is released even when the controller
                // throws.
                CCacheManager.UnregisterOperationCache();
            }
        }

        private void InternalProcessRequest(HttpContext context)
        {
            Page page = new MetadataMultiactionHandlerController();
            page.ProcessRequest(context);
        }
    }

    [AllowUserAuthenticated]
    [AllowOAuth2]
    [AshxPath("Metadata")]
    public class MetadataRedirection : IAshxHandler
    {
        public void HandleRequest(HttpContext context)
        {
            // No operation cache is registered on this path.
            Page page = new MetadataHandlerController();
            page.ProcessRequest(context);
        }
    }
}

/*
 * Handles INVALIDATEPAGECACHE without a credential: ProcessRequest asks the current page cache
 * manager to release the previous cache for this context and returns no model, and RenderResult
 * writes nothing.
 */
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.View;

namespace PrireNor.Render.JQuery.Controllers
{
    public class InvalidatePageCacheController : BaseController
    {
        public override AbstractModel ProcessRequest(PrireNorRenderContext renderContext)
        {
            PageCacheFactory.GetCurrentManager().ReleasePreviousPageCache(renderContext);
            return null;
        }

        public override void RenderResult(PrireNorRenderContext renderContext, AbstractModel model)
        {
        }
    }
}

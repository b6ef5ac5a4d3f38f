/*
 * Declares how page caches are kept per render context: finding the previous cache or one by id,
 * adding a cache linked to its predecessor, releasing, purging, recreating and refreshing caches,
 * and persisting a cache id as a string.
 */
using PrireNor.Render.JQuery.View;

namespace PrireNor.Render.JQuery
{
    /// <summary>
    /// Manages the page caches of the render requests
    /// </summary>
    public interface IPageCacheManager
    {
        PageCache GetPreviousPageCache(PrireNorRenderContext context);
        void ReleaseCache(PrireNorRenderContext context, PageCache pageCache);
        void AddPageCache(PrireNorRenderContext context, PageCache previousPageCache, PageCache pageCache);
        void PurgeCache(PrireNorRenderContext context);
        void ReleasePreviousPageCache(PrireNorRenderContext context);
        string PersistCacheId(PrireNorRenderContext context);
        void RecreatePageCache(PrireNorRenderContext context);
        PageCache GetPageCacheById(PrireNorRenderContext context, string id);
        void RefreshPageCache(PrireNorRenderContext context, PageCache pageCache);
    }
}

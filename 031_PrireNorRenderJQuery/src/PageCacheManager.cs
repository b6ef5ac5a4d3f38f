/*
 * Keeps each user's page cache map in the ASP.NET session under
 * Definitions.PAGECACHE_PAGECACHEMAPKEY and forwards the interface operations to that map.
 * GetPageCacheMap is the single way to reach the map; it creates the map on first use, so callers
 * never get null from it. The previous page's cache is found by the id the request carries in
 * Definitions.PAGECACHE_PAGECACHEID. PersistCacheId returns the bare page cache id, which is the
 * same form the lookups use.
 */
#region Imports

using System;
using PrireNor.Cache;
using System.Web;

using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.View;
using Prirenor.Settings;
using PrireNor.Render.JQuery.Model;

#endregion

namespace PrireNor.Render.JQuery
{
    internal class PageCacheManager : IPageCacheManager
    {

        /// <summary>
        /// Static, so one trace logger is shared by every instance.
        /// </summary>
        static RenderTrace _log = new RenderTrace(typeof(PageCacheManager));

        /// <summary>
        /// Return previous page cache
        /// </summary>
        /// <param name="context">Prirenor context</param>
        /// <returns>previous cache</returns>
        PageCache IPageCacheManager.GetPreviousPageCache(PrireNorRenderContext context)
        {
            _log.LogParameters("GetPreviousPageCache", context);
            PageCacheMap pageCacheMap = GetPageCacheMap(context);
            // Null when the request has no page cache id parameter, in which case there is no
            // previous cache and null is returned.
            string pageCacheId = GetRequestedPageCacheId(context.RequestParams);
            PageCache result = null;
            if (pageCacheId != null)
                result = pageCacheMap.GetPageCache(pageCacheId);
            _log.LogReturnValue("GetPreviousPageCache", result);
            return result;
        }

        /// <summary>
        /// Set p_previousCacheId to not keep and return 
        /// </summary>
        /// <param name="renderContext"></param>
        void IPageCacheManager.ReleasePreviousPageCache(PrireNorRenderContext renderContext)
        {
            PageCacheMap pageCacheMap = GetPageCacheMap(renderContext);

            // Called through the interface so it reads the same request id from the same session
            // map; ReleaseCache then changes that session-held map object directly.
            PageCache previousCache = ((IPageCacheManager)this).GetPreviousPageCache(renderContext);

            pageCacheMap.ReleaseCache(previousCache);

        }


        /// <summary>
        /// Releases all the cache context.
        /// </summary>
        /// <param name="context"></param>
        void IPageCacheManager.PurgeCache(PrireNorRenderContext context)
        {
            PageCacheMap pageCacheMap = GetPageCacheMap(context);
            // The parameterless ReleaseCache overload acts on the whole map rather than on one
            // entry.
            pageCacheMap.ReleaseCache();

        }

        /// <summary>
        /// Record new pagecache to the page cache map
        /// </summary>
        /// <param name="context"></param>
        /// <param name="previousPageCache"></param>
        /// <param name="pageCache"></param>
        void IPageCacheManager.AddPageCache(PrireNorRenderContext context, PageCache previousPageCache, PageCache pageCache)
        {
            PageCacheMap pageCacheMap = GetPageCacheMap(context);
            pageCacheMap.AddPageCache(previousPageCache, pageCache);

        }

        void IPageCacheManager.ReleaseCache(PrireNorRenderContext context, PageCache pageCache)
        {
            PageCacheMap pageCacheMap = GetPageCacheMap(context);
            pageCacheMap.ReleaseCache(pageCache);
        }



        string IPageCacheManager.PersistCacheId(PrireNorRenderContext _context)
        {
            // Returns only the id text, with no other parts; GetPreviousPageCache and
            // GetPageCacheById look entries up by an id string of this kind.
            return _context.CurrentPageCache.Id.ToString();
        }

        void IPageCacheManager.RefreshPageCache(PrireNorRenderContext context, PageCache pageCache)
        {
   
        }

        void IPageCacheManager.RecreatePageCache(PrireNorRenderContext context)
        {
            throw new System.NotImplementedException();
        }

        PageCache IPageCacheManager.GetPageCacheById(PrireNorRenderContext context, string id)
        {
            _log.LogParameters("GetPageCacheById", context);
            // Looks up the given id directly instead of reading it from the request as
            // GetPreviousPageCache does.
            PageCache result = GetPageCacheMap(context).GetPageCache(id);
            _log.LogReturnValue("GetPageCacheById", result);
            return result;
        }

        private static PageCacheMap GetPageCacheMap(PrireNorRenderContext context)
        {
            PageCacheMap result = null;
            // When the session has no map, or holds null for the key, a new empty map is stored,
            // so later calls in the same session share that object.
            if (context.Session[Definitions.PAGECACHE_PAGECACHEMAPKEY] != null)
                result = (PageCacheMap)context.Context.Session[Definitions.PAGECACHE_PAGECACHEMAPKEY];
            if (result == null)
            {
                result = new PageCacheMap();
                context.Context.Session[Definitions.PAGECACHE_PAGECACHEMAPKEY] = result;
            }
            return result;
        }

        private static string GetRequestedPageCacheId(System.Collections.Specialized.NameValueCollection requestParams)
        {
            string result = null;
            // Returns null, not an empty string, when the parameter is absent.
            if (requestParams.Get(Definitions.PAGECACHE_PAGECACHEID) != null)
                result = requestParams.Get(Definitions.PAGECACHE_PAGECACHEID);
            return result;
        }
    }
}

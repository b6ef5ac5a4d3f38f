/*
 * Keeps each session's page cache map in the shared global cache instead of session state. The map
 * is stored under region "PGCHMAP", keyed by the session id, with a lifetime of
 * PageCacheMap.GetPageCacheReleaseTimeMin() minutes. Each changing operation loads the map through
 * GetPageCacheMap, changes it, then re-adds it with UpdatePageCacheMap so that the cache entry
 * holds the new state. The read operations only load the map. The previous page cache is found
 * from the id in the request parameter, via GetPageCacheById.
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
    internal class PageCacheManagerGlobalCache : IPageCacheManager
    {
        /// <summary>
        /// Uses the session id as the key, so each session has its own map. When no entry exists,
        /// because none was added or the entry has expired, an empty map is added and returned. For
        /// example, a release time of 20 gives new TimeSpan(0, 20, 0), which is twenty minutes.
        /// </summary>
        private PageCacheMap GetPageCacheMap(PrireNorRenderContext context)
        {
            string key = context.Session.SessionID;
            PageCacheMap result = (PageCacheMap)CCacheManager.GlobalCache.GetData("PGCHMAP", key);
            int expireTime = PageCacheMap.GetPageCacheReleaseTimeMin();
            if (result == null)
            {
                result = new PageCacheMap();
                CCacheManager.GlobalCache.Add("PGCHMAP", key, result, new TimeSpan(0, expireTime, 0), CacheItemPriority.Low);
            }
            return result;
        }


        /// <summary>
        /// Re-adds the map under the same region and session key with the lifetime computed again.
        /// The changing methods call this last, after they alter the map.
        /// </summary>
        private void UpdatePageCacheMap(PrireNorRenderContext context, PageCacheMap pageCacheMap)
        {
            string key = context.Session.SessionID;
            int expireTime = PageCacheMap.GetPageCacheReleaseTimeMin();
            CCacheManager.GlobalCache.Add("PGCHMAP", key, pageCacheMap, new TimeSpan(0, expireTime, 0), CacheItemPriority.Low);
        }


        /// <summary>
        /// Static, so one trace logger is shared by every instance.
        /// </summary>
        static RenderTrace _log = new RenderTrace(typeof(PageCacheManagerGlobalCache));

        /// <summary>
        /// Return previous page cache
        /// </summary>
        /// <param name="context">Prirenor context</param>
        /// <returns>previous cache</returns>
        PageCache IPageCacheManager.GetPreviousPageCache(PrireNorRenderContext context)
        {
            _log.LogParameters("GetPreviousPageCache", context);
            string pageCacheId = GetRequestedPageCacheId(context);

            PageCache result = null;
            if (pageCacheId != null)
            {
                // Goes through GetPageCacheById, which loads the map from the global cache for
                // this lookup.
                result = ((IPageCacheManager)this).GetPageCacheById(context, pageCacheId);
            }
   
            _log.LogReturnValue("GetPreviousPageCache", result);
            return result;
        }

        /// <summary>
        /// Set p_previousCacheId to not keep and return 
        /// </summary>
        /// <param name="context"></param>
        void IPageCacheManager.ReleasePreviousPageCache(PrireNorRenderContext context)
        {
            PageCacheMap pageCacheMap = GetPageCacheMap(context);

            // This loads the map a second time, through GetPreviousPageCache. The release is
            // applied to the map fetched on the line above, and that map is the one written back.
            PageCache previousCache = ((IPageCacheManager)this).GetPreviousPageCache(context);

            pageCacheMap.ReleaseCache(previousCache);
            UpdatePageCacheMap(context, pageCacheMap);

        }


        /// <summary>
        /// Releases all the cache context.
        /// </summary>
        /// <param name="context"></param>
        void IPageCacheManager.PurgeCache(PrireNorRenderContext context)
        {
            PageCacheMap pageCacheMap = GetPageCacheMap(context);
            pageCacheMap.ReleaseCache();
            // Written back after the purge, as in every changing method of this class.
            UpdatePageCacheMap(context, pageCacheMap);
            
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
            UpdatePageCacheMap(context, pageCacheMap);

        }

        void IPageCacheManager.ReleaseCache(PrireNorRenderContext context, PageCache pageCache)
        {
            PageCacheMap pageCacheMap = GetPageCacheMap(context);
            pageCacheMap.ReleaseCache(pageCache);
            this.UpdatePageCacheMap(context, pageCacheMap);
        }


        string IPageCacheManager.PersistCacheId(PrireNorRenderContext _context)
        {
            return _context.CurrentPageCache.Id.ToString();
        }

        void IPageCacheManager.RefreshPageCache(PrireNorRenderContext context, PageCache pageCache)
        {
        }
        void IPageCacheManager.RecreatePageCache(PrireNorRenderContext context)
        {
            throw new System.NotImplementedException();
        }

        PageCache IPageCacheManager.GetPageCacheById(PrireNorRenderContext context, string idPageCache)
        {
            // No trace logging here, unlike the session manager's GetPageCacheById.
            return GetPageCacheMap(context).GetPageCache(idPageCache);
        }

        private static string GetRequestedPageCacheId(PrireNorRenderContext context)
        {
            string result = null;
            // The result stays null when the parameter is absent.
            if (context.RequestParams.Get(Definitions.PAGECACHE_PAGECACHEID) != null)
                result = context.RequestParams.Get(Definitions.PAGECACHE_PAGECACHEID);
            return result;
        }
    }
}

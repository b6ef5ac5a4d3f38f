/*
 * Stores page cache maps in the global cache under region "PAGECACHE", keyed by the session id,
 * with a fixed 15-minute lifetime. Instead of a bare page cache id it gives out a composite
 * "GlobalCacheId:ServerId:PageCacheId". The parsed or newly made PageCacheGCContext is kept on the
 * render context in CurrentPageCacheContext. GetPageCacheMap sets it on its first call and reuses
 * it afterwards, and UpdatePageCacheMap, GetPreviousPageCache and PersistCacheId all read it, so
 * GetPageCacheMap must run first for each context. Changing operations load the map, change it and
 * re-add it.
 */
using System;
using PrireNor.Cache;
using System.Web;

using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.View;
using Prirenor.Settings;
using PrireNor.Render.JQuery.Model;

namespace PrireNor.Render.JQuery
{
    internal class PageCacheManagerGlobalCache_OwnKey: IPageCacheManager
    {
        /// <summary>
        /// Cache region shared by every read and write of the maps in this class.
        /// </summary>
        const string PAGECACHE_PREFIX = "PAGECACHE";
        private PageCacheMap GetPageCacheMap(PrireNorRenderContext context)
        {
            // Later calls on the same context reuse it and load the map by its GlobalCacheId.
            // Unlike the branch below, a missing entry is not recreated here.
            if (context.CurrentPageCacheContext != null)
            {
                string globalCacheId = (context.CurrentPageCacheContext as PageCacheGCContext).GlobalCacheId;
                return (PageCacheMap)CCacheManager.GlobalCache.GetData(PAGECACHE_PREFIX, globalCacheId);
            }
            PageCacheGCContext pageCacheGCContext = null;
            PageCacheMap pageCacheMap = null;

            String pageCacheId = context.RequestParams.Get(Definitions.PAGECACHE_PAGECACHEID);
            if (pageCacheId != null)
            {
                // The GlobalCacheId sent by the client is replaced by the current session id just
                // below, so only ServerId and PageCacheId come from the request. For example,
                // "abc:1:42" in session "xyz" becomes GlobalCacheId "xyz", ServerId "1",
                // PageCacheId "42".
                pageCacheGCContext = this.DeserializeObject(pageCacheId);                        
                context.CurrentPageCacheContext = pageCacheGCContext;
                string globalCacheId = context.Context.Session.SessionID;
                (context.CurrentPageCacheContext as PageCacheGCContext).GlobalCacheId = globalCacheId;

                pageCacheMap = (PageCacheMap)CCacheManager.GlobalCache.GetData(PAGECACHE_PREFIX, globalCacheId);
                if (pageCacheMap == null)
                {
                    pageCacheMap = new PageCacheMap();
                    // UpdatePageCacheMap reads GlobalCacheId from CurrentPageCacheContext, which
                    // is why the context is assigned before this call.
                    this.UpdatePageCacheMap(context, pageCacheMap);
                }
               
            }
            else
            {
                // With no id in the request, a new empty map is added under the session id and the
                // context gets no PageCacheId, so GetPreviousPageCache returns null.
                String globalCacheId = context.Context.Session.SessionID;
                pageCacheMap = new PageCacheMap();
                pageCacheGCContext = new PageCacheGCContext()
                {
                    GlobalCacheId = globalCacheId,
                    PageCacheId = null
                };
                CCacheManager.GlobalCache.Add(PAGECACHE_PREFIX, globalCacheId, pageCacheMap, new TimeSpan(0, 15, 0), CacheItemPriority.Low);
            }
            // Also reached from the first branch, where it assigns the same context that was
            // already set there.
            context.CurrentPageCacheContext = pageCacheGCContext;

            return pageCacheMap;
        }

        /// <summary>
        /// Requires CurrentPageCacheContext to hold a PageCacheGCContext. The lifetime is fixed at
        /// 15 minutes here rather than taken from PageCacheMap.GetPageCacheReleaseTimeMin().
        /// </summary>
        private void UpdatePageCacheMap(PrireNorRenderContext context, PageCacheMap pageCacheMap)
        {
            string globalCacheId = (context.CurrentPageCacheContext as PageCacheGCContext).GlobalCacheId;
            CCacheManager.GlobalCache.Add(PAGECACHE_PREFIX, globalCacheId, pageCacheMap, new TimeSpan(0, 15, 0), CacheItemPriority.Low);
        }

        private String SerializeObject(PageCacheGCContext pageCacheGCContext)
        {      
            // Joins the three parts with ':' in the order DeserializeObject reads them; for
            // example, GlobalCacheId "xyz", ServerId "1" and PageCacheId "42" give "xyz:1:42".
            return pageCacheGCContext.GlobalCacheId.ToString() + ":" + pageCacheGCContext.ServerId.ToString() + ":" + pageCacheGCContext.PageCacheId.ToString();
        }

        private PageCacheGCContext DeserializeObject(String value)
        {
            // Null, empty or whitespace-only input yields null instead of a context.
            if (String.IsNullOrWhiteSpace(value))
                return null;

            // Expects the three-part form that SerializeObject produces; any parts after the third
            // are ignored.
            string[] arrCache = value.Split(':');
            return new PageCacheGCContext()
                {
                    GlobalCacheId = arrCache[0],
                    ServerId = arrCache[1],
                    PageCacheId = arrCache[2],
                };
        }

        /// <summary>
        /// Static, so one trace logger is shared by every instance.
        /// </summary>
        static RenderTrace _log = new RenderTrace(typeof(PageCacheManagerGlobalCache_OwnKey));

        /// <summary>
        /// Return previous page cache
        /// </summary>
        /// <param name="context">Prirenor context</param>
        /// <returns>previous cache</returns>
        PageCache IPageCacheManager.GetPreviousPageCache(PrireNorRenderContext context)
        {
            _log.LogParameters("GetPreviousPageCache", context);
            // Must run before the next line, because it sets CurrentPageCacheContext, whose
            // PageCacheId names the previous page's cache.
            PageCacheMap pageCacheMap = GetPageCacheMap(context);
            string pageCacheId = (context.CurrentPageCacheContext as PageCacheGCContext).PageCacheId;
            PageCache result = null;
            if (pageCacheId != null)
            {
                result = pageCacheMap.GetPageCache(pageCacheId);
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

            // Calls GetPageCacheMap again, which now takes the fast path through the context set
            // by the line above.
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
            // Written back under the context's GlobalCacheId after the change, as in every
            // changing method of this class.
            UpdatePageCacheMap(context, pageCacheMap);

        }

        void IPageCacheManager.ReleaseCache(PrireNorRenderContext context, PageCache pageCache)
        {
            PageCacheMap pageCacheMap = GetPageCacheMap(context);
            pageCacheMap.ReleaseCache(pageCache);
            this.UpdatePageCacheMap(context, pageCacheMap);
        }


        /// <summary>
        /// Holds the parts of the composite id for one render context. ServerId starts as "1" and
        /// in this class is only carried through serialization and deserialization.
        /// </summary>
        [Serializable]
        private class PageCacheGCContext : IPageCacheContext
        {
            public String GlobalCacheId = null;          
            public String PageCacheId = null;
            public String ServerId = "1";
        }


        /// <summary>
        /// Stamps the current page cache id into the context, then returns the serialized
        /// composite, which is the same form GetPageCacheMap parses from the request parameter.
        /// </summary>
        string IPageCacheManager.PersistCacheId(PrireNorRenderContext _context)
        {        
            (_context.CurrentPageCacheContext as PageCacheGCContext).PageCacheId = _context.CurrentPageCache.Id;
            return this.SerializeObject(_context.CurrentPageCacheContext as PageCacheGCContext);
        }

        void IPageCacheManager.RefreshPageCache(PrireNorRenderContext context, PageCache pageCache)
        {
        }

        public void RecreatePageCache(PrireNorRenderContext context)
        {
            throw new System.NotImplementedException();
        }
        void IPageCacheManager.RecreatePageCache(PrireNorRenderContext context)
        {
            throw new System.NotImplementedException();
        }

        PageCache IPageCacheManager.GetPageCacheById(PrireNorRenderContext context, string id)
        {
            throw new System.NotImplementedException();
        }
    }
}

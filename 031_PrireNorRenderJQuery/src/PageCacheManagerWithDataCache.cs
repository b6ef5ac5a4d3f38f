/*
 * Wraps the global storage page cache manager and forwards the IPageCacheManager calls to it,
 * except RecreatePageCache, which is handled here. Each page cache that is added or refreshed is
 * also saved as a serializable PageCacheData snapshot in the "PGCHDATA" data cache region. To
 * recreate a page cache, the snapshot for the requested id and its chain of parent snapshots are
 * fetched and replayed oldest first. Each replay reruns the original action's controller with the
 * saved creation parameters in a temporary render context. It then copies the saved "data"
 * property values back onto the rebuilt controls. A per-id lock keeps concurrent requests from
 * rebuilding the same page cache twice.
 */
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using PrireNor.Cache;
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.View;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Controllers;
using PrireNor.Render.JQuery.Trace;
using PrireNor.BL;

namespace PrireNor.Render.JQuery
{
    internal class PageCacheManagerWithDataCache : IPageCacheManager
    {
        private const string CONTROL_PARAMETER_DATA = "data";

        private static RenderTrace _log = new RenderTrace(typeof(PageCacheManagerWithDataCache));

        /// <summary>
        /// Set on first use of Manager; the recreate path reads this field directly, which works
        /// because RebuildPageCacheSynchronized has already gone through Manager.
        /// </summary>
        private IPageCacheManager _manager;
        private ScopeContextDataBuilder _scopeContextBuilderData;
        
        public PageCacheManagerWithDataCache()
        {
            _scopeContextBuilderData = new ScopeContextDataBuilder();
        }

        private IPageCacheManager Manager
        {
            get
            {
                if (_manager == null)
                {
                    _manager = PageCacheFactory.GetManager(PageCacheFactory.EPageCacheStorageType.GlobalCacheStorage);
                }

                return _manager;
            }
        }

        #region IPageCacheManager Members

        PageCache IPageCacheManager.GetPreviousPageCache(PrireNorRenderContext context)
        {
            return Manager.GetPreviousPageCache(context);
        }

        void IPageCacheManager.ReleasePreviousPageCache(PrireNorRenderContext renderContext)
        {
            Manager.ReleasePreviousPageCache(renderContext);
        }

        void IPageCacheManager.PurgeCache(PrireNorRenderContext context)
        {
            Manager.PurgeCache(context);
        }

        void IPageCacheManager.AddPageCache(PrireNorRenderContext context, PageCache previousPageCache, PageCache pageCache)
        {
            Manager.AddPageCache(context, previousPageCache, pageCache);
            // A request carrying the reuse flag is a replay started by RebuildPageCacheInternal;
            // its snapshot already exists, so it is not rebuilt or overwritten.
            if (context.RequestParams[Definitions.PAGECACHE_REUSEID] == null)
            {
                PageCacheData pcd = BuildPageCacheData(context, pageCache);
                // Stored under the page cache id, the same key that GetPageCacheData reads.
                CCacheManager.DataCache.Put("PGCHDATA", pcd.Id, pcd);
            }
        }

        void IPageCacheManager.ReleaseCache(PrireNorRenderContext context, PageCache pageCache)
        {
            Manager.ReleaseCache(context, pageCache);
        }

        string IPageCacheManager.PersistCacheId(PrireNorRenderContext context)
        {
            return Manager.PersistCacheId(context);
        }

        #endregion

        internal PageCache SetDataToPageCache(PageCache pageCache, PageCacheData pageCacheData)
        {
            // Pairs each saved control with the control of the same GuidRender in the rebuilt
            // page; controls that are gone, or that saved no properties, are skipped.
            foreach (var c in pageCacheData.ControlData.Select(cd => new {cd, c = pageCache.GetControlById(cd.GuidRender)}).Where(c => c.c != null && c.cd.ControlPropertyDataSet.Count > 0))
            {
                SetControlProperties(c.c.Properties, c.cd.ControlPropertyDataSet);
            }

            return pageCache;
        }

        private void SetControlProperties(IReadOnlyList<ControlProperty> properties, List<ControlPropertyData> propertiesData)
        {
            // Names match case-insensitively; ToDictionary throws if two properties share a name
            // ignoring case.
            Dictionary<string, ControlProperty> pd = properties.ToDictionary(p => p.Name, p => p, StringComparer.InvariantCultureIgnoreCase);
            foreach (ControlPropertyData pdata in propertiesData)
            {
                ControlProperty cp;
                if (pd.TryGetValue(pdata.Name, out cp))
                {
                    SetParameterValues(pdata, cp);
                }
            }
        }

        private static void SetParameterValues(ControlPropertyData propertyData, ControlProperty property)
        {
            foreach (KeyValuePair<string, object> pv in propertyData.ParameterValues)
            {
                ParameterValue p;
                // Only parameters that already exist on the rebuilt property are overwritten;
                // saved parameters with no counterpart are ignored.
                if (property.ParameterValues.TryGetValue(pv.Key, out p))
                {
                    p.Value = pv.Value;
                }
            }
        }

        #region IPageCacheManager Members


        void IPageCacheManager.RefreshPageCache(PrireNorRenderContext context, PageCache pageCache)
        {
            Manager.RefreshPageCache(context, pageCache);

            // Same rule as in AddPageCache: replays do not refresh their own snapshot.
            if (context.RequestParams[Definitions.PAGECACHE_REUSEID] == null)
            {
                PageCacheData pcd = BuildPageCacheData(context, pageCache);
                CCacheManager.DataCache.Put("PGCHDATA", pcd.Id, pcd);
            }
        }

        void IPageCacheManager.RecreatePageCache(PrireNorRenderContext context)
        {
            RecreatePageCache(context);
        }

        PageCache IPageCacheManager.GetPageCacheById(PrireNorRenderContext context, string id)
        {
            return Manager.GetPageCacheById(context, id);
        }

        #endregion

        private PageCacheData BuildPageCacheData(PrireNorRenderContext context, PageCache pageCache)
        {
            // Reusing an existing snapshot keeps the creation parameters and action from the first
            // build across refreshes; only a new snapshot takes them from the current request.
            PageCacheData pcd = GetPageCacheData(pageCache.Id);
            if (pcd == null)
            {
                pcd = new PageCacheData();
                // Copied so that later changes to the request collection do not alter the saved
                // parameters.
                pcd.CreationParameters = new NameValueCollection(context.RequestParams);
                pcd.CreationAction = context.RequestParams["h_action"];
            }

            pcd.Id = pageCache.Id;
            ScopeContext sc = pageCache.Context.ScopeContext;
            pcd.ScopeContextData = _scopeContextBuilderData.Build(sc);
            pcd.ControlData = BuildControlDataFromPageCache(pageCache);
            pcd.FormDescription = pageCache.FormDescription;
            pcd.ContextValues = pageCache.ContextValues.ToDictionary(kv => kv.Key, kv => kv.Value);
            // A null parent id marks the root of the chain that RecreatePageCacheInternal walks.
            pcd.ParentPageCacheId = pageCache.ParentPageCache != null ? pageCache.ParentPageCache.Id : null;
            return pcd;
        }

        public void RecreatePageCache(PrireNorRenderContext originalRenderContext)
        {
            CBLClassGenerator.GetAssembly();

            // The id comes from the h_pageCacheId request parameter; with no snapshot for it,
            // nothing is rebuilt.
            PageCacheData pcd = GetPageCacheData(originalRenderContext.RequestParams[Definitions.PAGECACHE_PAGECACHEID]);
            if (pcd != null)
            {
                RecreatePageCacheInternal(originalRenderContext, pcd);
            }
        }

        private void RecreatePageCacheInternal(PrireNorRenderContext originalRenderContext, PageCacheData pageCacheData)
        {
            List<PageCacheData> list = new List<PageCacheData>(new[] {pageCacheData});
            PageCacheData pcdAux = pageCacheData;
            // Walks up the ParentPageCacheId links, and the Id check stops a snapshot that names
            // itself as its parent. Example: C with parent B, whose parent is A, gives the list
            // [C, B, A].
            while (pcdAux.ParentPageCacheId != null && pcdAux.Id != pcdAux.ParentPageCacheId)
            {
                // If an ancestor snapshot has expired from the cache this returns null and the
                // walk stops at the last snapshot found.
                pcdAux = GetPageCacheData(pcdAux.ParentPageCacheId);
                if (pcdAux == null)
                {
                    break;
                }
                list.Add(pcdAux);
            }

            // Replays in reverse order (A, then B, then C), so each parent page cache exists
            // before its child is rebuilt.
            foreach (PageCacheData pcd in list.AsEnumerable().Reverse())
            {
                RebuildPageCacheSynchronized(originalRenderContext, pcd);
            }
        }

        class PageCacheLock
        {
            /// <summary>
            /// Counts the threads holding or waiting on this lock, so the last one can drop the
            /// dictionary entry.
            /// </summary>
            public int NumLocks;
        }

        /// <summary>
        /// Static, so all instances share the per-id locks.
        /// </summary>
        static ConcurrentDictionary<string, PageCacheLock> _pageCachesInProcess = new ConcurrentDictionary<string, PageCacheLock>();

        private void RebuildPageCacheSynchronized(PrireNorRenderContext originalRenderContext, PageCacheData pcd)
        {
            // Double-checked: a cheap check skips the lock when the page cache exists, and a
            // second check inside the lock catches a rebuild finished by another thread while this
            // one waited.
            if (Manager.GetPageCacheById(originalRenderContext, pcd.Id) == null)
            {
                var objl = _pageCachesInProcess.GetOrAdd(pcd.Id, new PageCacheLock());
                // Incremented before locking so that the entry is not removed while this thread
                // still needs it.
                Interlocked.Increment(ref objl.NumLocks);

                lock (objl)
                {
                    if (Manager.GetPageCacheById(originalRenderContext, pcd.Id) == null)
                    {
                        RebuildPageCacheInternal(originalRenderContext, pcd);
                    }
                }
                
                if (Interlocked.Decrement(ref objl.NumLocks) == 0)
                {
                    _pageCachesInProcess.TryRemove(pcd.Id, out objl);
                }
            }
        }

        private void RebuildPageCacheInternal(PrireNorRenderContext originalRenderContext, PageCacheData pcd)
        {
            // Works on a copy of the creation parameters. It flags the request as a reuse and
            // names the id to reuse, so the replay keeps the same page cache id and skips writing
            // a snapshot.
            NameValueCollection requestParams = new NameValueCollection(pcd.CreationParameters);
            requestParams.Set(Definitions.PAGECACHE_REUSEID, Boolean.TrueString);
            requestParams.Set(Definitions.PAGECACHE_REUSEPAGECACHEID, pcd.Id);
            // Parsed case-insensitively; an action name that is not an Actions member throws
            // ArgumentException.
            Actions action = (Actions)Enum.Parse(typeof(Actions), pcd.CreationAction, true);

            StartScopeContextData sci = pcd.ScopeContextData as StartScopeContextData;
            //Rebuild idStartScope parameter
            if (action != Actions.LOADFORM && sci != null)
            {
                requestParams.Add(new NameValueCollection()
                                      {
                                          {"h_idstartscope", sci.IdScope.ToString()}
                                      });
            }

            RecreatePageCache(originalRenderContext, pcd, requestParams, action);
        }

        private PrireNorRenderContext CreateTemporalPrirenorRenderContext(PrireNorRenderContext originalRenderContext)
        {
            // The replay runs on a fake HTTP context derived from the original one, carrying only
            // the original credential.
            return new PrireNorRenderContext(ViewUtil.CreateFakeHttpContext(originalRenderContext.Context))
                       {
                           Credential = originalRenderContext.Credential
                       };

        }

        private PageCacheData GetPageCacheData(string pageCacheId)
        {
            return CCacheManager.DataCache.Get<PageCacheData>("PGCHDATA", pageCacheId);
        }

        private List<ControlData> BuildControlDataFromPageCache(PageCache pageCache)
        {
            List<ControlData> resultList = new List<ControlData>();
            foreach (RenderControl renderControl in pageCache.GetRenderControlList())
            {
                BasicControl basicControl = renderControl as BasicControl;
                if (basicControl != null)
                {

                    // Only properties named exactly "data" (case-sensitive) are saved, and each
                    // parameter is stored as its raw Value.
                    List<ControlPropertyData> propertiesData = basicControl.Properties.Where(p => String.Compare(p.Name, CONTROL_PARAMETER_DATA) == 0)
                        .Select(c => new ControlPropertyData()
                        {
                            Name = c.Name,
                            Value = c.Value,
                            ParameterValues = c.ParameterValues.Select(pv => new { pv.Key, pv.Value }).ToDictionary(s => s.Key, s => s.Value.Value)
                        }).ToList();

                    // Every BasicControl gets an entry, even one with no saved properties;
                    // SetDataToPageCache skips empty entries later.
                    ControlData cd = new ControlData()
                    {
                        GuidRender = renderControl.GuidRender,
                        ControlPropertyDataSet = propertiesData
                    };

                    resultList.Add(cd);
                }
            }

            return resultList;
        }

        private void RecreatePageCache(PrireNorRenderContext originalRenderContext, PageCacheData pageCacheData, NameValueCollection requestParams, Actions action)
        {
            PrireNorRenderContext context = CreateTemporalPrirenorRenderContext(originalRenderContext);
            context.RequestParams = requestParams;
            BaseController controller = ControllerFactory.GetController(context.Credential, action);
            // Running and rendering the controller is what rebuilds the page cache under the
            // reused id.
            var resultModel = controller.ProcessRequest(context);
            controller.RenderResult(context, resultModel);

            PageCache pageCache = this._manager.GetPageCacheById(originalRenderContext, pageCacheData.Id);
            // The saved parameter values are reapplied after the replay and override whatever
            // values the replay produced.
            SetDataToPageCache(pageCache, pageCacheData);

        }
    }
}

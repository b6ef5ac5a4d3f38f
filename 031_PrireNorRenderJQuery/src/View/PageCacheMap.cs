/*
 * Keeps every live PageCache, including inner ones, in one map keyed by id, while the parent and
 * child links live on the PageCache objects. AddPageCache registers a cache under its parent and
 * marks both accessed, and GetPageCache marks each hit as accessed. ReleaseCache drops caches idle
 * longer than twice the release time, detaching, releasing and unindexing their direct inner
 * instances.
 */
namespace PrireNor.Render.JQuery.View
{
	using System;
	using System.Collections.Generic;
	using System.Web.Hosting;
	using System.Web.Configuration;
	using Prirenor.Injection;
	using Prirenor.Settings;
	using PrireNor.Authentication.Service;
	using ServiceLocator = Prirenor.Injection.ServiceLocator;

	/// <summary>
    /// Supports storing active PageCaches
    /// </summary>
    [Serializable]
    class PageCacheMap
    {

        /// <summary>
        /// Flat index of all registered caches; outer and inner caches are stored side by side.
        /// </summary>
        Dictionary<string, PageCache> _pageCacheById;


        public PageCacheMap()
        {
            _pageCacheById = new Dictionary<string, PageCache>();
        }

        internal void AddPageCache(PageCache parentPageCache, PageCache newPageCache)
        {
            if (parentPageCache != null)
            {
                // Only on case in which a PageCache should be already existing
                // is when a container PageCache already exists and an inner PageCache is created,
                // but before creating it, the outer PageCache renders a PageCacheContext responde,
                // so there's a new PageCache for this container and if multiple concurrent calls come together,
                // everytime there is a PageCacheContext respone, a new PageCache is created and added to the PageCacheMap.
                if (parentPageCache.PageCacheExistsInInnerInstances(newPageCache))
                {
                    // Removing a match before adding again keeps the parent at one entry for this
                    // cache.
                    parentPageCache.RemoveInnerInstance(newPageCache);
                }

                parentPageCache.AddInnerInstance(newPageCache);

                parentPageCache.UpdateAccessFlag();
            }

            newPageCache.ParentPageCache = parentPageCache;
            newPageCache.UpdateAccessFlag();
            // The indexer replaces an earlier cache with the same id instead of throwing, as
            // Dictionary.Add would.
            _pageCacheById[newPageCache.Id] = newPageCache;
        }


        public PageCache GetPageCache(string id)
        {
            PageCache result = null;

            // An unknown id returns null; a hit updates its access flag before it is returned.
            if (_pageCacheById.ContainsKey(id))
            {
                result = _pageCacheById[id];
                result.UpdateAccessFlag();
            }

            return result;
        }


        public void Clear()
        {
            _pageCacheById.Clear();
        }

        internal void ReleaseCache()
        {
            var referenceMilliseconds = GetPageCacheReleaseTimeMSec();
            var removables = new List<PageCache>();

            // Expired caches are collected first and released after the loop, because removing
            // entries from a Dictionary while enumerating it throws.
            foreach (var pageCache in _pageCacheById.Values)
            {
                var lastAccessDate = pageCache.LastAccess;
                var elapsedTime = DateTime.Now.Subtract(lastAccessDate);
                var totalMilliseconds = elapsedTime.TotalMilliseconds;
                // With a release time of 21 minutes the limit is 2,520,000 ms, so a cache idle for
                // 43 minutes is released.
                if (totalMilliseconds > referenceMilliseconds)
                {
                    removables.Add(pageCache);
                }
            }

            foreach (var pageCache in removables)
            {
                ReleaseCache(pageCache);
            }
        }

        internal static int GetPageCacheReleaseTimeMin()
        {
            // A PageCacheReleaseTime setting, in minutes, wins when present. Otherwise the
            // authentication service's session timeout plus one is used, so a 20-minute timeout
            // gives 21.
            var settingValue = CSettingsFactory.Settings["PageCacheReleaseTime"];

            var defaultReleseTimeMin = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.
				Service.GetSessionTimeOut() + 1;

            if (!String.IsNullOrEmpty(settingValue))
            {
                defaultReleseTimeMin = Convert.ToInt32(settingValue);
            }

            return defaultReleseTimeMin;
        }

        private static int GetSessionTimeout()
        {
            try
            {
                var sessionStateSection = (SessionStateSection)WebConfigurationManager
                    .OpenWebConfiguration(HostingEnvironment.ApplicationVirtualPath)
                    .GetSection("system.web/sessionState");

                return (int)sessionStateSection.Timeout.TotalMinutes;
            }
            catch
            {
                return 15;
            }
        }

        private static double GetPageCacheReleaseTimeMSec()
        {
            var releaseTimeMin = GetPageCacheReleaseTimeMin();
            // Converts minutes to milliseconds and doubles the result: 15 minutes gives 1,800,000
            // ms.
            return (1000d * releaseTimeMin * 60d * 2d);
        }

        internal void ReleaseCache(PageCache pageCache)
        {
            // A null cache is ignored, and a cache missing from the map is still released.
            if (pageCache != null)
            {
                if (_pageCacheById.ContainsKey(pageCache.Id))
                {
                    _pageCacheById.Remove(pageCache.Id);
                }
                // Always reads index 0 and depends on RemoveInnerInstance shrinking the list. Only
                // direct inner instances are removed from the map here.
                while (pageCache.InnerInstances.Count > 0)
                {
                    var innerInstance = pageCache.InnerInstances[0];
                    innerInstance.ParentPageCache = null;
                    innerInstance.Release();
                    pageCache.RemoveInnerInstance(innerInstance);
                    if (_pageCacheById.ContainsKey(innerInstance.Id))
                    {
                        _pageCacheById.Remove(innerInstance.Id);
                    }
                }

                pageCache.Release();
            }
        }
    }
}

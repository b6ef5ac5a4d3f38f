/*
 * Thin injectable wrapper over query-form storage. It reads a user's stored forms through a new
 * CWPQuery, saves them through the QueryForms data service, and clears that user's cached
 * query-form entries.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using PrireNor.Cache;
using PrireNor.UI.WFBiz;
using Prirenor.BusinessEntities.Forms;
using Prirenor.DataServices;
using Prirenor.Injection.Attributes;

namespace PrireNor.Web.Services.Rest.QueryFormHandler.Utils
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class StoredQueryFormsMethods : IStoredQueryFormsMethods
    {
        public List<StoredQueryForm> GetStoredQueryForms(int userId, out Lazy<List<int>> queryFormsSharedWithMe)
        {
            return new CWPQuery().GetStoredQueryForms(userId, out queryFormsSharedWithMe);
        }

        public int CreateOrUpdateStoredQueryForm(StoredQueryForm storedQueryForm)
        {
            return DataContext.QueryForms.CreateOrUpdateStoredQueryForm(storedQueryForm);
        }

        public void CleanGlobalQueryCache(int idUser)
        {
            // The key is the user id plus the current thread's UI culture name; user 7 under es-ES
            // gives "7_es-ES". Entries cached under other cultures are not removed.
            string cacheKey = string.Format("{0}_{1}", idUser, Thread.CurrentThread.CurrentUICulture.Name);
            CCacheManager.GlobalCache.Remove("QFU", cacheKey);
            cacheKey = string.Format("{0}_{1}", idUser, Thread.CurrentThread.CurrentUICulture.Name);
            CCacheManager.GlobalCache.Remove("QFUN", cacheKey);
        }
    }
}

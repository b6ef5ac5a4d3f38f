/*
 * Static pass-through to the data context's render cache. Each method hands its arguments to the
 * BARenderCache member of similar name and returns any result unchanged. The class holds no state
 * and adds no caching, checks or call order of its own. It covers render caches per form and
 * language, render data, offline change sets, offline renders and offline access records. Only
 * findBARenderCache changes an argument, turning the form id string into a Guid first.
 */
using System;
using Prirenor.BusinessEntities.Forms;
using Prirenor.BusinessEntities;
using System.Collections.Generic;

namespace PrireNor.Render.JQuery.Model
{
    using static Prirenor.DataServices.DataContext; // BARenderCache: the data context's facade (the 030 class of that name is written in full)
    public class BAFormFacade
    {
        /// <summary>
        /// new Guid(string) needs valid Guid text, such as 32 hex digits with or without hyphens or
        /// braces. A null string throws ArgumentNullException and malformed text throws
        /// FormatException, both before the cache is reached.
        /// </summary>
        internal static Prirenor.BusinessEntities.Forms.BARenderCache findBARenderCache(String guidBAForm, int? idLanguage)
        {
            return BARenderCache.GetBARenderCache(new Guid(guidBAForm), idLanguage);
        }

        public static void DeleteRenderCache()
        {
            BARenderCache.DeleteRenderCache();
        }

        /// <summary>
        /// Forwards to CreateOrUpdateBARender under a shorter name. Being internal, it can be
        /// called only from this assembly.
        /// </summary>
        internal static void CreateOrUpdate(Prirenor.BusinessEntities.Forms.BARenderCache cache)
        {
            BARenderCache.CreateOrUpdateBARender(cache);
        }

        public static void CreateOrUpdateBARenderData(BARenderData cache)
        {
            BARenderCache.CreateOrUpdateBARenderData(cache);
        }

        public static Dictionary<int, BARenderData> GetBARenderData(int? idLanguage)
        {
            return BARenderCache.GetBARenderData(idLanguage);
        }

        public static void DisableBAOfflineChangeSetByRenderData(int idBaRenderData)
        {
            BARenderCache.DisableBAOfflineChangeSetByRenderData(idBaRenderData);
        }

        public static BARenderData GetBAOfflineChangeSetByIdChangeSet(int idChangeSet, int idUser)
        {
            return BARenderCache.GetBAOfflineChangeSetByIdChangeSet(idChangeSet, idUser);
        }

        public static void CreateOrUpdateBAOfflineChangeSet(BAOfflineChangeSet cache)
        {
            BARenderCache.CreateOrUpdateBAOfflineChangeSet(cache);
        }

        public static int GetNextChangeSetUser(int idUser)
        {
            return BARenderCache.GetNextChangeSetUser(idUser);
        }

        public static Dictionary<int, BARenderData> GetBAOfflineChangeSet(int? idLanguage, int idUser)
        {
            return BARenderCache.GetBAOfflineChangeSet(idLanguage, idUser);
        }

        public static BAOfflineChangeSet GetBAOfflineChangeSetByRenderData(int idBaRenderData, int idUser)
        {
            return BARenderCache.GetBAOfflineChangeSetByRenderData(idBaRenderData, idUser);
        }

        public static BAOfflineChangeSet GetNextUserChangeSet(int idChangeSet, int idUser)
        {
            return BARenderCache.GetNextUserChangeSet(idChangeSet, idUser);
        }

        public static BAOfflineChangeSet GetBAOfflineChangeSetById(int idChangeSet)
        {
            return BARenderCache.GetBAOfflineChangeSetById(idChangeSet);
        }


        public static void CreateOrUpdateBAOffRender(BAOffRender cache)
        {
            BARenderCache.CreateOrUpdateBAOffRender(cache);
        }

        /// <summary>
        /// Forwards to CreateOrUpdateBAOffAccess; the wrapper's name drops the Off of the target's
        /// name.
        /// </summary>
        public static void CreateOrUpdateBAAccess(BAOffAccess cache)
        {
            BARenderCache.CreateOrUpdateBAOffAccess(cache);
        }

        public static BAOffAccess GetBAOfflineAccess(int idWorkFlow, int idWFClass, int idUser)
        {
            return BARenderCache.GetBAOfflineAccess(idWorkFlow, idWFClass, idUser);
        }

        public static BAOffAccess GetBAOfflineAccessByChangeSet(int idChangeSet)
        {
            return BARenderCache.GetBAOfflineAccessByChangeSet(idChangeSet);
        }
    }
}

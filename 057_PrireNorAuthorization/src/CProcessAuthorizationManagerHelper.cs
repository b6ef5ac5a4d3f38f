using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.Metadata.Cache;
using PrireNor.Authorization.Services;
using PrireNor.Defs;
using System.Collections.Generic;

namespace PrireNor.Authorization
{
    /// <summary>
    /// Lazy service locator for CProcessAuthorizationManagerHelper
    /// </summary>
    public class CProcessAuthorizationManagerHelperServiceLocator : Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<ICProcessAuthorizationManagerHelper> { }

    /// <summary>
    /// One instance per thread.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class CProcessAuthorizationManagerHelper : ICProcessAuthorizationManagerHelper
    {
        /// <summary>
        /// Arma y retorna la lista de ID's de clases de proceso en el sistema
        /// </summary>
        /// <param name="bAll">Indica si so procesos por defecto</param>
        /// <param name="cacheManager">Clase intermediaria para el manejo del cache</param>
        /// <param name="oDA">Interface del servicio agencia de datos para la interaccion con la base de datos</param>
        /// <returns></returns>
        public List<WfClassIds> GetWfClassItems(bool bAll, ICacheManager cacheManager, IProcessAuthorizationManagerService oDA)
        {
            // Both lists are kept in the "WFCLS" region: "WfClassAll" for every class and "WFCLS"
            // for the filtered one.
            var wfClassCacheKey = bAll ? "WfClassAll" : "WFCLS";
            var wfClassCache = cacheManager.GetData<List<WfClassIds>>("WFCLS", wfClassCacheKey);
            if (wfClassCache == null)
            {
                // When bAll is false, the full list is loaded only if "WfClassAll" is not cached
                // yet, so both keys come from the same data source.
                if (bAll || cacheManager.GetData<List<WfClassIds>>("WFCLS", "WfClassAll") == null)
                {
                    wfClassCache = oDA.GetWFClassItems();
                    cacheManager.Add("WFCLS", "WfClassAll", wfClassCache);
                }

                if (!bAll)
                {
                    wfClassCache = cacheManager.GetData<List<WfClassIds>>("WFCLS", "WfClassAll");
                    // The cached "WFCLS" entry keeps only classes that are active and not deleted;
                    // "WfClassAll" keeps every class.
                    wfClassCache = wfClassCache.FindAll(p => (!p.Deleted) && (p.Active));
                    cacheManager.Add("WFCLS", "WFCLS", wfClassCache);
                }
            }

            return wfClassCache;
        }

        public List<int> GetWFClassAuthorizedItems(ICredential oCredential, AuthorizationPermissionType oAuthorizationPermission, AuthorizationObjectType oObjectType, bool bAll, ICacheManager cacheManager, ref string authorizedItemsVSubProc)
        {
            var cacheKeyCurrentCredential = bAll ? "AuthorizedItemsVSubProcAll" : "AuthorizedItemsVSubProc";
            // The key is built per user, permission, object type and the bAll flag, and handed
            // back through the ref parameter so the caller can store its result under it. Example:
            // "AuthorizedItemsVSubProc-42-CaseView-Process".
            authorizedItemsVSubProc = $"{cacheKeyCurrentCredential}-{oCredential.UserId}-{oAuthorizationPermission}-{oObjectType}";
            // Returns null when nothing is cached, and callers take that as the signal to compute
            // the list.
            return cacheManager.GetData <List<int>> ("AuthorizedItemsVSubProc", authorizedItemsVSubProc);
        }
    }
}

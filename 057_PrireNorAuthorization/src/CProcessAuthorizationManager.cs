using Prirenor.BusinessEntities.Processes;
using Prirenor.DataServices;
using Prirenor.Injection;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.Metadata.Cache;
using PrireNor.Authorization.Services;
using PrireNor.Cache;
using PrireNor.Defs;
using System.Collections.Generic;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Authorization
{
    //******
    //Singleton
    public class CProcessAuthorizationManager : CObjectAuthorizationManager
    {
        /// <summary>
        /// Singleton with no bound object; every check passes a class GUID.
        /// </summary>
        private CProcessAuthorizationManager() : base(AuthorizationObjectType.WfClass, -1)
        {
        }

        public static CProcessAuthorizationManager GetProcessAuthorizationManager()
        {
            return m_oProcessAuthorizationManager;
        }

        private static readonly CProcessAuthorizationManager m_oProcessAuthorizationManager = new CProcessAuthorizationManager();

        /// <summary>
        /// Arma y retorna la lista de clases de proceso en el sistema
        /// </summary>
        /// <param name="bAll">Indica si se filtran las clases por las activas</param>
        /// <returns>Lista de clases de proceso </returns>
        private List<WfClassIds> GetWfClassItems(bool? bAll = false)
        {
            var service = new ProcessAuthorizationManagerService();
            // bAll is read with .Value, so passing null throws; the default is false, meaning only
            // active, not deleted classes.
            var result = ServiceLocator.GlobalLazyComponentForLegacyCode<ICProcessAuthorizationManagerHelper>.Service.GetWfClassItems(bAll.Value, ServiceLocator.GlobalLazyComponentForLegacyCode<ICacheManager>.Service, service);
            return result;
        }

        /// <summary>
        /// Gets the workflow classes that the credential specified has authority to
        /// Only the active workflow classes will be returned
        /// </summary>
        /// <param name="oCredential"></param>
        /// <returns></returns>
        public List<int> GetWFClassAuthorizedItems(ICredential oCredential)
        {
            var iWfClassIDs = new List<int>();
            var oWfClassIds = GetWfClassItems();

            foreach (var oWfClassId in oWfClassIds)
            {
                // With no object type given, this checks _objectType, which is Process.
                if (IsPermissionGranted(oCredential, AuthorizationPermissionType.ViewData, oWfClassId.Guid))
                    iWfClassIDs.Add(oWfClassId.Id);
            }

            return iWfClassIDs;
        }
        /// <summary>
        /// Gets the base workflow classes that the process filters has authority to. 
        /// Do not considerer sub process classes 
        /// Only the active workflow classes will be returned
        /// </summary>
        /// <param name="oCredential"></param>
        /// <returns></returns>
        public List<int> GetProcessFiltersAuthorizedItems(ICredential oCredential)
        {

            var iWfClassIDs = new List<int>();
            var oWfClassIds = GetWfClassItems();

            foreach (var oWfClassId in oWfClassIds)
            {
                // Checks against the ProcessFilter object type with the class GUID, not against
                // Process.
                if (IsPermissionGranted(oCredential, AuthorizationPermissionType.ViewProcessFilter, oWfClassId.Guid, AuthorizationObjectType.ProcessFilter))
                    iWfClassIDs.Add(oWfClassId.Id);
            }

            return iWfClassIDs;
        }

        /// <summary>
        /// Gets the workflow classes that the credential specified has authority to, with inheritance of configuration
        /// if the base process does not have configuration but the bpm has, the configuration items will be considered
        /// Only the active workflow classes will be returned
        /// </summary>
        /// <param name="oCredential"></param>
        /// <returns></returns>
        public List<int> GetWFClassAuthorizedItems(ICredential oCredential, AuthorizationPermissionType oAuthorizationPermission, AuthorizationObjectType oObjectType)
        {
            var iWfClassIds = new List<int>();
            // Cached under the user ID (the key user changes clear) in a map keyed by the
            // permission and the object type.
            var sPermissionKey = string.Format("{0}-{1}", oAuthorizationPermission, oObjectType);
            var oUserCache = CCacheManager.GlobalCache.GetData("WFCLSAUTH", oCredential.UserId.ToString()) as Dictionary<string, List<int>>;
            List<int> oCache;
            if (oUserCache != null && oUserCache.TryGetValue(sPermissionKey, out oCache))
            {
                return oCache;
            }

            var oWfClassIdsUncache = GetWfClassItems();

            foreach (var oWfClassId in oWfClassIdsUncache)
            {
                if (IsPermissionGranted(oCredential, oAuthorizationPermission, oWfClassId.Guid, oObjectType))
                {
                    iWfClassIds.Add(oWfClassId.Id);
                    // Passes iWfClassIds itself, so the helper adds authorized sub classes to this
                    // list directly and uses it to avoid visiting a class twice.
                    var children = GetSubWFClassesOfAuthorizedItem(oWfClassId.Id, iWfClassIds, oCredential, oAuthorizationPermission, oObjectType);

                    foreach (var idSubItem in children)
                    {
                        // Mostly redundant, because the helper returns the same list; it stops
                        // duplicates if that ever changes.
                        if (!iWfClassIds.Contains(idSubItem))
                        {
                            iWfClassIds.Add(idSubItem);
                        }
                    }
                }
            }
            // A new map is stored, so a map already handed to another thread is never changed.
            var oNewUserCache = oUserCache == null ? new Dictionary<string, List<int>>() : new Dictionary<string, List<int>>(oUserCache);
            oNewUserCache[sPermissionKey] = iWfClassIds;
            CCacheManager.GlobalCache.Add("WFCLSAUTH", oCredential.UserId.ToString(), oNewUserCache, CacheItemPriority.Normal);
            return iWfClassIds;
        }

        /// <summary>
        /// Gets the workflow classes that the credential specified has authority to, with inheritance of configuration
        /// if the base process does not have configuration but the sub process has, the configuration items will be considered
        /// or if the base process does not have the configuration but the subworkflow has, the configuration items will be considered.
        /// </summary>
        /// <param name="oCredential"></param>
        /// <returns></returns>
        public List<int> GetWFClassAuthorizedItems(ICredential oCredential, AuthorizationPermissionType oAuthorizationPermission, AuthorizationObjectType oObjectType, bool bVerifyAuthtoOnlySubProcAccess, bool bAll)
        {
            string authorizedItemsVSubProc = null;
            // Fills authorizedItemsVSubProc with the cache key used for the store below; a cache
            // hit returns without computing anything.
            var iWfClassIds = ServiceLocator.GlobalLazyComponentForLegacyCode<ICProcessAuthorizationManagerHelper>.Service.GetWFClassAuthorizedItems(oCredential, oAuthorizationPermission, oObjectType, bAll, ServiceLocator.GlobalLazyComponentForLegacyCode<ICacheManager>.Service, ref authorizedItemsVSubProc);
            // Get the workflow class item from cache
            if (iWfClassIds != null)
            {
                return iWfClassIds;
            }

            iWfClassIds = new List<int>();
            var oWfClassIdsUncache = GetWfClassItems(bAll);

            foreach (var oWfClassId in oWfClassIdsUncache)
            {
                if (IsPermissionGranted(oCredential, oAuthorizationPermission, oWfClassId.Guid, oObjectType))
                {
                    var ignoreBaseProcess = true;
                    
                    if (bVerifyAuthtoOnlySubProcAccess)
                    {
                        // Get the workflow classes for each workflow class to consider
                        WorkflowClass workflowClass = DataContext.Processes.GetWorkflowClassById(oWfClassId.Id);

                        // When the check is on, a class marked OnlySubProcessAccess is left out
                        // itself, but its authorized sub classes are still added.
                        if (workflowClass != null && workflowClass.WorkflowAccessType == WorkflowAccessType.OnlySubProcess)
                        {
                            ignoreBaseProcess = false;
                        }
                    }

                    if (ignoreBaseProcess)
                    {
                        iWfClassIds.Add(oWfClassId.Id);
                    }

                    // subWorkflowClasses are the sub process / related process classes (Sub workflow class)
                    var subWorkflowClasses = GetSubWFClassesOfAuthorizedItem(oWfClassId.Id, iWfClassIds, oCredential, oAuthorizationPermission, oObjectType);

                    foreach (var idSubItem in subWorkflowClasses)
                    {
                        if (!iWfClassIds.Contains(idSubItem))
                        {
                            iWfClassIds.Add(idSubItem);
                        }
                    }

                    // subWorkflowClassesByWorkflows are the related process classes bt the workflows of the workflow class(Sub Workflow class)
                    var subWorkflowClassesByWorkflows = GetSubWorkflowClassesOfAuthorizedItem(oWfClassId.Id, iWfClassIds, oCredential, oAuthorizationPermission, oObjectType);

                    foreach (var idSubItem in subWorkflowClassesByWorkflows)
                    {
                        if (!iWfClassIds.Contains(idSubItem))
                        {
                            iWfClassIds.Add(idSubItem);
                        }
                    }
                   
                }
            }

            // Stored under the key built by the helper, so it includes the user, permission, type
            // and bAll.
            CCacheManager.GlobalCache.Add("AuthorizedItemsVSubProc", authorizedItemsVSubProc, iWfClassIds, CacheItemPriority.Normal);
            return iWfClassIds;
        }

        /// <summary>
        /// Gets the workflow classes that the credential specified has authority to, without inheritance of configuration
        /// no matter what the configuration is in the sub classes
        /// </summary>
        /// <param name="oCredential"></param>
        /// <returns></returns>
        public List<int> GetWFClassAuthorizedItemsWithoutInheritance(ICredential oCredential, AuthorizationPermissionType oAuthorizationPermission, AuthorizationObjectType oObjectType)
        {
            var iWfClassIDsFiltered = new List<int>();
            // The "WithoutInheritance_" prefix keeps these results apart from the inherited ones
            // in the same cache region.
            var cacheKeyCurrentCredential = string.Format("WithoutInheritance_{0}-{1}-{2}-{3}", "AuthorizedItemsVSubProc", oCredential.UserId, oAuthorizationPermission, oObjectType);
            var oCache = (List<int>)CCacheManager.GlobalCache.GetData("AuthorizedItemsVSubProc", cacheKeyCurrentCredential);
            if (oCache != null)
            {
                return oCache;
            }

            // Get the workflow class item from cache
            var oWfClassIds = GetWfClassItems();

            foreach (var oWfClassId in oWfClassIds)
            {
                if (IsPermissionGranted(oCredential, oAuthorizationPermission, oWfClassId.Guid, oObjectType))
                {
                    iWfClassIDsFiltered.Add(oWfClassId.Id);
                }
            }
            CCacheManager.GlobalCache.Add("AuthorizedItemsVSubProc", cacheKeyCurrentCredential, iWfClassIDsFiltered, CacheItemPriority.Normal);
            return iWfClassIDsFiltered;
        }

        //subWorkflowClasses are the sub process / related process classes (Sub workflow class)
        private List<int> GetSubWFClassesOfAuthorizedItem(int iWfClass, List<int> reentrance, ICredential oCredential, AuthorizationPermissionType oAuthorizationPermission, AuthorizationObjectType oObjectType)
        {
            // Not a copy: every item is added to the caller's list, and that list is also what
            // stops cycles. Example: if A has sub class B and B has sub class A, A is already
            // present, so recursion ends.
            var subWorkflowClasses = reentrance;
            var service = new ProcessAuthorizationManagerService();
            var subWorkflowClassesfromDb = service.GetSubWFClassItems(iWfClass);

            foreach (var item in  subWorkflowClassesfromDb)
            {
                // Unauthorized sub classes are skipped along with their own children, so access
                // never passes through a denied class.
                if (!subWorkflowClasses.Contains(item) && IsPermissionGranted(oCredential, oAuthorizationPermission, service.GetWfClassGuidById(item), oObjectType))
                {
                    subWorkflowClasses.Add(item);
                    subWorkflowClasses = GetSubWFClassesOfAuthorizedItem(item, subWorkflowClasses, oCredential, oAuthorizationPermission, oObjectType);
                }
            }

            return subWorkflowClasses;
        }

        //subWorkflowClassesByWorkflows are the related process classes bt the workflows of the workflow class(Sub Workflow class)
        private List<int> GetSubWorkflowClassesOfAuthorizedItem(int iWfClass, List<int> reentrance, ICredential oCredential, AuthorizationPermissionType oAuthorizationPermission, AuthorizationObjectType oObjectType)
        {
            var subWorkflowClasses = reentrance;
            var service = new ProcessAuthorizationManagerService();
            var subWorkflowClassesfromDb = service.GetSubWorkflowItems(iWfClass);

            foreach (var item in subWorkflowClassesfromDb)
            {
                Workflow oWorkflow = DataContext.Processes.GetWorkflow(item);
                int wfClassNewItem = 0;
                // A missing workflow leaves the class ID at 0, which the check below skips.
                if (oWorkflow != null)
                {
                    wfClassNewItem = oWorkflow.IdWorkflowClass;
                }
                if (wfClassNewItem > 0 && !subWorkflowClasses.Contains(wfClassNewItem) && IsPermissionGranted(oCredential, oAuthorizationPermission, service.GetWfClassGuidById(wfClassNewItem), oObjectType))
                {
                    subWorkflowClasses.Add(wfClassNewItem);
                    // From a class found through a workflow, recursion follows sub classes only,
                    // not that class's own workflows.
                    subWorkflowClasses = GetSubWFClassesOfAuthorizedItem(wfClassNewItem, subWorkflowClasses, oCredential, oAuthorizationPermission, oObjectType);
                }
                
            }

            return subWorkflowClasses;
        }

        /// <summary>
        /// Always false, so process classes need an explicit Allow.
        /// </summary>
        public override bool HasFullControl(ICredential oCredential)
        {
            return false;
        }
    }
}

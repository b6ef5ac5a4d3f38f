/*
 * Answers authorization questions for one credential at a time. Most checks build a fresh
 * UserAuthorization for the credential and pass the call on; process checks go to the process
 * authorization manager, and object checks go to the located IWebAppAuthorizationManager. Guids
 * from callers are turned into integer ids with single-value queries on APPLICATION, WORKFLOW,
 * WFCLASS and WFUSER before the check runs. Category lists read an application's category table
 * and keep two kinds of row: processes the user holds the permission on, and categories that lead
 * to one of them. The tree methods repeat this level by level from parent 0, and nothing is kept
 * between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using PrireNor.Authorization;
using PrireNor.Defs.Authorization;
using PrireNor.WFES.ProcessEngine.AdhocProcesses;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Defs;
using PrireNor.Defs.ValueObjects;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.Metadata;
using PrireNor.WFES;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the authorization: the per-user checks are handed on to 057's
    /// <see cref="UserAuthorization"/> built for the given credential, its entity and process
    /// managers and 070's <see cref="IWebAppAuthorizationManager"/>; applications, categories and
    /// processes come from 017.
    /// </summary>
    public class CBLAuthorization : IBLAuthorization
    {
        /// <summary>
        /// Permissions come from a manager built for this entity and object type; the credential is
        /// only passed to the final call. objectType defaults to ParametricEntities.
        /// </summary>
        public EntityPermissions GetEntityPermissions(ICredential oCredential, int idEntity, AuthorizationObjectType objectType = AuthorizationObjectType.ParametricEntities)
        {
            return new CEntityAuthorizationManager(idEntity, objectType).GetEntityPermissions(oCredential);
        }

        public QueryFormPermissions GetQueryFormPermissions(ICredential oCredential, int idQueryForm)
        {
            return new UserAuthorization(oCredential).GetQueryFormPermissions(idQueryForm);
        }

        public QueryFormPermissions GetQueryFormPermissions(ICredential oCredential, Guid guidQueryForm)
        {
            return new UserAuthorization(oCredential).GetQueryFormPermissions(guidQueryForm);
        }

        public ArrayList GetPageAccess(ICredential oCredential)
        {
            return new UserAuthorization(oCredential).GetPageAccess();
        }

        public ArrayList GetAdministrableEntities(ICredential oCredential)
        {
            return new UserAuthorization(oCredential).GetAdministrableEntities();
        }

        public DataTable GetAdministrableEntitiesList(ICredential oCredential)
        {
            // The entity facade's administrable entities are handed in as the candidate list,
            // which UserAuthorization then narrows for this user.
            return new UserAuthorization(oCredential).GetAdministrableEntitiesList(new CBLEntity().GetAdministrableEntities());
        }

        public bool HasAccessToObject(Guid objectGuid, ICredential credential, AuthorizationObjectType objectType, AuthorizationPermissionType permission)
        {
            // Only an Allow status counts as access; every other status from IsPermissionGranted
            // gives false.
            return IsPermissionGranted(objectType, objectGuid, permission, credential) == AuthorizationJsonPermissionStatus.Allow;
        }

        public bool HasAccessToPage(ICredential oCredential, AuthorizationPages oPage)
        {
            return new UserAuthorization(oCredential).HasAccess(oPage);
        }

        public bool HasAccessToApplication(ICredential credential, Guid? guidApplication)
        {
            // Without an application there is nothing to refuse; else the application must be one the user may see.
            if (!guidApplication.HasValue)
            {
                return true;
            }
            // GetAuthorizedApplications holds integer ids, so the guid is turned into the
            // application's id before the lookup.
            int idApplication = BLData.Int("SELECT idApplication FROM APPLICATION WHERE guidApplication = @guidApplication", "@guidApplication", guidApplication.Value);
            return new UserAuthorization(credential).GetAuthorizedApplications().Contains(idApplication);
        }

        public ArrayList GetWfClassAuthorizedItems(ICredential oCredential)
        {
            return new UserAuthorization(oCredential).GetWfClassAuthorizedItems();
        }

        public ArrayList GetWfClassAuthorizedItems(ICredential oCredential, AuthorizationPermissionType oAuthorizationPermission, AuthorizationObjectType oObjectType)
        {
            // Wraps the manager's id list in an ArrayList for callers that take the non-generic
            // type.
            return new ArrayList(Processes.GetWFClassAuthorizedItems(oCredential, oAuthorizationPermission, oObjectType));
        }

        public ArrayList GetWFClassAuthorizedItemsWithoutInheritance(ICredential oCredential, AuthorizationPermissionType oAuthorizationPermission, AuthorizationObjectType oObjectType)
        {
            return new ArrayList(Processes.GetWFClassAuthorizedItemsWithoutInheritance(oCredential, oAuthorizationPermission, oObjectType));
        }

        public ArrayList GetWfClassAuthorizedItems(ICredential oCredential, AuthorizationPermissionType oAuthorizationPermission, AuthorizationObjectType oObjectType, bool bVerifyAuthtoOnlySubProcAccess, bool? bAll = false)
        {
            // A null bAll is passed on as false.
            return new ArrayList(Processes.GetWFClassAuthorizedItems(oCredential, oAuthorizationPermission, oObjectType, bVerifyAuthtoOnlySubProcAccess, bAll ?? false));
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<int> GetAuthorizedApplications(ICredential oCredential)
        {
            return new UserAuthorization(oCredential).GetAuthorizedApplications();
        }

        public List<PrireNor.Defs.WFES.CApplicationVO> GetUserAuthorizedApplications(ICredential oCredential, bool loadDummyApp = false)
        {
            // The applications (017) the user may see (057), with the ad hoc processes' placeholder when asked for.
            ReadOnlyCollection<int> authorized = new UserAuthorization(oCredential).GetAuthorizedApplications();
            // Keeps the order of the application collection. Contains on the read-only collection
            // scans it once per application.
            List<PrireNor.Defs.WFES.CApplicationVO> applications = CProcessDefinitionManager.getApplications().Items.Where(application => authorized.Contains(application.Id)).ToList();
            if (loadDummyApp)
            {
                // The placeholder is appended after the real applications and carries id 0 and an
                // empty guid.
                applications.Add(new CBLApplication().GetDummyAplicationForAdhocProcessWithoutCategory());
            }
            return applications;
        }

        public List<PrireNor.Defs.WFES.CCategoryVO> GetUserCategories(ICredential oCredential, int idApplication, int idParentCategory)
        {
            return GetUserCategories(oCredential, idApplication, idParentCategory, false);
        }

        public List<PrireNor.Defs.WFES.CCategoryVO> GetUserCategories(ICredential oCredential, int idApplication, int idParentCategory, bool onlyProcess)
        {
            // Applies the defaults: no start-event filter, the NewCase permission on WfClass
            // objects, and both categories and processes in the result.
            return GetUserCategories(oCredential, idApplication, idParentCategory, onlyProcess, false, AuthorizationPermissionType.NewCase, AuthorizationObjectType.WfClass);
        }

        public List<PrireNor.Defs.WFES.CCategoryVO> GetUserCategories(ICredential oCredential, int idApplication, int idParentCategory, bool onlyProcess, bool filterStartEvents, AuthorizationPermissionType permissionType, AuthorizationObjectType authObjecttype)
        {
            // Reads the application's whole category data on every call. idParentCategory only
            // filters the rows afterwards, inside UserCategories.
            return UserCategories(oCredential, CApplicationUtils.GetCategory(idApplication, true, false, filterStartEvents), idParentCategory, onlyProcess, permissionType, authObjecttype);
        }

        public List<PrireNor.Defs.WFES.CCategoryVO> GetUserCategoriesWithCaseSecurity(ICredential oCredential, int idApplication, int idParentCategory, bool onlyProcess, bool filterStartEvents, AuthorizationPermissionType permissionType, AuthorizationObjectType authObjecttype)
        {
            // The only difference from the overload above is the extra true argument given to
            // CApplicationUtils.GetCategory, the same one GetCategoryWithCaseSecurity in
            // CBLApplication passes.
            return UserCategories(oCredential, CApplicationUtils.GetCategory(idApplication, true, false, filterStartEvents, true), idParentCategory, onlyProcess, permissionType, authObjecttype);
        }

        public List<PrireNor.Defs.WFES.CWorkflowClassVO> GetWfClassAuthorized(int idApplication, ICredential oCredential)
        {
            // The application's active processes (017) the user may open (057).
            List<int> authorized = new UserAuthorization(oCredential).GetWfClassAuthorizedItemsAsList();
            // Keeps the service's order and matches each process's WorkflowClassId against the
            // user's authorized list.
            return new ProcessDefinitionServices().getAppProcessDefinitionList(idApplication, EStatus.Active).Cast<PrireNor.Defs.WFES.CWorkflowClassVO>()
                .Where(process => authorized.Contains(process.WorkflowClassId)).ToList();
        }

        public DataTable getDefaultAssignationUserToAllProcess()
        {
            return CProcessManager.getDefaultAssignationUserToAllProcess();
        }

        public int getDefaultAssignationUserToAllProcess(int idWFClass, int idOrganization)
        {
            return CProcessManager.getDefaultAssignationUserToProcess(idWFClass, idOrganization);
        }

        public void setDefaultAssignationUserToProcess(int idWfClass, int idUser, int idOrganization)
        {
            CProcessManager.setDefaultAssignationUserToProcess(idWfClass, idUser, idOrganization);
        }

        public void setDefaultAssignationUserToProcess(int idWfClass, Guid? guidUser, int idOrganization)
        {
            // A null guid passes user id 0 to the process manager. Otherwise the guid is first
            // resolved to the user's integer id.
            int idUser = guidUser.HasValue ? BLData.Int("SELECT idUser FROM WFUSER WHERE guidUser = @guidUser", "@guidUser", guidUser.Value) : 0;
            CProcessManager.setDefaultAssignationUserToProcess(idWfClass, idUser, idOrganization);
        }

        public AuthorizationJsonPermissionStatus IsPermissionGranted(AuthorizationObjectType objectType, long objectId, AuthorizationPermissionType permission, ICredential credential)
        {
            // Looks up the object's guid from its type and id, with the long id cast to int for
            // that lookup. It then asks the same question as the guid overload, so both overloads
            // give the same status.
            return IsPermissionGranted(objectType, Authorizations.GetObjectGuid(objectType, (int)objectId), permission, credential);
        }

        public AuthorizationJsonPermissionStatus IsPermissionGranted(AuthorizationObjectType objectType, Guid objectId, AuthorizationPermissionType permission, ICredential credential)
        {
            return Authorizations.IsPermissionGranted(objectType, objectId, permission, credential);
        }

        public AuthorizationObjectType GetAuthorizationObjectTypeFromEntity(int idEntity)
        {
            // The organization's own entities are authorized row by row; the rest are not (None).
            object source = BLData.Scalar("SELECT entSrc FROM ENTITY WHERE idEnt = @idEnt", "@idEnt", idEntity);
            AuthorizationObjectType objectType;
            // The lookup ignores case, so "role" and "ROLE" both give Role. A missing entity (null
            // scalar) or any other source gives None.
            return source != null && EntityObjectTypes.TryGetValue(source.ToString(), out objectType) ? objectType : AuthorizationObjectType.None;
        }

        public List<int> GetAuthorizedWfClassFilters(ICredential oCredential)
        {
            return new UserAuthorization(oCredential).GetWfClassAuthorizedFilterItems();
        }

        public bool IsCaseCreationAuthorized(ICredential oCredential, int idWfClass)
        {
            // Case creation means the NewCase permission on the process class. The authorized list
            // is built anew on every call and then searched for the id.
            return Processes.GetWFClassAuthorizedItems(oCredential, AuthorizationPermissionType.NewCase, AuthorizationObjectType.WfClass).Contains(idWfClass);
        }

        public bool IsCaseCreationAuthorizedByWorkflowId(ICredential credential, int workflowId)
        {
            // Permissions are held per process class, so the workflow (one version of a class) is
            // mapped to its class first.
            return IsCaseCreationAuthorized(credential, BLData.Int("SELECT idWfClass FROM WORKFLOW WHERE idWorkflow = @idWorkflow", "@idWorkflow", workflowId));
        }

        public bool IsCaseCreationAuthorized(ICredential credential, Guid idWfClass)
        {
            // The guid parameter holds the class guid. It is turned into the integer class id
            // before the same check runs.
            return IsCaseCreationAuthorized(credential, BLData.Int("SELECT idWfClass FROM WFCLASS WHERE guidWFClass = @guidWFClass", "@guidWFClass", idWfClass));
        }

        public IEnumerable<CategoryInfoVO> GetTreeUserCategories(ICredential credential)
        {
            return TreeUserCategories(credential, false);
        }

        public IEnumerable<CategoryInfoVO> GetTreeUserCategoriesWithLiveProcesses(ICredential credential)
        {
            return TreeUserCategories(credential, true);
        }

        public void Dispose()
        {
        }

        private static CProcessAuthorizationManager Processes
        {
            // The manager is asked for on every access rather than kept in a field.
            get { return CProcessAuthorizationManager.GetProcessAuthorizationManager(); }
        }

        private static IWebAppAuthorizationManager Authorizations
        {
            // Resolved through the service locator on every access, so the class never holds a
            // reference to the service.
            get { return ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppAuthorizationManager>.Service; }
        }

        /// <summary>The organization's tables whose rows carry their own permissions (001's object guid services).</summary>
        private static readonly Dictionary<string, AuthorizationObjectType> EntityObjectTypes = new Dictionary<string, AuthorizationObjectType>(StringComparer.OrdinalIgnoreCase)
        {
            { "ORGPOSITION", AuthorizationObjectType.Position },
            { "ROLE", AuthorizationObjectType.Role },
            { "SKILL", AuthorizationObjectType.Skill },
            { "BAUSERGROUP", AuthorizationObjectType.UserGroup },
            { "ORG", AuthorizationObjectType.Organization }
        };

        /// <summary>
        /// The children of a category (017's category data): the processes the user holds the permission
        /// on, and the categories that lead to at least one of them (left out when only processes are asked for).
        /// </summary>
        private static List<PrireNor.Defs.WFES.CCategoryVO> UserCategories(ICredential credential, DataSet categoryData, int idParentCategory, bool onlyProcess, AuthorizationPermissionType permissionType, AuthorizationObjectType objectType)
        {
            // Expects the data set to hold a table named CATEGORY.
            DataTable categories = categoryData.Tables["CATEGORY"];
            // The authorized ids are read once. Every row and every recursive LeadsToProcess call
            // share that list.
            List<int> authorized = Processes.GetWFClassAuthorizedItems(credential, permissionType, objectType);
            List<PrireNor.Defs.WFES.CCategoryVO> result = new List<PrireNor.Defs.WFES.CCategoryVO>();
            foreach (DataRow row in categories.Rows)
            {
                // A null parent counts as 0, so idParentCategory 0 selects the top level.
                if (Convert.ToInt32(row["idParentCategory"] == DBNull.Value ? 0 : row["idParentCategory"]) != idParentCategory)
                {
                    continue;
                }
                bool isProcess = Convert.ToInt32(row["iswfClass"]) == 1;
                // A process row is kept when its idCategory is in the authorized list. A category
                // row is kept only when onlyProcess is false and some authorized process lies
                // below it. For example, take category 5 with child category 9, which holds
                // authorized process 12: row 5 is kept because LeadsToProcess(5) reaches 9, and 9
                // reaches 12.
                if (isProcess ? authorized.Contains(Convert.ToInt32(row["idCategory"])) : !onlyProcess && LeadsToProcess(categories, Convert.ToInt32(row["idCategory"]), authorized))
                {
                    result.Add(CBLApplication.Category(row));
                }
            }
            return result;
        }

        private static bool LeadsToProcess(DataTable categories, int idCategory, List<int> authorized)
        {
            // The filter is built from the integer id, for example "idParentCategory = 5". Rows
            // with a null parent are never selected here.
            foreach (DataRow child in categories.Select("idParentCategory = " + idCategory))
            {
                bool isProcess = Convert.ToInt32(child["iswfClass"]) == 1;
                // Searches depth-first and stops at the first authorized process found anywhere
                // below. A branch with none is searched to its end before the next sibling is
                // tried.
                if (isProcess ? authorized.Contains(Convert.ToInt32(child["idCategory"])) : LeadsToProcess(categories, Convert.ToInt32(child["idCategory"]), authorized))
                {
                    return true;
                }
            }
            // Reached when the category has no children, or none of them leads to an authorized
            // process.
            return false;
        }

        /// <summary>The user's applications with their category trees; with live processes, each category lists its ad hoc processes (017).</summary>
        private IEnumerable<CategoryInfoVO> TreeUserCategories(ICredential credential, bool withLiveProcesses)
        {
            // Live processes are loaded once and shared by the whole tree. When they are not asked
            // for, every node's LiveProcesses stays null rather than empty.
            IList<Prirenor.Metadata.Process.AdHoc.AdhocProcess> liveProcesses = withLiveProcesses ? ServiceLocator.GlobalLazyComponentForLegacyCode<ILiveProcessService>.Service.GetAllProcesses() : null;
            List<CategoryInfoVO> tree = new List<CategoryInfoVO>();
            // GetUserAuthorizedApplications is called with loadDummyApp left false, so the ad hoc
            // placeholder application never appears in the tree.
            foreach (PrireNor.Defs.WFES.CApplicationVO application in GetUserAuthorizedApplications(credential))
            {
                // Each application's tree starts at parent 0.
                tree.Add(new CategoryInfoVO { DisplayName = application.DisplayName, Guid = application.Guid, Type = TreeNodeType.Application, Categories = CategoryTree(credential, application.Id, 0, liveProcesses) });
            }
            return tree;
        }

        private List<CategoryInfoVO> CategoryTree(ICredential credential, int idApplication, int idParentCategory, IList<Prirenor.Metadata.Process.AdHoc.AdhocProcess> liveProcesses)
        {
            List<CategoryInfoVO> nodes = new List<CategoryInfoVO>();
            // Uses the default GetUserCategories (NewCase on WfClass) and drops process rows, so
            // only categories become nodes. The category data and the authorized list are fetched
            // again at every level of the recursion.
            foreach (PrireNor.Defs.WFES.CCategoryVO category in GetUserCategories(credential, idApplication, idParentCategory).Where(category => !category.IsWFClass))
            {
                // Live processes are matched to a node by its category guid. The whole live list
                // is filtered once per category node.
                nodes.Add(new CategoryInfoVO
                {
                    DisplayName = category.DisplayName,
                    Guid = category.GuidCategory,
                    Type = TreeNodeType.Category,
                    Categories = CategoryTree(credential, idApplication, category.Id, liveProcesses),
                    LiveProcesses = liveProcesses == null ? null : liveProcesses.Where(process => process.Category == category.GuidCategory)
                        .Select(process => new LiveProcessInfoVO { DisplayName = process.DisplayName, ProcessGroup = process.ProcessGroup, State = process.State.ToString(), Disabled = process.Disabled, ProcessId = process.Id }).ToList()
                });
            }
            return nodes;
        }
    }
}

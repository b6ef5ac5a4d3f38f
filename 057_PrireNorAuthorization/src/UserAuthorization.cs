using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using Prirenor.Metadata;
using PrireNor.Rules.BusinessPolicies;
using System.Collections.ObjectModel;
using PrireNor.Defs;
using Prirenor.BusinessEntities.Rules;
using Prirenor.BusinessEntities.Rules.Policies;
using PrireNor.EntityManager;
using PrireNor.Cache;
using Prirenor.MD.BusinessEntities.Security;
using PrireNor.Authorization.Services;

namespace PrireNor.Authorization
{
    /// <summary>
    /// Snapshot of one user's page and process rights, built once in the constructor. Afterwards
    /// only the process filter list changes, and only when GetWfClassAuthorizedFilterItems reloads
    /// it. Entity lists come from the global cache, keyed per user and shared by all instances.
    /// </summary>
    public class UserAuthorization
    {
        /// <summary>
        /// Entity type value of the administrable entities
        /// </summary>
        private const int AdministrableEntityType = 2;

        /// <summary>
        /// User Credentials
        /// </summary>
        private ICredential m_oUserCredential;

        /// <summary>
        /// Holds page types only. HasAccess is a plain Contains, so a duplicate entry changes
        /// nothing.
        /// </summary>
        private List<AuthorizationPages> _authorizedPages = new List<AuthorizationPages>();

        /// <summary>
        /// WFClassAuthorizedItems List
        /// </summary>
        private List<int> _wfClassAuthorizedItems = new List<int>();

        /// <summary>
        /// Authorized process filters list
        /// </summary>
        private List<int> m_lAuthorizedProcessFilters = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserAuthorization"/> class.
        /// </summary>
        /// <param name="oCredential">User credentials.</param>
        public UserAuthorization(ICredential oCredential)
        {
            // Must be set before the loads below, which read the field rather than the parameter.
            this.m_oUserCredential = oCredential;
            this.LoadAuthorizedPages(oCredential);
            this.LoadWFClassAuthorizedItems();
        }

        /// <summary>
        /// Check if a user has access to specific page
        /// </summary>
        /// <param name="oPage">Page type to validate</param>
        /// <returns>True if the authenticated user has access</returns>
        public bool HasAccess(AuthorizationPages oPage)
        {
            return this._authorizedPages.Contains(oPage);
        }

        #region Entity Management module

        /// <summary>
        /// Gets a list of entities administrable for the user
        /// </summary>
        /// <returns>A list of entities administrable for the user</returns>
        public ArrayList GetAdministrableEntities()
        {
            // Cache region "AE" is shared by all instances. This id list is keyed by the bare user
            // id, while GetAdministrableEntitiesList uses "AEL" plus the id, so the two never
            // collide. A cached empty list is not null, so a user with no entities is not
            // evaluated again.
            var entityIds = (List<int>)GetFromAdminEntitiesGlobalCache(m_oUserCredential.UserId.ToString());

            if (entityIds == null)
            {
                entityIds = new List<int>();

                EntityManagerService windows = new EntityManagerService();
                List<Prirenor.BusinessEntities.Entities.Entity> entities =
                    windows.GetAdministrableEntities();

                // Validate permits

                foreach (Prirenor.BusinessEntities.Entities.Entity entity in entities)
                {
                    // Apply permits
                    CEntityAuthorizationManager entityPermit =
                        new CEntityAuthorizationManager(entity.Id, Prirenor.MD.BusinessEntities.Security.AuthorizationObjectType.ParametricEntities);
                    // An entity is kept only when the user can administer its records; the right
                    // to view is not enough here.
                    if (entityPermit.CanAdminRecords(m_oUserCredential))
                    {
                        entityIds.Add(entity.Id);
                    }
                }

                AddToAdminEntitiesGlobalCache(m_oUserCredential.UserId.ToString(), entityIds);
            }

            // Returns a new ArrayList, so adding or removing items in it does not change the
            // cached list.
            return new ArrayList(entityIds);
        }

        /// <summary>
        /// Gets a list of entities administrable for the user
        /// </summary>
        /// <param name="dtEntities">A list of administrable entities for the user</param>
        /// <returns>A list of entities administrable for the user</returns>
        public DataTable GetAdministrableEntitiesList(DataTable dtEntities)
        {
            // The "AEL" prefix keeps this table apart from the id list cached under the bare user
            // id in the same region.
            string cacheKey = "AEL" + m_oUserCredential.UserId.ToString();

            // Return a list of administrable entities from the cache
            var result = (DataTable)GetFromAdminEntitiesGlobalCache(cacheKey);

            // On a cache hit dtEntities is not read, so the result reflects the table passed on
            // this user's first call.
            if (result == null)
            {
                // Copy table
                result = dtEntities.Copy();

                // i points at the matching row in the copy. Delete only marks rows, so indexes
                // stay aligned with dtEntities until AcceptChanges.
                int i = 0;
                // Validate permits
                foreach (DataRow drEntity in dtEntities.Rows)
                {
                    CEntityManager.GetEntity(Convert.ToInt32(drEntity["idEnt"]));

                    // A row is kept only when entType is 2 and entAdministrable is true; any other
                    // row is dropped whatever the permissions.
                    if (Convert.ToInt32(drEntity["entType"]) == AdministrableEntityType && Convert.ToBoolean(drEntity["entAdministrable"]))
                    {
                        // Apply permits
                        CEntityAuthorizationManager entityPermit = new CEntityAuthorizationManager(Convert.ToInt32(drEntity["idEnt"]), AuthorizationObjectType.ParametricEntities);
                        EntityPermissions permits = entityPermit.GetEntityPermissions(m_oUserCredential);

                        // Here the right to view data is enough, unlike GetAdministrableEntities,
                        // which requires the right to administer records.
                        if (!permits.bCanViewData)
                        {
                            result.Rows[i].Delete();
                        }
                    }
                    else
                    {
                        result.Rows[i].Delete();
                    }

                    i++;
                }

                // Removes the rows marked Deleted, so the cached table holds only the entities the
                // user may view.
                result.AcceptChanges();

                // Save to cache
                AddToAdminEntitiesGlobalCache(cacheKey, result);
            }

            return result;
        }

        /// <summary>
        /// Adds the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        private static void AddToAdminEntitiesGlobalCache(string key, object value)
        {
            CCacheManager.GlobalCache.Add("AE", key, value);
        }

        /// <summary>
        /// Gets the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        private static object GetFromAdminEntitiesGlobalCache(string key)
        {
            return ((CCacheManagerBase)CCacheManager.GlobalCache).GetData("AE", key);
        }

        #endregion Entity Mangement module

        /// <summary>
        /// Gets a list of policies  permission for a user
        /// </summary>
        /// <param name="alPolicies">List of policies applyed the permissions</param>
        /// <returns>A list of policies filtered by user permission</returns>
        public ArrayList GetAuthorizedPolicies(ArrayList alPolicies)
        {
            // A new list of policies to return
            ArrayList alResult = new ArrayList();

            // Validate permits
            foreach (CPolicy policy in alPolicies)
            {
                // Apply permits
                CPolicyAuthorizationManager oPolicyAuthorizationManager = new CPolicyAuthorizationManager(policy.VO.Guid);
                PolicyPermissions permits = oPolicyAuthorizationManager.GetPolicyPermissions(this.m_oUserCredential);

                // Only view permission decides inclusion, and the order of alPolicies is kept.
                // Every element must be a CPolicy or the foreach cast throws.
                if (permits.bCanViewData)
                {
                    // Add policy to the list of authorized policies
                    alResult.Add(policy);
                }
            }

            return alResult;
        }

        /// <summary>
        /// Gets a list of policyVOs with specified permissions for the user
        /// </summary>
        /// <param name="alPolicies">The AlPolicies.</param>
        /// <returns>A list of policies filtered by user permission</returns>
        public ArrayList GetAuthorizedPoliciesVO(ArrayList alPolicies)
        {
            ArrayList oAuthorizedPolicies = new ArrayList();

            // Every element must be a PolicyVO; any other type throws InvalidCastException in the
            // foreach.
            foreach (PolicyVO policyVo in alPolicies)
            {
                CPolicyAuthorizationManager policyAuthorization = new CPolicyAuthorizationManager(policyVo.Guid);
                PolicyPermissions permits = policyAuthorization.GetPolicyPermissions(this.m_oUserCredential);

                if (permits.bCanViewData)
                {
                    oAuthorizedPolicies.Add(policyVo);
                }
            }

            return oAuthorizedPolicies;
        }

        /// <summary>
        /// Gets the authorized applications.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<int> GetAuthorizedApplications()
        {

            var applicationAuthorization = CApplicationAuthorizationManager.GetApplicationAuthorizationManager();

            return applicationAuthorization.GetAuthorizedApplications(this.m_oUserCredential);
        }

        /// <summary>
        /// Get the case note permissions
        /// </summary>
        /// <param name="idCaseNote">idCaseNote</param>
        public CaseNotePermissions GetCaseNotePermissions(int idCaseNote)
        {
            CCaseNoteAuthorizationManager caseNoteAuthorization = new CCaseNoteAuthorizationManager(idCaseNote);
            return caseNoteAuthorization.GetCaseNotePermissions(this.m_oUserCredential);
        }

        /// <summary>
        /// Get the query form permissions
        /// </summary>
        /// <param name="idQueryForm">idQueryForm</param>
        /// <returns>query form permission object</returns>
        public QueryFormPermissions GetQueryFormPermissions(int idQueryForm)
        {
            CQueryFormAuthorizationManager oQueryFormAuthorizationManager = new CQueryFormAuthorizationManager(idQueryForm);
            return oQueryFormAuthorizationManager.GetQueryFormPermissions(this.m_oUserCredential);
        }

        /// <summary>
        /// Get the query form permissions
        /// </summary>
        /// <param name="guidQueryForm">idQueryForm</param>
        /// <returns></returns>
        public QueryFormPermissions GetQueryFormPermissions(Guid guidQueryForm)
        {
            CQueryFormAuthorizationManager oQueryFormAuthorizationManager = new CQueryFormAuthorizationManager(guidQueryForm);
            return oQueryFormAuthorizationManager.GetQueryFormPermissions(this.m_oUserCredential);
        }

        /// <summary>
        /// Gets the page access.
        /// </summary>
        /// <returns>A list of integer corresponding to the Pages the user has access to.</returns>
        public ArrayList GetPageAccess()
        {
            // Returns a copy, so changing it does not change this user's page rights.
            return new ArrayList(this._authorizedPages);
        }

        /// <summary>
        /// Get the IdWfClass items that the user has access to
        /// </summary>
        /// <returns>An ArrayList of Ints</returns>
        public ArrayList GetWfClassAuthorizedItems()
        {
            return new ArrayList(this._wfClassAuthorizedItems);
        }

        /// <summary>
        /// Gets a list of processes id.
        /// </summary>
        /// <returns>List of processes id.</returns>
        public List<int> GetWfClassAuthorizedItemsAsList()
        {
            // Returns the internal list itself, not a copy. Changes made by the caller alter what
            // this instance reports.
            return this._wfClassAuthorizedItems;
        }

        /// <summary>
        /// Get the idWfClass items that the user has access to
        /// </summary>
        /// <returns>A list of Ints</returns>
        public List<int> GetWfClassAuthorizedFilterItems()
        {
            // Reloads on every call and overwrites the list loaded by the constructor.
            return m_lAuthorizedProcessFilters = CProcessAuthorizationManager.GetProcessAuthorizationManager().GetProcessFiltersAuthorizedItems(m_oUserCredential);
        }

        /// <summary>
        /// Load the WFClassAuthorizedItems from DataBase.
        /// </summary>
        private void LoadWFClassAuthorizedItems()
        {
            CProcessAuthorizationManager oProcessAuthorizationManager = CProcessAuthorizationManager.GetProcessAuthorizationManager();

            this._wfClassAuthorizedItems = oProcessAuthorizationManager.GetWFClassAuthorizedItems(m_oUserCredential);
            this.m_lAuthorizedProcessFilters = oProcessAuthorizationManager.GetProcessFiltersAuthorizedItems(m_oUserCredential);
        }

        /// <summary>
        /// Load the authorized web pages from DataBase.
        /// </summary>
        private void LoadAuthorizedPages(ICredential oCredential)
        {
            CPageAuthorizationManager pageAuthorizations = new CPageAuthorizationManager();

            foreach (var webpage in pageAuthorizations.GetAllPages())
            {
                // These four are group pages. They are skipped here and derived after the loop
                // from the pages they group, so a direct grant for one of them has no effect.
                if (webpage.WebPageType != AuthorizationPages.Menubar &&
                    webpage.WebPageType != AuthorizationPages.CaseSearch &&
                    webpage.WebPageType != AuthorizationPages.Reporting &&
                    webpage.WebPageType != AuthorizationPages.Workspace)
                    {
                    // && binds before ||, so GlobalSettings is also granted to members of the
                    // "BAAdministrator" role even without a page grant.
                    if (pageAuthorizations.HasAccess(m_oUserCredential, webpage) || webpage.WebPageType == AuthorizationPages.GlobalSettings && this.m_oUserCredential.IsInRole("BAAdministrator"))
                    {
                        // EntityManager also needs at least one administrable entity on which the
                        // user can view, modify, delete or create records.
                        if (webpage.WebPageType == AuthorizationPages.EntityManager)
                        {
                            EntityManagerService windows = new EntityManagerService();

                            foreach (Prirenor.BusinessEntities.Entities.Entity entity in windows.GetAdministrableEntities())
                            {
                                CEntityAuthorizationManager entityAuthorization = new CEntityAuthorizationManager(entity.Id, Prirenor.MD.BusinessEntities.Security.AuthorizationObjectType.ParametricEntities);
                                EntityPermissions permissions = entityAuthorization.GetEntityPermissions(m_oUserCredential);

                                if (permissions.bCanViewData || permissions.bCanModifyRecords || permissions.bCanDeleteRecords || permissions.bCanCreateRecords)
                                {
                                    this._authorizedPages.Add(webpage.WebPageType);
                                    // Stops at the first qualifying entity, so the page is added
                                    // only once.
                                    break;
                                }
                            }
                        }
                        else
                        {
                            this._authorizedPages.Add(webpage.WebPageType);
                        }
                    }
                }
            }

            //--Add AuthorizationPages.Menubar if the user has permissions in base options(Default Search, Work Manages and Work Center)
            if (_authorizedPages.Contains(AuthorizationPages.WorkManager) ||
                _authorizedPages.Contains(AuthorizationPages.MyReports) ||
                _authorizedPages.Contains(AuthorizationPages.EntityEdit) ||
                _authorizedPages.Contains(AuthorizationPages.WorkCenter) ||
                _authorizedPages.Contains(AuthorizationPages.ProcessGraph) ||
                _authorizedPages.Contains(AuthorizationPages.External) ||
                _authorizedPages.Contains(AuthorizationPages.EntityManager) ||
                _authorizedPages.Contains(AuthorizationPages.ReportingTool) ||
                _authorizedPages.Contains(AuthorizationPages.QueryingTool) ||
                _authorizedPages.Contains(AuthorizationPages.Explorer) ||
                _authorizedPages.Contains(AuthorizationPages.Entities) ||
                _authorizedPages.Contains(AuthorizationPages.Log) ||
                _authorizedPages.Contains(AuthorizationPages.Users) ||
                _authorizedPages.Contains(AuthorizationPages.UsersManagement) ||
                _authorizedPages.Contains(AuthorizationPages.InputDocumentsManager) ||
                _authorizedPages.Contains(AuthorizationPages.RulesTool) ||
                _authorizedPages.Contains(AuthorizationPages.RuleProperties) ||
                _authorizedPages.Contains(AuthorizationPages.Terminology))
            {
                // Added when any of the listed menu pages was granted. These checks must run after
                // the loop so they see every page.
                this._authorizedPages.Add(AuthorizationPages.Menubar);
            }

            //--Add AuthorizationPages.CaseSearch if the user has permissions in Case Search results, Default Case, Recently Search Cases or Worklist menus
            if (_authorizedPages.Contains(AuthorizationPages.SearchCaseResult) ||
                _authorizedPages.Contains(AuthorizationPages.SearchCase) ||
                _authorizedPages.Contains(AuthorizationPages.SearchCaseUserCases) ||
                _authorizedPages.Contains(AuthorizationPages.Worklist))
            {
                // Any one of the search or worklist pages grants the group page.
                this._authorizedPages.Add(AuthorizationPages.CaseSearch);
            }

            //--Add AuthorizationPages.Reporting if the user can view reports and view reports ad hoc
            if (_authorizedPages.Contains(AuthorizationPages.Reports) ||
                _authorizedPages.Contains(AuthorizationPages.CaseHistoryReport) ||
                    m_oUserCredential.canViewReportsAdhoc)
            {
                // Ad hoc report viewing alone grants Reporting, even when no report page was
                // granted.
                this._authorizedPages.Add(AuthorizationPages.Reporting);
            }

            //--Add AuthorizationPages.Workspace if the user is authorized  portal routes, Work Center or My Desktop
            if (_authorizedPages.Contains(AuthorizationPages.PortalManager) ||
                _authorizedPages.Contains(AuthorizationPages.WorkPortal) ||
                _authorizedPages.Contains(AuthorizationPages.MyDesktop))
            {
                // Any one of portal manager, work portal or my desktop grants Workspace.
                this._authorizedPages.Add(AuthorizationPages.Workspace);
            }
        }

        /// <summary>
        /// Gets the policy permissions. If doesn't exist an especific permission for the selected user, this method takes the group permissions
        /// </summary>
        /// <param name="guidPolicy">Unique policy Id.</param>
        public PolicyPermissions GetPolicyPermissions(Guid guidPolicy)
        {
            CPolicyAuthorizationManager policyAuthorization = new CPolicyAuthorizationManager(guidPolicy);
            return policyAuthorization.GetPolicyPermissions(this.m_oUserCredential);
        }

        /// <summary>
        /// Gets the vocabulary permissions. If doesn't exist an especific permission for the selected user, this method takes the group permissions
        /// </summary>
        /// <param name="guidVocabulary">Unique vocabulary Id.</param>
        public VocabularyPermissions GetVocabularyPermissions(Guid guidVocabulary)
        {
            CVocabularyAuthorizationManager vocabularyAuthorization = new CVocabularyAuthorizationManager(guidVocabulary);
            return vocabularyAuthorization.GetVocabularyPermissions(this.m_oUserCredential);
        }
    }
}

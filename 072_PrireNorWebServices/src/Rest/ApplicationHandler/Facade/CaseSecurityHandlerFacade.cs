/*
 * Lists a user's authorized applications and process categories, and moves or removes case
 * permissions between users by running SQL templates inside one database transaction.
 * GetProcessesTree goes through GetApplications and GetCategoryInfoList, which calls GetCategories
 * for each level and checks one level deeper so that empty folders are dropped. The transfer and
 * revoke methods collect process ids through getUserProcesses, which walks categories recursively.
 * They then fill the placeholders of templates from Queries, run a count query before the update
 * queries, and report through the operation facade: InProgress at the start, Error plus rollback
 * on an exception, Finished after commit. The object keeps only its three injected services and
 * opens a new data provider for each data call.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Authorization;
using Prirenor.UtilCommon;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.Defs.WFES;
using PrireNor.Web.Interfaces.Operations;
using PrireNor.Web.Interfaces.Operations.Model;
using PrireNor.Web.Services.Rest.ApplicationHandler.Model;
using PrireNor.Web.Services.Rest.ApplicationHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.CaseSecurity.Facade;
using PrireNor.Web.Services.Rest.CaseSecurity.Model;
using PrireNor.WFES;
using PrireNor.WFES.ProcessEngine;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.MD.BusinessEntities.Security;

namespace PrireNor.Web.Services.Rest.ApplicationHandler.Facade
{
    /// <summary>
    /// Registered as a single shared instance, so the object holds no per-request state; its fields
    /// are assigned only in the constructor.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.SingleInstance)]
    internal class CaseSecurityHandlerFacade : ICaseSecurityHandlerFacade
    {
        /// <summary>
        /// Source for the applications, categories and workflow classes that the credential is
        /// authorized for.
        /// </summary>
        private readonly IBLAuthorization _authorizationFacade;
        /// <summary>
        /// Used here only to ask whether a workflow class has an offline form.
        /// </summary>
        private readonly IProcessEngineManager _processEngineManager;
        /// <summary>
        /// Records the start, progress, error and end of each transfer or revoke operation.
        /// </summary>
        private readonly IOperationFacade _operationFacade;

        private IBLAuthorization AuthorizationFacade => _authorizationFacade;

        public CaseSecurityHandlerFacade(IBLAuthorization authorizationFacade, IProcessEngineManager processEngineManager,
            IOperationFacade operationFacade)
        {
            this._authorizationFacade = authorizationFacade;
            this._processEngineManager = processEngineManager;
            this._operationFacade = operationFacade;
        }

        /// <summary>
        /// Return the applications by credential, assoiated to the user and tehir roles
        /// </summary>
        public List<CApplicationVO> GetApplications(ICredential credential)
        {
            // Passes false as the second argument and returns the facade's list unchanged.
            return AuthorizationFacade.GetUserAuthorizedApplications(credential, false);
        }

        /// <summary>
		/// Get the categories and process of a given application
		/// </summary>
		/// <param name="credential">Credential instance</param>
		/// <param name="idApp">The application identifier</param>
		/// <param name="idCategory">The category identifier. 0 means the tree root.</param>
        /// <param name="onlyProcess">If true, only process categories are returned, otherwise, the folders are returned too</param>
        /// <param name="filterStartEvent">If true, the processes are filtered by its start events</param>
		/// <returns>List of categories ready to data-bind a tree.</returns>
        public CategoriesData GetProcessesTree(ICredential credential, int idApp, int idCategory, bool onlyProcess, bool filterStartEvent, AuthorizationObjectType authObjectType, int idUser,
            bool filterOnlyCasesSecurityON, bool isCaseManager)
        {
            // Builds one entry per authorized application that has at least one visible category
            // under idCategory; applications with nothing to show are left out.
            var data = new CategoriesData();

            var processTree = new Dictionary<ApplicationInfoVO, List<TreeCategory>>();

            foreach (var appVO in GetApplications(credential))
            {
                // An idApp of 0 or less keeps every application; for example, idApp = 5 keeps only
                // the application whose Id is 5.
                if (idApp <= 0 || appVO.Id == idApp)
                {

                    var appInfo = new ApplicationInfoVO(appVO.Id, appVO.DisplayName, "imagen.png", "0px 0px");
                    var categories = new List<TreeCategory>();

                    // The categories come back already filtered by the authorization facade; the
                    // check below filters them again by IsWfClass, which is also true for ad hoc
                    // processes.
                    foreach (var cat in GetCategoryInfoList(credential, appVO.Id, idCategory, onlyProcess, filterStartEvent, authObjectType, filterOnlyCasesSecurityON, isCaseManager))
                    {
                        // Skips an entry only when onlyProcess is true and the entry is not a
                        // process, so with onlyProcess false both folders and processes pass.
                        if (!(onlyProcess && !cat.IsWfClass))
                        {
                            // Nodes are created for this level only, from what GetCategoryInfoList
                            // returns for idCategory.
                            categories.Add(new TreeCategory(cat, null));
                        }
                    }

                    // Adding only non-empty lists keeps applications without visible categories
                    // out of the tree and out of the count used below.
                    if (categories.Count > 0)
                    {
                        processTree.Add(appInfo, categories);
                    }
                }
            }

            data.ProcessTree = processTree;
            // One application means no grouping; otherwise grouping happens only at the root. For
            // example, 3 applications with idCategory 12 give false, and with idCategory 0 give
            // true; 0 applications also fall through to the idCategory rule.
            if (data.ProcessTree.Count == 1)
            {
                data.GroupByApplication = false;
            }
            else
            {
                data.GroupByApplication = idCategory <= 0;
            }
            // Echoes the requested level so the caller knows which node these children belong to.
            data.ParentCategory = idCategory;

            return data;
        }

        /// <summary>
        /// Returns a list of process where the user can initiate a case. 
        /// </summary>
        /// <param name="credential">Credential</param>
        /// <param name="idApplication">0 to get the user's applications.</param>
        /// <returns></returns>
        public List<CWorkflowClassVO> GetApplicationProcesses(ICredential credential, int idApplication)
        {
            // The application id goes first and the credential second; per the summary, 0 asks for
            // the user's applications.
            return AuthorizationFacade.GetWfClassAuthorized(idApplication, credential);
        }

        /// <summary>
        /// Retrieve all processes recursively by categories.
        /// </summary>
        /// <param name="appId"></param>
        /// <param name="parentCategoryId"></param>
        public void getProcessesRecursively(ICredential credential, int appId, int parentCategoryId, List<CCategoryVO> categoriesList)
        {
            // Asks for the children of parentCategoryId where the user holds NewCase permission on
            // workflow classes. Processes are appended to the caller's list and folders are walked
            // depth-first, so recursion stops at folders that return no children.
            var userCategories = AuthorizationFacade.GetUserCategoriesWithCaseSecurity(credential, appId, parentCategoryId, false, true, AuthorizationPermissionType.NewCase, authObjecttype: AuthorizationObjectType.WfClass);
            foreach (var category in userCategories)
            {
                if (category.IsWFClass)
                {
                    categoriesList.Add(category);
                }
                else
                {
                    // Descends with the folder's id as the new parent, adding into the same shared
                    // list.
                    getProcessesRecursively(credential, appId, category.Id, categoriesList);
                }
            }
        }

        /// <summary>
        /// Retrieve all processes by user 
        /// </summary>
        /// <param name="userCredential"></param>
        /// <returns></returns>
        public List<CCategoryVO> getUserProcesses(ICredential userCredential)
        {
            // One list is shared by every application walk, so the result holds processes from all
            // applications in application order.
            var processes = new List<CCategoryVO>();

            foreach (var app in GetApplications(userCredential))
            {
                // Each walk starts from parent id -1 for that application.
                getProcessesRecursively(userCredential, app.Id, -1, processes);
            }

            return processes;
        }

        /// <summary>
        /// Retrieve all processes
        /// </summary>
        /// <param name="credentialCurrentUser"></param>
        /// <param name="credentialUserFrom"></param>
        /// <returns></returns>
        public List<CCategoryVO> getAllCommonProcesses(ICredential credentialCurrentUser, ICredential credentialUserFrom)
        {
            // Loads the source user's processes first, so that when both credentials are the same
            // user a second walk is avoided.
            var processesTarget = getUserProcesses(credentialUserFrom);
            if (credentialUserFrom.UserId == credentialCurrentUser.UserId)
            {
                return processesTarget;
            }
            var processesOriginal = getUserProcesses(credentialCurrentUser);
            // Keeps the current user's entries whose Id also appears for the source user, in the
            // current user's order; for example, source {1,2,3} and current {2,3,4} give {2,3}.
            return processesOriginal.Where(p => processesTarget.Any(t => t.Id == p.Id)).ToList();
        }

        /// <summary>
        /// Transfer the permissions of a user's cases to another user for all processes.
        /// </summary>
        /// <param name="credentialCurrentUser"></param>
        /// <param name="credentialUserFrom"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        public CaseSecurityResponse TransferPermissionsAllProcesses(ICredential credentialCurrentUser, ICredential credentialUserFrom, TransferRequest request)
        {
            // A new data provider is used for this one transfer and its transaction.
            var dataProvider = GetDataprovider();
            var rowsAffected = 0;
            // Ids of the processes both users share; an empty array later becomes the placeholder
            // value -1.
            var processed = getAllCommonProcesses(credentialCurrentUser, credentialUserFrom).Map(p => p.Id).ToArray();
            var response = new CaseSecurityResponse();
            // The operation is recorded and marked InProgress before the transaction starts.
            var operation = _operationFacade.StartOperationStatus(credentialCurrentUser, OperationType.CaseSecurityTransferPermissions);
            _operationFacade.UpdateOperationStatus(operation, OperationStatus.InProgress, 0, $"TransferPermissionsAllProcesses IdUserSource:{request.IdUserSource} IdUserTarget: {request.IdUserTarget}");
            dataProvider.BeginTransaction();
            try
            {
                string queryCloseCases;
                string queryOpenCases;
                string queryCountEntities;

                // Oracle gets its own templates; every other provider type uses the SQL variants.
                if (dataProvider.DatabaseConfiguration.ProviderType == EProviderType.Oracle)
                {
                    queryCloseCases = Queries.TransferPermissionsAllProcessesCloseCases_ORA;
                    queryOpenCases = Queries.TransferPermissionsAllProcessesOpenCases_ORA;
                    queryCountEntities = Queries.CountCasesTransferPermissionsAllProcesses_ORA;
                }
                else
                {
                    queryCloseCases = Queries.TransferPermissionsAllProcessesCloseCases_SQL;
                    queryOpenCases = Queries.TransferPermissionsAllProcessesOpenCases_SQL;
                    queryCountEntities = Queries.CountCasesTransferPermissionsAllProcesses_SQL;
                }
                // All three templates get the same user ids and process list, so the count and the
                // updates cover the same cases.
                queryCountEntities = ProcessTransferQuery(queryCountEntities, request, processed);
                queryCloseCases = ProcessTransferQuery(queryCloseCases, request, processed);
                queryOpenCases = ProcessTransferQuery(queryOpenCases, request, processed);
                // The count runs before the updates, so it reflects the cases that match before
                // their permissions change.
                var result = dataProvider.RunQuery(queryCountEntities.ToString(), "cases");
                var entities = result.Tables[0];
                // Both updates run inside the open transaction, so a failure in the second one
                // also undoes the first.
                rowsAffected += dataProvider.ExecuteQuery(queryCloseCases);
                rowsAffected += dataProvider.ExecuteQuery(queryOpenCases);

                // The reported quantity is the number of rows from the count query, not the sum of
                // rows affected.
                response.QuantityModifiedCases = entities.Rows.Count;
                response.Status = true;
            }
            catch (Exception ex)
            {
                // On any exception the transaction is rolled back, the full exception text goes
                // into the response and the short message into the operation status, and the early
                // return keeps Commit from running.
                dataProvider.Rollback(true);
                response.Message = ex.ToString();
                response.Status = false;
                _operationFacade.UpdateOperationStatus(operation, OperationStatus.Error, 0, $"Error: TransferPermissionsAllProcesses IdUserSource:{request.IdUserSource} IdUserTarget: {request.IdUserTarget} error: {ex.Message}");
                return response;
            }
            // Commit happens only when every query succeeded, after which the operation is marked
            // Finished at 100.
            dataProvider.Commit();
            _operationFacade.UpdateOperationStatus(operation, OperationStatus.Finished, 100, $"TransferPermissionsAllProcesses IdUserSource:{request.IdUserSource} IdUserTarget: {request.IdUserTarget} QuantityModifiedCases: {response.QuantityModifiedCases}");
            return response;
        }

        /// <summary>
        /// Transfer the permissions of a user's cases to another user for a particular process.
        /// </summary>
        /// <param name="credential"></param>
        /// <param name="request"></param>
        /// <param name="idProcess"></param>
        /// <returns></returns>
        public CaseSecurityResponse TransferPermissionsProcess(ICredential credential, TransferRequest request, int idProcess)
        {
            // Same flow as TransferPermissionsAllProcesses but for one idProcess, which fills the
            // {idProcess} placeholder; no list of shared processes is computed here.
            var dataProvider = GetDataprovider();
            var rowsAffected = 0;

            var response = new CaseSecurityResponse();
            var operation = _operationFacade.StartOperationStatus(credential, OperationType.CaseSecurityTransferPermissions);
            _operationFacade.UpdateOperationStatus(operation, OperationStatus.InProgress, 0, $"TransferPermissionsProcess IdUserSource:{request.IdUserSource} IdUserTarget: {request.IdUserTarget} idProcess: {idProcess}");
            dataProvider.BeginTransaction();
            try
            {
                string queryCloseCases;
                string queryOpenCases;
                string queryCountEntities;

                // Chooses Oracle or SQL templates for the single-process case, in the same way as
                // the all-processes transfer.
                if (dataProvider.DatabaseConfiguration.ProviderType == EProviderType.Oracle)
                {
                    queryCloseCases = Queries.TransferPermissionsProcessCloseCases_ORA;
                    queryOpenCases = Queries.TransferPermissionsProcessOpenCases_ORA;
                    queryCountEntities = Queries.countCasesTransferPermissionsProcess_ORA;
                }
                else
                {
                    queryCloseCases = Queries.TransferPermissionsProcessCloseCases_SQL;
                    queryOpenCases = Queries.TransferPermissionsProcessOpenCases_SQL;
                    queryCountEntities = Queries.countCasesTransferPermissionsProcess_SQL;
                }
                // idProcess is an int, so the int? overload of ProcessTransferQuery is chosen and
                // {idProcess} is replaced.
                queryCountEntities = ProcessTransferQuery(queryCountEntities, request, idProcess);
                queryCloseCases = ProcessTransferQuery(queryCloseCases, request, idProcess);
                queryOpenCases = ProcessTransferQuery(queryOpenCases, request, idProcess);
                // Counted before the two updates so the count matches the cases as they were
                // before the change.
                var result = dataProvider.RunQuery(queryCountEntities.ToString(), "cases");
                var entities = result.Tables[0];
                rowsAffected += dataProvider.ExecuteQuery(queryCloseCases);
                rowsAffected += dataProvider.ExecuteQuery(queryOpenCases);
                response.QuantityModifiedCases = entities.Rows.Count;
                response.Status = true;
            }
            catch (Exception ex)
            {
                // Rolls back both updates and returns early with Status false, so no commit
                // follows.
                dataProvider.Rollback(true);
                response.Message = ex.ToString();
                response.Status = false;
                _operationFacade.UpdateOperationStatus(operation, OperationStatus.Error, 0, $"TransferPermissionsProcess IdUserSource:{request.IdUserSource} IdUserTarget: {request.IdUserTarget} idProcess: {idProcess} error: {ex.Message}");
                return response;
            }
            dataProvider.Commit();
            _operationFacade.UpdateOperationStatus(operation, OperationStatus.Finished, 100, $"TransferPermissionsProcess IdUserSource:{request.IdUserSource} IdUserTarget: {request.IdUserTarget} idProcess: {idProcess} QuantityModifiedCases: {response.QuantityModifiedCases}");
            return response;
        }

        /// <summary>
        /// Revoke the permissions of a user's cases to another user for a particular process.
        /// </summary>
        /// <param name="credential"></param>
        /// <param name="request"></param>
        /// <param name="idProcess"></param>
        /// <returns></returns>
        public CaseSecurityResponse RevokePermissionsProcess(ICredential credential, RevokeRequest request, int idProcess)
        {
            // Revokes with a single update query instead of the close and open pair used by the
            // transfers.
            var dataProvider = GetDataprovider();
            var rowsAffected = 0;
            var response = new CaseSecurityResponse();
            var operation = _operationFacade.StartOperationStatus(credential, OperationType.CaseSecurityRevokePermissions);
            _operationFacade.UpdateOperationStatus(operation, OperationStatus.InProgress, 0, $"RevokePermissionsProcess IdUserSource:{request.IdUserSource} idProcess: {idProcess}");
            dataProvider.BeginTransaction();
            try
            {
                // The int? overload of ProcessRevokeQuery fills {idUserSource} and {idProcess}.
                var queryCountEntities = ProcessRevokeQuery(Queries.CountCasesRevokePermissionsProcess, request, idProcess);
                var query = ProcessRevokeQuery(Queries.RevokePermissionsProcess, request, idProcess);
                // The count is taken before the revoke runs, and its row count becomes
                // QuantityModifiedCases.
                var result = dataProvider.RunQuery(queryCountEntities.ToString(), "cases");
                var entities = result.Tables[0];
                rowsAffected += dataProvider.ExecuteQuery(query);
                response.QuantityModifiedCases = entities.Rows.Count;
            }
            catch (Exception ex)
            {
                // Rolls back and returns with Status false and the error recorded on the
                // operation.
                dataProvider.Rollback(true);
                response.Message = ex.ToString();
                response.Status = false;
                _operationFacade.UpdateOperationStatus(operation, OperationStatus.Error, 0, $"RevokePermissionsProcess IdUserSource:{request.IdUserSource} idProcess: {idProcess} Error: {ex.Message}");
                return response;
            }
            dataProvider.Commit();
            _operationFacade.UpdateOperationStatus(operation, OperationStatus.Finished, 100, $"RevokePermissionsProcess IdUserSource:{request.IdUserSource} idProcess: {idProcess}  QuantityModifiedCases: {response.QuantityModifiedCases}");
            // Here Status is set after Commit and the Finished update, while the transfer methods
            // set it inside the try block.
            response.Status = true;
            return response;
        }

        /// <summary>
        /// Revoke the permissions of a user's cases to another user for all processes.
        /// </summary>
        /// <param name="credential"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        public CaseSecurityResponse RevokePermissionsAllProcesses(ICredential credential, RevokeRequest request)
        {
            var dataProvider = GetDataprovider();
            // The process list comes from the calling credential's own processes, not from the
            // source user's.
            var processed = getUserProcesses(credential).Map(p => p.Id).ToArray();
            var rowsAffected = 0;
            var response = new CaseSecurityResponse();
            var operation = _operationFacade.StartOperationStatus(credential, OperationType.CaseSecurityRevokePermissions);
            _operationFacade.UpdateOperationStatus(operation, OperationStatus.InProgress, 0, $"RevokerPermissionsAllProcesses IdUserSource:{request.IdUserSource}");
            dataProvider.BeginTransaction();
            try
            {
                // The array overload fills {idProcesses}; an empty process list becomes -1.
                var queryCountEntities = ProcessRevokeQuery(Queries.CountCasesRevokePermissionsAllProcesses, request, processed);
                var query = ProcessRevokeQuery(Queries.RevokePermissionsAllProcesses, request, processed);
                var result = dataProvider.RunQuery(queryCountEntities.ToString(), "cases");
                var entities = result.Tables[0];
                rowsAffected += dataProvider.ExecuteQuery(query);
                response.QuantityModifiedCases = entities.Rows.Count;
                response.Status = true;
            }
            catch (Exception ex)
            {
                // Rolls back the revoke and returns early, so Commit is not reached.
                dataProvider.Rollback(true);
                response.Message = ex.ToString();
                response.Status = false;
                _operationFacade.UpdateOperationStatus(operation, OperationStatus.Error, 0, $"RevokerPermissionsAllProcesses IdUserSource:{request.IdUserSource} Error: {ex.Message}");
                return response;
            }
            dataProvider.Commit();
            _operationFacade.UpdateOperationStatus(operation, OperationStatus.Finished, 100, $"RevokerPermissionsAllProcesses IdUserSource:{request.IdUserSource} QuantityModifiedCases: {response.QuantityModifiedCases}");
            return response;
        }

        /// <summary>
        /// Retrieves the user's processes with case permissions.
        /// </summary>
        /// <param name="idUser"></param>
        /// <param name="idProcess"></param>
        /// <returns></returns>
        public IEnumerable<long> GetProcessesWithCaseSecurity(int idUser, List<int> idProcess)
        {
            // Runs one read query, without a transaction, for the given user and process ids.
            var dataProvider = GetDataprovider();
            IEnumerable<long> processes = new List<long>();
            try
            {
                // Fills {idUserTarget} and {idProcesses}; an empty idProcess list becomes -1.
                string queryCountEntities = ProcessQueryGetProcess(Queries.GetProcessesWithPrivateCases, idUser, idProcess);
                var result = dataProvider.RunQuery(queryCountEntities.ToString(), "cases");
                // Select is deferred, so the IDWFCLASS values are read from the loaded table only
                // when the caller enumerates them; UtilCommons.NullToLong is given 0L as the
                // fallback value.
                processes = result.Tables[0].AsEnumerable().Select(row =>
                    UtilCommons.NullToLong(row["IDWFCLASS"], 0L));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return processes;
        }

        /// <summary>
        /// Method to process the query:GetProcessesWithPrivateCases
        /// </summary>
        /// <param name="query"></param>
        /// <param name="idUser"></param>
        /// <param name="idProcess"></param>
        /// <returns></returns>
        private string ProcessQueryGetProcess(string query, int idUser, List<int> idProcess)
        {
            // Add Target user id
            query = query.Replace("{idUserTarget}", idUser.ToString());
            // Replaces the placeholder with a comma-separated list, so [4, 7] becomes "4, 7" and
            // an empty list becomes -1; a null list throws at Any.
            if (idProcess.Any())
                query = query.Replace("{idProcesses}", string.Join(", ", idProcess));
            else
                query = query.Replace("{idProcesses}", "-1");

            return query;
        }


        /// <summary>
        /// Each call builds a new provider from the default configuration, so no connection or
        /// transaction is shared between calls.
        /// </summary>
        private IDataProvider GetDataprovider()
        {
            return Prirenor.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
        }

        /// <summary>
        /// Turns the authorized categories under idParentCategory into CategoryInfo items, adding
        /// offline-form and render-version data for workflow classes and keeping folders only when
        /// they have children.
        /// </summary>
        private List<CategoryInfo> GetCategoryInfoList(ICredential credential, int idApp, int idParentCategory, bool onlyProcess, bool filterStartEvent, AuthorizationObjectType authObjectType,
            bool filterOnlyCasesSecurityON, bool isCaseManager)
        {
            var categoryInfoList = new List<CategoryInfo>();
            var catsVO = GetCategories(credential, idApp, idParentCategory, onlyProcess, filterStartEvent, authObjectType, filterOnlyCasesSecurityON, isCaseManager);

            // A null result from the facade yields an empty list.
            if (catsVO != null)
            {
                foreach (var categoryVO in catsVO)
                {
                    // The third argument marks both workflow classes and ad hoc processes as
                    // processes.
                    var categoryInfo = new CategoryInfo(categoryVO.Id, categoryVO.DisplayName, categoryVO.IsWFClass || categoryVO.IsAdhocProcess, categoryVO.Description, false, categoryVO.IdWorkFlow);

                    // Only workflow classes get offline-form and render-version data; ad hoc
                    // processes keep the defaults.
                    if (categoryVO.IsWFClass)
                    {
                        categoryInfo.HasOfflineForm = HasOffLineForm(categoryVO.Id);

                        // Get the rendering version
                        CProcessDefinition processDef = CProcessDefinitionManager.getProcessDefinition((CCredential)credential, categoryVO.Id);
                        // The process definition lookup above casts the credential to CCredential,
                        // so any other ICredential implementation fails there with
                        // InvalidCastException.
                        categoryInfo.RenderVersion = Convert.ToInt32(processDef.FormsRenderVersion);
                    }

                    // Si la categoría tiene subcategorías la agrego
                    var categoriesList = GetCategories(credential, idApp, categoryVO.Id, onlyProcess, filterStartEvent, authObjectType, filterOnlyCasesSecurityON, isCaseManager);
                    // The condition reduces to IsWFClass or at least one child, and only one level
                    // down is checked, so a folder whose only children are empty folders is still
                    // kept. Each category costs one more authorization call.
                    if ((categoryVO.IsWFClass) || (!categoryVO.IsWFClass && categoriesList.Count > 0))
                    {
                        categoryInfoList.Add(categoryInfo);
                    }
                }
            }

            return categoryInfoList;
        }

        private List<CCategoryVO> GetCategories(ICredential credential, int idApplication, int idParentCategory, bool onlyProcess, bool filterStartEvent, AuthorizationObjectType authObjectType,
            bool filterOnlyCasesSecurityON, bool isCaseManager)
        {
            // Only filterOnlyCasesSecurityON true with isCaseManager false uses Use; for example
            // true/true and false/false both give NewCase.
            var permissionType = filterOnlyCasesSecurityON && !isCaseManager ? AuthorizationPermissionType.Use : AuthorizationPermissionType.NewCase;
            return AuthorizationFacade.GetUserCategoriesWithCaseSecurity(credential, idApplication, idParentCategory, onlyProcess, filterStartEvent, permissionType, authObjectType);
        }

        private bool HasOffLineForm(int idWfClass)
        {
            return _processEngineManager.HasOfflineForm(idWfClass);
        }

        /// <summary>
        /// Fills the source user id; when idProcess is null, {idProcess} is left in the query
        /// unchanged.
        /// </summary>
        private string ProcessRevokeQuery(string query, RevokeRequest request, int? idProcess = null)
        {
            query = query.Replace("{idUserSource}", request.IdUserSource.ToString());

            if (idProcess != null) 
                query = query.Replace("{idProcess}", idProcess.ToString());
            return query;
        }
        /// <summary>
        /// Array form: ids [3, 8] become "3, 8", and an empty array becomes -1 so the placeholder
        /// is always replaced.
        /// </summary>
        private string ProcessRevokeQuery(string query, RevokeRequest request, int[] idProcesses)
        {
            query = query.Replace("{idUserSource}", request.IdUserSource.ToString());
            if (idProcesses.Length>0)
                query = query.Replace("{idProcesses}", string.Join(", ", idProcesses));
            else
                query = query.Replace("{idProcesses}", "-1");

            return query;
        }

        /// <summary>
        /// Fills target and source user ids, then {idProcess} only when a process id is given.
        /// </summary>
        private string ProcessTransferQuery(string query, TransferRequest request, int? idProcess = null)
        {
            query = query.Replace("{idUserTarget}", request.IdUserTarget.ToString());
            query = query.Replace("{idUserSource}", request.IdUserSource.ToString());

            if (idProcess != null)
                query = query.Replace("{idProcess}", idProcess.ToString());
            return query;
        }
        /// <summary>
        /// Array form: for source 10, target 20 and ids [3, 8], {idUserSource} becomes 10,
        /// {idUserTarget} becomes 20 and {idProcesses} becomes "3, 8"; an empty array gives -1.
        /// </summary>
        private string ProcessTransferQuery(string query, TransferRequest request, int[] idProcesses)
        {
            query = query.Replace("{idUserTarget}", request.IdUserTarget.ToString());
            query = query.Replace("{idUserSource}", request.IdUserSource.ToString());
            if (idProcesses.Length > 0)
                query = query.Replace("{idProcesses}", string.Join(", ", idProcesses));
            else
                query = query.Replace("{idProcesses}", "-1");
            return query;
        }
    }
}

/*
 * Serves the REST query endpoints by turning requests into query-engine calls and shaping the
 * results for the client. Case and entity searches go to the query facade with an EQueryClass and
 * a culture, and case results are then paged and assembled by the cases assembler. Query-form
 * searches and Excel exports deserialize a JSON parameter list, normalize multi-select and range
 * values, then hand off to the query forms manager. The query menu merges three sources into one
 * tree: cached query forms per type filtered by permission, legacy query nodes, and analytical
 * cubes. Deleting a cube clears the user's cached query lists so the next menu load reflects it.
 */
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using PrireNor.Authentication;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.QueryEngine;
using Prirenor.Injection.Attributes;
using PrireNor.UI.AJAX.Action.GraphicAnalysis;
using PrireNor.UI.WFBiz;
using PrireNor.Web.Interfaces.Forms.Model;
using PrireNor.Web.Interfaces.Forms.QueryForms;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.Web.Interfaces.QueryEngine.Result;
using PrireNor.Web.Services.Rest.QueryHandler.Controller;
using PrireNor.Web.Services.Rest.QueryHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.QueryHandler.Util;
using PrireNor.Web.Services.Rest.QueryHandler.ValueObject;
using PrireNor.WFES.Query;
using PrireNor.WorkPortal.ValueObject;
using Prirenor.Metadata.Interfaces;
using Prirenor.MD.Services.QueryForm.Entities;
using System.Web.Services.Description;
using System.Web;
using Prirenor.Metadata.Cache;
using PrireNor.Web.Services.Rest.Base.ValueObject;
using Prirenor.Metadata.Entities.Searches;
using System.Linq;
using PrireNor.EntityManager;
using PrireNor.EntityManager.DA;
using Prirenor.Injection;
using Prirenor.UtilCommon.JSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prirenor.MD.Services.QueryForm.Services;
using System.Collections.Concurrent;
using System;
using Prirenor.Interfaces.Entities;
using PrireNor.WFES.Query.Facade;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Services.Rest.QueryHandler.Facade
{
    /// <summary>
    /// Registered as a singleton, so one instance serves every caller; all fields are readonly and
    /// set once in the constructor, and no method stores per-request data on the instance.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class QueryHandlerFacade : IQueryHandlerFacade
    {
        #region Fields

        private readonly IBLAuthorization _authorization;
        private readonly IBLWorkPortal _workPortalFacade;
        private readonly IQueryFormServiceFacade _queryformFacade;
        private readonly IQueryFormsManager _queryFormsManager;
        private readonly ICasesAssembler _caseAssembler;
        private readonly IQueryFacade _queryFacade;
        /// <summary>
        /// Helper created by the constructor rather than injected; it supplies prefix parsing,
        /// state names, hashtable sorting, node creation and Excel generation.
        /// </summary>
        private readonly Util.Util _util;
        private readonly IMetadataManager _metadataManager;
        private readonly ICacheManager _cacheManager;
        private readonly IQueryFormsUtil _queryFormUtils;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Private pass-through accessor; GetInternalData reads the work portal facade through it.
        /// </summary>
        private IBLWorkPortal WorkPortalFacade
        {
            get
            {
                return _workPortalFacade;
            }
        }

        /// <summary>
        /// Private pass-through accessor; GetQueriesByType uses it for per-form permission checks.
        /// </summary>
        private IBLAuthorization Authorization
        {
            get
            {
                return _authorization;
            }
        }

        #endregion Properties

        #region .ctor

        public QueryHandlerFacade(IBLAuthorization authorization,
                                  IBLWorkPortal workPortalFacade,
                                  IQueryFormServiceFacade queryformFacade,
                                  IQueryFormsManager queryFormsManager,
                                  IMetadataManager metadataManager,
                                  ICasesAssembler casesAssembler,
                                  ICacheManager cacheManager,
                                  IQueryFacade queryFacade,
                                  IQueryFormsUtil queryFormUtils)
        {
            _workPortalFacade = workPortalFacade;
            _caseAssembler = casesAssembler;
            _authorization = authorization;
            _queryFacade = queryFacade;
            _queryFormsManager = queryFormsManager;
            _metadataManager = metadataManager;
            _cacheManager = cacheManager;
            _queryformFacade = queryformFacade;
            _queryFormUtils = queryFormUtils;

            // Every other dependency is injected; only the helper is built here, one per facade
            // instance.
            _util = new Util.Util();
        }

        #endregion .ctor

        #region IQueryHandlerFacade members

        /// <summary>
        /// Execute Query for entity on a specific user
        /// </summary>
        /// <param name="credential">credentials</param>
        /// <param name="queryDefinition">Query Definition</param>
        /// <returns>Query</returns>
        public QueryResultsHandler QueryEntities(ICredential credential,
                                                 QueryDefinition queryDefinition)
        {
            // Runs with the current thread culture, unlike SearchEntities, which builds both
            // culture arguments from the credential's UI culture.
            return _queryFacade.ExecuteQuery(EQueryClass.ENTITIES, queryDefinition, credential, CultureInformation.CurrentCulture());
        }

        /// <summary>
        /// Search Case for render in Global Search
        /// </summary>
        /// <param name="credential"></param>
        /// <param name="queryDefinition"></param>
        /// <param name="isCustomFolder"></param>
        /// <param name="idWorkflow"></param>
        /// <param name="taskStateColor"></param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public CaseResponse SearchCasesForRender(CCredential credential,
                                         QueryDefinition queryDefinition,
                                         bool isCustomFolder,
                                         int idWorkflow,
                                         string taskStateColor,
                                         int page,
                                         int pageSize)
        {
            // Mutates the caller's query definition, so the flag stays set on that object after
            // the call returns.
            queryDefinition.Configuration.ShowEventsAsTasks = isCustomFolder;
            // The query runs unpaged here; paging by page and pageSize happens afterwards in the
            // assembler, together with the workflow and task-state filters.
            QueryResultsHandler queryResults = _queryFacade.ExecuteQuery(EQueryClass.CASES, queryDefinition, credential, CultureInformation.CurrentCulture());

            //Get TaskState name by color
            string taskState = _util.GetStateName(taskStateColor);

            // Uses GetCases2, while SearchCases uses GetCases with the same arguments; the two
            // endpoints differ only in this assembler call and the events-as-tasks flag.
            Cases caseSet = _caseAssembler.GetCases2(credential, queryResults, taskState, idWorkflow, page, pageSize);

            // The response carries both the raw query results and the assembled page, so callers
            // can read totals and headers from the former.
            return new CaseResponse(queryResults, caseSet);
        }

        /// <summary>
        /// Search Entities
        /// </summary>
        /// <param name="credential">credentials</param>
        /// <returns>List Entity</returns>
        public QueryResultsHandler SearchEntities(ICredential credential,
                                                 QueryDefinition queryDefinition)
        {
            // Both culture arguments use the credential's UI culture and differ only in the
            // leading boolean, so results follow the user's language instead of the thread
            // culture.
            return _queryFacade.ExecuteQuery(EQueryClass.ENTITIES, queryDefinition, credential, new CultureInformation(false, credential.CurrentUiCulture, credential.CurrentUiCulture), new CultureInformation(true, credential.CurrentUiCulture, credential.CurrentUiCulture));
        }

        /// <summary>
        /// Search Case
        /// </summary>
        /// <param name="credential"></param>
        /// <param name="queryDefinition"></param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <param name="idWorkflow"></param>
        /// <param name="taskState"></param>
        /// <returns></returns>
        public CaseResponse SearchCases(CCredential credential,
                                        QueryDefinition queryDefinition,
                                        int page,
                                        int pageSize,
                                        int idWorkflow,
                                        string taskState)
        {
            // Unlike SearchCasesForRender, this leaves ShowEventsAsTasks as the caller set it on
            // the definition.
            QueryResultsHandler queryResults = null;
            queryResults = _queryFacade.ExecuteQuery(EQueryClass.CASES, queryDefinition, credential, CultureInformation.CurrentCulture());

            //Get TaskState name by color
            taskState = _util.GetStateName(taskState);

            Cases caseSet = _caseAssembler.GetCases(credential, queryResults, taskState, idWorkflow, page, pageSize);

            return new CaseResponse(queryResults, caseSet);
        }

        /// <summary>
        /// Get Columns Headers
        /// </summary>
        /// <param name="credential"></param>
        /// <param name="queryDefinition"></param>
        /// <returns></returns>
        public CaseResponse GetColumnsHeaders(ICredential credential, QueryDefinition queryDefinition)
        {
            // The whole case query is executed even though only the header information of the
            // result data is used for the case set.
            QueryResultsHandler queryResults = _queryFacade.ExecuteQuery(EQueryClass.CASES, queryDefinition, credential, CultureInformation.CurrentCulture());

            Cases caseSet = _caseAssembler.GetHeaders(queryResults.Data);

            return new CaseResponse(queryResults, caseSet);
        }

        /// <summary>
        /// Get Querys for user
        /// </summary>
        /// <param name="credential"></param>
        /// <param name="unMigrated"></param>
        /// <returns></returns>
        public List<QueryObject> GetQuerys(ICredential credential, bool unMigrated = false)
        {
            // Builds a forest of QueryObject nodes: entries with parent -1 become roots, and every
            // other entry is attached under a node already in the tree.
            var queryFormList = new List<QueryObject>();
            // The node list must list each parent before its children, because a child whose
            // parent has not been added yet makes the method throw a 400 error.
            var queryObjects = new CWPQuery().GetQueryNodesByUser(credential.UserId, unMigrated);
            foreach (WPQueryFormsTO item in queryObjects)
            {
                int id = item.getId();
                int idParentItem = item.getIdParent();
                string name = item.getName();
                string img = item.getImage();
                string url = item.getQueryString();
                int idqueryformItem = item.getIdQueryForm();
                // The helper splits an id into a prefix and a remainder; for example, if GetPrefix
                // returned 1000 for id 1015, prefixId below would be 15.
                int prefix = this._util.GetPrefix(id);
                string prefixnameitem = this._util.GetPrefixName(prefix);
                int prefixId = -1;
                int analyticalType = -1;
                // Query-form nodes keep prefixId at -1 even when they have a prefix, so only other
                // node kinds get the reduced id.
                if (prefix > 0 && prefixnameitem != "prefix_QueryForm")
                {
                    prefixId = id - prefix;
                }

                // For cube nodes the reduced id moves into analyticalType and prefixId is replaced
                // by the stored query id read from the node's query string.
                if (prefixnameitem == "prefix_Cube" || prefixnameitem == "prefix_SharedCube")
                {
                    if (prefixId > 0)
                    {
                        analyticalType = prefixId;
                        var analysis = "";
                        if (url.Contains("idStoredQuery"))
                        {
                            // Splits the query string on '&' and takes the first piece containing
                            // idStoredQuery; for "a=1&idStoredQuery=42" analysis becomes "42", so
                            // prefixId becomes 42 while analyticalType keeps the reduced id.
                            string[] values = url.Split('&');
                            foreach (var item_val in values)
                            {
                                if (item_val.Contains("idStoredQuery"))
                                {
                                    analysis = (item_val.Replace("idStoredQuery=", ""));
                                    break;
                                }
                            }
                        }
                        prefixId = Convert.ToInt32(analysis);
                    }
                }

                var nodetype = item.getNodeType();
                var digNodeType = 0;
                // A root node is always typed as an application group, whatever its own node type
                // or image.
                if (idParentItem == -1)
                {
                    digNodeType = GetTypeQuery(nodetype, img, QueryFormsType.GroupApplication);
                    queryFormList.Add(new QueryObject(id, idParentItem, name, digNodeType, null, idqueryformItem, prefixId, analyticalType, prefixnameitem));
                    continue;
                }

                QueryObject queryobj = null;
                // Searches the whole tree built so far, depth first, for the node whose Id equals
                // the parent id.
                FindParentObject(idParentItem, queryFormList, ref queryobj);
                if (queryobj == null)
                {
                    throw new BaseHandlerException(400, "Query Parent Not Found");
                }

                if (queryobj.ChildsQuerys == null)
                { queryobj.ChildsQuerys = new List<QueryObject>(); }

                var queryData = queryobj.Type;
                // The parent's Type holds the integer from GetTypeQuery; parsing its string form
                // back into QueryFormsType lets the child's type depend on whether the parent is
                // an application or entity group.
                QueryFormsType parentQueryFormsType = (QueryFormsType)Enum.Parse(typeof(QueryFormsType), queryData.ToString());
                digNodeType = GetTypeQuery(nodetype, img, parentQueryFormsType);
                queryobj.ChildsQuerys.Add(new QueryObject(id, idParentItem, name, digNodeType, null, idqueryformItem, prefixId, analyticalType, prefixnameitem));
            }

            return queryFormList;
        }

        /// <summary>
        /// Get Internal Data
        /// </summary>
        /// <param name="internalDataType"></param>
        /// <param name="idApp"></param>
        /// <returns></returns>
        public Hashtable GetInternalData(InternaDataType internalDataType, int idApp)
        {
            // Any value not named in the switch, including None, falls through to the ALLRESULTS
            // column.
            string internalColumn = "ALLRESULTS";

            switch (internalDataType)
            {
                case InternaDataType.Application:
                    internalColumn = "IDAPPLICATION";
                    break;

                case InternaDataType.Category:
                    internalColumn = "IDCATEGORY";
                    break;

                case InternaDataType.TaskState:
                    internalColumn = "TASKSTATE";
                    break;

                case InternaDataType.WFClass:
                    internalColumn = "IDWFCLASS";
                    break;
            }

            //Get Data
            Hashtable dataResult = WorkPortalFacade.GetWPInternalData(internalColumn, idApp);
            // Application lists get an extra -1 entry carrying the localized "all" label, added
            // only when the data does not already contain that key, so Hashtable.Add cannot fail
            // on a duplicate.
            if (internalDataType == InternaDataType.Application && !dataResult.ContainsKey(-1))
            {
                dataResult.Add(-1, PrireNor.UI.WFBase.CResourceManager.RM.GetString("WPSmartFoldersConfigurationAll"));
            }

            // The sorted table from the helper is returned, not the one fetched from the work
            // portal.
            return _util.SortHashTable(dataResult);
        }

        /// <summary>
        /// Get Internal Data
        /// </summary>
        /// <param name="idAttrib"></param>
        /// <param name="idApp"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public Hashtable GetInternalData(int idAttrib, int idApp, string filter)
        {
            // Returned empty when the attribute is not a catalog reference or has no display
            // attribute.
            Hashtable result = new Hashtable();

            // Negative attribute ids stand for internal columns: the number is parsed as an
            // EInternalColumns member and routed to the typed overload.
            if (idAttrib < 0)
            {
                var internalclumn = EInternalColumns.Parse(typeof(EInternalColumns), idAttrib.ToString());
                InternaDataType intenalData = GetInternalDataType((EInternalColumns)internalclumn);
                // Only task state, workflow class and case category map to a data type; any other
                // internal column gives an empty table, and the Application branch of the overload
                // is never reached from here.
                if (intenalData != InternaDataType.None)
                {
                    return GetInternalData(intenalData, idApp);
                }
                else
                    return result;
            }

            //Obtain attribute
            CAttributeDA attDA = new CAttributeDA();
            System.Data.DataTable atts = attDA.GetAttributeMetadata(idAttrib);
            // Proceeds only when the attribute's metadata row names a related entity; attributes
            // without one return the empty table.
            if (atts.Rows.Count > 0 && atts.Rows[0]["idEntRelated"] != null && atts.Rows[0]["idEntRelated"].ToString().Length > 0)
            {
                CEntity ent = CEntityManager.GetEntity(Convert.ToInt32(atts.Rows[0]["idEntRelated"]));
                if (ent.Type == EntityType.CATALOG)
                {
                    //Get Results
                    string PK = ent.SurrogateKey;
                    string display = ent.DisplayAttrib;

                    System.Data.DataTable entData = null;
                    // Without a display attribute nothing is loaded, because the display column
                    // supplies both the selected values and the sort order.
                    if (display.Length > 0)
                    {
                        if (filter.Length == 0)
                        {
                            entData = ent.GetDataTable(display, display);
                        }
                        else
                        {
                            // The filter is an exact equality on the display column, embedded as a
                            // SQL string literal with single quotes doubled; for example, O'Neil
                            // becomes O''Neil.
                            entData = ent.GetDataTable(display, "", "", "", display + "='" + filter.Replace("'", "''") + "'");
                        }

                        foreach (System.Data.DataRow rs in entData.Rows)
                        {
                            // Maps surrogate key to display value; Hashtable.Add throws
                            // ArgumentException if two rows share the same key.
                            result.Add(rs[PK], rs[display]);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Recursive intelligent search
        /// </summary>
        /// <param name="credential"></param>
        /// <param name="queryDefinition"></param>
        /// <param name="pagInfo"></param>
        /// <param name="eventsAsTasks"></param>
        /// <param name="orderField"></param>
        /// <param name="orderType"></param>
        /// <returns></returns>
        public AnalysisCasesData GetCases(CCredential credential,
                                  QueryDefinition queryDefinition,
                                  PaginationInfo pagInfo,
                                  bool eventsAsTasks,
                                  string orderField,
                                  int orderType)
        {
            // Mutates the caller's definition, as SearchCasesForRender does.
            queryDefinition.Configuration.ShowEventsAsTasks = eventsAsTasks;

            QueryResultsHandler queryResults = _queryFacade.ExecuteQuery(EQueryClass.CASES, queryDefinition, (ICredential)credential, CultureInformation.CurrentCulture());

            // Paging and ordering are applied by the assembler from pagInfo, orderField and
            // orderType, not by the query.
            return _caseAssembler.GetCases(credential, queryResults, pagInfo, orderField, orderType);
        }

        /// <summary>
        /// Delete cube
        /// </summary>
        /// <param name="idCube">Id cube</param>
        /// <returns>Json Response</returns>
        public DeleteCubeActionDummyResponse DeleteCube(ICredential credential, int idCube)
        {
            DeleteCubeAction.DeleteCube(idCube);
            // The user's cached query lists include cube entries, so they are dropped to make the
            // next menu request rebuild them.
            CleanGlobalQueryCache(credential.UserId);
            return new DeleteCubeActionDummyResponse();
        }

        /// <summary>
        /// Get cases by organization filters
        /// </summary>
        /// <param name="credential">Credential</param>
        /// <param name="roles">Roles</param>
        /// <param name="skills">Skills</param>
        /// <param name="locations">locations</param>
        /// <returns>Cases</returns>
        public AnalysisCasesData GetCasesByOrganization(CCredential credential, string roles, string skills, string locations)
        {
            // Fixed to the first page of 1000 rows; the result holds at most those, while its
            // pagination info comes from the assembler.
            int page = 1;
            int pageSize = 1000;
            QueryDefinition queryDefinition = new CaseQueryDefinition();
            queryDefinition.Configuration.Page = page;
            queryDefinition.Configuration.PageSize = pageSize;
            // Restricts results to running current tasks matching the given role, skill and
            // location ids.
            queryDefinition.AddExactSearchParameter(EQueryEngineInternalParam.Case_CurrentTask_State, "Running");
            queryDefinition.AddExactSearchParameter(EQueryEngineInternalParam.Filtered, true);
            queryDefinition.AddExactSearchParameter(EQueryEngineInternalParam.Case_CurrentUser_Role_Id, roles);
            queryDefinition.AddExactSearchParameter(EQueryEngineInternalParam.Case_CurrentUser_Skill_Id, skills);
            queryDefinition.AddExactSearchParameter(EQueryEngineInternalParam.Case_CurrentUser_Location_Id, locations);

            QueryResultsHandler queryResults = _queryFacade.ExecuteQuery(EQueryClass.CASES, queryDefinition, credential, CultureInformation.CurrentCulture());
            // The same page and size are passed on to the assembler, with -1 as the third value
            // and no ordering (empty field, type -1).
            PaginationInfo paginationInfo = new PaginationInfo(page, pageSize, -1);
            return _caseAssembler.GetCases(credential, queryResults, paginationInfo, "", -1);
        }

        /// <summary>
        /// Get total cases by organization filters
        /// </summary>
        /// <param name="credential">Credential</param>
        /// <param name="roles">Roles</param>
        /// <param name="skills">Skills</param>
        /// <param name="locations">locations</param>
        /// <returns>Cases</returns>
        public PaginationInfo GetTotalCasesByOrganization(CCredential credential, string roles, string skills, string locations)
        {
            // Executes the full organization query and assembles the page just to return its
            // pagination info.
            return GetCasesByOrganization(credential, roles, skills, locations).PagInfo;
        }

        /// <summary>
        /// Search Data
        /// </summary>
        /// <param name="credential">User credential data</param>
        /// <param name="queryFormGuid">Query form guid</param>
        /// <param name="entityGuid">Entity guid</param>
        /// <param name="type">Query type</param>
        /// <param name="includeAllUsers">user role</param>
        /// <param name="parameters">Parameters</param>
        /// <returns>Query form response</returns>
        public QueryFormResponse Search(ICredential credential, Guid queryFormGuid, int pageSize, int pageNumber, Guid entityGuid, string type, bool includeAllUsers, string parameters, bool onlyLocalResults)
        {
            // Delegates with recompile and disabled-instance options both off.
            return Search(credential, queryFormGuid, pageSize, pageNumber, entityGuid, type, includeAllUsers, parameters, onlyLocalResults, false, false);
        }

        /// <summary>
        /// Search Data
        /// </summary>
        /// <param name="credential">User credential data</param>
        /// <param name="queryFormGuid">Query form guid</param>
        /// <param name="entityGuid">Entity guid</param>
        /// <param name="type">Query type</param>
        /// <param name="includeAllUsers">user role</param>
        /// <param name="parameters">Parameters</param>
        /// <param name="includeRecompileOption">Include the recompile option if needed</param>
        /// <param name="showDisabledInstances">Include not onnly running cases, but also including disabled cases (default=false)</param>
        /// <returns>Query form response</returns>
        public QueryFormResponse Search(ICredential credential, Guid queryFormGuid, int pageSize, int pageNumber, Guid entityGuid, string type, bool includeAllUsers, string parameters, bool onlyLocalResults, bool includeRecompileOption, bool showDisabledInstances = false)
        {
            // The type string is matched to EQueryClass ignoring case, so "cases" and "CASES" both
            // work; an unknown name makes Enum.Parse throw.
            EQueryClass queryType = (EQueryClass)Enum.Parse(typeof(EQueryClass), type, true);

            //Set parameters
            List<ParameterVo> parameterList = JsonConvert.DeserializeObject<List<ParameterVo>>(parameters);

            // Order matters: multi-select values are flattened first, then range parameters are
            // split into From and To entries.
            parameterList.ForEach(p => VerifyIfParameterIsMultipleSearch(p));
            VerifyParametersBeetweens(parameterList);

            return this._queryFormsManager.Search(queryFormGuid, pageSize, pageNumber, entityGuid, queryType, includeAllUsers, parameterList, credential, onlyLocalResults, includeRecompileOption, showDisabledInstances);
        }

        /// <summary>
        /// Search Data to excel
        /// </summary>
        /// <param name="credential">User credential data</param>
        /// <param name="entityGuid">Entity guid</param>
        /// <param name="type">Query type</param>
        /// <param name="includeAllUsers">user role</param>
        /// <param name="parameters">Parameters</param>
        /// <returns>Excel Byte array</returns>
        public ExcelStream SearchToExcel(ICredential credential, Guid entityGuid, string type, bool includeAllUsers, string parameters)
        {
            EQueryClass queryType = (EQueryClass)Enum.Parse(typeof(EQueryClass), type, true);

            //Set parameters
            List<ParameterVo> parameterList = JsonConvert.DeserializeObject<List<ParameterVo>>(parameters);

            parameterList.ForEach(p => VerifyIfParameterIsMultipleSearch(p));
            VerifyParametersBeetweens(parameterList);

            QueryFormResponse queryResponse = _queryFormsManager.SearchExcel(entityGuid, queryType, includeAllUsers, parameterList, credential);
            // The View column is removed before export, so the spreadsheet holds only data
            // columns.
            _util.RemoveColumn("View", ref queryResponse);

            // Guid.Empty skips system header resolution in ChangeHeaderNames; only custom display
            // headers from the parameters are applied.
            ChangeHeaderNames(Guid.Empty, ref queryResponse, ref parameterList);

            byte[] excel = _util.CreateExcelFile(queryResponse);

            return new ExcelStream() { Content = excel };
        }

        /// <summary>
        /// Search Data
        /// </summary>
        /// <param name="credential">User credential data</param>
        /// <param name="queryFormGuid">Query form guid</param>
        /// <param name="entityGuid">Entity guid</param>
        /// <param name="type">Query type</param>
        /// <param name="includeAllUsers">user role</param>
        /// <param name="parameters">Parameters</param>
        /// <returns>Excel Byte array</returns>
        public ExcelStream SearchToExcel(ICredential credential, Guid queryFormGuid, Guid entityGuid, string type, bool includeAllUsers, string parameters)
        {
            EQueryClass queryType = (EQueryClass)Enum.Parse(typeof(EQueryClass), type, true);

            //Set parameters
            List<ParameterVo> parameterList = JsonConvert.DeserializeObject<List<ParameterVo>>(parameters);

            parameterList.ForEach(p => VerifyIfParameterIsMultipleSearch(p));
            VerifyParametersBeetweens(parameterList);

            // The query form guid is not passed to the search; it is used only afterwards for
            // header naming.
            QueryFormResponse queryResponse = _queryFormsManager.SearchExcel(entityGuid, queryType, includeAllUsers, parameterList, credential);
            _util.RemoveColumn("View", ref queryResponse);

            // With a real form guid, system headers for that form are resolved after the custom
            // headers are set.
            ChangeHeaderNames(queryFormGuid, ref queryResponse, ref parameterList);

            byte[] excel = _util.CreateExcelFile(queryResponse);

            return new ExcelStream() { Content = excel };
        }

        /// <summary>
        /// Turns a multi-select value of the form {"value":[{"id":3},{"id":7}]} into a long array
        /// [3, 7], and turns an empty JSON array into null so it adds no condition.
        /// </summary>
        private void VerifyIfParameterIsMultipleSearch(ParameterVo parameter)
        {
            // The cheap substring test runs before the JSON checks; only a JSON object passes,
            // since a top-level array has no "value" property to read.
            if (parameter.Value != null && parameter.Value.ToString().Contains("value") && _queryFormUtils.IsJson(parameter.Value.ToString()) && JToken.Parse(parameter.Value.ToString()) is JObject)
            {
                var id = JObject.Parse(parameter.Value.ToString())["value"].Select(t => (long)t["id"]);
                parameter.Value = id.ToArray();
            }

            // Applies only to values still held as a JArray; the long array produced above is not
            // a JArray and keeps its contents.
            if (parameter.Value != null && parameter.Value is JArray && ((JArray)parameter.Value).Count == 0)
            {
                parameter.Value = null;
            }
        }

        /// <summary>
        /// Removes every Range parameter and appends From and To parameters in their place at the
        /// end of the list; ranges that are not JSON arrays of exactly two elements are dropped
        /// entirely.
        /// </summary>
        private void VerifyParametersBeetweens(List<ParameterVo> parameterList)
        {
            var itemList = parameterList.FindAll(p => p.SearchType == ComparisonType.Range);
            // The ranges were copied out before removal, so the loop below works on the saved
            // items while adding to the same list.
            parameterList.RemoveAll(p => p.SearchType == ComparisonType.Range);

            foreach (var item in itemList)
            {
                if (item.Value != null && _queryFormUtils.IsJson(item.Value.ToString()))
                {
                    if (JToken.Parse(item.Value.ToString()) is JArray jarray)
                    {
                        JSONArray jsonArray = new JSONArray(item.Value.ToString());

                        if (jsonArray.Length == 2)
                        {
                            for (int i = 0; i < jsonArray.Length; i++)
                            {
                                var value = jsonArray.get(i);

                                // A missing bound, given as null or the text "null", produces no
                                // parameter; for example, [10, null] yields only a From parameter
                                // with value 10.
                                if (value != null && !value.ToString().ToLower().Equals("null"))
                                {
                                    var parameter = new ParameterVo();
                                    // Index 0 is the lower bound and index 1 the upper bound.
                                    parameter.SearchType = i == 0 ? ComparisonType.From : ComparisonType.To;
                                    parameter.Value = value;
                                    parameter.Included = item.Included;
                                    parameter.IncludeInCondition = item.IncludeInCondition;
                                    parameter.OrderType = item.OrderType;
                                    parameter.RenderId = item.RenderId;
                                    parameter.RequiredFilterData = item.RequiredFilterData;
                                    parameter.Xpath = item.Xpath;
                                    parameterList.Add(parameter);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the form's context entity guid from the JSON path contextentity.baref.ref and
        /// reports whether the form queries entities or cases.
        /// </summary>
        private Guid GetContextEntityFromQueryFormGuid(Guid queryFormGuid, out EQueryClass queryType)
        {
            var form = _queryformFacade.GetById(queryFormGuid);
            var json = new JSONObject(form.Json);
            string contextEntity = json.getJSONObject("contextentity").getJSONObject("baref").getString("ref");

            if (IsQueryEntity(form))
            {
                queryType = EQueryClass.ENTITIES;
            }
            else
            {
                queryType = EQueryClass.CASES;
            }

            // The reference is trimmed before parsing; a value that is not a valid guid makes the
            // Guid constructor throw.
            return new Guid(contextEntity.Trim());
        }

        /// <summary>
        /// The queryType entry in Properties takes precedence; the queryType field is consulted
        /// only when that key is absent.
        /// </summary>
        private bool IsQueryEntity(QueryForm queryForm)
        {
            if (queryForm.Properties.ContainsKey("queryType"))
            {
                return queryForm.Properties["queryType"] == "entity";
            }

            return queryForm.queryType == "entity";
        }

        /// <summary>
        /// Retrieve all the queries and categories the user has authorized to see
        /// </summary>
        /// <param name="credential">Credential</param>
        /// <returns>List of queries and categories</returns>
        public List<Node> GetQueryList(ICredential credential)
        {
            // Top-level order is application queries, entity queries, then legacy items merged in
            // by the helper, then analytics; children of each top-level node are sorted by name at
            // the end.
            List<Node> output = new List<Node>();

            // Queries per process
            List<Node> processQueries = GetQueriesByType(credential, QueryFormType.Application);
            List<Node> entityQueries = GetQueriesByType(credential, QueryFormType.Entity);
            List<Node> analysQuery = GetAnalysQuery(credential);

            if (processQueries.Count > 0)
            {
                // Each group appears only when it has at least one visible query.
                Node processNode = _util.CreateNode(QueryFormType.Application, "AppEntities");
                processNode.Children = BuildTreeByProcess(processQueries);
                output.Add(processNode);
            }

            if (entityQueries.Count > 0)
            {
                Node entityNode = _util.CreateNode(QueryFormType.Entity, "OtherEntities");
                entityNode.Children = BuildTreeByProcess(entityQueries);
                output.Add(entityNode);
            }

            // Legacy (unmigrated) query nodes are merged after the new groups are built; the
            // analytics group is added afterwards, so it does not go through this merge.
            var nomigratedQueries = GetQuerys(credential, true);
            output = _util.AppendOldsToNewItems(output, nomigratedQueries);
            if (analysQuery.Count > 0)
            {
                Node processNode = _util.CreateNode(QueryFormType.Analytics, "GA_GraphicAnalysis");
                processNode.Children = analysQuery;
                output.Add(processNode);
            }

            foreach (var item in output)
            {
                _util.SortChildrenByName(item);
            }
            return output;
        }

        /// <summary>
        /// Get a list of queries as Nodes by query type
        /// </summary>
        /// <param name="credential">Credential object, use to see if the user has permissions</param>
        /// <param name="type">Query type</param>
        /// <returns>QueryForm type => list of queries</returns>
        public List<Node> GetQueriesByType(ICredential credential, QueryFormType type)
        {
            // Returns one node per query form of the given type that is not a personal search and
            // that the user may view.
            List<Node> output = new List<Node>();

            // Get the list
            object queriesCache = CCacheManager.GlobalCache.GetData("QFL", type.ToString());
            // The QFL entry per type is shared by all users and holds the unfiltered list;
            // personal-search and permission filtering happen on every call.
            if (queriesCache == null)
            {
                queriesCache = _queryformFacade.GetListByType(type);
                CCacheManager.GlobalCache.Add("QFL", type.ToString(), queriesCache);
            }

            var personalQueries = _metadataManager.GetSearches(_cacheManager).ToList();

            foreach (QueryForm query in (List<QueryForm>)queriesCache)
            {
                // Verify this query is not personal query and the user has permissions to see the query
                if (!personalQueries.Any(i => i.Form == query.Id) && Authorization.GetQueryFormPermissions(credential, query.Id).bCanViewData)
                {
                    // Resources for the form are loaded before its display name is looked up in
                    // the catalog.
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.LoadSpecificResources(query.Id);

                    // Transform to Node model
                    Node node = JsonConvert.DeserializeObject<Node>(query.Json);

                    // The node id is a fresh guid on every call, so node ids differ between
                    // requests for the same form.
                    node.IdNode = Guid.NewGuid();
                    node.GuidForm = query.Id;
                    // Throws if the form's JSON has no context entity reference, since the node's
                    // grouping depends on it.
                    node.GuidContextEntity = node.ContextEntity.Reference.Guid;

                    I18n displayName = node.Properties?.DisplayName?.I18N;
                    if (displayName != null)
                    {
                        node.DisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(query.Id, displayName.Uri, displayName.Default);
                    }

                    // Falls back to the form guid as text so no node is shown with an empty name.
                    if (string.IsNullOrEmpty(node.DisplayName))
                    {
                        node.DisplayName = node.GuidForm.ToString();
                    }

                    output.Add(node);
                }
            }

            return output;
        }

        #endregion IQueryHandlerFacade members

        #region Private methods

        /// <summary>
        /// Combines cube nodes built from the user's stored query forms with legacy cube nodes
        /// found in the query tree, dropping legacy ones whose display name repeats a new one.
        /// </summary>
        private List<Node> GetAnalysQuery(ICredential credential)
        {
            CWPQuery cWPQuery = new CWPQuery();
            var result = new List<Node>();
            List<QueryObject> listQuerys = GetQuerys(credential, false);
            Lazy<List<int>> freeAccessQueries;
            List<Prirenor.BusinessEntities.Forms.StoredQueryForm> queryData = cWPQuery.GetStoredQueryForms(credential.UserId, out freeAccessQueries);
            // Legacy cube nodes come from both private and shared cube prefixes.
            List<Node> analysResults = this._util.GetNodesByPrefix(listQuerys, "prefix_Cube");
            analysResults.AddRange(this._util.GetNodesByPrefix(listQuerys, "prefix_SharedCube"));
            foreach (Prirenor.BusinessEntities.Forms.StoredQueryForm item in queryData)
            {
                ArrayList cubes = DeleteCubeAction.GetCubes(item.Id);
                EQueryClass queryType;
                // Each stored form's context entity decides the entity id placed in the URL and
                // whether cases or entities are queried.
                var contextEntityFromQueryFormGuid = GetContextEntityFromQueryFormGuid(item.Guid, out queryType);
                int idEntity = CEntityManager.GetEntityIdFromGuid(contextEntityFromQueryFormGuid);

                foreach (PrireNor.WFES.Query.GraphicAnalysis.CCube cube in cubes)
                {
                    // Opens the graphic analysis page for this cube and stored query; case queries
                    // also get I_PROCESSSTATE=ALL, and the current culture and user id are passed
                    // along.
                    string url = string.Format("GraphicAnalysis/GraphicAnalysis.aspx?h_idEnt={0}&h_idStoredQuery={1}{2}&I_ALLRESULTS=1&h_idCube={3}&h_guidQueryForm={4}&h_culture={5}&h_idUser={6}", idEntity, item.Id, queryType == EQueryClass.CASES ? "&I_PROCESSSTATE=ALL" : "", cube.IdCube, item.Guid, CultureInfo.CurrentCulture.Name, credential.UserId);

                    Node node = new Node();
                    node.DisplayName = cube.Name;
                    node.IdNode = Guid.NewGuid();
                    node.QueryType = QueryFormType.Analytics;
                    // Only the owner of the stored query may edit the cube node.
                    node.Editable = item.IdUser == credential.UserId;
                    JSONObject dataNoMigrated = new JSONObject();
                    dataNoMigrated.put("execute", url);
                    // The delete link points to the REST route that ends up in DeleteCube with
                    // this cube id.
                    dataNoMigrated.put("delete", $"Rest/Queries/Cubes/{cube.IdCube}");
                    node.DataForNoMigrated = dataNoMigrated;
                    result.Add(node);
                }
            }

            if (analysResults.Count > 0)
            {
                // Matching is by exact display name; a legacy cube with the same name as any new
                // cube node is left out.
                analysResults = analysResults.Where(x => !result.Any(y => y.DisplayName.Equals(x.DisplayName))).ToList();
                if (analysResults.Count > 0)
                {
                    result.AddRange(analysResults);
                }
            }

            return result;
        }

        /// <summary>
        /// Get a list of Nodes order them by context entity
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private List<Node> BuildTreeByProcess(List<Node> list)
        {
            // Groups nodes by context entity into one parent node per entity, ordered by the
            // entity guid; alphabetical order comes later from SortChildrenByName in GetQueryList.
            List<Node> ret = new List<Node>();

            foreach (var item in list
                                 .GroupBy(node => node.GuidContextEntity)
                                 .OrderBy(newgroup => newgroup.Key))
            {
                Node non = new Node();
                non.IdNode = Guid.NewGuid();
                // Every group takes the query type of the first node; callers pass lists of a
                // single type, so all nodes share it.
                non.QueryType = list[0].QueryType;
                // The parent's name is the localized entity display name, with the entity's own
                // display name as the default.
                non.DisplayName = _util.LocalizeEntity(item.Key, "DisplayName", CEntityManager.GetEntity(item.Key).DisplayName);
                foreach (var node in item)
                {
                    non.Children.Add(node);
                }

                ret.Add(non);
            }

            return ret;
        }

        /// <summary>
        /// Maps the three internal columns that have lookup data; every other column yields None.
        /// </summary>
        private InternaDataType GetInternalDataType(EInternalColumns internalColumn)
        {
            switch (internalColumn)
            {
                case EInternalColumns.TaskState:
                    {
                        return InternaDataType.TaskState;
                    }

                case EInternalColumns.CaseBAWorkflowClass:
                    {
                        return InternaDataType.WFClass;
                    }

                case EInternalColumns.CaseCategory:
                    {
                        return InternaDataType.Category;
                    }
            }

            return InternaDataType.None;
        }

        /// <summary>
        /// Depth-first search; break only ends the loop at the current level, and the result stays
        /// null when no node has the id.
        /// </summary>
        private void FindParentObject(int idParent, List<QueryObject> queryObj, ref QueryObject parentObject)
        {
            foreach (var item in queryObj)
            {
                if (item.Id == idParent)
                {
                    parentObject = item;
                    break;
                }

                if (item.ChildsQuerys != null)
                {
                    FindParentObject(idParent, item.ChildsQuerys, ref parentObject);
                }
            }
        }

        /// <summary>
        /// Chooses the node type from the node's own kind and image, or, for query forms, from the
        /// parent group's type; any other combination returns 0.
        /// </summary>
        private int GetTypeQuery(EWPQueryFormsNodeType type, string image, QueryFormsType parentType)
        {
            int digNodeType = 0;
            if (type == EWPQueryFormsNodeType.Analytical)
            {
                digNodeType = Convert.ToInt32(QueryFormsType.GroupApplication);
            }
            else if (type == EWPQueryFormsNodeType.Category && (image == "AllApps.png" || image == "AppEntities.png" || image == "App.gif"))
            {
                digNodeType = Convert.ToInt32(QueryFormsType.GroupApplication);
            }
            else if (type == EWPQueryFormsNodeType.Category && (image == "Entities.gif" || image == "Entity.gif"))
            {
                digNodeType = Convert.ToInt32(QueryFormsType.GroupEntity);
            }
            else if (type == EWPQueryFormsNodeType.QueryForm && parentType == QueryFormsType.GroupEntity)
            {
                digNodeType = Convert.ToInt32(QueryFormsType.QueryFormEntidad);
            }
            else if (type == EWPQueryFormsNodeType.QueryForm && parentType == QueryFormsType.GroupApplication)
            {
                digNodeType = Convert.ToInt32(QueryFormsType.QueryFormApplication);
            }

            return digNodeType;
        }

        /// <summary>
        /// Removes the QFU and QFUN entries keyed by user id and current UI culture name, for
        /// example "12_en-US"; entries cached under other cultures remain.
        /// </summary>
        private void CleanGlobalQueryCache(int idUser)
        {
            string apiName = string.Format("{0}_{1}", idUser, System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
            CCacheManager.GlobalCache.Remove("QFU", apiName);

            apiName = string.Format("{0}_{1}", idUser, System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
            CCacheManager.GlobalCache.Remove("QFUN", apiName);
        }

        /// <summary>
        /// Sets each header's custom label from the parameter with the same Xpath, or failing that
        /// from one whose Xpath plus "." plus DisplayXpath equals the header's Xpath.
        /// </summary>
        private void ChangeHeaderNames(Guid queryFormGuid, ref QueryFormResponse response, ref List<ParameterVo> parameterList)
        {
            foreach (var header in response.Header)
            {
                var param = parameterList.Find(i => i.Xpath == header.Xpath);
                if (param == null)
                {
                    param = parameterList.Find(i => i.Xpath + "." + i.DisplayXpath == header.Xpath);
                }

                // Parameters without a DisplayHeader leave the header label untouched.
                if (param != null && !string.IsNullOrEmpty(param.DisplayHeader))
                {
                    header.CustomValue = param.DisplayHeader;
                }
            }

            // Skipped for Guid.Empty, which the export without a form passes.
            if (queryFormGuid != Guid.Empty)
            {
                _queryFormUtils.ResolveQueryFormSystemHeader(queryFormGuid, parameterList, response.Header);
            }
        }

        #endregion Private methods
    }
}

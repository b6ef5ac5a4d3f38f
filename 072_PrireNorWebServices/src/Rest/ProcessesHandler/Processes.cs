/*
 * Backs the process listings and the inbox by turning request values into a CaseQueryDefinition,
 * running it through the injected query facade, and handing the result's query and data set to
 * HandlerVOAssembler for customized column metadata and row data. GetCustomizedObjects is the
 * single query path. The column-data, metadata and inbox methods all reach it with "I_idWFClass",
 * and Fill then shapes its result into the response type requested. Smart-folder case lists are
 * built from the folder's stored process and filters, read with parameterized SQL. Work-item JSON
 * is delegated to CaseStateManager.ActivitiesAsJson, and the authorization facade answers only the
 * application list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.Defs.QueryEngine;
using PrireNor.Defs.WFES;
using PrireNor.Web.Interfaces.BL;
using PrireNor.Web.Services.Rest.ProcessesHandler.Facade;
using PrireNor.Web.Services.Rest.ProcessesHandler.Model;
using PrireNor.Web.Services.Rest.ProcessesHandler.Model.Response;
using PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.ProcessesHandler.Util;
using PrireNor.WFES.Query;
using PrireNor.WFES.Query.Facade;

namespace PrireNor.Web.Services.Rest.ProcessesHandler
{
    /// <summary>
    /// The worker behind the process listings and the inbox (072's processes and case facades): case
    /// queries through the query engine (096's IQueryFacade), whose cases table and query the
    /// processes' HandlerVOAssembler turns into customized columns and their data; the user's
    /// applications (122's authorization facade); the cases of a simple smart folder
    /// (BASIMPLESMARTFOLDER and its filters); work items as JSON as the case state manager reads them.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class Processes : IProcesses
    {
        /// <summary>
        /// Runs every case query here and is also handed to the static work-item builder.
        /// </summary>
        private readonly IQueryFacade _queryFacade;
        private readonly IBLAuthorization _authorization;

        public Processes(IQueryFacade queryFacade, IBLAuthorization authorization)
        {
            _queryFacade = queryFacade;
            _authorization = authorization;
        }

        /// <summary>
        /// The cases of one case (paramName "I_idCase") or of the user's inbox, narrowed by process
        /// ("I_idWFClass"), case, number, task state, tasks and favorites, a page of them, with their
        /// customized columns. A query definition, when given, is run as it is.
        /// </summary>
        public ReturnVO GetCustomizedObjects(HttpContext context, string paramName, int id, CCredential credential, int page, int pageSize, string taskState, string orderField, string order, string group, string orderType, bool onlyFavorites, int idWorkFlow, int idCase, string radNumber, List<int> idTasks, List<string> filterField = null, QueryDefinition def = null)
        {
            // A definition passed in is run untouched, so the paging, filter and sorting arguments
            // are then all ignored.
            if (def == null)
            {
                def = new CaseQueryDefinition();
                def.Configuration.Page = page;
                def.Configuration.PageSize = pageSize;
                // "I_idCase" makes id the case to show and overrides the idCase argument.
                // "I_idWFClass" with a positive id limits the query to that process, and any other
                // name ignores id.
                if (paramName == "I_idCase") idCase = id;
                else if (paramName == "I_idWFClass" && id > 0) def.AddExactSearchParameter(EQueryEngineInternalParam.WFClass_Id, id);

                // A case filter replaces the user filter: with idCase 42 the query is on case 42
                // with no current-user parameter, while 0 or less queries the cases of the current
                // user.
                if (idCase > 0) def.AddExactSearchParameter(EQueryEngineInternalParam.Case_Id, idCase);
                else def.AddExactSearchParameter(EQueryEngineInternalParam.Case_CurrentUser_Id, credential.UserId);

                if (!string.IsNullOrEmpty(radNumber)) def.AddExactSearchParameter(EQueryEngineInternalParam.Case_RadNumber, radNumber);
                // A blank or "all" task state adds nothing. No color mapping is done here, so the
                // value must already be a state name.
                if (!string.IsNullOrWhiteSpace(taskState) && taskState != "all") def.AddExactSearchParameter(EQueryEngineInternalParam.Case_CurrentTask_State, taskState);
                // Each task id is added as its own exact parameter on the same key; a null list
                // adds none.
                foreach (var idTask in idTasks ?? new List<int>()) def.AddExactSearchParameter(EQueryEngineInternalParam.Case_CurrentTask_Id, idTask);
                if (onlyFavorites)
                {
                    def.Configuration.OnlyFavorites = true;
                    def.AddExactSearchParameter(EQueryEngineInternalParam.Case_UserFavorites, true);
                    def.AddExactSearchParameter(EQueryEngineInternalParam.IDUSERS, credential.UserId);
                }

                // Sorting is descending only for "desc" in any letter case, and ascending
                // otherwise.
                if (!string.IsNullOrEmpty(orderField)) def.AddSortByColumn(orderField, !"desc".Equals(order, StringComparison.OrdinalIgnoreCase));
            }

            var results = _queryFacade.ExecuteQuery(EQueryClass.CASES, def, credential, CultureInformation.CurrentCulture());
            // The order field fills both items of the tuple. The ReturnVO carries the same data
            // set the assembler read, together with the metadata it built.
            var metadata = new HandlerVOAssembler(credential).GetCustomizedFields(results.WIQuery, results.Data, Tuple.Create(orderField, orderField), orderType, filterField);
            return new ReturnVO(results.Data, metadata);
        }

        public List<CApplicationVO> GetApplications(ICredential credential, bool loadDummyAppForAdhocProcess = false)
        {
            // The flag is passed to the authorization facade unchanged.
            return _authorization.GetUserAuthorizedApplications(credential, loadDummyAppForAdhocProcess);
        }

        /// <summary>
        /// The cases waiting on the user in the process of the simple smart folder that match all its
        /// filters (attribute XPath and value), narrowed by task state.
        /// </summary>
        public List<int> GetListCasesByFolder(HttpContext context, CCredential credential, int idSimpleSmartFolderParam, string taskStateName, int idWorkFlow)
        {
            var def = new CaseQueryDefinition();
            // The folder's process id may be absent or NULL, and then no process filter is added.
            var idWfClass = Scalar("SELECT IDWFCLASS FROM BASIMPLESMARTFOLDER WHERE IDSIMPLEFOLDER = @id", idSimpleSmartFolderParam);
            if (idWfClass != null && idWfClass != DBNull.Value) def.AddExactSearchParameter(EQueryEngineInternalParam.WFClass_Id, Convert.ToInt32(idWfClass));
            // Each stored row adds an exact parameter keyed by its XPATH text, with its VALUE
            // passed as read from the database.
            foreach (DataRow filter in Query("SELECT XPATH, VALUE FROM BASIMPLESMARTFOLDERFILTERS WHERE IDSIMPLEFOLDER = @id", idSimpleSmartFolderParam).Rows)
            {
                def.AddExactSearchParameter(Convert.ToString(filter["XPATH"]), filter["VALUE"]);
            }

            // The current-user filter is always added, so only cases on this user come back.
            def.AddExactSearchParameter(EQueryEngineInternalParam.Case_CurrentUser_Id, credential.UserId);
            if (!string.IsNullOrWhiteSpace(taskStateName)) def.AddExactSearchParameter(EQueryEngineInternalParam.Case_CurrentTask_State, taskStateName);

            var data = _queryFacade.ExecuteQuery(EQueryClass.CASES, def, credential, CultureInformation.CurrentCulture()).Data;
            // IDCASE values are de-duplicated, so a case returned in several rows is listed once.
            return data.Tables[QueryConsts.CaseTable].Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["IDCASE"])).Distinct().ToList();
        }

        /// <summary>
        /// The request keys of the processes services (their parameters, upper case); any other key of
        /// a smart-folder request is a search filter (ProcessesHandlerFacade.GetQueryDefinition).
        /// </summary>
        public List<string> GetStandardParams()
        {
            // A new list is built on each call, so a caller may change it without affecting
            // others.
            return new List<string>
            {
                "H_ACTION", "ISSMARTFOLDER", "IDWFCLASS", "TASKSTATE", "PAGE", "PAGESIZE", "ORDERFIELDNAME", "ORDERFIELD", "ORDER", "GROUP",
                "ORDERTYPE", "ONLYFAVORITES", "IDWORKFLOW", "IDCASE", "RADNUMBER", "IDFOLDER", "IDSIMPLESMARTFOLDER", "MYACTIVITIES", "ISMOBILEDEVICE", "_"
            };
        }

        public CustomizedColumnsData GetCustomizedColumnsData(HttpContext context, CCredential credential, int idWFClass, string taskState, int page, int pageSize, string orderFieldName, string order, string group, string orderType, bool onlyFavorites, int idWorkFlow, int idCase, string radNumber, bool isMobileDevice)
        {
            // Fill is generic, so the same steps populate both CustomizedColumnsData and
            // CustomizedColumnsDataInfo.
            return Fill(new CustomizedColumnsData(), context, credential, idWFClass, taskState, page, pageSize, orderFieldName, order, group, orderType, onlyFavorites, idWorkFlow, idCase, radNumber, isMobileDevice);
        }

        public CustomizedColumnsMetadataVO GetCustomizedColumnsMetadata(HttpContext context, ICredential credential, int idWFClass, int page, int pageSize, bool isForSmartFolderColumns, int idWorkFlow)
        {
            // Only the metadata is kept. The query runs with no task state, sort, favorites or
            // number, and the -1 case id means no case filter, so the user's cases of that process
            // supply the columns.
            return GetCustomizedObjects(context, "I_idWFClass", idWFClass, (CCredential)credential, page, pageSize, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                false, idWorkFlow, -1, string.Empty, null).CustColumnsMetadataVO;
        }

        public CustomizedColumnsDataInfo GetCustomizedColumnsDataInfo(HttpContext context, CCredential credential, int idWFClass, string taskState, int page, int pageSize, string orderFieldName, string order, string group, string orderType, bool onlyFavorites, int idWorkFlow, int idCase, string radNumber, bool isMobileDevice)
        {
            return Fill(new CustomizedColumnsDataInfo(), context, credential, idWFClass, taskState, page, pageSize, orderFieldName, order, group, orderType, onlyFavorites, idWorkFlow, idCase, radNumber, isMobileDevice);
        }

        public string GetActivitiesAsJson(HttpContext context, CCredential credential, string radNumber, string expirationDateMin, string expirationDateMax, bool? isFavorite, bool? mobileDevice, int? idWfClass, string taskStateColor, int page, int pageSize, int? idCase, bool allUsersWorkItems, string orderField, string order, string orderType)
        {
            // Going through the shared static builder lets orderField and order sort the work
            // items, which the case state manager's own entry point passes as null.
            return CaseStateManager.ActivitiesAsJson(_queryFacade, credential, radNumber, expirationDateMin, expirationDateMax, isFavorite, idWfClass, taskStateColor, page, pageSize, idCase, allUsersWorkItems, orderField, order);
        }

        /// <summary>The inbox: the user's cases of every process (or of one), with their customized columns.</summary>
        public CustomizedColumnsData GetInboxData(HttpContext context, CCredential credential, int idWFClass, string taskState, int page, int pageSize, string orderFieldName, string order, string group, string orderType, bool onlyFavorites, int idWorkFlow, int idCase, string radNumber, bool isMobileDevice)
        {
            // The inbox is the customized-column data listing with the same arguments.
            return GetCustomizedColumnsData(context, credential, idWFClass, taskState, page, pageSize, orderFieldName, order, group, orderType, onlyFavorites, idWorkFlow, idCase, radNumber, isMobileDevice);
        }

        /// <summary>The page of cases with their columns, as the case facade's GetCustomizedColumnsData builds it.</summary>
        private T Fill<T>(T response, HttpContext context, CCredential credential, int idWFClass, string taskState, int page, int pageSize, string orderFieldName, string order, string group, string orderType, bool onlyFavorites, int idWorkFlow, int idCase, string radNumber, bool isMobileDevice)
            where T : CustomizedColumnsResponseInfo
        {
            // An idWFClass of 0 or less adds no process filter, which gives the user's cases of
            // every process.
            var result = GetCustomizedObjects(context, "I_idWFClass", idWFClass, credential, page, pageSize, taskState, orderFieldName, order, group, orderType, onlyFavorites, idWorkFlow, idCase, radNumber, null);
            var allCases = new List<int>();
            // The total row count is read from the data set once and given both to the row builder
            // and to TotalRows.
            var totalRows = Services.Util.CustomColumnsUtil.GetCountRows(result.Ds);
            response.Fields = result.CustColumnsMetadataVO;
            // allCases is filled by reference while the rows are built, and it is then returned as
            // AllCases.
            response.Data = new HandlerVOAssembler(credential).GetCustomizedFieldsData(result.Ds, result.CustColumnsMetadataVO.Attribs, credential.UserId, taskState, page, pageSize, totalRows,
                ref allCases, result.CustColumnsMetadataVO.Metadata, isMobileDevice);
            response.AllCases = allCases;
            // The credential is echoed into the response as received.
            response.Credential = credential;
            response.TotalRows = totalRows;
            return response;
        }

        private static DataTable Query(string sql, int id)
        {
            using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                provider.AddParameter("@id", EDataType.Int, 0, id);
                return provider.RunQuery(sql, "T").Tables[0];
            }
        }

        /// <summary>
        /// Callers treat both a null and a DBNull result as no value.
        /// </summary>
        private static object Scalar(string sql, int id)
        {
            using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                provider.AddParameter("@id", EDataType.Int, 0, id);
                return provider.RunQueryScalar(sql);
            }
        }
    }
}

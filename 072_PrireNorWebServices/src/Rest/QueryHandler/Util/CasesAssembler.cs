/*
 * Turns query-engine results, a DataSet holding a case table and a task table, into REST value
 * objects for two kinds of views. The case-list path (GetCases with taskState, page and pageSize,
 * then GetListCases, then GetCaseValue) picks one page window of case rows and fetches their extra
 * case data in one batch. It then keeps or drops each case by comparing its first task's due date
 * with now and with the workflow's end of day, and returns CasesData plus the distinct ids of
 * every case. The analysis path (GetCases with PaginationInfo) first builds header metadata keyed
 * by output order from column extended properties, then GetAnalysisData emits one CaseDataInfo per
 * case row with values taken in header order. Task definitions read during GetCaseValue are cached
 * in _actualTasks for as long as the instance lives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using PrireNor.Globalization;
using PrireNor.WFES;
using PrireNor.WFES.Util;
using PrireNor.BL.Semaphore;
using PrireNor.BL.Item;
using PrireNor.Web.Services.Rest.FavoritesHandler.Facade;
using PrireNor.Web.Services.Rest.FavoritesHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.Base.Util;
using PrireNor.Web.Services.Rest.QueryHandler.ValueObject;
using PrireNor.Web.Services.Rest.FavoritesHandler.Util;
using PrireNor.Web.Services.Rest.ProcessesHandler.Util;
using PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject;
using PrireNor.Web.Interfaces.QueryEngine.Result;
using PrireNor.BL.Cases.Utils;
using Prirenor.UtilCommon;
using Prirenor.Settings;
using Prirenor.Injection.Attributes;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Web.Services.Rest.Base.ValueObject;
using PrireNor.Authentication;
using Prirenor.Injection;
using PrireNor.Web.Interfaces.AdhocProcesses;
using PrireNor.Defs.WFES;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using Prirenor.DA.Defs;
using PrireNor.Render.CaseList;
using PrireNor.Web.Services.Rest.QueryHandler.Util;
using PrireNor.WFES.Query;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using HandlerVOAssembler = PrireNor.Web.Services.Rest.ProcessesHandler.Util.HandlerVOAssembler;
using PrireNor.WFES.ProcessEngine.AdhocProcesses;

namespace PrireNor.Web.Services.Rest.QueryHandler.Util
{
    /// <summary>
    /// Registered as the default ICasesAssembler with the default lifetime scope; the task cache in
    /// _actualTasks lasts as long as that instance does.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Default)]
    class CasesAssembler : ICasesAssembler 
	{
        /// <summary>
        /// Queried once per built case to fill IsFavorite and GuidFavorite for the calling user.
        /// </summary>
        private readonly IFavoritesHandlerFacade _favorites;
        /// <summary>
        /// Task definitions already fetched, searched by GetTask and added to by GetCaseValue on a
        /// miss; it is never cleared and is matched by task Id alone.
        /// </summary>
        private readonly List<CTask> _actualTasks;
        /// <summary>
        /// Shared helper used for color-name mapping in GetColorState and null checks in
        /// GetCheckDateTime.
        /// </summary>
        private readonly Util _util;
        /// <summary>
        /// Localizes the process display name from the workflow class GUID in GetCaseValue.
        /// </summary>
        private readonly IResourceCatalog _resourceCatalog;
        /// <summary>
        /// Computes each task's state from its estimated solution date and the process definition
        /// id.
        /// </summary>
        private readonly CaseUtil _caseUtil = new CaseUtil();

        public CasesAssembler(IFavoritesHandlerFacade favorites, IResourceCatalog resourceCatalog)
        {
            _favorites = favorites;
            _resourceCatalog = resourceCatalog;
            _actualTasks = new List<CTask>();
            _util = new Util();
        }

        /// <summary>
        /// Case-list entry point; fills rows, the distinct ids of every case, the requested page
        /// and the page count for the whole case table.
        /// </summary>
        public Cases GetCases(CCredential credential, QueryResultsHandler handler, string taskState, int idWorkflow, int page, int pageSize)
        {
            DataSet data = handler.Data;
            // Both dictionaries are passed as null; GetListCases takes these parameters but does
            // not read them.
            var caseNames = (Dictionary<string, string>)null;
            var taskNames = (Dictionary<string, string>)null;
            var cases = new Cases();
            var allCases = new List<int>();
            cases.CasesData = GetListCases(credential, handler, caseNames,taskNames, taskState, idWorkflow, page, pageSize, ref allCases);
            cases.AllCases = allCases;
            cases.CurrentPage = page;
            // Page count over every case row, including rows later dropped by the state filter: 25
            // rows with pageSize 10 gives 2.5, rounded up to 3. With pageSize 0 the double
            // division yields infinity and Convert.ToDecimal throws OverflowException.
            cases.TotalPages = Convert.ToInt32(Math.Ceiling(Convert.ToDecimal(Convert.ToDouble(data.Tables["CASETABLE"].Rows.Count) / pageSize)));
            return cases;
        }

        /// <summary>
        /// Builds only the column layout, with captions drawn from the case and task tables; no row
        /// data is read.
        /// </summary>
        public Cases GetHeaders(DataSet ds)
        {
            var cases = new Cases();
            var caseNames = GetHeadersName(ds.Tables[QueryConsts.CaseTable]);
            var taskNames = GetHeadersName(ds.Tables[QueryConsts.TaskTable]);
            
            cases.ColumnsData = GetListColumns(caseNames, taskNames);
            return cases;
        }

        /// <summary>
        /// Analysis without ordering: an empty order field and order type -1.
        /// </summary>
        public AnalysisCasesData GetCases(CCredential credential, QueryResultsHandler handler, PaginationInfo pagInfo)
        {
            return GetCases(credential, handler, pagInfo, String.Empty, -1);
        }

        /// <summary>
        /// Analysis entry point. Headers from every table in the DataSet are collected into one
        /// SortedDictionary keyed by output order, so two columns with the same output order throw
        /// ArgumentException. The total record count is set on pagInfo before the rows are read.
        /// </summary>
        public AnalysisCasesData GetCases(CCredential credential, QueryResultsHandler handler, PaginationInfo pagInfo, string orderField, int orderType)
        {
            var headers = new SortedDictionary<int, MetadataVO>();
            var objects = new List<CaseDataInfo>();
            pagInfo.TotalRecords = handler.Count;

            foreach (DataTable dt in handler.Data.Tables)
            {
                GetHeaders(credential, dt.Columns, headers, orderField, orderType);
            }
            GetAnalysisData(credential, handler.Data, headers, pagInfo, objects);

            return new AnalysisCasesData(headers, objects, pagInfo);
        }

        /// <summary>
        /// Same as the case-list GetCases, with the fixed column layout from GetHeaders attached.
        /// </summary>
        public Cases GetCases2(CCredential credential, QueryResultsHandler handler, string taskState, int idWorkflow, int page, int pageSize)
        {
            var data = GetCases(credential, handler, taskState, idWorkflow, page, pageSize);
            data.ColumnsData = GetHeaders(handler.Data).ColumnsData;
            return data;            
        }

        /// <summary>
        /// The ATTRIBDATATYPE extended property wins when present and is parsed by member name,
        /// throwing ArgumentException for a name that is not in EDataType. Otherwise the CLR type
        /// name is mapped, and any unlisted type such as Guid or Object stays Int. The result is
        /// the enum name as text.
        /// </summary>
        internal static string GetDataTypeForSerialize(DataColumn dc)
        {
            var dataType = EDataType.Int;

            if (dc.ExtendedProperties["ATTRIBDATATYPE"] != null)
            {
                dataType = (EDataType)Enum.Parse(typeof(EDataType), dc.ExtendedProperties["ATTRIBDATATYPE"].ToString());
            }
            else
            {
                switch (dc.DataType.Name)
                {
                    case "Boolean":
                        dataType = EDataType.Boolean;
                        break;
                    case "Byte":
                        dataType = EDataType.Binary;
                        break;
                    case "Char":
                        dataType = EDataType.Currency;
                        break;
                    case "DateTime":
                        dataType = EDataType.DateTime;
                        break;
                    case "Decimal":
                        dataType = EDataType.Decimal;
                        break;
                    case "Double":
                        dataType = EDataType.Decimal;
                        break;
                    case "Int16":
                        dataType = EDataType.Int;
                        break;
                    case "Int32":
                        dataType = EDataType.Int;
                        break;
                    case "Int64":
                        dataType = EDataType.Int;
                        break;
                    case "SByte":
                        dataType = EDataType.Int;
                        break;
                    case "Single":
                        dataType = EDataType.Int;
                        break;
                    case "String":
                        dataType = EDataType.Text;
                        break;
                    case "TimeSpan":
                        dataType = EDataType.DateTime;
                        break;
                    case "UInt16":
                        dataType = EDataType.Int;
                        break;
                    case "UInt32":
                        dataType = EDataType.Int;
                        break;
                    case "UInt64":
                        dataType = EDataType.Int;
                        break;
                }
            }
            return dataType.ToString();
        }

        /// <summary>
        /// Same mapping as GetDataTypeForSerialize but returns the enum value; the two switches
        /// must be kept alike.
        /// </summary>
        internal static EDataType GetDataTypeId(DataColumn dc)
        {
            var dataType = EDataType.Int;

            if (dc.ExtendedProperties["ATTRIBDATATYPE"] != null)
            {
                dataType = (EDataType)Enum.Parse(typeof(EDataType), dc.ExtendedProperties["ATTRIBDATATYPE"].ToString());
            }
            else
            {
                switch (dc.DataType.Name)
                {
                    case "Boolean":
                        dataType = EDataType.Boolean;
                        break;
                    case "Byte":
                        dataType = EDataType.Binary;
                        break;
                    case "Char":
                        dataType = EDataType.Currency;
                        break;
                    case "DateTime":
                        dataType = EDataType.DateTime;
                        break;
                    case "Decimal":
                        dataType = EDataType.Decimal;
                        break;
                    case "Double":
                        dataType = EDataType.Decimal;
                        break;
                    case "Int16":
                        dataType = EDataType.Int;
                        break;
                    case "Int32":
                        dataType = EDataType.Int;
                        break;
                    case "Int64":
                        dataType = EDataType.Int;
                        break;
                    case "SByte":
                        dataType = EDataType.Int;
                        break;
                    case "Single":
                        dataType = EDataType.Int;
                        break;
                    case "String":
                        dataType = EDataType.Text;
                        break;
                    case "TimeSpan":
                        dataType = EDataType.DateTime;
                        break;
                    case "UInt16":
                        dataType = EDataType.Int;
                        break;
                    case "UInt32":
                        dataType = EDataType.Int;
                        break;
                    case "UInt64":
                        dataType = EDataType.Int;
                        break;
                }
            }
            return dataType;
        }

        /// <summary>
        /// Maps each column name to its CCaseList caption, falling back to the raw name when the
        /// caption is null or empty. A DataTable cannot hold two columns with the same name, so the
        /// Add inside the loop cannot collide.
        /// </summary>
        public Dictionary<string, string> GetHeadersName(DataTable dt)
        {
            var headersName = new Dictionary<string, string>();

            foreach (DataColumn dc in dt.Columns)
            {
                var displayName = CCaseList.GetColumnCaption(dc.ColumnName);
                if (displayName == null)
                    displayName = dc.ColumnName;
                if (displayName.Length == 0)
                    displayName = dc.ColumnName;

                headersName.Add(dc.ColumnName, displayName);
            }
            // These three keys are added only when missing, so a caption from a real column is
            // kept. Unlike the loop, these take the caption as returned, with no fallback to the
            // raw name.
            if (!(headersName.ContainsKey("BAWORKFLOWPATH")))
            {
                headersName.Add("BAWORKFLOWPATH", CCaseList.GetColumnCaption("BAWORKFLOWPATH"));
            }
            if (!(headersName.ContainsKey("CASCREATIONDATE")))
            {
                headersName.Add("CASCREATIONDATE", CCaseList.GetColumnCaption("CASCREATIONDATE"));
            }
            if (!(headersName.ContainsKey("CASSOLUTIONDATE")))
            {
                headersName.Add("CASSOLUTIONDATE", CCaseList.GetColumnCaption("CASSOLUTIONDATE"));
            }
            return headersName;
        }

        /// <summary>
        /// Fixed layout of eleven columns in display order. CurrentTask and wiEstimatedSolutionDate
        /// look up captions from the task table, all others from the case table; keys match
        /// case-sensitively.
        /// </summary>
        private List<ColumnsData> GetListColumns(Dictionary<string, string> CaseNames, Dictionary<string, string> TaskNames)
        {
            return new List<ColumnsData>
            {
                GetColumn("BAWORKFLOWPATH", "columnText", CaseNames),
                GetColumn("WFCLSDISPLAYNAME", "columnText", CaseNames),
                GetColumn("IDCASE", "columnNumber", CaseNames),
                GetColumn("CurrentTask", "columnText", TaskNames),
                GetColumn("CASCREATIONDATE", "columnDate", CaseNames),
                GetColumn("wiEstimatedSolutionDate", "columnDate", TaskNames),
                GetColumn("CASSOLUTIONDATE", "columnDate", CaseNames),
                GetColumn("ColorState", "columnText", CaseNames),
                GetColumn("RADNUMBER", "columnText", CaseNames),                        
                GetColumn("Description", "columnText", CaseNames),
                GetColumn("IsFavorite", "columnBoolean", CaseNames)
            };
        }

        /// <summary>
        /// A name missing from the caption map is shown as the raw key, e.g. "ColorState" when no
        /// such column exists.
        /// </summary>
        private ColumnsData GetColumn(string name, string type, Dictionary<string, string> names)
        {
            var columData = new ColumnsData();
            if (names.ContainsKey(name))
            {
                columData.DisplayName = names[name];
            }
            else
            {
                columData.DisplayName = name;
            }
            columData.Type = type;

            return columData;
        }

        /// <summary>
        /// Page is 1-based. With 25 rows and pageSize 10, page 3 gives start 20 and end 29, clamped
        /// to 24, so rows 20 to 24 are used; page 4 gives start 30, clamped to 15, and end 24. With
        /// at most pageSize rows the start stays 0. One row gives end 0, is raised to 1, and is
        /// then reset to 0. Zero rows give end -1, so no row is built.
        /// </summary>
        private List<CasesData> GetListCases(CCredential credential, QueryResultsHandler handler, Dictionary<string, string> CaseNames, Dictionary<string, string> TaskNames, string taskState, int idWorkflow, int page, int pageSize, ref List<int> allCasesList)
        {
            var dataSet = handler.Data;
            var dtCase = dataSet.Tables[QueryConsts.CaseTable];
            var dtTask = dataSet.Tables[QueryConsts.TaskTable];
            var casesData = new List<CasesData>();
            // Local helper used only to turn the requested taskState into a color name.
            var ut = new Util();

            //Si el return es mayor al pageSize filtrar por page
            var indiceInicial = 0;

            var indiceFinal = 0;
            if (dtCase.Rows.Count > pageSize)
            {
                indiceInicial = (page * pageSize) - pageSize;
                //Se verifica que el indice actual este dentro de rango, si no se cambia a la posición final.
                if (indiceInicial >= dtCase.Rows.Count)
                {
                    indiceInicial = dtCase.Rows.Count - pageSize;
                }
            }
            // Computed whether or not the start was moved, so the window end always follows the
            // page number before clamping.
            indiceFinal = (page * pageSize) - 1;
            //Se verifica que el indice actual este dentro del rango, si no se cambia a la posición final
            if (indiceFinal >= dtCase.Rows.Count)
            {
                indiceFinal = dtCase.Rows.Count - 1;
                if (dtCase.Rows.Count > 0 && indiceFinal == 0)
                {
                    //Si solo hay un caso debe comenzar desde el 0 a 1
                    indiceFinal = 1;
                }
                if (dtCase.Rows.Count == 1)
                {
                    //Si hay un caso se debe dejar en 0, ya que los casos estan en reversa
                    indiceFinal = 0;
                }
            }

            //Buscar los dataRow de caseRows
            string cases = string.Empty;

            // Builds a comma list of the window's case ids, e.g. "101,102,103,", whose trailing
            // comma is cut before the batch query.
            for (var t = indiceInicial; t <= indiceFinal; t++)
            {
                var dRow = dtCase.Rows[t];
                cases = cases +dRow["IDCASE"] + ",";

            }
            DataTable dtCaseRows = null;
            if (cases.Length>0)
            {
                cases = cases.Substring(0, cases.Length - 1);
                var _wiBiz = new CItemWFBiz();
                // One batch query for the window's extra case rows; dtCaseRows stays null when the
                // window is empty, and in that case GetCaseValue is never called.
                dtCaseRows = _wiBiz.GetCaseRows(cases);
                _wiBiz.Dispose();

            }

            var allCases = new List<int>();
            // Walks every case row to collect AllCases across all pages, but builds CasesData only
            // for rows inside the window.
            for (var i = 0; i < dtCase.Rows.Count; i++)
            {
                var dRow = dtCase.Rows[i];
                //Se obtiene el id case para obtener la ultima tarea que corrsponda a ese caso
                var idCase = Convert.ToInt32(dRow["IDCASE"].ToString());

                // Keeps each case id once, in first-seen order; the Contains check is a linear
                // scan.
                if (!allCases.Contains(idCase)) {
                    allCases.Add(idCase);
                }

                if (i >= indiceInicial && i <= indiceFinal)
                {
                    // Task rows for this case, which may come from a per-user fetch when the query
                    // returned none for an open case.
                    List<DataRow> dTaskList = GetDataRow(credential, idCase, dtTask, "idCase");

                    var objCasesData = GetCaseValue(credential, dRow, dTaskList,ut.GetColorNameState(taskState), dtCaseRows, handler.WIQuery);
                    
                    if (objCasesData != null)
                    {

                        // A case without task rows has no due date and is added whatever filter is
                        // requested.
                        if (objCasesData.StateExpiresOn != null)
                        {                            
                            var dateExpire = Convert.ToDateTime(objCasesData.StateExpiresOn);
                            var dateNow = DateTime.Now;
                            // Loads the process instance per case to get its workflow id, then
                            // that workflow's end of day.
                            var idWf = CProcessManager.getProcessInstance(credential, idCase).ProcessDefinition.Id;
                            var endDay = GetEndDay(idWf);
                            // Expired keeps dates before now, ExpiresToday keeps dates after now
                            // and before end of day, ExpiresInTheFuture keeps dates after end of
                            // day, and ExtendedExpired keeps past dates only while extended
                            // duration is enabled. Any other filter text drops the case. A date
                            // exactly equal to now or to end of day matches none of the date
                            // ranges.
                            switch (taskState)
                            {
                                case ("Expired"):
                                    if (dateExpire < dateNow)
                                    {
                                        casesData.Add(objCasesData);                                        
                                    }
                                    break;
                                case ("ExpiresToday"):
                                    if (dateExpire > dateNow && dateExpire < endDay)
                                    {
                                        casesData.Add(objCasesData);
                                    }
                                    break;
                                case ("ExpiresInTheFuture"):
                                    if (dateExpire > endDay)
                                    {
                                        casesData.Add(objCasesData);
                                    }
                                   
                                    break;
                                case ("ExtendedExpired"):
                                    if (CWorkflowManager.ExtendedDurationEnabled && dateExpire < dateNow)
                                    {
                                        casesData.Add(objCasesData);
                                    }
                                    break;
                                // No filter: every case is kept and colored Red when past, Yellow
                                // before end of day, or Green after it. A date on an exact
                                // boundary keeps the color set by GetCaseValue.
                                case (""):
                                    casesData.Add(objCasesData);
                                    #region Solo para la vista de casos de manera que no repite cuando se tenga seleccionado un estado específico
                                    if (dateExpire < dateNow)
                                {
                                    objCasesData.StateColor = "Red";
                                }
                                else if (dateExpire > dateNow && dateExpire < endDay)
                                {
                                    objCasesData.StateColor = "Yellow";
                                }
                                else if (dateExpire > endDay)
                                {
                                    objCasesData.StateColor = "Green";
                                }
                                else if (CWorkflowManager.ExtendedDurationEnabled && dateExpire < dateNow)
                                {
                                    objCasesData.StateColor = "Black";
                                }
                                    #endregion
                                    break;
                            }
                            
                        }
                        else
                        {
                            casesData.Add(objCasesData);
                        }
                    }

                    
                }
                
            }

            // Hands the distinct ids of every case back through the ref parameter.
            allCasesList = allCases;
            return casesData;
        }

        /// <summary>
        /// Converts the numeric workflow id to its GUID, then asks the semaphore helper for that
        /// workflow's end-of-day time.
        /// </summary>
        private DateTime GetEndDay(int idWorkFlow)
        {
            var _semaphore = new SemaphoreHelper();
            Guid idWorkflow = _semaphore.GetGuidWorkFlowById(idWorkFlow);

            return _semaphore.GetEndDay(idWorkflow, false);
        }

        /// <summary>
        /// Linear scan of dt, comparing fieldName read as text and parsed as an int, so a DBNull
        /// value throws FormatException. When nothing matches and the case is open, the task info
        /// rows for this case and the credential's user are fetched instead.
        /// </summary>
        private List<DataRow> GetDataRow(CCredential credential, int idCase, DataTable dt, string fieldName)
        {
            var dRows = new List<DataRow>();

            foreach (DataRow dr in dt.Rows)
            {
                var idComparer = Convert.ToInt32(dr[fieldName].ToString());
                if (idCase == idComparer)
                {
                    dRows.Add(dr);
                }
            }

            if (dRows.Count == 0)
            {
                var caseUtil = new CItemWFBiz();
                if (caseUtil.IsCaseOpen(idCase))
                {
                    var dataTable = caseUtil.GetTaskInfoTable(idCase, credential.UserId);
                    if (dataTable.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dataTable.Rows)
                        {
                            dRows.Add(dr);
                        }
                    }
                }
            }

            return dRows;
        }

        /// <summary>
        /// Returns the first batch row whose IDCASE matches, or null when the case was not in the
        /// batch.
        /// </summary>
        private DataRow GetDataRowObject(int idCase, DataTable dtCaseRows)
        {
            foreach (DataRow dr in dtCaseRows.Rows)
            {
                var idComparer = Convert.ToInt32(dr["IDCASE"].ToString());
                if (idCase == idComparer)
                {
                    return dr;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds one CasesData from a case row, its task rows and the batch case info, or returns
        /// null when no case info can be found. The first task row supplies StateExpiresOn, which
        /// GetListCases uses to filter.
        /// </summary>
        private CasesData GetCaseValue(CCredential credential, DataRow drCase, List<DataRow> drTaskList, string colorState, DataTable dtCaseRows, IQueryOutputResults wiQuery)
        {
            var caseUtil = new CItemWFBiz();
            DataRow drTask = null;
            if (drTaskList != null && drTaskList.Count > 0)
            {
                drTask = drTaskList[0];
            }

            if (drCase == null)
            {
                return null;
            }

            if (drCase["IDCASE"] == null)
            {
                return null;
            }

            var idCase = Convert.ToInt32(drCase["IDCASE"].ToString());

            var caseReturn = new CasesData();

            // Obtiene los demás datos del case que se están mostrando y siempre va a devolver algo porque el case sí existe.
            var drArrCaseInfo = GetDataRowObject(idCase, dtCaseRows);
            var isCaseOpen = true;
            if (drArrCaseInfo == null)
            {
                drArrCaseInfo = caseUtil.GetCaseInfoView(idCase, ref isCaseOpen);
                if (drArrCaseInfo == null)
                {
                    drArrCaseInfo = caseUtil.GetCaseInfoView(idCase, false);
                    if (drArrCaseInfo == null)
                    {
                        return null; // Devuelve nada porque no hay nada que mostrar
                    }
                    isCaseOpen = false;
                }
            }
            else
            {
                // In the batch row the open flag is read from its IsCaseOpen column.
                isCaseOpen = Convert.ToBoolean(drArrCaseInfo["IsCaseOpen"]);
            }
            caseReturn.IsOpen = isCaseOpen;

            // Params Generic
            if (drCase.Table.Columns.Contains("BAWORKFLOWPATH"))
            {
                caseReturn.Path = drCase["BAWORKFLOWPATH"].ToString();
            }
            else
            {
                if (drArrCaseInfo == null)
                {
                    drArrCaseInfo = caseUtil.GetCaseInfoView(idCase);
                }
                caseReturn.Path = string.Empty;
            }

            if (drCase.Table.Columns.Contains("WFCLSDISPLAYNAME"))
            {
                caseReturn.Process = drCase["WFCLSDISPLAYNAME"].ToString();
            }
            else
            {
                // Without a display-name column, the class name is looked up by case id.
                caseReturn.Process = caseUtil.GetWFClassNameByCase(idCase);
            }
            
            if (drCase.Table.Columns.Contains("IDWFCLASS"))
            {
                var idWFClass = Convert.ToInt32(drCase["IDWFCLASS"].ToString());
            }
            else
            {
                var idWFClass = caseUtil.GetIdWFClassByIdCase(idCase);
            }

            // Localizes the process name by the workflow class GUID, with the current name passed
            // as the fallback. The guidWFClass column must hold a valid GUID, or the Guid
            // constructor throws.
            caseReturn.Process = this._resourceCatalog.GetStringMetadata(new Guid(drCase["guidWFClass"].ToString()), "DisplayName", caseReturn.Process);
            
            caseReturn.CaseNumber = idCase;

            // Intenta obtener la información del workflow del caso si está abierto
            var process = CProcessManager.getProcessInstance(credential, idCase);
            if (process.ProcessDefinition.IsAdhocProcess)
            {
                caseReturn.HasGlobalForm = true;
            }
            else
            {
                caseReturn.HasGlobalForm = process.ProcessDefinition.GlobalForm != Guid.Empty;
            }
            

            // Datos favoritos
            IsFavoriteInfo isFavorite;

            // Each task row becomes one WorkItemInfo, with its state computed from its estimated
            // solution date. Bulk upload is always passed as false.
            foreach (DataRow drTaskIter in drTaskList)
            {
                DateTime DTaskState = Convert.ToDateTime(drTaskIter["WiEstimatedSolutionDate"].ToString());
                string taskState = _caseUtil.GetState(DTaskState, process.ProcessDefinition.Id);
                var idTask = Convert.ToInt32(drTaskIter["IDTASK"].ToString());
                CTask task = null;
                // Checks the instance-wide cache first; on a miss the definition is read from the
                // process and cached for later cases.
                task = GetTask(idTask);

                if (task == null)
                {
                    task = process.ProcessDefinition.getTask(idTask);
                    _actualTasks.Add(task);
                }

                ETaskType type = task.TaskType;
                bool isSubprocess = type == ETaskType.SubProcess || type == ETaskType.AdhocStaticSubprocess;
                bool allowsReassign = task.AllowsReassign;
                
                bool allowsBulkUpload = false;

                // The CurrentTask column, when present, is used as the task name instead of the
                // definition's display name.
                if (drTaskIter.Table.Columns.Contains("CurrentTask"))
                {
                    caseReturn.State.Add(new WorkItemInfo(Convert.ToInt64(drTaskIter["idWorkitem"].ToString()),
                        drTaskIter["CurrentTask"].ToString(), taskState,
                        string.Empty,
                        DTaskState, idTask, isSubprocess, string.Empty, allowsReassign, allowsBulkUpload));
                }
                else
                {
                    caseReturn.State.Add(new WorkItemInfo(Convert.ToInt64(drTaskIter["idWorkitem"].ToString()),
                        task.DisplayName, taskState,
                        string.Empty,
                        DTaskState, idTask, isSubprocess, string.Empty, allowsReassign, allowsBulkUpload));
                }
            }
           
            // Fechas de solución y creación
            if (drCase.Table.Columns.Contains("CASCREATIONDATE"))
            {
                caseReturn.CreationDate = Convert.ToDateTime(drCase["CASCREATIONDATE"]);
            }
            else
            {
                if (drArrCaseInfo == null)
                {
                    drArrCaseInfo = caseUtil.GetCaseInfoView(idCase);
                }
                caseReturn.CreationDate = Convert.ToDateTime(drArrCaseInfo["CASCREATIONDATE"]);
            } 

            if (drCase.Table.Columns.Contains("CASSOLUTIONDATE"))
            {
                // SolutionDate is left unset when the value is DBNull.
                if (drCase["CASSOLUTIONDATE"] != DBNull.Value)
                {
                    caseReturn.SolutionDate = Convert.ToDateTime(drCase["CASSOLUTIONDATE"]);
                }
            }
            else
            {
                if (drArrCaseInfo == null)
                {
                    drArrCaseInfo = caseUtil.GetCaseInfoView(idCase);
                }
                if (drArrCaseInfo["CASSOLUTIONDATE"] != DBNull.Value)
                {
                    caseReturn.SolutionDate = Convert.ToDateTime(drArrCaseInfo["CASSOLUTIONDATE"]);
                }
            }
            // Due date of the first task row only; null when the case has no task rows.
            if (drTask != null)
            {
                caseReturn.StateExpiresOn = Convert.ToDateTime(drTask["WiEstimatedSolutionDate"]);
            }
            else
            {
                caseReturn.StateExpiresOn = null;
            }

            // Descripcion y favoritos
            caseReturn.Description = "";

            isFavorite = new IsFavoriteInfo();
            // The favorite lookup is keyed by case id as text, the CASES type and the user id.
            isFavorite = _favorites.IsFavorite(idCase.ToString(), FavoritesTypes.CASES, credential.UserId);
            caseReturn.IsFavorite = isFavorite.IsFavorite;
            caseReturn.GuidFavorite = isFavorite.GuidFavorite;

            //Obtener el numero de radicacion del caso, debe venir ya resuelto del dr como la columna RADNUMBER. E.G => "2541254-001-123".
            caseReturn.RadNumber = drCase["RADNUMBER"].ToString();

            // Color for the requested filter; GetListCases may overwrite it when no filter is set.
            caseReturn.StateColor = colorState;
            caseReturn.CanWorkOnIt = true;
            
            //Valores de atributos a retornar
            foreach (var attrib in wiQuery.EntityParamColumns )
            {
                // Only non-empty attribute names are read, and each must be a column of the case
                // row.
                if (!string.IsNullOrEmpty(attrib)) {
                    caseReturn.XPathValues.Add(attrib, drCase[attrib].ToString());
                }
            }

            return caseReturn;
        }

        /// <summary>
        /// Looks up the workflow id for a case through the item business object.
        /// </summary>
        private int GetIdWorkFlow(int idCase)
        {
            CItemWFBiz casew = new CItemWFBiz();
            return casew.GetIdWorkFlow( idCase);
        }

        /// <summary>
        /// Linear search of the task cache by Id; null means the definition must still be loaded.
        /// </summary>
        private CTask GetTask(int idTask) {
            if (_actualTasks.Count > 0) {
                foreach (var task in _actualTasks)
                {
                    if (task.Id == idTask) {
                        return task;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A list no longer than pageSize is returned unchanged. Otherwise the start is
        /// (page-1)*pageSize, clamped to count-pageSize when past the end: 25 items at page 4 start
        /// at 15 and take items 15 to 24.
        /// </summary>
        private List<CasesData> FilterDataByPage(List<CasesData> columData, int page, int pageSize)
        {
            if (columData.Count > pageSize)
            {
                var indiceInicial = (page * pageSize) - pageSize;
                //Se verifica que el indice actual este dentro de rango, si no se cambia a la posición final.
                if (indiceInicial >= columData.Count)
                {
                    indiceInicial = columData.Count - pageSize;
                }
                columData = columData.GetRange(indiceInicial, pageSize);
            }

            return columData;
            
        }

        #region ANALYSIS DATA

        /// <summary>
        /// Obtener los encabezados de la consulta
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="headers"></param>
        private void GetHeaders(CCredential credential, DataColumnCollection columns, SortedDictionary<int, MetadataVO> headers, string orderField, int orderType)
        {
            // Each eligible column becomes a MetadataVO keyed by its output order. The
            // attribute-path property must exist, or ToString on null throws. Every header gets
            // the same orderType, and it is flagged as ordered only when its internal field equals
            // orderField, ignoring case.
            foreach (DataColumn dc in columns)
            {
                if (CanAddColumn(dc)) {
                    int outputOrder = Convert.ToInt32(dc.ExtendedProperties[QueryConsts.OutputOrderProperty]);
                    string columnDisplayName = LocalizeColumnName(dc);
                    string rawAttribute = dc.ExtendedProperties[QueryConsts.AttributePathProperty].ToString();

                    string internalOrderField = GetInternalOrderField(credential, rawAttribute);
                    string path = GetPath(rawAttribute);
                    bool orderby = IsOrdered(internalOrderField, orderField);
                    string columnDataType = GetDataType(dc);
                    MetadataVO columData = new MetadataVO(columnDisplayName, columnDataType, internalOrderField, dc.ColumnName, orderType, orderby, 0, path, false, null, null, null);
                    headers.Add(outputOrder, columData);
                }
            }
        }
        /// <summary>
        /// True only for a child process, meaning a parent id above zero, whose sub-process type is
        /// Adhoc or Default.
        /// </summary>
        private bool VerifySubprocessType(CProcess process) {

            var processSubType = process.SubProcessType;
            var parentPaSubType = process.ParentProcessId;

            if (process.ParentProcessId > 0 && (process.SubProcessType == ESubProcessType.Adhoc || process.SubProcessType == ESubProcessType.Default) )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Obtener la información de la consulta del analisis
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="headers"></param>
        /// <param name="pagInfo"></param>
        /// <param name="objects"></param>
        private void GetAnalysisData(CCredential credential, DataSet ds, SortedDictionary<int, MetadataVO> headers, PaginationInfo pagInfo, List<CaseDataInfo> objects)
        {
            // i counts rows read. When PRF_DisableQECasesPagination is on, the row is taken at
            // pagInfo.currentIndex(i) and rows with a non-empty idPlan are skipped; otherwise row
            // i is used directly.
            int i = 0;
            while (pagInfo.hasRecords(i))
            {
                var cases = new List<object>();
                var idWorkitems = new List<long>();
                bool isInformationExtracted = false;
                DataRow rowCase = CSettingsFactory.GetBoolean("PRF_DisableQECasesPagination", false) ? ds.Tables[QueryConsts.CaseTable].Rows[pagInfo.currentIndex(i)] : ds.Tables[QueryConsts.CaseTable].Rows[i];
                // Task rows are reached through the case-task relation, so the DataSet must define
                // it.
                DataRow[] rowsTasks = rowCase.GetChildRows(QueryConsts.CaseTaskRelation);
                if (CSettingsFactory.GetBoolean("PRF_DisableQECasesPagination", false) && !string.IsNullOrEmpty(rowCase["idPlan"].ToString()))
                {
                    // The counter is advanced before continue so the loop moves past the skipped
                    // row.
                    i++;
                    continue;
                }
                int idCase = Convert.ToInt32(rowCase["IDCASE"]);
                // Se obtiene el idworkflow del caso para poder obtener la duración correcta de cada uno de los estados de las tareas abiertas del caso.
                CProcess process = CProcessManager.getProcessInstance(credential, idCase);
                // Workflow id, parent case, sub-process flag and ad hoc id all come from the
                // process instance, not from the row.
                int idWF = process.ProcessDefinition.Id;
                int idWFClass = UtilCommons.NullToInt(rowCase["IDWFCLASS"], 0);
                // Se obtiene el caso paddre en caso que tenga.
                int idParentCase =  process.ParentProcessId;
                bool IsSubprocess = VerifySubprocessType(process);
                var adhocId = process.IdAdhocProcess;
                // Collects the case's work item ids, skipping null or empty values.
                foreach (DataRow rowWI in rowCase.GetChildRows(QueryConsts.CaseTaskRelation))
                {
                    if (rowWI["idWorkitem"] != null && rowWI["idWorkitem"].ToString().Length > 0)
                    {
                        var idWI = Convert.ToInt64(rowWI["idWorkitem"]);
                        idWorkitems.Add(idWI);
                    }
                }
                // Headers are walked in ascending output order. All task-derived headers share one
                // entry: the first adds the task-info list, and later ones add nothing.
                // wiEstimatedSolutionDate instead adds the first task's date, or "" when there are
                // no tasks. A header found in neither table adds nothing.
                foreach (KeyValuePair<int, MetadataVO> header in headers)
                {
                    if (IsInformationExtractedFromTask(header.Value.FieldValue))
                    {
                        if (!isInformationExtracted)
                        {
                            var arrTaskInfo = new List<object>();
                            foreach (DataRow rowTask in rowsTasks)
                            {
                                // The date header takes the first task row's date and stops
                                // reading tasks.
                                if (string.Compare(header.Value.FieldValue, "wiEstimatedSolutionDate", true) == 0)
                                {
                                    cases.Add(rowTask["wiEstimatedSolutionDate"]);
                                    break;
                                }
                                // Otherwise each task row yields a TasksInfoVO with its color
                                // state, name, due date and assignees.
                                string taskState = this.GetColorState(rowTask);
                                string currentTask = GetTaskName(rowTask, adhocId);
                                var idWorkItem = Convert.ToInt64(rowTask["idWorkitem"]);
                                var idTask = UtilCommons.NullToInt(rowTask["idTask"], 0);
                                var idTaskType = UtilCommons.NullToInt(rowTask["idTaskType"], 0);
                                DateTime? expDate = null;
                                DateTime dateparse;
                                // A notification task gets no due date, and its date is cleared to
                                // DBNull in the DataSet itself.
                                if (DateTime.TryParse(rowTask["WiEstimatedSolutionDate"].ToString(), out dateparse))
                                {
                                    if (idTaskType != (int)ETaskType.Notification)
                                    {
                                        expDate = dateparse;
                                    }
                                    else
                                    { //Clear Notice due date
                                        rowTask["WiEstimatedSolutionDate"] = DBNull.Value;
                                    }
                                }

                                // Reads the work item from the process to get its assignees and
                                // task type.
                                var workItem = process.getWorkItemById(idWorkItem);
                                // Skips a task entry when the same task, work item, name and type
                                // are already in the list.
                                if (ValidateExistsTaskInfoVo(arrTaskInfo, idWorkItem, idTask, currentTask, workItem.Task.TaskType))
                                {
                                    arrTaskInfo.Add(new TasksInfoVO(idWorkItem, idTask, taskState, currentTask, expDate, workItem.Assignees, workItem.Task.TaskType));
                                }

                            }
                            // For non-date headers the list is added once and the flag is set, so
                            // later task headers add nothing for this case.
                            if (string.Compare(header.Value.FieldValue, "wiEstimatedSolutionDate", true) != 0)
                            {
                                cases.Add(arrTaskInfo);
                                isInformationExtracted = true;
                            }
                            else if (rowsTasks.Length == 0)
                            {
                                cases.Add("");
                                continue;
                            }
                        }
                    }
                    else
                    {
                        // Case-table columns are copied directly, except CurrentLocation, which is
                        // gathered from tasks, and WFCLSDISPLAYNAME, which goes through plan and
                        // ad hoc naming.
                        if (rowCase.Table.Columns.Contains(header.Value.FieldValue) && !string.Equals(header.Value.FieldValue, "CurrentLocation", System.StringComparison.OrdinalIgnoreCase))
                        {
                            if (header.Value.FieldValue == "WFCLSDISPLAYNAME")
                            {
                                cases.Add(GetWfclassDisplayName(rowCase));
                            }
                            else { 
                                cases.Add(rowCase[header.Value.FieldValue]);
                            }
                        }
                        else if (ds.Tables[QueryConsts.TaskTable].Columns.Contains(header.Value.FieldValue))
                        {
                            //Tratamiento especial a CurrentLocation puede venir como DbNull, no concatenamos comillas.
                            if (string.Equals(header.Value.FieldValue, "CurrentLocation", System.StringComparison.OrdinalIgnoreCase)) { 
                                // Locations are joined without repeating a work item, and DBNull
                                // values are left out.
                                var locationsValues = GetLocationsValues(ds,rowsTasks);                           
                                cases.Add(locationsValues);
                            }
                            else {
                                // Joins the column's value from every task row with commas, e.g.
                                // "A,B"; no task rows gives "".
                                var data = String.Empty;
                                foreach (var rowTask in rowsTasks)
                                {
                                    data += rowTask[header.Value.FieldValue].ToString() + ",";
                                }
                                if (data.Length > 0) 
                                {
                                    data = data.Remove(data.Length - 1, 1);
                                }
                                cases.Add(data);
                            }                     
                        }
                    }

                }
                // Advances to the next row after the case is fully built.
                i++;
                var caseData = new CaseDataInfo()
                { IdCase = idCase, Objects = cases, CaseWorkItems = idWorkitems, IdWorkFlow = idWF, IdWfClass = idWFClass, IdParentCase = idParentCase, IsSubprocess = IsSubprocess, RadNumber = process.RadicationNumber, IdAdhocProcess = adhocId };
                objects.Add(caseData);

            }
        }

        /// <summary>
        /// An empty clone of the task table records which (idWorkItem, idCase) pairs were already
        /// seen. A DBNull location adds nothing but its row still counts as seen: locations "X",
        /// DBNull and "Y" give "X,Y,", trimmed to "X,Y".
        /// </summary>
        private static string GetLocationsValues(DataSet ds, DataRow[] childRows)
        {
            DataTable clonedTable = ds.Tables[QueryConsts.TaskTable].Clone();
            string locationsValues = string.Empty;
            foreach (DataRow row in childRows)
            {
                if (!ExistsWorkItem(row, clonedTable))
                {
                    clonedTable.ImportRow(row);
                    locationsValues += row["CurrentLocation"] is DBNull ? "" : row["CurrentLocation"] + ",";
                }
            }

            if (locationsValues.Length > 0)
            {
                locationsValues = locationsValues.Remove(locationsValues.Length - 1, 1);
            }

            return locationsValues;
        }

        /// <summary>
        /// Linear scan comparing work item id and case id as text, ignoring case; true on the first
        /// row matching both.
        /// </summary>
        private static bool ExistsWorkItem(DataRow row, DataTable taskTable)
        {
            bool typedRowsAndClonedRowAreEquals = false;

            foreach (DataRow item in taskTable.Select()) {
                var equalById = string.Equals(item["idWorkItem"].ToString(), row["idWorkItem"].ToString(), StringComparison.OrdinalIgnoreCase);
                var equalByCaseId = string.Equals(item["idCase"].ToString(), row["idCase"].ToString(), StringComparison.OrdinalIgnoreCase);
                if (equalById && equalByCaseId)
                {
                    typedRowsAndClonedRowAreEquals = true;
                    break;
                }
            }

            return typedRowsAndClonedRowAreEquals;
        }

        /// <summary>
        /// The five field names whose values come from task rows, compared ignoring case.
        /// </summary>
        private static bool IsInformationExtractedFromTask(string headerFieldValue)
        {
            return string.Equals(headerFieldValue, "TaskState", StringComparison.OrdinalIgnoreCase)
                || string.Equals(headerFieldValue, "CurrentTask", StringComparison.OrdinalIgnoreCase)
                || string.Equals(headerFieldValue, "wiEstimatedSolutionDate", StringComparison.OrdinalIgnoreCase)
                || string.Equals(headerFieldValue, "CurrentUserName", StringComparison.OrdinalIgnoreCase)
                || string.Equals(headerFieldValue, "CurrentFullName", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True when no entry already has the same task id, work item id, name and type. Every list
        /// entry is cast to TasksInfoVO.
        /// </summary>
        private bool ValidateExistsTaskInfoVo(List<object> objectList, long idWorkitem, int idTask, string sCurrentTask, object taskType)
        {
            return !objectList.Any(objectTask => ((TasksInfoVO)objectTask).IdTask == idTask && ((TasksInfoVO)objectTask).IdWorkitem == idWorkitem && ((TasksInfoVO)objectTask).TaskName == sCurrentTask && ((TasksInfoVO)objectTask).TaskType == (ETaskType)taskType);
        }

        /// <summary>
        /// Obtener el nombre de la tarea
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string GetTaskName(DataRow dr, Guid? idAdhocProcess)
        {
            // Name priority: activity plan name when guidActivityPlan is set, then the ad hoc
            // task's display name from the live service, then the CurrentTask column. The ad hoc
            // branch casts idAdhocProcess to Guid, so a null value throws
            // InvalidOperationException.
            var taskName = string.Empty;            
            if (dr["guidActivityPlan"] != DBNull.Value)
            {
                taskName = dr["activityPlanName"].ToString();
            }
            else if (dr.Table.Columns.Contains("guidAdhocTask") && dr["guidAdhocTask"] != DBNull.Value)
            {
                ILiveProcessTaskService liveProcessTaskService = ServiceLocator.GlobalLazyComponentForLegacyCode<ILiveProcessTaskService>.Service;
                taskName = liveProcessTaskService.GetTask((Guid)idAdhocProcess, new Guid(dr["guidAdhocTask"].ToString())).DisplayName;
            }
            else
            {
                taskName = dr["CurrentTask"].ToString();
            }
            
            return taskName;
        }

        /// <summary>
        /// Display-name priority: PLANNAME when set, then the ad hoc process's display name from
        /// the live service, then the WFCLSDISPLAYNAME column.
        /// </summary>
        private string GetWfclassDisplayName(DataRow dr)
        {
            var taskName = string.Empty;
            if (dr["PLANNAME"] != DBNull.Value)
            {
                taskName = dr["PLANNAME"].ToString();
            }
            else if (dr.Table.Columns.Contains("guidAdhocProcess") && dr["guidAdhocProcess"] != DBNull.Value)
            {
                ILiveProcessService liveProcessService = ServiceLocator.GlobalLazyComponentForLegacyCode<ILiveProcessService>.Service;
                taskName = liveProcessService.GetProcess(new Guid(dr["guidAdhocProcess"].ToString())).DisplayName;
            }
            else
            {
                taskName = dr["WFCLSDISPLAYNAME"].ToString();
            }

            return taskName;
        }

        /// <summary>
        /// Localiza los nombres de columna para obtener los encabezados de ellas
        /// </summary>
        /// <param name="dcCol"></param>
        /// <returns></returns>
        private string LocalizeColumnName(DataColumn dcCol)
        {
            // Caption priority: the header property, then the localized column name, then the
            // CCaseList caption; an empty value falls through to the next source.
            string name = string.Empty;

            if (dcCol.ExtendedProperties.ContainsKey(QueryConsts.ColumnHeaderProperty))
            {
                name = dcCol.ExtendedProperties[QueryConsts.ColumnHeaderProperty].ToString();
            }

            if (name.Length == 0 && dcCol.ExtendedProperties.ContainsKey(QueryConsts.LocalizedColumnNameProperty))
            {
                name = dcCol.ExtendedProperties[QueryConsts.LocalizedColumnNameProperty].ToString();
            }

            if (name.Length == 0)
            {
                name = PrireNor.Render.CaseList.CCaseList.GetColumnCaption(dcCol.ColumnName);
            }

            return name;
        }

        /// <summary>
        /// Reads the TaskState column as a date, compares it with the extended-duration date, and
        /// maps the resulting state to a color name.
        /// </summary>
        private string GetColorState(DataRow drTaskRow)
        {
            DateTime checkDateTime = this.GetCheckDateTime(drTaskRow);
            DateTime dateForComparer = UtilCommons.NullToDateTime(drTaskRow["TaskState"]);

            string taskState = TaskUtility.GetTaskState(dateForComparer, checkDateTime).ToString();

            return _util.GetColorNameState(taskState);
        }

        /// <summary>
        /// DateTime.MinValue unless extended duration is both supported and enabled, the column
        /// exists, and its value is not null.
        /// </summary>
        private DateTime GetCheckDateTime(DataRow drTaskRow)
        {
            var result = DateTime.MinValue;

            if (CWorkflowManager.WfManager.ExtendedDurationSupported && CWorkflowManager.ExtendedDurationEnabled && drTaskRow.Table.Columns.Contains("wiExtEstimatedSolutionDate"))
            {
                if (!_util.IsNull(drTaskRow["wiExtEstimatedSolutionDate"]))
                {
                    result = Convert.ToDateTime(drTaskRow["wiExtEstimatedSolutionDate"]);
                }
            }

            return result;
        }

        /// <summary>
        /// Keeps columns other than TaskState that carry an output order above zero and different
        /// from FakeOutputOrder. The order is read as Int16, so a value above 32767 throws
        /// OverflowException.
        /// </summary>
        private bool CanAddColumn(DataColumn dc)
        {
            if (string.Compare(dc.ColumnName, "TaskState", true) != 0
               && dc.ExtendedProperties.Contains(QueryConsts.OutputOrderProperty))
            {
                short outputOrder = Convert.ToInt16(dc.ExtendedProperties[QueryConsts.OutputOrderProperty]);
                if (outputOrder > 0 && outputOrder != QueryConsts.FakeOutputOrder)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a new handler assembler for each column to turn an attribute path into its
        /// internal field name.
        /// </summary>
        private string GetInternalOrderField(CCredential credential, string path)
        {
            HandlerVOAssembler handler = new HandlerVOAssembler(credential);
            return handler.GetInternalFieldFromPath(path);
        }

        /// <summary>
        /// Drops an alias: "a.b AS X" becomes "a.b". Only " AS " in upper case is matched.
        /// </summary>
        private string GetPath(string path)
        {
            if (path.Contains(" AS "))
            {
                path = path.Substring(0, path.ToString().IndexOf(" AS "));
            }
            return path;
        }

        /// <summary>
        /// Compares ignoring case. With the empty order field from the shorter overload, a column
        /// whose internal field is also empty counts as ordered.
        /// </summary>
        private bool IsOrdered(string internalOrderField, string orderField)
        {
            bool orderby = false;
            if (string.Compare(internalOrderField, orderField, true) == 0)
            {
                orderby = true;
            }
            return orderby;
        }

        /// <summary>
        /// Empty when the column carries no attribute data type property.
        /// </summary>
        private string GetDataType(DataColumn dc)
        {
            string dataType = string.Empty;
            if (dc.ExtendedProperties.Contains(QueryConsts.AttributeDataTypeProperty))
            {
                dataType = dc.ExtendedProperties[QueryConsts.AttributeDataTypeProperty].ToString();
            }
            return dataType;
        }
        #endregion
    }
}

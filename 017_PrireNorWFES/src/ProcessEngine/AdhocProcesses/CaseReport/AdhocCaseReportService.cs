/*
 * Serves ad hoc case reports. It checks which processes a user may report on and resolves the
 * process a request targets. It then runs a provider-specific case query and turns the resulting
 * DataTable into headers and rows, which can also be rendered as an Excel workbook. SearchCases
 * and ExportCasesReport both call ValidateRequest first, then ExecuteQuery. ExecuteQuery prepares
 * a query manager, loads the process data schema into a ProcessDataSolver and hands both to
 * SerializeResult. System columns come from a SystemColumnSolver and process-specific columns from
 * the ProcessDataSolver, and the header list and every row are built in that same order. The
 * database provider type is read once, lazily, and decides both which query manager is created and
 * how stored case data bytes are decoded.
 */
using Prirenor.Injection.Attributes;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using PrireNor.Defs;
using Prirenor.DA.Defs;
using Prirenor.Metadata.Process.AdHoc;
using PrireNor.Web.Interfaces.AdhocProcesses;
using Prirenor.Injection.Factories;
using PrireNor.PAL.Util;
using PrireNor.Defs.AppDomains.Interfaces;
using LanguageExt;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.CaseReport
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class AdhocCaseReportService : IAdhocCaseReportService
    {
        private readonly ILiveProcessCollaborationService collaborationService;
        private readonly ILiveProcessTaskService taskService;
        private readonly ILiveProcessService liveProcessService;
        private readonly ILiveProcessDataSchemaService dataSchemaRepository;
        private readonly IResourceCatalog resourceManager;
        /// <summary>
        /// Read from the data-access default configuration on first access and reused afterwards.
        /// It selects the query manager in GetQueryManager and the text decoding in GetString.
        /// </summary>
        private Lazy<EProviderType> ProviderType { get; }
        private readonly AbstractQueryManagerFactory queryManagerFactory;

        public AdhocCaseReportService(ILiveProcessCollaborationService collaborationService, ILiveProcessService liveProcessService, ILiveProcessDataSchemaService dataSchemaRepository, ILiveProcessTaskService taskRepository, IResourceCatalog resourceManager, AbstractQueryManagerFactory queryManagerFactory)
        {
            this.collaborationService = collaborationService;
            this.taskService = taskRepository;
            this.liveProcessService = liveProcessService;
            this.dataSchemaRepository = dataSchemaRepository;
            this.resourceManager = resourceManager;
            this.queryManagerFactory = queryManagerFactory;
            ProviderType = new Lazy<EProviderType>(() => { return Prirenor.DA.CConfiguration.DefaultConfiguration.ProviderType; });
        }

        /// <summary>
        /// Returns true as soon as one process in the Startable, ReadyToStart or Disabled state
        /// grants the credential report rights. The state test runs first, so the collaboration
        /// service is only asked about processes in those states. With no processes at all it
        /// returns false.
        /// </summary>
        public bool IsUserAllowedToGenerateReports(ICredential credential)
        {
            foreach (AdhocProcess process in liveProcessService.GetAllProcesses())
            {
                if ((process.State == ProcessState.Startable || process.State == ProcessState.ReadyToStart || process.State == ProcessState.Disabled) && collaborationService.IsAllowedToGenerateReports(credential, process))
                {
                    return true;
                }
            }
            return false;
        }

        public LiveCaseQueryResult SearchCases(ICredential credential, CasesRequest filters)
        {
            ValidateRequest(credential, filters, out IEnumerable<Guid> processesInGroup, out AdhocProcess currentProcess);
            return ExecuteQuery(credential, filters, processesInGroup, currentProcess, false, false);
        }

        /// <summary>
        /// Always runs the query in normalized mode, which skips the work item detail query in
        /// ExecuteQuery. returnClosedActivities switches the output to closed-activity system
        /// columns only.
        /// </summary>
        public LiveCasesExcel ExportCasesReport(ICredential credential, CasesRequest filters, bool returnClosedActivities = false)
        {
            ValidateRequest(credential, filters, out IEnumerable<Guid> processesInGroup, out AdhocProcess currentProcess);
            // Paging is zeroed on the caller's CasesRequest before the query manager reads it, and
            // these zeros are also copied into the result's Page and PageSize.
            filters.Page = 0;
            filters.PageSize = 0;
            var result = ExecuteQuery(credential, filters, processesInGroup, currentProcess, true, returnClosedActivities);
            ExcelReportManager manager = new ExcelReportManager();
            byte[] report = manager.GenerateExcel(currentProcess, result);
            return new LiveCasesExcel
            {
                FileName = currentProcess.DisplayName.RemoveDiacritics() + ".xlsx",
                File = report
            };

        }

        /// <summary>
        /// Resolves the group's process ids and the single process the report is built for. It
        /// throws ArgumentException when no process matches or when the credential lacks report
        /// rights on the chosen one. processesInGroup is a deferred LINQ query, evaluated only when
        /// enumerated.
        /// </summary>
        private void ValidateRequest(ICredential credential, CasesRequest filters, out IEnumerable<Guid> processesInGroup, out AdhocProcess currentProcess)
        {
            var allProcesses = liveProcessService.GetAllProcesses();
            processesInGroup = allProcesses.Where(GetConditionForWhereProcessInGroup(filters)).Select(p => p.Id.Value);
            IEnumerable<AdhocProcess> processes = allProcesses.Where(GetConditionWhereFiltered(filters));
            // A matching process whose Disabled flag is false is preferred, and the first match is
            // used only when every match has it set. Example: matches A (Disabled set) and B (not
            // set) pick B.
            currentProcess = processes.FirstOrDefault(p => !p.Disabled);
            if (currentProcess == null)
            {
                currentProcess = processes.FirstOrDefault();
            }

            if (currentProcess == null)
            {
                throw new ArgumentException(string.Format("There are not {0} or {1} processes for group {2}", ProcessState.Startable, ProcessState.ReadyToStart, filters.ProcessGroupId));
            }

            if (!collaborationService.IsAllowedToGenerateReports(credential, currentProcess))
            {
                throw new ArgumentException("The current user is not allowed to generate reports for process: " + currentProcess.DisplayName);
            }
        }

        /// <summary>
        /// With a ProcessId, only that process matches and only in the Disabled state. Otherwise
        /// any process of the requested group that is Startable or ReadyToStart matches.
        /// </summary>
        private static Func<AdhocProcess, bool> GetConditionWhereFiltered(CasesRequest filters)
        {
            return filters.ProcessId.HasValue ? (Func<AdhocProcess, bool>)(p => p.Id == filters.ProcessId.Value && p.State == ProcessState.Disabled)
                : (p => p.ProcessGroup == filters.ProcessGroupId && (p.State == ProcessState.Startable || p.State == ProcessState.ReadyToStart));
        }

        /// <summary>
        /// The group branch here is wider than GetConditionWhereFiltered because it also accepts
        /// StartSuspended and Disabled processes. The query therefore covers cases of those
        /// processes, while the schema still comes from a Startable or ReadyToStart one.
        /// </summary>
        private static Func<AdhocProcess, bool> GetConditionForWhereProcessInGroup(CasesRequest filters)
        {
            return filters.ProcessId.HasValue
                //When the request is only for a concrete process we do not need to return the whole group
                ? (Func<AdhocProcess, bool>)(p => p.Id == filters.ProcessId.Value && p.State == ProcessState.Disabled)
                : (p => p.ProcessGroup == filters.ProcessGroupId && (p.State == ProcessState.Startable || p.State == ProcessState.ReadyToStart || p.State == ProcessState.StartSuspended || p.State == ProcessState.Disabled));

        }

        /// <summary>
        /// There are three outcomes. Closed-activity export and normalized export serialize the
        /// case table alone. A plain search also runs the detail query for work items, but only
        /// when the case table has rows; otherwise it passes null.
        /// </summary>
        private LiveCaseQueryResult ExecuteQuery(ICredential credential, CasesRequest filters, IEnumerable<Guid> processesInGroup, AdhocProcess currentProcess, bool normalize, bool returnClosedActivities)
        {
            AbstractQueryManager queryManager = GetQueryManager(processesInGroup, filters, normalize, returnClosedActivities);
            ProcessDataSolver processDataSolver = GetProcessDataSolver(currentProcess, filters);
            var dataTable = queryManager.ExecuteQuery(returnClosedActivities);
            return returnClosedActivities
                ? SerializeResult(credential, filters, processDataSolver, queryManager, dataTable, normalize, returnClosedActivities: returnClosedActivities)
                : normalize
                    ? SerializeResult(credential, filters, processDataSolver, queryManager, dataTable, normalize, returnClosedActivities: false)
                    : SerializeResult(credential, filters, processDataSolver, queryManager, dataTable, normalize, dataTable.Rows.Count == 0 ? null : queryManager.ExecuteDetailQuery(dataTable));
        }

        private AbstractQueryManager GetQueryManager(IEnumerable<Guid> processesInGroup, CasesRequest request, bool normalize, bool returnClosedActivities)
        {
            // The factory is cast to its keyed interface and asked for the manager registered for
            // the configured provider. PrepareQuery is called here, before any ExecuteQuery,
            // ExecuteDetailQuery or ExecuteCount call.
            AbstractQueryManager queryManager = ((IFactory<EProviderType, AbstractQueryManager>)queryManagerFactory).GetInstance(ProviderType.Value);
            queryManager.PrepareQuery(request, processesInGroup, normalize, returnClosedActivities);
            return queryManager;
        }

        private ProcessDataSolver GetProcessDataSolver(AdhocProcess currentProcess, CasesRequest request)
        {
            // The schema is looked up by the chosen process's id, so process-specific columns
            // follow that one process even when the query spans the whole group.
            AdhocDataSchema dataSchema = dataSchemaRepository.FindBy(currentProcess.Id.Value);
            ProcessDataSolver processDataSolver = new ProcessDataSolver(resourceManager);
            processDataSolver.LoadProperties(dataSchema);
            return processDataSolver;
        }

        private LiveCaseQueryResult SerializeResult(ICredential credential, CasesRequest request, ProcessDataSolver processDataSolver, AbstractQueryManager queryManager, DataTable cases, bool normalize, DataTable workitems = null, bool returnClosedActivities = false)
        {
            SystemColumnSolver systemMetadataSolver = new SystemColumnSolver(taskService, resourceManager, liveProcessService);
            // AddAdditionalData is compared with true, so a null value counts as false and no
            // process-data columns are produced.
            bool isRequestedAdditionalData = request.AddAdditionalData == true;
            List<ResultHeader> headers = GetHeaders(systemMetadataSolver, processDataSolver, returnClosedActivities, isRequestedAdditionalData);
            List<List<object>> rows = GetRows(credential, systemMetadataSolver, processDataSolver, cases, normalize, returnClosedActivities, isRequestedAdditionalData, workitems);
            // TotalRecords comes from a separate count query, not from the number of rows built
            // here.
            LiveCaseQueryResult result = new LiveCaseQueryResult()
            {
                Page = request.Page,
                PageSize = request.PageSize,
                Headers = headers,
                Rows = rows,
                TotalRecords = queryManager.ExecuteCount()
            };
            return result;
        }

        /// <summary>
        /// System headers come first. Process headers follow only for open-activity reports with
        /// additional data requested, which is the same condition under which GetRows and
        /// AppendProcessData add process values, so each row stays aligned with the headers.
        /// </summary>
        private List<ResultHeader> GetHeaders(SystemColumnSolver systemColumnSolver, ProcessDataSolver processDataSolver, bool returnClosedActivities, bool requestAditionalData)
        {
            List<ResultHeader> headers = new List<ResultHeader>();
            systemColumnSolver.AppendSystemHeaders(headers, returnClosedActivities);
            if (!returnClosedActivities)
            {
                if (requestAditionalData)
                    processDataSolver.AppendProcessHeaders(headers);
            }
            return headers;
        }

        private List<List<object>> GetRows(ICredential credential, SystemColumnSolver systemColumnSolver, ProcessDataSolver processDataSolver, DataTable cases, bool normalize, bool returnClosedActivities, bool requestData = false, DataTable workitems = null)
        {
            List<List<object>> rows = new List<List<object>>();
            for (int i = 0; i < cases.Rows.Count; i++)
            {
                // Only the normalized and closed-activity paths let the system column solver hide
                // a record, and in a plain search every case row is kept. A hidden row is still
                // fully built before it is dropped.
                bool showRecord = true;
                DataRow dr = cases.Rows[i];
                List<object> rowData = new List<object>();
                if (normalize || returnClosedActivities)
                {
                    showRecord = systemColumnSolver.AppendSystemData(credential, rowData, dr, returnClosedActivities);
                }
                else
                {
                    systemColumnSolver.AppendSystemData(credential, rowData, dr, workitems);
                }
                if (!returnClosedActivities)
                {
                    processDataSolver.AppendProcessData(rowData, GetJsonData(dr), normalize, requestData);
                }
                if (showRecord)
                {
                    rows.Add(rowData);
                }
            }

            return rows;
        }

        private JToken GetJsonData(DataRow dr)
        {
            // A missing or non-binary data column yields an empty JSON object, so every property
            // then resolves to null.
            byte[] dataBytes = dr["data"] as byte[];
            return JObject.Parse(dataBytes != null ? GetString(dataBytes) : "{}");
        }

        private string GetString(byte[] dataBytes)
        {
            // Oracle bytes are decoded as big-endian UTF-16 and other providers' bytes as
            // little-endian UTF-16 (Encoding.Unicode).
            return ProviderType.Value == EProviderType.Oracle ? Encoding.BigEndianUnicode.GetString(dataBytes) : Encoding.Unicode.GetString(dataBytes);
        }
    }
}

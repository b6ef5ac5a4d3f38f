/*
 * Produces a ranking of embedded processes by case count and the case list behind one entry.
 * GetEmbeddedProcessesInfo takes the processes from the case identifier service and runs the
 * aggregate query once per process with its task id and a date window. It keeps the top group for
 * each process and labels it with the localized display name of the embedded workflow's class.
 * GetEmbeddedDetailList fills the three-branch detail query with customized columns and joins for
 * the parent process and runs it for one task. It then lets the customized column service shape
 * the returned DataSet. Both methods fill their templates with ApplyFilters, then String.Replace,
 * and both move the end date one day forward.
 */
using System;
using System.Globalization;
using System.Data;
using Prirenor.DA.Defs;
using Prirenor.Injection.Factories;
using Prirenor.Injection.Plugins;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses
{

    /// <summary>
    /// Retrieve AnalyticsProcessActivationRanking report information
    /// </summary>
    [Provider("Analytics.Process.ActivationRanking")]
    class AnalyticsProcessActivationRanking : EmbeddedProcessBase, IEmbeddedProcessSolver
    {
        /// <summary>
        /// Query to search cases
        /// </summary>
        internal const string Query = @"  SELECT wfc.wfclsDisplayName AS processName, COUNT(*) AS cases, MAX(c.idWorkflow) AS processId, MAX(wfc.idwfclass) AS idwfclass, wfc.guidwfclass, w.guidWorkflow " +
            @" FROM (" +
            @"    SELECT allcases.* " +
            @"    FROM (" +
            @"        SELECT idCase, idWorkItem, idTask " +
            @"        FROM VWBA_WFE_WORKITEM " +
            @"        UNION ALL " +
            @"        SELECT idCase, idWorkItem, idTask " +
            @"        FROM VWBA_WFE_WORKITEMCL) allwi " +
            @"        INNER JOIN " +
            @"        (SELECT idCase, caseGUID AS guidCase, idworkflow, idCreatorUser, casCreationDate, idCaseState, hasCaseNumber " +
            @"        FROM WFCASE " +
            @"        UNION ALL " +
            @"        SELECT idCase, caseGUID AS guidCase, idworkflow, idCreatorUser, casCreationDate, idCaseState, hasCaseNumber " +
            @"        FROM WFCASECL)" +
            @"        allcases ON allwi.idCase = allcases.idCase" +
            @"        WHERE allwi.idTask = @idTask" +
            @"        ) c {WORKFLOW_JOIN} {DIMENSION_JOIN} WHERE 1=1 {CREATION_DATE_CLAUSE} " + @"
                AND c.hasCaseNumber = 1 " + @"
                AND idCaseState <> 3 " +
            @"{DIMENSION_CONDITION} GROUP  BY wfc.wfclsDisplayName, wfc.guidWfClass, w.guidWorkflow " +
            @"  ORDER  BY COUNT(*) DESC ";

        /// <summary>
        /// Query to list the cases with work items of a task
        /// </summary>
        internal const string DetailQuery = "SELECT {CUSTOMIZED_COLUMNS} " + 
                                            " FROM (" +
                                            "    SELECT wfc.*" +
                                            "    FROM WFCASE wfc" +
                                            "    INNER JOIN WORKITEM wi on wfc.idcase = wi.idCase" +
                                            "    WHERE wi.idTask = @idTask " +
                                            "    ) c {DIMENSION_JOIN} {CUSTOMIZED_COLUMNS_JOIN} WHERE 1=1 {CREATION_DATE_CLAUSE} {DIMENSION_CONDITION} " +
                                            "    AND c.hasCaseNumber = 1 " +
                                            "  UNION ALL" +
                                            "  SELECT {CUSTOMIZED_COLUMNS}  " +
                                            "   FROM (" +
                                            "    SELECT wfc.*" +
                                            "    FROM WFCASE wfc" +
                                            "    INNER JOIN WORKITEMCL wi on wfc.idcase = wi.idCase" +
                                            "    WHERE wi.idTask = @idTask" +
                                            "    ) c {DIMENSION_JOIN} {CUSTOMIZED_COLUMNS_JOIN}   " +
                                            "   WHERE 1=1 {CREATION_DATE_CLAUSE} {DIMENSION_CONDITION} " +
                                            " AND c.hasCaseNumber = 1 " +
                                            " UNION ALL  " +
                                            " SELECT {CUSTOMIZED_COLUMNS} " +
                                            "  FROM (" +
                                            "    SELECT wfc.*" +
                                            "    FROM WFCASECL wfc" +
                                            "    INNER JOIN WORKITEMCL wi on wfc.idcase = wi.idCase" +
                                            "    WHERE wi.idTask = @idTask" +
                                            "    ) c" +
                                            "  {DIMENSION_JOIN} {CUSTOMIZED_COLUMNS_JOIN} " +
                                            "   WHERE 1=1 {CREATION_DATE_CLAUSE} {DIMENSION_CONDITION} " +
                                            " AND c.hasCaseNumber = 1 ";

        /// <summary>
        /// Supplies the w and wfc aliases that the ranking query's SELECT and GROUP BY read. It is
        /// spliced only into Query, whose subquery exposes the workflow id as c.idworkflow.
        /// </summary>
        private const string _workflowJoin = " INNER JOIN WORKFLOW w on w.idWorkflow = c.idworkflow " +
                                            " INNER JOIN WFCLASS wfc on wfc.idWfClass = w.idWfClass ";

        private const string _creationDateClause = "  AND casCreationDate >= @dateFrom " +
                                                   "  AND casCreationDate <= @dateTo ";

        /// <summary>
        /// Lists the embedded processes for a credential; each item supplies the task id, task guid
        /// and embedded workflow id used below.
        /// </summary>
        private readonly ICaseIdentifierService _caseIdentifierService;
        private readonly ILocalizationManager _localizationManager;
        /// <summary>
        /// Resolves an embedded workflow id to the class GUID and process name used to build the
        /// localized display name.
        /// </summary>
        private readonly IMetadataHelper _metadataHelper;
        /// <summary>
        /// Provides the select list, the joins and the final shaping of the detail list, all keyed
        /// by the parent process id.
        /// </summary>
        private readonly ICustomizedColumnService _customizedColumnService;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyticsProcessActivationRanking"/> class.
        /// </summary>
        /// <param name="dimensionSolver">Dimension solver</param>
        /// <param name="configurationService">Configuration service instance</param>
        /// <param name="caseIdentifierService">case identifier service</param>
        /// <param name="metadataHelper">The metadata helper.</param>
        /// <param name="localizationManager">The localization manager.</param>
        /// <param name="customizedColumnService">customized Column query Service</param>
        public AnalyticsProcessActivationRanking(IFilterDimensionManager dimensionSolver, IConfigurationService configurationService, ICaseIdentifierService caseIdentifierService, IMetadataHelper metadataHelper, ILocalizationManager localizationManager, ICustomizedColumnService customizedColumnService)
            : base(dimensionSolver, configurationService)
        {
            _caseIdentifierService = caseIdentifierService;
            _metadataHelper = metadataHelper;
            _localizationManager = localizationManager;
            _customizedColumnService = customizedColumnService;
        }

        #region IEmbeddedProcessSolver Members

        /// <summary>
        /// Gets the info about the embedded processes.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="helper">The helper.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public IModel GetEmbeddedProcessesInfo(IQueryParams parameters, IDatabaseHelper helper, PrireNor.Defs.ICredential credential)
        {
            // Each returned process yields at most one ranking entry. An empty sequence leaves the
            // model's list empty and runs no query.
            var value = _caseIdentifierService.GetEmbeddedProcesses(credential);
            // The direct cast throws InvalidCastException for any other IQueryParams
            // implementation; the detail method below casts the same way.
            var filterParameter = (FilterParameter)parameters;
            // The query text is built once, before the loop, because only parameter values differ
            // between processes. The Replace calls below expect ApplyFilters to leave the
            // {WORKFLOW_JOIN} and {CREATION_DATE_CLAUSE} tokens in place.
            var queryString = ApplyFilters(filterParameter, Query, "process", true);

            queryString = queryString.Replace("{WORKFLOW_JOIN}", _workflowJoin);
            queryString = queryString.Replace("{CREATION_DATE_CLAUSE}", _creationDateClause);

            var dateFrom = Convert.ToDateTime(filterParameter.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            // Adding a day makes the inclusive <= check cover all of the last selected day. A
            // DateTo of day D becomes midnight at the start of D+1, so a case created at 23:59 on
            // D still passes.
            var dateTo = Convert.ToDateTime(filterParameter.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);

            var model = new ProcessesRankingModel();
            // One provider serves every iteration and is disposed after the loop, which is why
            // parameters are cleared at the end of each pass.
            using (var dbProvider = ConfigurationService.GetDataProvider())
            {
                foreach (var process in value)
                {
                    var rankModel = new ProcessRankingModel();
                    // Restricts the union of open and closed work items to this process's task;
                    // COUNT(*) then counts the joined work-item rows in each workflow group.
                    dbProvider.AddParameter("@idTask", EDataType.Int, 4, process.TaskId);
                    dbProvider.AddParameter("@dateFrom", EDataType.DateTime, 8, dateFrom);
                    dbProvider.AddParameter("@dateTo", EDataType.DateTime, 8, dateTo);
                    var result = dbProvider.RunQuery(queryString, "DATA");

                    var processTable = result.Tables["DATA"];

                    // Looked up before the row check, so the metadata call happens even when the
                    // process has no matching cases.
                    var embeddedWorkFlowId = _metadataHelper.GetEmbeddedProcessInfo(process.EmbeddedWorkflowId);
                   
                    // A process with no matching rows gets no entry at all rather than an entry
                    // with a zero count.
                    if (processTable.Rows.Count > 0)
                    {
                        // The query orders groups by COUNT(*) descending, so row 0 is the group
                        // with the most rows and any further groups are ignored. For example,
                        // groups of 12 and 5 rows give Cases = 12.
                        var processRow = processTable.Rows[0];
                        // The name comes from the embedded workflow's metadata, with ProcessName
                        // passed as the third argument, while Id is MAX(idWorkflow) of the top
                        // group. WfClassGuid must parse as a GUID, or the Guid constructor throws
                        // FormatException.
                        var rankingModel = new ProcessRankModel
                            {
                                Name = _localizationManager.GetResourceCatalog(new Guid(embeddedWorkFlowId.WfClassGuid), "DisplayName", embeddedWorkFlowId.ProcessName),
                                Id = Convert.ToInt32(processRow["processId"], CultureInfo.InvariantCulture),
                                Cases = Convert.ToInt32(processRow["cases"], CultureInfo.InvariantCulture)
                            };
                        // Keeps the source process so that ProcessActivationRanking can match the
                        // entry by EmbeddedWorkflowId and read its task guid and id.
                        rankModel.EmbeddedProcess = process;
                        rankModel.Model = rankingModel;
                        model.List.Add(rankModel);
                    }
                    // Removes this pass's three parameters so the next RunQuery sees only the next
                    // process's values.
                    dbProvider.ClearParameters();
                }
            }
            // Entries follow the order in which the service returned the processes, not their case
            // counts.
            return model;
        }

        /// <summary>
        /// Gets the embedded details.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="helper">The helper.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public DataSet GetEmbeddedDetailList(IQueryParams parameters, IDatabaseHelper helper, PrireNor.Defs.ICredential credential)
        {
            // The detail filter must carry DetailList.Embedded with both ParentProcess and Task,
            // since both are read below.
            var filterParameter = (FilterParameter) parameters;

            // String.Replace fills every occurrence, so all three UNION ALL branches get the same
            // column list and joins, which keeps their column counts aligned. The columns and
            // joins are chosen by the parent process id, not by the task.
            var queryString = new QuerySentence(ApplyFilters(filterParameter, DetailQuery, "process", true)
                .Replace("{CREATION_DATE_CLAUSE}", _creationDateClause)
                .Replace("{CUSTOMIZED_COLUMNS}",
                    _customizedColumnService.GetCaseListSelectFields(true,
                        filterParameter.ReportFilters.DetailList.Embedded.ParentProcess.Id,
                        filterParameter.ReportFilters.DetailList.ReportName))
                .Replace("{CUSTOMIZED_COLUMNS_JOIN}",
                    _customizedColumnService.GetCaseListCustomizedColumnJoins(
                        filterParameter.ReportFilters.DetailList.Embedded.ParentProcess.Id,
                        CasesType.Both,
                        true,
                        true)));

            // The single @idTask value is shared by all three branches, and each branch filters
            // its work items by it.
            queryString.Params.Add(new QueryParam("@idTask", EDataType.Int, 4, filterParameter.ReportFilters.DetailList.Embedded.Task.Id));

            var dateFrom = Convert.ToDateTime(filterParameter.ReportFilters.Time.DateFrom, System.Globalization.CultureInfo.InvariantCulture);
            queryString.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));

            // Uses the same one-day shift as the ranking, so the <= bound includes the whole last
            // day.
            var dateTo = Convert.ToDateTime(filterParameter.ReportFilters.Time.DateTo, System.Globalization.CultureInfo.InvariantCulture).AddDays(1);
            queryString.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            var caseTable = GetData(queryString, "CASETABLE");

            // Invariant locale keeps formatting and string comparison in the result independent of
            // the server culture.
            caseTable.Locale = CultureInfo.InvariantCulture;
            var finalDs = new DataSet { Locale = CultureInfo.InvariantCulture };
            // Copy gives a table that belongs to no DataSet, which Tables.Add requires.
            finalDs.Tables.Add(caseTable.Copy());

            // Runs after the copy is added, so the configuration works on finalDs, the set
            // returned to the caller, and not on caseTable.
            _customizedColumnService.ConfigureResultList(finalDs,
                true,
                filterParameter.ReportFilters.DetailList.Embedded.ParentProcess.Id,
                PrireNor.Defs.EInstanceType.Case,
                filterParameter.ReportFilters.DetailList.ReportName,
                credential);

            return finalDs;
        }

        #endregion
    }
}

/*
 * Reports how many open, numbered cases of an embedded process's task are on time, at risk or
 * overdue against their solution date, and lists the cases behind a chosen figure.
 * GetEmbeddedProcessesInfo resolves the embedded process and derives the at-risk boundary from the
 * workflow's configured minutes. It then completes Query's placeholders and reads the first result
 * row into the model. GetEmbeddedDetailList fills DetailQuery with customized columns and a date
 * condition from the detail-list factory, runs it, and passes the DataSet to the customized column
 * service. Both paths share the case-state clause and the task-based case subquery.
 */
using System;
using System.Data;
using PrireNor.Defs;
using Prirenor.Metadata;
using PrireNor.WFES.Query.DA.Ods;
using Prirenor.Injection.Factories;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses
{
    internal class BamProcessCaseStatus : EmbeddedProcessBase, IEmbeddedProcessSolver
    {
        private readonly IMetadataHelper _metadataHelper;
        private readonly ICaseIdentifierService _caseIdentifierService;
        private readonly IDateColumnPkiServices _dateColumnPkiAtRiskService;
        private readonly IDetailListFactory _detailListFactory;
        private readonly ICustomizedColumnService _customizedColumnService;

        internal const string Query =
            " SELECT   wfclsDisplayName," +
            "           idWorkflow," +
            "           SUM(ontime)  ontime," +
            "           SUM(onrisk)  onrisk," +
            "           SUM(overdue) overdue," +
            "           idwfclass, guidWfClass" +
            "   FROM   ((/*---ON TIME---*/" +
            "       SELECT  w.idWorkflow," +
            "           wfc.idWfClass," +
            "           wfc.wfclsDisplayName," +
            "           COUNT(*) ontime," +
            "           0        onrisk," +
            "           0        overdue," +
            "           wfc.guidWfClass" +
            "       FROM ( SELECT wfc.*" +
            "                FROM VWBA_WFE_WORKITEM wi" +
            "                LEFT OUTER JOIN VWBA_WFE_WFCASE wfc ON wfc.idCase = wi.idCase" +
            "                WHERE wi.idTask IN (@taskId)) c" +
            "       {WORKFLOWS_JOIN_CLAUSE}" +
            "       {DIMENSION_JOIN}         " +
            " WHERE 1=1" +
            "       {CASE_STATE_COMMON_CLAUSE}" +
            "       AND w.wfActive = 1" +
            "       AND c.casSolutionDate >= @atRiskDate" +
            "       {DIMENSION_CONDITION}       " +
            "   GROUP  BY wfc.wfclsDisplayName, wfc.idwfclass, w.idWorkflow,  wfc.guidWfClass)" +
            "   UNION ALL" +
            "       (/*---ON RISK---*/" +
            "       SELECT  w.idWorkflow," +
            "               wfc.idWfClass," +
            "               wfc.wfclsDisplayName," +
            "               0        ontime," +
            "               COUNT(*) onrisk," +
            "               0        overdue," +
            "                wfc.guidWfClass" +
            "       FROM ( SELECT wfc.*" +
            "                FROM VWBA_WFE_WORKITEM wi" +
            "                LEFT OUTER JOIN VWBA_WFE_WFCASE wfc ON wfc.idCase = wi.idCase" +
            "                WHERE wi.idTask IN (@taskId)) c" +
            "       {WORKFLOWS_JOIN_CLAUSE}" +
            "       {DIMENSION_JOIN}         " +
            " WHERE 1=1" +
            "       {CASE_STATE_COMMON_CLAUSE}" +
            "       AND w.wfActive = 1" +
            "       AND c.casSolutionDate >= {CURRENT_DATE}" +
            "       AND c.casSolutionDate < @atRiskDate" +
            "       {DIMENSION_CONDITION}       " +
            "   GROUP  BY wfc.wfclsDisplayName, wfc.idwfclass, w.idWorkflow, wfc.guidWfClass)" +
            "   UNION ALL" +
            "       (/*---OVERDUE---*/" +
            "       SELECT  w.idWorkflow," +
            "               wfc.idWfClass," +
            "               wfc.wfclsDisplayName," +
            "               0        ontime," +
            "               0        onrisk," +
            "               COUNT(*) overdue," +
            "               wfc.guidWfClass" +
            "       FROM   ( SELECT wfc.*" +
            "                FROM VWBA_WFE_WORKITEM wi" +
            "                LEFT OUTER JOIN VWBA_WFE_WFCASE wfc ON wfc.idCase = wi.idCase" +
            "                WHERE wi.idTask IN (@taskId)) c" +
            "       {WORKFLOWS_JOIN_CLAUSE}" +
            "       {DIMENSION_JOIN}         " +
            " WHERE 1=1" +
            "       {CASE_STATE_COMMON_CLAUSE}" +
            "       AND w.wfActive = 1" +
            "       AND c.casSolutionDate < {CURRENT_DATE}" +
            "       {DIMENSION_CONDITION}       " +
            "   GROUP  BY wfc.wfclsDisplayName, wfc.idwfclass, w.idWorkflow, wfc.guidWfClass)" +
            "   ) SUBQUERY" +
            "   GROUP  BY wfclsDisplayName, idWfClass, idWorkflow, guidWfClass ";

        /// <summary>
        /// Lists individual cases of the task. The date condition supplied at run time chooses
        /// which cases are shown, and the customized column service supplies the selected columns
        /// and their joins.
        /// </summary>
        internal const string DetailQuery =
            " SELECT {CUSTOMIZED_COLUMNS} " +
            " FROM ( SELECT wfc.*" +
            "                FROM VWBA_WFE_WORKITEM wi" +
            "                LEFT OUTER JOIN VWBA_WFE_WFCASE wfc ON wfc.idCase = wi.idCase" +
            "                WHERE wi.idTask IN (@taskId)) c" +
            " {DIMENSION_JOIN} " +
            " {CUSTOMIZED_COLUMNS_JOIN} " +
            " WHERE 1=1 " +
            " {CASE_STATE_COMMON_CLAUSE} " +
            " {DATE_CONDITION} " +
            " {DIMENSION_CONDITION} ";

        /// <summary>
        /// Limits both queries to cases whose state id is 1, 2 or 6 and that have a case number.
        /// </summary>
        private const string _caseStateNumberCommonClause = " AND c.idcasestate IN (1, 2, 6) " +
                                                            " AND c.hasCaseNumber = 1 ";
        /// <summary>
        /// Brings in the workflow (alias w) and its class (alias wfc), which supply the grouping
        /// columns and the wfActive filter.
        /// </summary>
        private const string _workflowsJoinClause = " INNER JOIN WORKFLOW w ON w.idWorkflow = c.idworkflow " +
                                                    " INNER JOIN WFCLASS wfc ON wfc.idWfClass = w.idWfClass ";

        public BamProcessCaseStatus(
            IFilterDimensionManager dimensionSolver,
            IConfigurationService configurationService,
            IMetadataHelper metadataHelper, 
            ICaseIdentifierService caseIdentifierService, 
            IDateColumnPkiServices dateColumnPkiAtRiskService,
            IDetailListFactory detailListFactory, 
            ICustomizedColumnService customizedColumnService)
            : base(dimensionSolver, configurationService)
        {
            _metadataHelper = metadataHelper;
            _caseIdentifierService = caseIdentifierService;
            _dateColumnPkiAtRiskService = dateColumnPkiAtRiskService;
            _detailListFactory = detailListFactory;
            _customizedColumnService = customizedColumnService;
        }

        public IModel GetEmbeddedProcessesInfo(IQueryParams parameters, IDatabaseHelper helper, PrireNor.Defs.ICredential credential)
        {
            var filterParameter = (FilterParameter)parameters;
            var embeddedProcess = _caseIdentifierService.GetEmbeddedProcess(credential, filterParameter.ReportFilters.Process);
            // The at-risk boundary is the current time plus the minutes configured for the
            // embedded workflow. With 1440 minutes, a case due in two days is on time, one due in
            // twelve hours is at risk, and one due before the current date is overdue.
            var minutesToAdd = _dateColumnPkiAtRiskService.GetMinutesToAdd(embeddedProcess.EmbeddedWorkflowId);
            var atRisk = DateTime.Now.AddMinutes(minutesToAdd);

            // ApplyFilters runs on the raw text first, then the remaining placeholders are
            // replaced. string.Replace changes every occurrence, so one call covers all three
            // branches, and a placeholder absent from the text leaves it unchanged.
            var query = ApplyFilters(filterParameter, Query, "process", true);
            query = query.Replace("{CASE_STATE_COMMON_CLAUSE}", _caseStateNumberCommonClause);
            query = query.Replace("{WORKFLOWS_JOIN_CLAUSE}", _workflowsJoinClause);
            query = query.Replace("{CURRENT_DATE}", helper.GetCurrentDateClause());
            query = query.Replace("{WFC_AUTHORIZATION_CLAUSE}", _metadataHelper.GetWorkflowsClause(credential));
            query = query.Replace("{WF_ORDER_CLAUSE}", helper.GetOrderByClause());
            var model = new BamEmbeddedProcessesModel();
            // This provider comes from the default ODS configuration rather than
            // ConfigurationService and is disposed when the block ends.
            using (var dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Default, CConfiguration.DefaultConfiguration))
            {
                dataProvider.AddParameter("@AtRiskDate", EDataType.DateTime, 8, atRisk);
                dataProvider.AddParameter("@taskId", EDataType.Int, 4, embeddedProcess.TaskId);
                dataProvider.AddParameter("@processId", EDataType.Int, 4,filterParameter.ReportFilters.Process.Id);
                var processModel = new BamEmbeddedProcessLoadAnalysisModel();
                var table = dataProvider.RunQuery(query, "DATA").Tables["DATA"];

                // Only the first row is read, so the model holds at most one process entry. With
                // no rows it is returned empty.
                if (table.Rows.Count > 0)
                {
                    var row = table.Rows[0];
                    var processName = row["wfclsdisplayname"].ToString();
                    // ProcessId is the workflow id from the query, not the process id from the
                    // filter.
                    var bamAnalyticsCaseStatus = new ProcessModel
                    {
                        Ontime = Convert.ToInt32(row["ontime"]),
                        Onrisk = Convert.ToInt32(row["onrisk"]),
                        Overdue = Convert.ToInt32(row["overdue"]),
                        ProcessId = Convert.ToInt32(row["idWorkflow"]),
                        ProcessName = processName
                    };

                    processModel.EmbeddedProcess = embeddedProcess;
                    processModel.Model = bamAnalyticsCaseStatus;
                    model.List.Add(processModel);
                }
            }
            return model;
        }

        public DataSet GetEmbeddedDetailList(IQueryParams parameters, IDatabaseHelper helper, PrireNor.Defs.ICredential credential)
        {
            var filterParameter = (FilterParameter)parameters;

            // The factory picks a detail-list type by the clicked column name. Its clause tests
            // c.cassolutiondate and comes with its own parameters, which are added to the query
            // below.
            var detailListItem = _detailListFactory.GetInstance(filterParameter.ReportFilters.DetailList.ColumnName);
            var detailList = detailListItem.GetDetailListTypeClause("c.cassolutiondate", filterParameter.ReportFilters.DetailList.Embedded.ParentProcess.Id);

            // The customized columns and joins are those configured for the parent process and
            // report name in the detail request.
            var query = ApplyFilters(filterParameter, DetailQuery, "process", true)
                .Replace("{CASE_STATE_COMMON_CLAUSE}", _caseStateNumberCommonClause)
                .Replace("{CUSTOMIZED_COLUMNS}", _customizedColumnService.GetCaseListSelectFields(true, filterParameter.ReportFilters.DetailList.Embedded.ParentProcess.Id, filterParameter.ReportFilters.DetailList.ReportName))
                .Replace("{CUSTOMIZED_COLUMNS_JOIN}", _customizedColumnService.GetCaseListCustomizedColumnJoins(filterParameter.ReportFilters.DetailList.Embedded.ParentProcess.Id, CasesType.Both, true, false))
                .Replace("{DATE_CONDITION}", detailList.Clause);
            var queryRunner = new QuerySentence(query);
            // @taskId comes from the task in the detail request, not from the embedded process
            // resolved by GetEmbeddedProcessesInfo.
            queryRunner.Params.Add(new QueryParam("@taskId", EDataType.Int, 4, filterParameter.ReportFilters.DetailList.Embedded.Task.Id));
            queryRunner.Params.AddRange(detailList.Params);
            var table = GetData(queryRunner, "CASETABLE");
            var dataSet = new DataSet();
            // A DataTable can belong to only one DataSet, so a copy is added to the new one.
            dataSet.Tables.Add(table.Copy());

            _customizedColumnService.ConfigureResultList(dataSet, true, filterParameter.ReportFilters.DetailList.Embedded.ParentProcess.Id, Defs.EInstanceType.Case, filterParameter.ReportFilters.DetailList.ReportName, credential);
            return dataSet;
        }
    }
}

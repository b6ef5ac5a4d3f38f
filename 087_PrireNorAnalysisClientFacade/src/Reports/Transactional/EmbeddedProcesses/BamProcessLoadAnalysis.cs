/*
 * Builds on-time, at-risk and overdue case counts for each embedded process, and the case detail
 * list behind such a count. GetEmbeddedProcessesInfo fills the placeholders of Query once. It then
 * runs the query on one ODS provider for each embedded process from the case identifier service,
 * binding that process's calling task as @idTask. GetEmbeddedDetailList fills DetailQuery with the
 * parent process's customized columns and a date condition from the detail list factory, and
 * returns the rows as a DataSet. Both narrow cases to the work items of one task through the same
 * inner subquery and case-state clause.
 */
using PrireNor.Defs;
using Prirenor.DA.Defs;
using System;
using System.Collections.Generic;
using System.Data;
using PrireNor.WFES.Query.DA.Ods;
using Prirenor.DA;
using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses
{
    internal class BamProcessLoadAnalysis : EmbeddedProcessBase, IEmbeddedProcessSolver
    {
        private readonly IMetadataHelper _metadataHelper;
        private readonly ICaseIdentifierService _caseIdentifierService;
        private readonly IDetailListFactory _detailListFactory;
        private readonly ICustomizedColumnService _customizedColumnService;

        internal const string Query = @"
    SELECT wfclsDisplayName, idWorkflow, SUM(ontime) ontime, sum(onrisk) onrisk, sum(overdue) overdue, idwfclass, guidWfClass
     FROM 
     (
		 (
		 SELECT w.idWorkflow, wfc.idWfClass, wfc.wfclsDisplayName, count(*) ontime, 0 onrisk, 0 overdue, wfc.guidWfClass
		 FROM ( SELECT wfc.*
				FROM VWBA_WFE_WORKITEM wi
				LEFT OUTER JOIN VWBA_WFE_WFCASE wfc ON wfc.idCase = wi.idCase
				WHERE wi.idTask IN (@idTask)) c
         {WORKFLOW_JOIN}
		 WHERE 1=1
		{CASE_STATE_CLAUSE}
		 {WORKFLOW_ACTIVE_CLAUSE}
		 {WFCLASS_CLAUSE}
		 AND c.casSolutionDate >= CASE WHEN w.atRiskTime IS NULL THEN @riskTime WHEN w.atRiskTime = 0 THEN @riskTime ELSE {AT_RISK_TIME_CLAUSE} END
		 GROUP BY wfc.wfclsDisplayName, wfc.idwfclass, w.idWorkflow, wfc.guidWfClass
		 )
		 UNION ALL (
		SELECT w.idWorkflow, wfc.idWfClass, wfc.wfclsDisplayName, 0 ontime, count(*) onrisk, 0 overdue, wfc.guidWfClass 
		 FROM ( SELECT wfc.*
				FROM VWBA_WFE_WORKITEM wi
				LEFT OUTER JOIN VWBA_WFE_WFCASE wfc ON wfc.idCase = wi.idCase
				WHERE wi.idTask IN (@idTask)) c
         {WORKFLOW_JOIN}
		 WHERE 1=1
		{CASE_STATE_CLAUSE}
		 {WORKFLOW_ACTIVE_CLAUSE}
		 {WFCLASS_CLAUSE}
		 AND c.casSolutionDate >= {CURRENT_DATE}
		 and c.casSolutionDate < CASE WHEN w.atRiskTime IS NULL THEN @riskTime WHEN w.atRiskTime = 0 THEN @riskTime ELSE {AT_RISK_TIME_CLAUSE} END
		 GROUP BY wfc.wfclsDisplayName, wfc.idwfclass, w.idWorkflow, wfc.guidWfClass
		 )
		 UNION ALL (
		 SELECT w.idWorkflow, wfc.idWfClass, wfc.wfclsDisplayName, 0 ontime, 0 onrisk, count(*) overdue, wfc.guidWfClass 
		 FROM ( SELECT wfc.*
				FROM VWBA_WFE_WORKITEM wi
				LEFT OUTER JOIN VWBA_WFE_WFCASE wfc ON wfc.idCase = wi.idCase
				WHERE wi.idTask IN (@idTask)) c
         {WORKFLOW_JOIN}
		 WHERE 1=1
		{CASE_STATE_CLAUSE}
		 {WORKFLOW_ACTIVE_CLAUSE}
		 {WFCLASS_CLAUSE}
		 AND c.hasCaseNumber = 1
		 AND c.casSolutionDate < {CURRENT_DATE}
		 GROUP BY wfc.wfclsDisplayName, wfc.idwfclass, w.idWorkflow, wfc.guidWfClass 
		 )
     ) SUBQUERY
     GROUP BY wfclsDisplayName, idWfClass, idWorkflow, guidWfClass
	  {WF_ORDER_CLAUSE} ";

        /// <summary>
        /// Lists the cases behind a count. It uses the same task-filtered subquery, columns and
        /// joins from the customized column service, and a date condition built for the requested
        /// detail list column.
        /// </summary>
        internal const string DetailQuery = @" SELECT {CUSTOMIZED_COLUMNS} 
 FROM ( SELECT wfc.*
        FROM VWBA_WFE_WORKITEM wi
        LEFT OUTER JOIN VWBA_WFE_WFCASE wfc ON wfc.idCase = wi.idCase
        WHERE wi.idTask IN (@idTask)) c
 {DIMENSION_JOIN}
 {CUSTOMIZED_COLUMNS_JOIN}
 WHERE 1=1
 {CASE_STATE_CLAUSE}
 {DATE_CONDITION}
 {DIMENSION_CONDITION} ";

        /// <summary>
        /// Shared by both queries: keeps only numbered cases whose state id is in the listed set.
        /// </summary>
        private const string _caseStateClause = @" AND c.idcasestate IN (1, 2, 6)  AND c.hasCaseNumber = 1 ";
        private const string _isWorkflowActiveClause = @" AND w.wfActive=1 ";

        /// <summary>
        /// Joins workflow and workflow class so the counts can be grouped and named per class. The
        /// alias wfc here means WFCLASS, not the case view inside the subquery.
        /// </summary>
        private const string _workflowJoin = @" INNER JOIN WORKFLOW w on w.idWorkflow = c.idworkflow 
 INNER JOIN WFCLASS wfc on wfc.idWfClass = w.idWfClass ";

        public BamProcessLoadAnalysis(
            IMetadataHelper metadataHelper,
            ICaseIdentifierService caseIdentifierService,
            IFilterDimensionManager dimensionSolver,
            IDetailListFactory detailListFactory,
            ICustomizedColumnService customizedColumnService,
            IConfigurationService configurationService)
            : base(dimensionSolver, configurationService)
        {
            _metadataHelper = metadataHelper;
            _caseIdentifierService = caseIdentifierService;
            _detailListFactory = detailListFactory;
            _customizedColumnService = customizedColumnService;
        }

        /// <summary>
        /// Gets the load analysis of the embedded processes.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="helper">The helper.</param>
        /// <param name="credential">The credential.</param>
        /// <returns>The model.</returns>
        public IModel GetEmbeddedProcessesInfo(
            IQueryParams parameters,
            IDatabaseHelper helper,
            ICredential credential)
        {
            // Each item supplies the calling task id for one query run; an empty list yields an
            // empty model.
            var embeddedProcesses = _caseIdentifierService.GetEmbeddedProcesses(credential);
            // The parameters must be a FilterParameter, or the cast throws; the remaining
            // placeholders are filled after ApplyFilters has processed the raw text.
            var query = ApplyFilters((FilterParameter)parameters, Query, "process", true);
            query = query.Replace("{CASE_STATE_CLAUSE}", _caseStateClause);
            query = query.Replace("{WORKFLOW_ACTIVE_CLAUSE}", _isWorkflowActiveClause);
            query = query.Replace("{WORKFLOW_JOIN}", _workflowJoin);
            // Built on column atRisktime of alias w, matching the alias in _workflowJoin; Replace
            // fills every occurrence across the three branches.
            query = query.Replace("{AT_RISK_TIME_CLAUSE}", helper.GetAtRiskDateWithColumn("w", "atRisktime"));
            query = query.Replace("{CURRENT_DATE}", helper.GetCurrentDateClause());
            query = query.Replace("{WFCLASS_CLAUSE}", _metadataHelper.GetWorkflowsClause(credential));
            query = query.Replace("{WF_ORDER_CLAUSE}", helper.GetOrderByClause());
            var model = new BamEmbeddedProcessesModel();

            // One provider serves every iteration and is disposed after the loop.
            using (var provider = OdsDataProviderUtils.GetOdsDataProvider(default(EOdsType), CConfiguration.DefaultConfiguration))
            {
                foreach (var embeddedProcess in embeddedProcesses)
                {
                    var embeddedUserAssignmentModel = new BamEmbeddedProcessLoadAnalysisModel();

                    // Parameters are added fresh in each iteration and cleared at its end, so no
                    // run sees another process's task id.
                    provider.AddParameter("@riskTime", EDataType.DateTime, 8, DateTime.Today.AddDays(1));
                    provider.AddParameter("@idTask", EDataType.Int, 4, embeddedProcess.TaskId);
                    var resultTable = provider.RunQuery(query, "DATA").Tables["DATA"];

                    // A process with no counted cases gets no entry; otherwise only the first row
                    // is read, giving at most one workflow per embedded process.
                    if (resultTable.Rows.Count > 0)
                    {
                        var row = resultTable.Rows[0];
                        var workflowName = row["wfclsdisplayname"].ToString();

                        var modelRow = new ProcessModel
                        {
                            Ontime = Convert.ToInt32(row["ontime"]),
                            Onrisk = Convert.ToInt32(row["onrisk"]),
                            Overdue = Convert.ToInt32(row["overdue"]),
                            ProcessId = Convert.ToInt32(row["idWorkflow"]),
                            ProcessName = workflowName
                        };
                        // Pairs the counts with their embedded process item so the client knows
                        // which calling task they belong to.
                        embeddedUserAssignmentModel.EmbeddedProcess = embeddedProcess;
                        embeddedUserAssignmentModel.Model = modelRow;
                        model.List.Add(embeddedUserAssignmentModel);
                    }

                    provider.ClearParameters();
                }
            }

            return model;
        }

        /// <summary>
        /// Gets the embedded detail cases status.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="helper">The helper.</param>
        /// <param name="credential">The credential.</param>
        public DataSet GetEmbeddedDetailList(
            IQueryParams parameters,
            IDatabaseHelper helper,
            ICredential credential)
        {
            // This cast likewise needs a FilterParameter. ReportFilters, DetailList, Embedded,
            // ParentProcess, Task and Process must all be set, or the accessors below throw.
            var filter = (FilterParameter)parameters;
            // The detail list column name selects the date clause generator, which targets the
            // case solution date of the filtered process.
            var dateClause = _detailListFactory.GetInstance(filter.ReportFilters.DetailList.ColumnName).GetDetailListTypeClause("c.cassolutiondate", filter.ReportFilters.Process.Id);
            var sentence = new QuerySentence(ApplyFilters(filter, DetailQuery, "process", true)
                .Replace("{CASE_STATE_CLAUSE}", _caseStateClause)
                .Replace("{CUSTOMIZED_COLUMNS}", _customizedColumnService.GetCaseListSelectFields(true, filter.ReportFilters.DetailList.Embedded.ParentProcess.Id, filter.ReportFilters.DetailList.ReportName))
                .Replace("{CUSTOMIZED_COLUMNS_JOIN}", _customizedColumnService.GetCaseListCustomizedColumnJoins(filter.ReportFilters.DetailList.Embedded.ParentProcess.Id, CasesType.Both, true, false))
                .Replace("{DATE_CONDITION}", dateClause.Clause));
            // Work items are filtered by the detail list's embedded task, while the customized
            // columns come from its parent process.
            sentence.Params.Add(new QueryParam("@idTask", EDataType.Int, 4, filter.ReportFilters.DetailList.Embedded.Task.Id));
            // Appends the date clause's own parameters so the placeholders it inserted can be
            // bound.
            sentence.Params.AddRange(dateClause.Params);
            var data = GetData(sentence, "CASETABLE");
            var dataSet = new DataSet();
            // Adds a copy because a DataTable can belong to only one DataSet; ConfigureResultList
            // then works on the new set.
            dataSet.Tables.Add(data.Copy());
            _customizedColumnService.ConfigureResultList(dataSet, true, filter.ReportFilters.DetailList.Embedded.ParentProcess.Id, EInstanceType.Case, filter.ReportFilters.DetailList.ReportName, credential);
            return dataSet;
        }
    }

    /// <summary>
    /// Serialized under "process-list", with one entry per embedded process that returned rows.
    /// </summary>
    internal class BamEmbeddedProcessesModel : IModel
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "process-list")]
        public List<BamEmbeddedProcessLoadAnalysisModel> List { get; set; } = new List<BamEmbeddedProcessLoadAnalysisModel>();
    }

    internal class BamEmbeddedProcessLoadAnalysisModel : IModel
    {
        public EmbeddedProcessesItem EmbeddedProcess { get; set; }
        public ProcessModel Model { get; set; }
    }

    /// <summary>
    /// Counterpart of the two models above that pairs each embedded process item with a
    /// ProcessRankModel.
    /// </summary>
    internal class ProcessesRankingModel : IModel
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "process-list")]
        public List<ProcessRankingModel> List { get; set; } = new List<ProcessRankingModel>();
    }

    internal class ProcessRankingModel : IModel
    {
        public EmbeddedProcessesItem EmbeddedProcess { get; set; }
        public ProcessRankModel Model { get; set; }
    }
}

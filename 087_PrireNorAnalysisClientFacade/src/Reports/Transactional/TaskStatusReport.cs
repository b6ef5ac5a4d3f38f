/*
 * Computes three totals for a process's open work items, on time, at risk and overdue, and serves
 * the matching drill-down list. GetQuery derives an at-risk cut-off from a per-process minute
 * count and binds it with the current time; the SQL buckets work items per task by estimated
 * solution date, and BuildModel adds the per-task rows into the three totals. GetDetailsQuery
 * builds the open work-item list for the selected column, then queries the cases holding those
 * work items by passing the work-item IDs. It returns the case table and the work-item table in
 * one DataSet.
 */
using System;
using System.Data;
using System.Linq;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Authorization;
using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    /// <summary>
    ///     Task status report resolver
    /// </summary>
    internal class TaskStatusReport : QueryResolverBase
    {
        #region Constants

        internal const string query =
            @"    SELECT idTask, idTaskType, SUM(ontime) ontime, SUM(onrisk) onrisk, SUM(overdue) overdue 
                    FROM   ((
                        SELECT t.idTask, t.idTaskType, COUNT(*) ontime, 0 onrisk, 0 overdue                       
                        FROM   VWBA_WFE_WORKITEM wi
                        INNER JOIN VWBA_WFE_WFCASE c ON c.idCase = wi.idcase
                        INNER JOIN TASK t ON t.idtask = wi.idtask
                        {DIMENSION_JOIN}
                        WHERE  t.idWorkflow = @processId
                        {TASK_TYPE_CLAUSE}
                        {WORKITEM_STATE_CLAUSE}
                        {CASE_STATE_COMMON_CLAUSE}
                        AND wi.wiEstimatedSolutionDate >= @atRiskDate
                        {DIMENSION_CONDITION}
                        GROUP  BY t.idtask, t.idTaskType) 

                        UNION ALL 

                        (                       
                        SELECT t.idTask, t.idTaskType, 0 ontime, COUNT(*) onrisk, 0 overdue
                        FROM   VWBA_WFE_WORKITEM wi
                        INNER JOIN VWBA_WFE_WFCASE c ON c.idCase = wi.idcase
                        INNER JOIN TASK t ON t.idtask = wi.idtask
                        {DIMENSION_JOIN}
                        WHERE  t.idWorkflow = @processId
                        {TASK_TYPE_CLAUSE}
                        {WORKITEM_STATE_CLAUSE}
                        {CASE_STATE_COMMON_CLAUSE}
                        AND wi.wiEstimatedSolutionDate >= @todayDate
                        AND wi.wiEstimatedSolutionDate < @atRiskDate
                        {DIMENSION_CONDITION}
                        GROUP  BY t.idtask, t.idTaskType)
                        UNION ALL
                        (
                        SELECT t.idTask, t.idTaskType, 0 ontime, 0 onrisk, COUNT(*) overdue                      
                        FROM   VWBA_WFE_WORKITEM wi
                        INNER JOIN VWBA_WFE_WFCASE c ON c.idCase = wi.idcase
                        INNER JOIN TASK t ON t.idtask = wi.idtask
                        {DIMENSION_JOIN}
                        WHERE  t.idWorkflow = @processId
                        {TASK_TYPE_CLAUSE}
                        {WORKITEM_STATE_CLAUSE}
                        {CASE_STATE_COMMON_CLAUSE}
                        AND wi.wiEstimatedSolutionDate < @todayDate 
                        {DIMENSION_CONDITION}
                        GROUP  BY t.idtask, t.idTaskType)
                        UNION ALL
                        (
                        SELECT idTask, idTaskType, 0 ontime, 0 onrisk, 0 overdue
                        FROM   Task
                        WHERE  idWorkflow = @processId)
                        ) SUBQUERY
                    GROUP  BY idtask, idTaskType ";
        /// <summary>
        /// Each clause starts with AND and is shared by the grouped query and the detail list, so
        /// the totals and the drill-down list filter cases and work items the same way.
        /// </summary>
        private const string _caseStateNumberCommonClause = " AND c.idcasestate IN (1, 2, 6)  AND c.hasCaseNumber = 1 ";

        private const string _workitemStateClause = " AND wi.idworkitemstate <> 4  AND wi.idworkitemstate <> 7 ";
        private const string _taskTypeClause = " AND t.idTaskType IN (2, 43, 7, 14, 10) ";
        /// <summary>
        /// Brings in the w and wfc aliases for the detail list only; the later alias cleanups run
        /// after this text is inserted.
        /// </summary>
        private const string _workflowJoin =
            " INNER JOIN WORKFLOW w on w.idWorkflow = c.idworkflow " +
            " INNER JOIN WFCLASS wfc on wfc.idWfClass = w.idWfClass "; 

        /// <summary>
        /// Template for GetDetailsQuery; its tokens are replaced on a local copy on each call.
        /// </summary>
        internal string detailQuery =
                   @"   SELECT DISTINCT {CUSTOMIZED_COLUMNS}
                        FROM VWBA_WFE_WORKITEM wi
                        INNER JOIN VWBA_WFE_WFCASE c ON c.idCase = wi.idCase
                        {WORKFLOW_JOIN}
                        {DIMENSION_JOIN}
                        {CUSTOMIZED_COLUMNS_JOIN}
                        WHERE t.idWorkflow = @processId
                        {TASK_TYPE_CLAUSE}
                        {WORKITEM_STATE_CLAUSE}
                        {CASE_STATE_COMMON_CLAUSE}
                        {DATE_CONDITION}
                       {DIMENSION_CONDITION} ";

        #endregion

        private readonly IDateColumnPkiServices _dateColumnPkiAtRiskService;

        #region Constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="TaskStatusReport" /> class.
        /// </summary>
        public TaskStatusReport(IDatabaseFacadeHelperFactory factory, 
            ILocalizationManager manager,
            IAuthorizationManager authManager, 
            IFilterDimensionManager dimensionSolver,
            IDetailListFactory detailListFactory, 
            IConfigurationService configurationService,
            ICustomizedColumnService customizedColumnService, 
            IDateColumnPkiServices dateColumnPkiAtRiskService) :
            base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
            _dateColumnPkiAtRiskService = dateColumnPkiAtRiskService;
        }

        #endregion

        #region Overrided methods

        /// <summary>
        ///     Gets the query to be executed
        /// </summary>
        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, Defs.ICredential credential)
        {
            var filterParameter = (FilterParameter)parameters;
            // The cut-off is computed before the sentence is built. @todayDate is DateTime.Now,
            // read afterwards in server local time with the time of day, so overdue means
            // estimated before the current moment.
            var atRiskDate = GetAtRiskDate(_dateColumnPkiAtRiskService.GetMinutesToAdd(((FilterParameter)parameters).ReportFilters.Process.Id));

            // string.Replace substitutes every occurrence, so one call per token fills it in all
            // three counting branches. The dimension tokens are left to ApplyFilters, which runs
            // first.
            var sentence = new QuerySentence(ApplyFilters(filterParameter, query, "taskOpen")
                        .Replace("{TASK_TYPE_CLAUSE}", _taskTypeClause)
                        .Replace("{WORKITEM_STATE_CLAUSE}", _workitemStateClause)
                        .Replace("{CASE_STATE_COMMON_CLAUSE}", _caseStateNumberCommonClause))
                {
                    Params =
                    {
                        new QueryParam("@processId", EDataType.Int, 4,
                            ((FilterParameter) parameters).ReportFilters.Process.Id),
                            new QueryParam("@todayDate", EDataType.DateTime, 8,
                                System.DateTime.Now),
                            new QueryParam("@atRiskDate", EDataType.DateTime, 8, atRiskDate)
                    }
                };

            return sentence;
        }

        /// <summary>
        ///     Build query model
        /// </summary>
        protected override IModel BuildModel(DataTable data)
        {
            // Sums each bucket over all task rows: rows (2,0,1) and (0,3,0) give Ontime 2, Onrisk
            // 3, Overdue 1. An empty table gives three zeros, because Sum over no elements is 0.
            // The rows are enumerated once per total.
            var result = new TaskPieModel
            {
                Ontime = data.Rows.Cast<DataRow>().Sum(row => Convert.ToInt32(row["ontime"])),
                Onrisk = data.Rows.Cast<DataRow>().Sum(row => Convert.ToInt32(row["onrisk"])),
                Overdue = data.Rows.Cast<DataRow>().Sum(row => Convert.ToInt32(row["overdue"]))
            };

            return result;
        }

        /// <summary>
        ///     Gets the query to be executed in the detail list
        /// </summary>
        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, Defs.ICredential credential)
        {

            FilterParameter filterParameter = (FilterParameter)parameters;

            // The column name selects the detail-list type, which returns a SQL condition on
            // wi.wiEstimatedSolutionDate together with the parameters that condition references.
            // Both must go into the same sentence.
            var dateClause = DetailListFactory.
                GetInstance(filterParameter.ReportFilters.DetailList.ColumnName)
                .GetDetailListTypeClause("wi.wiEstimatedSolutionDate", filterParameter.ReportFilters.Process.Id);

            // This local variable shadows the field; this.detailQuery reads the template and
            // leaves it unchanged.
            var detailQuery = ApplyFilters(filterParameter, this.detailQuery, "taskOpen");

            // The same clause constants as in GetQuery keep the list aligned with the totals. The
            // template opens its WHERE with t.idWorkflow, so each AND clause follows that
            // condition.
            detailQuery = detailQuery.Replace("{TASK_TYPE_CLAUSE}", _taskTypeClause);
            detailQuery = detailQuery.Replace("{WORKFLOW_JOIN}", _workflowJoin);
            detailQuery = detailQuery.Replace("{WORKITEM_STATE_CLAUSE}", _workitemStateClause);
            detailQuery = detailQuery.Replace("{CASE_STATE_COMMON_CLAUSE}", _caseStateNumberCommonClause);

            #region Customized columns

            detailQuery = detailQuery.Replace("{CUSTOMIZED_COLUMNS}",
                CustomizedColumnService.GetWorkItemListSelectFields(true,
                    filterParameter.ReportFilters.Process.Id,
                    filterParameter.ReportFilters.DetailList.ReportName));

            // This report requests open cases only, both for this join and for the cases query
            // below, while the other two reports request both kinds.
            detailQuery = detailQuery.Replace("{CUSTOMIZED_COLUMNS_JOIN}",
                CustomizedColumnService.GetWorkItemListInnerJoinPart(
                    filterParameter.ReportFilters.Process.Id,
                    CasesType.OpenOnly,
                    true));

            // Both cleanups run once the customized join and {WORKFLOW_JOIN} are inserted, so they
            // see the complete join list.
            detailQuery = RemoveDuplicatedTableAlias(detailQuery);
            detailQuery = RemoveDuplicatedTableAliasWorkflow(detailQuery);
            #endregion Customized columns

            // No AND precedes {DATE_CONDITION} in the template, so the clause text must carry its
            // own connector or be empty.
            detailQuery = detailQuery.Replace("{DATE_CONDITION}", dateClause.Clause);

            var querySentence = new QuerySentence(detailQuery);
            // @processId serves the t.idWorkflow filter at the start of the WHERE; the date
            // clause's own parameters are appended after it.
            querySentence.Params.Add(new QueryParam("@processId", EDataType.Int, 4, filterParameter.ReportFilters.Process.Id));
            querySentence.Params.AddRange(dateClause.Params);
            var taskTableDataModel = GetData(querySentence, "TASKTABLE");

            // Cases are selected through their work items. The IDs passed below are work-item IDs
            // taken from the task table, not case IDs.
            var casesQuery = CustomizedColumnService.GetCasesWithWorkItem(CasesType.OpenOnly,
                true,
                filterParameter.ReportFilters.Process.Id,
                filterParameter.ReportFilters.DetailList.ReportName);

            // The work-item and workflow alias cleanups both run on the service's text before
            // ApplyFilters.
            casesQuery = RemoveDuplicatedTableAliasWorkitem(casesQuery);
            casesQuery = RemoveDuplicatedTableAliasWorkflow(casesQuery);
            casesQuery = ApplyFilters(filterParameter, casesQuery, "taskOpen");

            var casesQuerySentence = new QuerySentence(casesQuery);
            casesQuerySentence.Params.Add(new QueryParam("@workItemTableValueParam", GetWorkItemIDList(taskTableDataModel),
                TableParameter.GetTableValuedIntegerListTypeName()));
            var caseTableDataModel = GetData(casesQuerySentence, "CASETABLE");

            // The case table is added first, then the work-item table, each copied into the new
            // set before ConfigureResultList is called with the report name and credential.
            var result = new DataSet();
            result.Tables.Add(caseTableDataModel.Copy());
            result.Tables.Add(taskTableDataModel.Copy());

            CustomizedColumnService.ConfigureResultList(result, true, filterParameter.ReportFilters.Process.Id,
                Defs.EInstanceType.Case, filterParameter.ReportFilters.DetailList.ReportName, credential);

            return result;
        }
        #endregion
    }
}

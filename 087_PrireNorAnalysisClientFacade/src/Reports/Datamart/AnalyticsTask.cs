/*
 * Produces per-task statistics for one workflow, and the case or work-item lists behind them. The
 * main query unions five branches, each filling one measure (on-time count, overdue count, average
 * duration, distinct case count, the task's expected duration) with zeros in the others. The outer
 * GROUP BY then adds them into one row per task. BuildModel turns each row into an item with a
 * localized name and, for reusable subprocesses, the called process. GetDetailsQuery routes on the
 * clicked column to a case list, or to a work-item table plus case table. _credential is shared
 * state: GetQuery and GetDetailsQuery set it, and the detail-list helpers read it.
 */
using Prirenor.BusinessEntities.Processes;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DataServices;
using PrireNor.Defs;
using Prirenor.Injection;
using Prirenor.Interfaces;
using Prirenor.UtilCommon;
using PrireNor.Authorization;
using PrireNor.Log;
using PrireNor.WFES.Query;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Globalization;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart
{
    /// <inheritdoc />
    ///
    /// <summary>
    /// Allows to resolve all the task activities
    /// </summary>
    ///
    internal class AnalyticsTask : QueryResolverBase, IQueryResolver
    {
        /// <summary>
        /// Captured in GetQuery and GetDetailsQuery for the detail-list helpers, which use the
        /// credential from the current detail request.
        /// </summary>
        private ICredential _credential;

        #region Queries

        /// <summary>
        /// The outer query adds the branch rows per task, so each column ends up holding the single
        /// non-zero value its own branch supplied. Work items come from the closed-case activities
        /// table plus the work-item view, limited to cases listed in VWBA_WFE_WFCASE. On-time uses
        /// &gt;= and overdue uses &lt;, so a work item with both dates set is counted once, while a
        /// null date leaves it out of both. The Task branch has no date or dimension filter, so
        /// every task of the workflow gets a row, even with no work items in range.
        /// </summary>
        internal const string query = @"   SELECT  idTask,
            guidTask,
            SUM(ontime) ontime,
            SUM(overdue) overdue,
            SUM(ncases) ncases,
            {DURATION_CLAUSE} duration,
            SUM(expectedduration) AS expectedduration
    FROM ((
        SELECT  t.idTask,
                t.guidTask,
                COUNT(t.guidTask) ontime,
                0 overdue,
                0 ncases,
                0 AS duration,
                0 AS expectedduration
        FROM (
            SELECT idWorkItem, idCase, guidCase, idTask, guidTask, idState as idWorkItemState, wiEstimatedSolutionDate, wiSolutionDate
            FROM BADSCLOSEDCASEACTIVITIES
            UNION ALL
            SELECT idWorkItem, idCase, guidCase, idTask, guidTask, idWorkItemState, wiEstimatedSolutionDate, wiSolutionDate
           FROM VWBA_DS_WORKITEMCL
            WHERE VWBA_DS_WORKITEMCL.guidCase IN (
                SELECT caseGUID FROM VWBA_WFE_WFCASE
                ))
        wi
        {WORKFLOW_TASK_CASE_JOIN}
       {DIMENSION_JOIN}
        WHERE 1=1
        AND wflow.guidWorkflow = @processGuid
        {WORKFLOW_CASE_STATE_CLAUSE}
        AND wi.wiEstimatedSolutionDate >= wi.wiSolutionDate
        {SOLUTION_DATE_CLAUSE}
        {DIMENSION_CONDITION}
        GROUP BY t.idTask, t.guidTask
        )
      UNION ALL (
        SELECT  t.idTask,
               t.guidTask,
                0 ontime,
                COUNT(t.guidTask) overdue,
                0 AS ncases,
                0 AS duration,
                0 AS expectedduration
        FROM (
            SELECT idWorkItem, idCase, guidCase, idTask, guidTask, idState as idWorkItemState, wiEstimatedSolutionDate, wiSolutionDate
            FROM BADSCLOSEDCASEACTIVITIES
            UNION ALL
            SELECT idWorkItem, idCase, guidCase, idTask, guidTask, idWorkItemState, wiEstimatedSolutionDate, wiSolutionDate
            FROM VWBA_DS_WORKITEMCL
            WHERE VWBA_DS_WORKITEMCL.guidCase IN (
                SELECT caseGUID FROM VWBA_WFE_WFCASE
                ))
        wi
        {WORKFLOW_TASK_CASE_JOIN}
       {DIMENSION_JOIN}
        WHERE 1=1
        AND wflow.guidWorkflow = @processGuid
        {WORKFLOW_CASE_STATE_CLAUSE}
        AND wi.wiEstimatedSolutionDate < wi.wiSolutionDate
        {SOLUTION_DATE_CLAUSE}
        {DIMENSION_CONDITION}
        GROUP BY t.idTask, t.guidtask
        )
      UNION ALL (
        SELECT  t.idTask,
                t.guidTask,
                0 ontime,
                0 overdue,
                0 ncases,
                AVG(widuration) duration,
                0 AS expectedduration
        FROM (
            SELECT idWorkItem, idCase, guidCase, idTask, guidTask, idState as idWorkItemState, wiEstimatedSolutionDate,wiSolutionDate, wiDuration
            FROM BADSCLOSEDCASEACTIVITIES
            UNION ALL
            SELECT idWorkItem, idCase, guidCase, idTask, guidTask, idWorkItemState, wiEstimatedSolutionDate,wiSolutionDate, wiDuration
           FROM VWBA_DS_WORKITEMCL
            WHERE VWBA_DS_WORKITEMCL.guidCase IN (
                SELECT CaseGUID FROM VWBA_WFE_WFCASE
                ))
        wi
        {WORKFLOW_TASK_CASE_JOIN}
       {DIMENSION_JOIN}
        WHERE 1=1
        AND wflow.guidWorkflow = @processGuid
        {WORKFLOW_CASE_STATE_CLAUSE}
        {SOLUTION_DATE_CLAUSE}
        {DIMENSION_CONDITION}
        GROUP BY t.idTask, t.guidTask
        )
      UNION ALL (
        SELECT  t.idTask,
                t.guidTask,
                0 ontime,
                0 overdue,
                COUNT(DISTINCT wi.guidCase) ncases,
                0 duration,
                0 AS expectedduration
        FROM (
            SELECT idWorkItem, idCase, guidCase, idTask, guidTask, idState as idWorkItemState, wiEstimatedSolutionDate, wiSolutionDate
            FROM BADSCLOSEDCASEACTIVITIES
            UNION ALL
            SELECT idWorkItem, idCase, guidCase, idTask, guidTask, idWorkItemState, wiEstimatedSolutionDate, wiSolutionDate
           FROM VWBA_DS_WORKITEMCL
            WHERE VWBA_DS_WORKITEMCL.guidCase IN (
                SELECT CaseGUID FROM VWBA_WFE_WFCASE
                ))
        wi
        {WORKFLOW_TASK_CASE_JOIN}
       {DIMENSION_JOIN}
        WHERE 1=1
        AND wflow.guidWorkflow = @processGuid
        {WORKFLOW_CASE_STATE_CLAUSE}
        {SOLUTION_DATE_CLAUSE}
        {DIMENSION_CONDITION}
        GROUP BY t.idTask,t.guidTask
        )
      UNION ALL (
       SELECT  t.idTask,
                t.guidTask,
                0 ontime,
                0 overdue,
                0 ncases,
                0 duration,
                t.tskduration AS expectedduration
        FROM Task t
        INNER JOIN WORKFLOW w ON t.idWorkflow = w.idWorkflow
        WHERE w.guidWorkflow = @processGuid
       ) ) SUBQUERY GROUP BY idTask, guidTask ";
        private const string _solutionDateClause = @" AND casSolutionDate >= @dateFrom 
            AND casSolutionDate <= @dateTo ";

        /// <summary>
        /// Keeps only work items in state 4 on cases in state 5. Any query containing
        /// {WORKFLOW_CASE_STATE_CLAUSE} must expose both the wi and c aliases.
        /// </summary>
        private const string _workflowCaseStateClause = @" AND wi.idworkitemstate = 4 
            AND c.idcasestate = 5 ";

        /// <summary>
        /// Joins each work item to its closed case, its task and the task's workflow. This supplies
        /// the c, t and wflow aliases that the main query's SELECT, WHERE and GROUP BY refer to.
        /// </summary>
        private const string _workflowTaskCaseJoin = @" INNER JOIN BADSCLOSEDCASES c
            ON  c.guidCase   = wi.guidCase 
        INNER JOIN TASK t
            ON  t.guidTask = wi.guidTask
        INNER JOIN WORKFLOW wflow
            ON  wflow.idWorkflow = t.idWorkflow ";

        /// <summary>
        /// This is an instance field, not a constant. GetCaseStateDetailList fills a copy of it on
        /// each call, so every call applies its own filters. The work-item columns join
        /// ({CUSTOMIZED_COLUMNS_JOIN}) supplies the TASK t alias used in the WHERE clause.
        /// </summary>
        internal string detailQuery = @"  SELECT {CUSTOMIZED_COLUMNS} 
                                           FROM (
            SELECT idWorkItem, guidWorkitem, idCase, guidCase, idTask, guidTask, idState as idWorkItemState, wiEstimatedSolutionDate, wiSolutionDate, wiEntryDate
            FROM BADSCLOSEDCASEACTIVITIES
            UNION ALL
            SELECT idWorkItem, guidWorkitem, idCase, guidCase, idTask, guidTask, idWorkItemState, wiEstimatedSolutionDate, wiSolutionDate, wiEntryDate
           FROM VWBA_DS_WORKITEMCL
            WHERE VWBA_DS_WORKITEMCL.guidCase IN (
                SELECT guidCase FROM VWBA_WFE_WFCASE
                )) wi
       INNER JOIN BADSCLOSEDCASES c
        on c.guidCase = wi.guidCase
       {DIMENSION_JOIN}
       {CUSTOMIZED_COLUMNS_JOIN}
       WHERE 1=1
       AND t.guidTask = @taskGuid
       {WORKFLOW_CASE_STATE_CLAUSE}
       {SOLUTION_DATE_CLAUSE}
       {DIMENSION_CONDITION}
       {COLUMN_TYPE_CONDITION} ";

        /// <summary>
        /// This is filled through a per-call copy the same way as detailQuery, so each call applies
        /// its own filters and customized columns. The EXISTS keeps only closed
        /// cases that have at least one work item of the task in state 4.
        /// </summary>
        internal string countDetailQuery = @"   SELECT {CUSTOMIZED_COLUMNS} 
                                                FROM BADSCLOSEDCASES c 
                                                {DIMENSION_JOIN} 
                                                {CUSTOMIZED_COLUMNS_JOIN} 
                                                WHERE 1=1 
                                                AND c.idcasestate = 5 
                                                {SOLUTION_DATE_CLAUSE} 
                                                AND exists 
                                                (
        SELECT c.idCase
        FROM (
            SELECT idWorkItem, guidWorkitem, idCase, guidCase, idTask, guidTask, idState as idWorkItemState, wiEstimatedSolutionDate, wiSolutionDate, wiEntryDate
            FROM BADSCLOSEDCASEACTIVITIES
            UNION ALL
            SELECT idWorkItem, guidWorkitem, idCase, guidCase, idTask, guidTask, idWorkItemState, wiEstimatedSolutionDate, wiSolutionDate, wiEntryDate
           FROM VWBA_DS_WORKITEMCL
            WHERE VWBA_DS_WORKITEMCL.guidCase IN (
                SELECT guidCase FROM VWBA_WFE_WFCASE
                )) wi
        WHERE wi.guidTask = @taskGuid
        AND wi.idworkitemstate = 4
        AND wi.guidCase = c.guidCase
        {DIMENSION_CONDITION}
    ) ";

        #endregion Queries

        /// <summary>
        /// Holds no services of its own; the database, localization, authorization, dimension,
        /// detail-list and customized-column services go to the base class.
        /// </summary>
        public AnalyticsTask(IDatabaseFacadeHelperFactory factory, ILocalizationManager manager, IAuthorizationManager authManager, IFilterDimensionManager dimensionSolver, IDetailListFactory detailListFactory, IConfigurationService configurationService, ICustomizedColumnService customizedColumnService)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
        }

        /// <summary>
        /// Returns a model only for tasks of type ReusableSubprocess, and null for every other task
        /// or when the type is unset, so BuildModel items can carry a null TaskType. The called
        /// process is attached only when IdSubWorkflow is set.
        /// </summary>
        private TaskTypeModel GetTypeModel(int idTask, CustomDataContext dataContext)
        {
            // Check if it's a reusable subprocess
            var task = dataContext.Processes.GetTask(idTask);
            if (task.TaskType.HasValue)
            {
                if (task.TaskType == TaskType.ReusableSubprocess)
                {
                    // Type holds the enum member's name as text, for example "ReusableSubprocess".
                    var model = new TaskTypeModel { Type = task.TaskType.ToString() };
                    if (task.IdSubWorkflow.HasValue)
                    {
                        // The workflow is looked up by IdSubWorkflow and then its class by
                        // IdWorkflowClass, because the displayed name is read from the class.
                        var subProccess = dataContext.Processes.GetWorkflow(task.IdSubWorkflow.Value);
                        var subProccessWorkflowClass = dataContext.Processes.GetWorkflowClassById(subProccess.IdWorkflowClass);
                        var name = subProccessWorkflowClass.DisplayName;
                        // The class DisplayName is passed as the third argument to the catalog
                        // lookup, the same pattern BuildModel uses with the task name.
                        name = LocalizationManager.GetResourceCatalog(subProccessWorkflowClass.Guid, "DisplayName", name);
                        model.Process = new ReusableProcess { Id = subProccess.Id, Guid = subProccess.Guid.ToString(), Name = name };
                    }

                    return model;
                }
            }

            return null;
        }

        /// <summary>
        /// Same on-time/overdue split as the main query's first two branches (&gt;= versus &lt;),
        /// written against the wi alias, so it only fits queries where wi is the work-item source.
        /// Other column names give an empty string.
        /// </summary>
        private string GetColumnConditionClause(string columnType)
        {
            string result = String.Empty;

            switch (columnType)
            {
                case "ontime":
                    result = " AND wi.wiEstimatedSolutionDate >= wi.wiSolutionDate ";
                    break;

                case "overdue":
                    result = " AND wi.wiEstimatedSolutionDate < wi.wiSolutionDate ";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Builds two linked tables for the on-time or overdue cells: first the task's work items,
        /// then the cases they belong to. The second query depends on the first, because the case
        /// IDs from taskTable are sent as a table-valued parameter. The two GetData calls therefore
        /// cannot be swapped.
        /// </summary>
        private DataSet GetCaseStateDetailList(FilterParameter filters, Guid guidTask)
        {
            string colTypeClause = GetColumnConditionClause(filters.ReportFilters.DetailList.ColumnName);
            Guid guidProcess = new Guid(filters.ReportFilters.Process.Guid);

            string detailSql = ApplyFilters(filters, detailQuery, "taskClosed");

            detailSql = detailSql.Replace("{SOLUTION_DATE_CLAUSE}", _solutionDateClause);
            detailSql = detailSql.Replace("{WORKFLOW_CASE_STATE_CLAUSE}", _workflowCaseStateClause);
            // Select fields and joins come from the customized-column service for work items, and
            // the join is built for closed cases only.
            detailSql = detailSql.Replace("{CUSTOMIZED_COLUMNS}", CustomizedColumnService.GetWorkItemListSelectFields(true, guidProcess, filters.ReportFilters.DetailList.ReportName));
            detailSql = detailSql.Replace("{CUSTOMIZED_COLUMNS_JOIN}", CustomizedColumnService.GetWorkItemListInnerJoinPart(guidProcess, CasesType.ClosedOnly, true, true));
            detailSql = detailSql.Replace("{COLUMN_TYPE_CONDITION}", colTypeClause);

            var querySentence = new QuerySentence(detailSql);
            // @taskGuid restricts the work items through the t alias in the WHERE clause of
            // detailQuery.
            querySentence.Params.Add(new QueryParam("@taskGuid", EDataType.Guid, 36, guidTask));
            DateTime dateFrom = Convert.ToDateTime(filters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            querySentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));
            // Same one-day extension as in GetQuery. Both date values are reused for the case
            // query below, so both tables cover the same range.
            DateTime dateTo = Convert.ToDateTime(filters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            querySentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            var taskTable = GetData(querySentence, "TASKTABLE");

            // The case SQL comes from the customized-column service rather than a local constant,
            // and its placeholders go through ApplyFilters with the extra true argument.
            string sql = CustomizedColumnService.GetInvolvedCasesFromWorkitem(CasesType.ClosedOnly, true, guidProcess, filters.ReportFilters.DetailList.ReportName, true);
            sql = ApplyFilters(filters, sql, "taskClosed", true);

            var caseQuery = new QuerySentence(sql);
            caseQuery.Params.Add(new QueryParam("@taskGuid", EDataType.Guid, 36, guidTask));
            caseQuery.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));
            caseQuery.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));
            // GetCaseIDList turns the work-item rows into the integer list sent as a table-valued
            // parameter, whose SQL type name comes from TableParameter.
            caseQuery.Params.Add(new QueryParam("@caseTableValueParam", GetCaseIDList(taskTable), TableParameter.GetTableValuedIntegerListTypeName()));

            var dtCaseList = GetData(caseQuery, "CASETABLE");

            // Return data as a new dataset
            var dsQuery = new DataSet();

            dsQuery.Locale = CultureInfo.InvariantCulture;
            // CASETABLE is added first and TASKTABLE second. Copies are added so the DataSet owns
            // its tables, since Tables.Add rejects a DataTable that already belongs to another
            // DataSet.
            dsQuery.Tables.Add(dtCaseList.Copy());
            dsQuery.Tables.Add(taskTable.Copy());
            // Passes the credential stored by GetDetailsQuery, so this helper has to be called
            // after that assignment.
            CustomizedColumnService.ConfigureResultList(
                dsQuery,
                true,
                guidProcess,
                EInstanceType.Workitem,
                filters.ReportFilters.DetailList.ReportName,
                _credential
            );

            return dsQuery;
        }

        /// <summary>
        /// Serves the casecount cell with a single query and a single table, and ignores the column
        /// type. The EXISTS test sits inside a case-level select, so a case appears once however
        /// many matching work items it has.
        /// </summary>
        private DataSet GetCaseCountDetailList(FilterParameter filters, Guid guidTask)
        {
            Guid guidProcess = new Guid(filters.ReportFilters.Process.Guid);

            // Whatever replaces {DIMENSION_CONDITION} lands inside the EXISTS subquery, where it
            // is evaluated next to the wi and c aliases.
            string countSql = ApplyFilters(filters, countDetailQuery, "taskClosed");
            countSql = countSql.Replace("{SOLUTION_DATE_CLAUSE}", _solutionDateClause);
            countSql = countSql.Replace("{CUSTOMIZED_COLUMNS}", CustomizedColumnService.GetCaseListSelectFields(true, guidProcess, filters.ReportFilters.DetailList.ReportName));
            countSql = countSql.Replace("{CUSTOMIZED_COLUMNS_JOIN}", CustomizedColumnService.GetCaseListCustomizedColumnJoins(guidProcess, CasesType.ClosedOnly, true, true));

            var querySentence = new QuerySentence(countSql);
            // Here @taskGuid is referenced only inside the EXISTS subquery.
            querySentence.Params.Add(new QueryParam("@taskGuid", EDataType.Guid, 36, guidTask));
            DateTime dateFrom = Convert.ToDateTime(filters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            querySentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));
            DateTime dateTo = Convert.ToDateTime(filters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            querySentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            var dtCaseList = GetData(querySentence, QueryConsts.CaseTable);

            // Return data as a new dataset
            var dsQuery = new DataSet();

            dsQuery.Locale = CultureInfo.InvariantCulture;
            dsQuery.Tables.Add(dtCaseList.Copy());
            CustomizedColumnService.ConfigureResultList(
                dsQuery,
                true,
                guidProcess,
                EInstanceType.Workitem,
                filters.ReportFilters.DetailList.ReportName,
                _credential
            );

            return dsQuery;
        }

        #region Overrides

        /// <inheritdoc />
        ///
        ///<summary>
        ///Gets the query for SQL
        ///</summary>
        /// <param name="parameters">Query parameters</param>
        /// <param name="helper">The corresponding database helper</param>
        /// <param name="credential">Corresponding <see cref="!:ICredential" /> implementation</param>
        /// <returns></returns>
        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            // Mark credential as attribute for sub-services
            _credential = credential;

            var filters = (FilterParameter)parameters;
            // Replace substitutes every occurrence, which matters because the main query repeats
            // both the solution-date and case-state placeholders in four of its branches.
            var querySql = ApplyFilters(filters, query, "taskClosed").Replace("{SOLUTION_DATE_CLAUSE}", _solutionDateClause).Replace("{WORKFLOW_CASE_STATE_CLAUSE}", _workflowCaseStateClause);
            detailQuery = detailQuery.Replace("{WORKFLOW_TASK_CASE_JOIN}", _workflowTaskCaseJoin);

            // {DURATION_CLAUSE} comes from the database helper, so the expression that combines
            // the average durations in the outer query depends on the database behind helper.
            var querySentence = new QuerySentence(querySql.Replace("{DURATION_CLAUSE}", helper.GetDurationClause()))
            {
                // @processGuid is used by all five branches; a malformed process GUID throws
                // FormatException here.
                Params = { new QueryParam("@processGuid", EDataType.Guid, 36, new Guid(filters.ReportFilters.Process.Guid)) }
            };

            var dateFrom = Convert.ToDateTime(filters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            querySentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));

            // DateTo is moved one day forward so cases solved at any time on the last selected day
            // pass the <= comparison.
            var dateTo = Convert.ToDateTime(filters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            querySentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            return querySentence;
        }

        /// <inheritdoc />
        /// <summary>
        /// Builds the <see cref="AnalyticsTaskModel"/> model information with rests attributes and tasks type.
        /// </summary>
        /// <param name="data">The query result</param>
        /// <returns></returns>
        protected override IModel BuildModel(DataTable data)
        {
            // A new data context is created for each call and reused for every task lookup in the
            // loop, including those in GetTypeModel.
            var dataContext = DataContext.GetCustomDataContext(UtilServer.CreateDataProvider().DatabaseConfiguration);

            var model = new AnalyticsTaskModel();
            foreach (DataRow row in data.Rows)
            {
                var id = Convert.ToInt32(row["idTask"], CultureInfo.InvariantCulture);
                // Each row needs a task lookup, plus workflow and class lookups for reusable
                // subprocesses, so the work grows with the number of tasks.
                Task task = dataContext.Processes.GetTask(id);
                // DisplayName is used when set, otherwise Name, as the third argument to the
                // catalog lookup.
                var catalogName = LocalizationManager.GetResourceCatalog(task.Guid, "DisplayName", task.DisplayName ?? task.Name);

                // ontime, overdue and ncases are sums that include the zero placeholders of the
                // other branches. A task with no work items in range therefore still shows 0 for
                // each.
                var item = new AnalyticsTaskItemModel
                {
                    Id = id,
                    Name = catalogName,
                    OnTime = Convert.ToInt32(row["ontime"], CultureInfo.InvariantCulture),
                    Overdue = Convert.ToInt32(row["overdue"], CultureInfo.InvariantCulture),
                    AverageDuration = Convert.ToDouble(row["duration"], CultureInfo.InvariantCulture),
                    Cases = Convert.ToInt32(row["ncases"], CultureInfo.InvariantCulture),
                    ExpectedDuration = Convert.ToDouble(row["expectedduration"], CultureInfo.InvariantCulture),
                    Guid = row["guidTask"].ToString(),
                    TaskType = GetTypeModel(id, dataContext)
                };

                model.Items.Add(item);
            }

            return model;
        }

        /// <inheritdoc />
        ///  ///
        ///<summary>
        ///Gets the query that its going to being request for queryEngine, so it could returns the details list.
        ///</summary>
        /// <param name="parameters">Query parameters</param>
        /// <param name="helper">The corresponding database helper</param>
        /// <param name="credential">Credential of the current user</param>
        /// <returns></returns>
        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            // Stored before the dispatch because both detail helpers pass _credential to
            // ConfigureResultList instead of taking it as a parameter.
            _credential = credential;

            var filters = (FilterParameter)parameters;
            // DetailList.Task carries the task GUID as a string; it is only parsed in a matching
            // case below, where an invalid value throws FormatException.
            var taskGuid = filters.ReportFilters.DetailList.Task;
            var columnType = filters.ReportFilters.DetailList.ColumnName;

            switch (columnType)
            {
                case "casecount":
                    return GetCaseCountDetailList(filters, new Guid(taskGuid));

                case "ontime":
                case "overdue":
                    return GetCaseStateDetailList(filters, new Guid(taskGuid));
            }

            // Any other column name, including null, gives null rather than an exception.
            return null;
        }

        #endregion Overrides
    }
}

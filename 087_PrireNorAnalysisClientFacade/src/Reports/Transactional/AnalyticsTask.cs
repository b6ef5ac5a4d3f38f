/*
 * Reports per-task figures for one process over a window of case solution dates, plus the lists
 * behind them. The figures are work items done on time or late against their estimated date,
 * distinct cases, and average and expected duration. GetQuery builds the aggregate SQL, and
 * BuildModel turns each row into an AnalyticsTaskItemModel with a localized task name and, for
 * activity tasks, a sub-process description. GetDetailsQuery maps the requested task GUID to an id
 * and picks a case-count list or an on-time/overdue list by column name. GetQuery and
 * GetDetailsQuery store the credential in a field that the detail builders read, so those builders
 * only see a credential after one of these calls on the same instance.
 */
using System.Globalization;
using System;
using System.Data;
using Prirenor.DA;
using PrireNor.Defs;
using PrireNor.UI;
using PrireNor.WFES.Query;
using Prirenor.BusinessEntities.Processes;
using Prirenor.DA.Defs;
using Prirenor.DataServices;
using Prirenor.Injection;
using Prirenor.Settings;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    internal class AnalyticsTask : QueryResolverBase, IQueryResolver
    {
        /// <summary>
        /// Derived table aliased wi. It merges WORKITEM rows marked wiClosed = 1 with WORKITEMCL
        /// rows. In both halves a row is kept when idworkitemstate is 4, or when it is 1 and its
        /// task has idTaskType 17.
        /// </summary>
        internal const string VWBA_WORKITEMCL_ANALYSIS = "(\r\n" + "SELECT\r\n" + "\tidWorkItem, idCase, WORKITEM.idTask, idWorkItemState, wiEntryDate, wiDuration,\r\n" + "\twiEstimatedSolutionDate, idParentWorkItem, wiSolutionDate, wiSubProcMICurrCount,\r\n" + "\twiSubProcMICountToWaitFor, idDeferredByWorkItem, wiExtDuration,\r\n" + "\twiExtEstimatedSolutionDate, idWorkItemScope, wiParentMIId, wiMultiInstanceEnded, guidWorkitem\r\n" + "FROM\r\n" + "\tWORKITEM INNER JOIN TASK ON TASK.idTask = WORKITEM.idTask\r\n" + "WHERE wiClosed = 1\r\n" + "\tAND (idworkitemstate = 4 OR (TASK.idTaskType = 17 AND idworkitemstate = 1))\r\n" + "UNION ALL\r\n" + "SELECT\r\n" + "\tidWorkItem, idCase, WORKITEMCL.idTask, idWorkItemState, wiEntryDate, wiDuration,\r\n" + "\twiEstimatedSolutionDate, idParentWorkItem, wiSolutionDate, wiSubProcMICurrCount,\r\n" + "\twiSubProcMICountToWaitFor, idDeferredByWorkItem, wiExtDuration,\r\n" + "\twiExtEstimatedSolutionDate, idWorkItemScope, wiParentMIId, wiMultiInstanceEnded,guidWorkitem\r\n" + "FROM\r\n" + "\tWORKITEMCL INNER JOIN TASK ON TASK.idTask = WORKITEMCL.idTask\r\n" + "WHERE idworkitemstate = 4 OR (TASK.idTaskType = 17 AND idworkitemstate = 1))wi";
        internal const string query = @"   SELECT  idTask," +
                                        "            SUM(ontime) ontime," +
                                        "            SUM(overdue) overdue," +
                                        "            SUM(ncases) ncases," +
                                        "            {DURATION_CLAUSE} duration," +
                                        "            SUM(expectedduration) AS expectedduration" +
                                        "    FROM ((" +
                                        "        SELECT   t.idtask, COUNT(CASE WHEN wi.wiestimatedsolutiondate >= wi.wisolutiondate" + "        THEN 1 ELSE NULL END) ontime," + "        COUNT(CASE WHEN wi.wiestimatedsolutiondate < wi.wisolutiondate" + "        THEN 1 ELSE NULL END) overdue," + "        COUNT (DISTINCT wi.idcase) ncases," + "        AVG (widuration) AS DURATION, 0 AS expectedduration" + "        FROM " + VWBA_WORKITEMCL_ANALYSIS +
                                        "       INNER JOIN VWBA_WFCASECL_ANALYSIS c ON c.idCase = wi.idcase" + "        INNER JOIN VWBA_Task t ON t.idtask = wi.idtask" + "        {DIMENSION_JOIN}" + "        WHERE 1=1" + "        AND t.idWorkflow = @processId" + "        {SOLUTION_DATE_CLAUSE}" + "        {DIMENSION_CONDITION}" + "        GROUP BY t.idtask" +
                                        "        )" + "      UNION ALL (" + "       SELECT idTask, 0 ontime, 0 overdue, 0 ncases, 0 duration, tskduration AS expectedduration" + "        FROM VWBA_Task t" + "        WHERE t.idWorkflow = @processId" + "       ) ) SUBQUERY GROUP BY idtask ";
        /// <summary>
        /// Filters on the case's casSolutionDate, so work items are counted by when their case was
        /// solved. The text relies on the case source being aliased c.
        /// </summary>
        private const string _solutionDateClause = " AND casSolutionDate >= @dateFrom " +
                                              " AND casSolutionDate <= @dateTo ";
        /// <summary>
        /// Keeps work items in state 4, or in state 1 whose task has idTaskType 17, and only cases
        /// in state 5. GetCaseStateDetailList puts this into the detail template.
        /// </summary>
        private const string _workflowCaseStateClause = " AND (wi.idworkitemstate = 4 OR (wi.idworkitemstate = 1 AND EXISTS (SELECT 1 FROM TASK WHERE TASK.idTask = wi.idTask AND TASK.idTaskType = 17))) " +
                                                        " AND c.idcasestate = 5 ";
        /// <summary>
        /// Work-item list for one task. The WHERE uses a t alias that the template itself does not
        /// declare, so the text substituted for the join placeholders has to provide it.
        /// {COLUMN_TYPE_CONDITION} narrows the rows to the on-time side or the overdue side.
        /// </summary>
        internal string detailQuery = "  SELECT {CUSTOMIZED_COLUMNS} " +
                                      "  FROM VWBA_WFE_WORKITEMCL wi " +
                                      "  INNER JOIN VWBA_WFE_WFCASECL c on c.idCase = wi.idCase " +
                                      "  {DIMENSION_JOIN} " +
                                      "  {CUSTOMIZED_COLUMNS_JOIN} " +
                                      "  WHERE 1=1 " +
                                      "  AND t.idTask = @taskId " +
                                      "  {WORKFLOW_CASE_STATE_CLAUSE} " +
                                      "  {SOLUTION_DATE_CLAUSE} " +
                                      "  {DIMENSION_CONDITION} " +
                                      "  {COLUMN_TYPE_CONDITION} ";

        internal string countDetailQuery = "   SELECT {CUSTOMIZED_COLUMNS} " +
                                           "   FROM VWBA_WFE_WFCASECL c " +
                                           "   {DIMENSION_JOIN} " +
                                           "   {CUSTOMIZED_COLUMNS_JOIN} " +
                                           "   WHERE 1=1 " +
                                           "   AND c.idcasestate = 5 " +
                                           "   {SOLUTION_DATE_CLAUSE} " +
                                           "   AND exists " +
                                           "   ( " +
                                           "       SELECT idCase " +
                                           "       FROM VWBA_WFE_WORKITEMCL wi INNER JOIN TASK ON TASK.idTask = wi.idTask " +
                                           "       WHERE wi.idTask = @taskId " +
                                           "       AND (wi.idworkitemstate = 4 OR (wi.idworkitemstate = 1 AND TASK.idTaskType = 17))" +
                                           "       AND wi.idCase = c.idCase " +
                                           "       {DIMENSION_CONDITION} " +
                                           "   )" +
                                           "  ORDER BY c.radNumber";

        public AnalyticsTask(IDatabaseFacadeHelperFactory factory,
                             ILocalizationManager manager,
                             IAuthorizationManager authManager,
                             IFilterDimensionManager dimensionSolver,
                             IDetailListFactory detailListFactory,
                             IConfigurationService configurationService,
                             IMetadataHelper metadataHelper,
                             ICustomizedColumnService customizedColumnService)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
            _metadataHelper = metadataHelper;
        }

        /// <summary>
        /// Returns null unless the task exists and its TaskType is Activity. For an activity with a
        /// sub-workflow, it adds that workflow's id, its GUID and its class's localized display
        /// name. Both sub-workflow lookups are dereferenced without null checks, so each must find
        /// a record.
        /// </summary>
        TaskTypeModel GetTypeModel(int idTask, CustomDataContext dataContext)
        {
            var task = dataContext.Processes.GetTask(idTask);

            if (task != null && task.TaskType.HasValue && task.TaskType.Value == TaskType.Activity)
            {
                var typeModel = new TaskTypeModel { Type = task.TaskType.ToString() };

                if (task.IdSubWorkflow.HasValue)
                {
                    var subworkflow = dataContext.Processes.GetWorkflow(task.IdSubWorkflow.Value);
                    var subWfClass = dataContext.Processes.GetWorkflowClassById(subworkflow.IdWorkflowClass);
                    var subWfClassName = LocalizationManager.GetResourceCatalog(subWfClass.Guid, "DisplayName", subWfClass.DisplayName);

                    typeModel.Process = new ReusableProcess()
                    {
                        Id = subworkflow.Id,
                        Guid = subworkflow.Guid.ToString(),
                        Name = subWfClassName
                    };
                }

                return typeModel;
            }

            return null;
        }
        /// <summary>
        /// Maps the detail column name to the same date comparison the aggregate query uses for
        /// ontime and overdue, so a list matches its count. Any other value, null included, returns
        /// an empty string and adds no condition. Matching is case-sensitive.
        /// </summary>
        string GetColumnConditionClause(string columnType)
        {
            string condition = string.Empty;

            switch (columnType)
            {
                case "ontime":
                    condition = " AND wi.wiEstimatedSolutionDate >= wi.wiSolutionDate ";
                    break;

                case "overdue":
                    condition = " and wi.wiEstimatedSolutionDate < wi.wiSolutionDate ";
                    break;
            }

            return condition;
        }

        /// <summary>
        /// Builds the on-time or overdue list in two queries. The work-item query fills TASKTABLE.
        /// The case ids found in those rows then go as a table-valued parameter to the
        /// involved-cases query, which fills CASETABLE.
        /// </summary>
        DataSet GetCaseStateDetailList(FilterParameter filters, int idTask)
        {
            // Worked out first so it can replace {COLUMN_TYPE_CONDITION} after the other
            // placeholders are filled.
            var columnTypeCondition = GetColumnConditionClause(filters.ReportFilters.DetailList.ColumnName);

            // The detailQuery field stays a template; each call fills its own local copy.
            var detailQuery = ApplyFilters(filters, this.detailQuery, "taskClosed", true);
            detailQuery = detailQuery.Replace("{SOLUTION_DATE_CLAUSE}", _solutionDateClause);
            detailQuery = detailQuery.Replace("{WORKFLOW_CASE_STATE_CLAUSE}", _workflowCaseStateClause);
            // Select fields and inner joins are requested for the report's process id and report
            // name, with CasesType.ClosedOnly for the joins.
            detailQuery = detailQuery.Replace("{CUSTOMIZED_COLUMNS}", CustomizedColumnService.GetWorkItemListSelectFields(true, filters.ReportFilters.Process.Id, filters.ReportFilters.DetailList.ReportName));
            detailQuery = detailQuery.Replace("{CUSTOMIZED_COLUMNS_JOIN}", CustomizedColumnService.GetWorkItemListInnerJoinPart(filters.ReportFilters.Process.Id, CasesType.ClosedOnly, true, true));
            detailQuery = detailQuery.Replace("{COLUMN_TYPE_CONDITION}", columnTypeCondition);
            // Runs on the whole statement once every placeholder is filled, so it sees the
            // dimension joins and the customized-column joins together.
            detailQuery = RemoveDuplicatedTableAliasWorkflow(detailQuery);

            var query = new QuerySentence(detailQuery);

            query.Params.Add(new QueryParam("@taskId", EDataType.Int, 4, idTask));
            query.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, Convert.ToDateTime(filters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture)));
            var dateTo = Convert.ToDateTime(filters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            query.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));
            var taskDataTable = GetData(query, "TASKTABLE");

            string getCasesFromWorkitemQuery = CustomizedColumnService.GetInvolvedCasesFromWorkitem(CasesType.ClosedOnly, true, filters.ReportFilters.Process.Id, filters.ReportFilters.DetailList.ReportName, true);
            getCasesFromWorkitemQuery = ApplyFilters(filters, getCasesFromWorkitemQuery, "taskClosed", true);
            getCasesFromWorkitemQuery = RemoveDuplicatedTableAliasWorkflow(getCasesFromWorkitemQuery);

            var casesQuery = new QuerySentence(getCasesFromWorkitemQuery);
            // GetCaseIDList reads the task table fetched just above, so this query can only run
            // after that first GetData call.
            casesQuery.Params.Add(new QueryParam("@caseTableValueParam", GetCaseIDList(taskDataTable), TableParameter.GetTableValuedIntegerListTypeName()));
            var caseDataTable = GetData(casesQuery, "CASETABLE");

            // The case table is added before the task table, and both are copies so the new
            // DataSet owns its tables.
            var data = new DataSet { Locale = CultureInfo.InvariantCulture };
            data.Tables.Add(caseDataTable.Copy());
            data.Tables.Add(taskDataTable.Copy());

            // This uses the stored credential, which GetDetailsQuery sets before calling here.
            CustomizedColumnService.ConfigureResultList(data, true, filters.ReportFilters.Process.Id, EInstanceType.Workitem, filters.ReportFilters.DetailList.ReportName, _credential);

            return data;
        }

        /// <summary>
        /// Single-query list for the casecount column: one row per case from countDetailQuery,
        /// ordered by radNumber. It uses the same task id and date bounds as the on-time/overdue
        /// list.
        /// </summary>
        DataSet GetCaseCountDetailList(FilterParameter filters, int idTask)
        {
            var countDetailQuery = ApplyFilters(filters, this.countDetailQuery, "taskClosed", true);
            countDetailQuery = countDetailQuery.Replace("{SOLUTION_DATE_CLAUSE}", _solutionDateClause);
            countDetailQuery = countDetailQuery.Replace("{CUSTOMIZED_COLUMNS}", CustomizedColumnService.GetCaseListSelectFields(true, filters.ReportFilters.Process.Id, filters.ReportFilters.DetailList.ReportName));
            countDetailQuery = countDetailQuery.Replace("{CUSTOMIZED_COLUMNS_JOIN}", CustomizedColumnService.GetCaseListCustomizedColumnJoins(filters.ReportFilters.Process.Id, CasesType.ClosedOnly, true, true));

            var query = new QuerySentence(countDetailQuery);

            query.Params.Add(new QueryParam("@taskId", EDataType.Int, 4, idTask));
            query.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, Convert.ToDateTime(filters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture)));
            var dateTo = Convert.ToDateTime(filters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            query.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            var dataTable = GetData(query, QueryConsts.CaseTable);

            var data = new DataSet { Locale = CultureInfo.InvariantCulture };
            data.Tables.Add(dataTable.Copy());
            CustomizedColumnService.ConfigureResultList(data, true, filters.ReportFilters.Process.Id, EInstanceType.Workitem, filters.ReportFilters.DetailList.ReportName, _credential);
            return data;
        }

        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            _parameters = parameters;
            // The credential saved here is the one the detail builders pass to
            // ConfigureResultList.
            _credential = credential;
            FilterParameter fParameters = (FilterParameter) parameters;
            const string sqlQuery = AnalyticsTask.query;

            // @processId is set in the initializer and is used by both UNION branches. The date
            // parameters are added afterwards.
            var query = new QuerySentence(
                ApplyFilters(fParameters, sqlQuery, "taskClosed", true)
                    .Replace("{SOLUTION_DATE_CLAUSE}", _solutionDateClause)
                    .Replace("{WORKFLOW_CASE_STATE_CLAUSE}", _workflowCaseStateClause)
                    .Replace("{DURATION_CLAUSE}",helper.GetDurationClause())) { Params = { new QueryParam("@processId", EDataType.Int, 4, fParameters.ReportFilters.Process.Id) } };

            var dateFrom = Convert.ToDateTime(fParameters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            query.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));
            var dateTo = Convert.ToDateTime(fParameters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            query.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            return query;
        }

        protected override IModel BuildModel(DataTable data)
        {
            // One data context serves every row, for the task lookups here and in GetTypeModel.
            CustomDataContext dataContext = DataContext.GetCustomDataContext(UtilServer.CreateDataProvider().DatabaseConfiguration);

            var analyticsTaskModel = new AnalyticsTaskModel();
            int iValue = 0;
            double dValue = 0.0f;
            foreach (DataRow row in data.Rows)
            {
                var idTask = Convert.ToInt32(row["idTask"], CultureInfo.InvariantCulture);
                var task = dataContext.Processes.GetTask(idTask);

                string resourceValue;
                string taskGuid;

                // Tasks the data context does not return are read through CProcessDefinition
                // instead. That result is used without a null check, so the id has to resolve
                // there.
                if (task != null)
                {
                    resourceValue = LocalizationManager.GetResourceCatalog(task.Guid, "DisplayName", task.DisplayName ?? task.Name);
                    taskGuid = task.Guid.ToString();
                }
                else
                {
                    var taskAux = new PrireNor.WFES.CProcessDefinition().getTask(idTask);
                    resourceValue = LocalizationManager.GetResourceCatalog(taskAux.Guid, "DisplayName", taskAux.DisplayName ?? taskAux.Name);
                    taskGuid = taskAux.Guid.ToString();
                }

                var taskModel = new AnalyticsTaskItemModel();

                taskModel.Id = idTask;
                taskModel.Name = resourceValue;
                // NumberStyles.None accepts digits only, so empty text from a NULL, a sign or a
                // decimal point gives 0. For example, "7" gives 7 and "7.0" gives 0.
                taskModel.OnTime = int.TryParse(row["ontime"].ToString(), NumberStyles.None, CultureInfo.InvariantCulture, out iValue) ? iValue : 0;
                taskModel.Overdue = int.TryParse(row["overdue"].ToString(), NumberStyles.None, CultureInfo.InvariantCulture, out iValue) ? iValue : 0;
                // Duration allows a decimal point, so "12.5" gives 12.5. Expected duration below
                // uses NumberStyles.None, so "12" gives 12 but "12.5" gives 0.
                taskModel.AverageDuration = double.TryParse(row["duration"].ToString(), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out dValue) ? dValue : 0.0f;
                taskModel.Cases = int.TryParse(row["ncases"].ToString(), NumberStyles.None, CultureInfo.InvariantCulture, out iValue) ? iValue : 0;
                taskModel.ExpectedDuration = double.TryParse(row["expectedduration"].ToString(), NumberStyles.None, CultureInfo.InvariantCulture, out dValue) ? dValue : 0.0f;
                taskModel.Guid = taskGuid;
                // The type model is null for tasks that are not activities.
                taskModel.TaskType = GetTypeModel(idTask, dataContext);
                analyticsTaskModel.Items.Add(taskModel);
            }

            return analyticsTaskModel;
        }

        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            // Saved before anything else because both detail builders read _credential rather than
            // a parameter.
            _credential = credential;
            var fParameters = (FilterParameter)parameters;
            var guidTask = fParameters.ReportFilters.DetailList.Task;

            // The detail request names the task by GUID, but the SQL needs its integer id.
            var taskId = _metadataHelper.GetTaskIdFromGuid(guidTask);

            var column = fParameters.ReportFilters.DetailList.ColumnName;

            // Column names are matched case-sensitively, and any name other than casecount, ontime
            // or overdue returns null.
            switch (column)
            {
                case "casecount":
                    return GetCaseCountDetailList(fParameters, taskId);
                case "ontime":
                case "overdue":
                    return GetCaseStateDetailList(fParameters, taskId);
            }

            return null;
        }

        private IQueryParams _parameters;
        /// <summary>
        /// Shared across calls: GetQuery and GetDetailsQuery write it and the detail builders read
        /// it, so overlapping requests on one instance would share one value.
        /// </summary>
        private ICredential _credential;
        private IMetadataHelper _metadataHelper;
   }
}

/*
 * Reports, for each assigned user, task and process class, how many open work items are on time,
 * at risk or overdue. GetQuery returns the helper's empty clause unless dimension filters are
 * present. Otherwise it fills one query whose conditional sums compare each item's estimated
 * solution date with now and with a per-workflow at-risk cutoff. BuildModel looks up each row's
 * process through a data context, localizes the class and task names and sorts by task name.
 * GetDetailsQuery lists one user's work items on one task, fetches case columns for them, and
 * returns both tables in one DataSet.
 */
namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using PrireNor.Defs;
    using Prirenor.DataServices;
    using Prirenor.DA;
    using Prirenor.DA.Defs;
    using Prirenor.Injection.Factories;
    using PrireNor.Organization;
    using System.Linq;

    /// <summary>
    /// Query resolver for resource user report
    /// </summary>
    internal class ResourceUser : QueryResolverBase, IQueryResolver
    {
        private readonly IMetadataHelper _metadataHelper;

        private const string _caseStateNumberCommonClause = @" AND c.idcasestate IN (1, 2, 6) " +
                        @" AND c.hasCaseNumber = 1";

        private const string _workitemStateClause = @" AND wi.idworkitemstate <> 4 " +
                @" AND wi.idworkitemstate <> 7";

        /// <summary>
        /// Only tasks of types 2, 43, 7, 14, 10 and 21 are counted in the summary; the detail query
        /// does not use this clause.
        /// </summary>
        private const string _taskTypeClause = @" AND t.idTaskType IN (2, 43, 7, 14, 10, 21)";

        private const string _resourcesJoin = @" INNER JOIN VWBA_WFE_WFCASE c ON c.idCase = wi.idcase " +
                     @" INNER JOIN WORKFLOW w ON w.idWorkflow = c.idworkflow " +
                     @" INNER JOIN WFCLASS wfc ON wfc.idWfClass = w.idWfClass " +
                     @" INNER JOIN TASK t ON t.idtask = wi.idtask " +
                     @" INNER JOIN CURRENTASSIGNEE ca ON ca.idWorkItem = wi.idWorkItem " +
                     @" INNER JOIN WFUSER u ON u.idUser = ca.idUser";

        /// <summary>
        /// Besides excluding deleted assignments, this keeps only work items with exactly one live
        /// assignee. The subquery groups CURRENTASSIGNEE rows with Deleted = 0 by work item and
        /// keeps those with a count of 1, so a shared item is left out for every user. Inside the
        /// subquery, c is the CURRENTASSIGNEE alias, not the case.
        /// </summary>
        private const string _currentAssigneeClause = @" AND ca.deleted = 0 " +
                 @" AND wi.idWorkItem IN ( " +
                 @" SELECT idworkitem " +
                 @"  FROM CURRENTASSIGNEE c " +
                 @"  WHERE c.Deleted = 0  " +
                 @"  GROUP BY idworkitem HAVING COUNT(*) = 1)";

        private const string _atRiskTimeClause = @" CASE WHEN w.atRiskTime IS NULL THEN @atRiskDate " +
                 @" WHEN w.atRiskTime = 0 THEN @atRiskDate " +
                 @" ELSE {RISK_TIME_DATE_CLAUSE} " +
                 @" END";

        internal const string query = @"
                   SELECT u.fullname, u.iduser, wfc.wfClsDisplayName, t.tskDisplayName, t.idTask, t.guidTask, SUM(CASE WHEN wi.wiEstimatedSolutionDate >= {AT_RISK_TIME_CLAUSE} THEN 1 ELSE 0 END) ontime, SUM(CASE WHEN wi.wiEstimatedSolutionDate >= @todayDate AND wi.wiEstimatedSolutionDate < {AT_RISK_TIME_CLAUSE} THEN 1 ELSE 0 END) onrisk, SUM(CASE WHEN wi.wiEstimatedSolutionDate < @todayDate THEN 1 ELSE 0 END) overdue, wfc.guidWfClass 
                    FROM VWBA_WFE_WORKITEM wi
                   {RESOURCES_JOIN}
                   {DIMENSION_JOIN}
                   WHERE 1=1
                   {TASK_TYPE_CLAUSE}
                   {WORKITEM_STATE_CLAUSE}
                   {CASE_STATE_COMMON_CLAUSE}
                   {CURRENT_ASSIGNEE_CLAUSE}
                   {DIMENSION_CONDITION}
                   {WORKFLOWS_CLAUSE}
                   GROUP BY u.fullname, u.iduser, wfc.wfClsDisplayName, t.tskDisplayName, t.idtask, t.guidTask, wfc.guidWfClass 
                    ORDER BY u.fullname, wfc.wfClsDisplayName";

        /// <summary>
        /// Unlike the summary, this template applies no task type filter, but it does end with the
        /// single-assignee clause.
        /// </summary>
        internal string detailQuery = @" SELECT DISTINCT {CUSTOMIZED_COLUMNS} 
                FROM VWBA_WFE_WORKITEM wi 
                INNER JOIN CURRENTASSIGNEE ca ON ca.idWorkItem = wi.idWorkItem 
                INNER JOIN VWBA_WFE_WFCASE c ON c.idCase = wi.idCase 
                {DIMENSION_JOIN} 
                {CUSTOMIZED_COLUMNS_JOIN} 
                WHERE 1=1 
                {WORKITEM_STATE_CLAUSE}
                {CASE_STATE_COMMON_CLAUSE}
                AND wi.idTask = @taskId
                AND ca.idUser = @userId
                {DATE_CONDITION} 
                {DIMENSION_CONDITION}
                {CURRENT_ASSIGNEE_CLAUSE}";

        public ResourceUser(IDatabaseFacadeHelperFactory factory, ILocalizationManager manager, IAuthorizationManager authManager, IFilterDimensionManager dimensionSolver, IDetailListFactory detailListFactory, IConfigurationService configurationService, IMetadataHelper metadataHelper, ICustomizedColumnService customizedColumnService) : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
            _metadataHelper = metadataHelper;
        }

        /// <summary>
        /// A missing parameter object, missing report filters, a null dimension list and an empty
        /// one are all treated the same way.
        /// </summary>
        private bool IsDimensionEmptyOrNull(FilterParameter filters)
        {
            if (filters == null)
                return true;
            if (filters.ReportFilters == null)
                return true;
            if (filters.ReportFilters.Dimension == null)
                return true;
            if (filters.ReportFilters.Dimension.Count == 0)
                return true;

            return false;
        }

        /// <summary>
        /// Gets the query for processes
        /// </summary>
        /// <param name="parameters">Query parameters</param>
        /// <param name="helper">database helper</param>
        /// <returns>Query statement to get people resource report</returns>
        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            FilterParameter filters = (FilterParameter)parameters;
            // Without at least one dimension no summary query is built, and the helper's empty
            // clause is returned instead.
            if (IsDimensionEmptyOrNull(filters))
            {
                return new QuerySentence(helper.GetEmptyClause());
            }

            string query = ApplyFilters(filters, ResourceUser.query, "taskOpen", true)
                                .Replace("{TASK_TYPE_CLAUSE}", _taskTypeClause)
                                .Replace("{WORKITEM_STATE_CLAUSE}", _workitemStateClause)
                                .Replace("{CASE_STATE_COMMON_CLAUSE}", _caseStateNumberCommonClause)
                                .Replace("{CURRENT_ASSIGNEE_CLAUSE}", _currentAssigneeClause)
                                .Replace("{RESOURCES_JOIN}", _resourcesJoin)
                                .Replace("{WORKFLOWS_CLAUSE}", GetWorkflowsClause(credential));

            // The database helper builds the date-add expression from the w alias and the
            // atRisktime column, so the SQL matches the database in use.
            string atRiskClause = _atRiskTimeClause.Replace("{RISK_TIME_DATE_CLAUSE}", helper.GetDateAddClause("w", "atRisktime"));

            // @atRiskDate is midnight at the start of tomorrow, so for a workflow without an
            // at-risk time, anything due later today counts as at risk. @todayDate includes the
            // current time of day.
            return new QuerySentence(query.Replace("{AT_RISK_TIME_CLAUSE}", atRiskClause))
            {
                Params =
                {
                    new QueryParam("@todayDate", EDataType.DateTime, 8, DateTime.Now),
                    new QueryParam("@atRiskDate", EDataType.DateTime, 8, DateTime.Today.AddDays(1)),
                }
            };
        }

        /// <summary>
        /// Builds a new model
        /// </summary>
        /// <param name="data">Data table with informtation</param>
        /// <returns>New instance of the model</returns>
        protected override IModel BuildModel(DataTable data)
        {
            // One data context is created per call and reused for the task and workflow lookups of
            // every row.
            var prirenorContext = DataContext.GetCustomDataContext(UtilServer.CreateDataProvider().DatabaseConfiguration);
            var model = new ResourceUserModel();

            foreach (DataRow item in data.Rows)
            {
                var resourceItem = new ResourceUserItem();

                int idTask = Convert.ToInt32(item["idTask"]);
                // The process id comes from the task's workflow lookup, not from the query result.
                int processId = prirenorContext.Processes.GetTask(idTask).IdWorkflow;
                _ = prirenorContext.Processes.GetWorkflow(processId).IdWorkflowClass;

                // Class and task names are looked up in the resource catalog by guid, with the
                // stored display name passed alongside. DataRow column lookup ignores case when
                // there is no ambiguity, so guidWFClass matches the guidWfClass column.
                string processClassName = LocalizationManager.GetResourceCatalog(new Guid(item["guidWFClass"].ToString()), "DisplayName", item["wfclsdisplayname"].ToString());
                string taskName = LocalizationManager.GetResourceCatalog(new Guid(item["guidTask"].ToString()), "DisplayName", item["tskDisplayName"].ToString());

                resourceItem.FullName = item["fullname"].ToString();
                resourceItem.Id = Convert.ToInt32(item["iduser"]);
                resourceItem.IdTask = idTask;
                resourceItem.GuidTask = item["guidTask"].ToString();
                resourceItem.OnTime = Convert.ToInt32(item["ontime"]);
                resourceItem.OnRisk = Convert.ToInt32(item["onrisk"]);
                resourceItem.Overdue = Convert.ToInt32(item["overdue"]);
                resourceItem.ProcessId = processId;
                resourceItem.ProcessName = processClassName;
                resourceItem.TaskName = taskName;

                model.Items.Add(resourceItem);
            }

            // OrderBy is stable, so items with the same task name keep the full-name and class
            // order set by the SQL ORDER BY.
            model.Items = model.Items.OrderBy(i => i.TaskName).ToList();
            return model;
        }

        /// <summary>
        /// Returns the detail information of a reporting KPI
        /// </summary>
        /// <param name="parameters">Query parameters</param>
        /// <param name="helper">database helper</param>
        /// <returns>Query statement to get people resource report</returns>
        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            FilterParameter filters = (FilterParameter)parameters;

            // Here the detail-list clause is requested with only the column expression and no
            // process id.
            var timeClause = DetailListFactory.GetInstance(filters.ReportFilters.DetailList.ColumnName).GetDetailListTypeClause("wi.wiEstimatedSolutionDate");

            int taskId = _metadataHelper.GetTaskIdFromGuid(filters.ReportFilters.DetailList.Task);
            var detailQuery = this.ApplyFilters(filters, this.detailQuery, "taskOpen", true);
            detailQuery = detailQuery.Replace("{WORKITEM_STATE_CLAUSE}", _workitemStateClause);
            detailQuery = detailQuery.Replace("{CASE_STATE_COMMON_CLAUSE}", _caseStateNumberCommonClause);
            detailQuery = detailQuery.Replace("{CUSTOMIZED_COLUMNS}", CustomizedColumnService.GetWorkItemListSelectFields(true, filters.ReportFilters.Process.Id, filters.ReportFilters.DetailList.ReportName));
            detailQuery = detailQuery.Replace("{CUSTOMIZED_COLUMNS_JOIN}", CustomizedColumnService.GetWorkItemListInnerJoinPart(filters.ReportFilters.Process.Id, CasesType.OpenOnly, true, false));
            detailQuery = detailQuery.Replace("{DATE_CONDITION}", timeClause.Clause);
            // Because of this clause, the detail list shows only items with a single live
            // assignee, matching what the summary counts.
            detailQuery = detailQuery.Replace("{CURRENT_ASSIGNEE_CLAUSE}", _currentAssigneeClause);
            detailQuery = this.RemoveDuplicatedTableAlias(detailQuery);
            detailQuery = this.RemoveDuplicatedTableAliasWorkflow(detailQuery);

            var dataQuery = new QuerySentence(detailQuery);
            dataQuery.Params.Add(new QueryParam("@taskId", EDataType.Int, 4, taskId));
            dataQuery.Params.Add(new QueryParam("@userId", EDataType.Int, 4, filters.ReportFilters.DetailList.User));
            dataQuery.Params.AddRange(timeClause.Params);

            var dataTable = this.GetData(dataQuery, "TASKTABLE");

            string customizedColumnsWithoutTable = CustomizedColumnService.GetInvolvedCasesFromWorkitem(CasesType.OpenOnly, true, filters.ReportFilters.Process.Id, filters.ReportFilters.DetailList.ReportName, false);
            customizedColumnsWithoutTable = ApplyFilters(filters, customizedColumnsWithoutTable, "taskOpen", false);
            // Both alias clean-ups are also applied to the case columns query, after ApplyFilters
            // has run on it.
            customizedColumnsWithoutTable = this.RemoveDuplicatedTableAlias(customizedColumnsWithoutTable);
            customizedColumnsWithoutTable = this.RemoveDuplicatedTableAliasWorkflow(customizedColumnsWithoutTable);
            var columnsQuery = new QuerySentence(customizedColumnsWithoutTable);
            columnsQuery.Params.Add(new QueryParam("@caseTableValueParam", GetCaseIDList(dataTable), TableParameter.GetTableValuedIntegerListTypeName()));

            var columnsTable = this.GetData(columnsQuery, "CASETABLE");

            var result = new DataSet();
            // Copies are added because a DataTable can belong to only one DataSet at a time. The
            // case columns table comes first and the work item table second.
            result.Tables.Add(columnsTable.Copy());
            result.Tables.Add(dataTable.Copy());

            CustomizedColumnService.ConfigureResultList(result, true, filters.ReportFilters.Process.Id, EInstanceType.Case, filters.ReportFilters.DetailList.ReportName, credential);
            return result;
        }
    }
}

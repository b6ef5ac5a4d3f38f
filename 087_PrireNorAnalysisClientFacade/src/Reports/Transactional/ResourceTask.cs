/*
 * Reports, for each assigned user and task, how many open work items are on time, at risk or
 * overdue against their estimated solution date. GetQuery fills a three-branch UNION ALL template
 * with the join and filter fragments held in the constants, limited to one task or to a whole
 * process. BuildModel maps each summed row to a ResourceTaskItem with a localized task name.
 * GetDetailsQuery runs two queries: first the work items of one user on one task, then the case
 * columns for the case ids those rows carry. It returns both in one DataSet.
 */
namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Prirenor.DA;
    using Prirenor.DA.Defs;
    using Prirenor.DataServices;
    using PrireNor.Defs;
    using Prirenor.Injection.Factories;
    using System.Linq;

    /// <summary>
    /// Query resolver for resource task report
    /// </summary>
    internal class ResourceTask : QueryResolverBase, IQueryResolver
    {
        private readonly IMetadataHelper _metadataHelper;
        /// <summary>
        /// Joins each work item to its case, workflow, workflow class, task, current assignee and
        /// user. The aliases c, w, wfc, t, ca and u defined here are the ones the other fragments
        /// and the query columns refer to.
        /// </summary>
        private const string _resourcesJoin = @" INNER JOIN VWBA_WFE_WFCASE c ON c.idCase = wi.idcase " +
                     @" INNER JOIN WORKFLOW w ON w.idWorkflow = c.idworkflow " +
                     @" INNER JOIN WFCLASS wfc ON wfc.idWfClass = w.idWfClass " +
                     @" INNER JOIN TASK t ON t.idtask = wi.idtask " +
                     @" INNER JOIN CURRENTASSIGNEE ca ON ca.idWorkItem = wi.idWorkItem " +
                     @" INNER JOIN WFUSER u ON u.idUser = ca.idUser";

        /// <summary>
        /// This clause and the work item state clause below are shared by the summary and detail
        /// queries, so a change to either changes both what is counted and what is listed.
        /// </summary>
        private const string _caseStateNumberCommonClause = @" AND c.idcasestate IN (1, 2, 6) " +
                @" AND c.hasCaseNumber = 1";

        private const string _workitemStateClause = @" AND wi.idworkitemstate <> 4 " +
                @" AND wi.idworkitemstate <> 7";

        /// <summary>
        /// Only non-deleted assignment rows take part. A work item with several live assignees is
        /// counted once under each of those users.
        /// </summary>
        private const string _currentAssigneeClause = @" AND ca.deleted = 0";
        private readonly IDateColumnPkiServices _dateColumnPkiAtRiskService;

        internal string query = @"
                    SELECT  fullname, idUser, idTask, guidTask, tskDisplayName, SUM(ontime) ontime, sum(onrisk) onrisk, sum(overdue) overdue 
                    FROM ((
                        SELECT u.fullname, u.idUser, wi.idTask, t.guidTask, t.tskDisplayName, count(*) ontime, 0 onrisk, 0 overdue
                        FROM VWBA_WFE_WORKITEM wi
                        {RESOURCES_JOIN}
                        {DIMENSION_JOIN}
                        WHERE 1=1
                        {WORKITEM_STATE_CLAUSE}
                        {CASE_STATE_COMMON_CLAUSE}
                        {CURRENT_ASSIGNEE_CLAUSE}
                        AND wi.wiEstimatedSolutionDate >= @atRiskDate
                       {TASK_OR_WORKFLOW_CLAUSE}
                        {DIMENSION_CONDITION}
                        {WORKFLOWS_CLAUSE}
                        GROUP BY u.fullname, u.idUser, wi.idTask, t.guidTask, t.tskDisplayName
                      )
                      UNION ALL (
                        SELECT u.fullname, u.idUser, wi.idTask, t.guidTask, t.tskDisplayName, 0 ontime, count(*) onrisk , 0 overdue
                        FROM VWBA_WFE_WORKITEM wi
                        {RESOURCES_JOIN}
                        {DIMENSION_JOIN}
                        WHERE 1=1
                       {WORKITEM_STATE_CLAUSE}
                        {CASE_STATE_COMMON_CLAUSE}
                        {CURRENT_ASSIGNEE_CLAUSE}
                        AND wi.wiEstimatedSolutionDate >= @todayDate
                        AND wi.wiEstimatedSolutionDate < @atRiskDate
                        {TASK_OR_WORKFLOW_CLAUSE}
                        {DIMENSION_CONDITION}
                        {WORKFLOWS_CLAUSE}
                        GROUP BY u.fullname, u.idUser, wi.idTask, t.guidTask, t.tskDisplayName
                      )
                      UNION ALL (
                        SELECT u.fullname, u.idUser, wi.idTask, t.guidTask, t.tskDisplayName, 0 ontime, 0 onrisk, count(*) overdue
                        FROM VWBA_WFE_WORKITEM wi
                       {RESOURCES_JOIN}
                        {DIMENSION_JOIN}
                        WHERE 1=1
                        {WORKITEM_STATE_CLAUSE}
                        {CASE_STATE_COMMON_CLAUSE}
                        {CURRENT_ASSIGNEE_CLAUSE}
                        AND wi.wiEstimatedSolutionDate < @todayDate
                        {TASK_OR_WORKFLOW_CLAUSE}
                        {DIMENSION_CONDITION}
                        {WORKFLOWS_CLAUSE}
                        GROUP BY u.fullname, u.idUser, wi.idTask, t.guidTask, t.tskDisplayName
                      )
                    ) SUBQUERY
                    GROUP BY fullname, idUser, idTask, guidTask, tskDisplayName ";

        /// <summary>
        /// Detail template for one user's work items on one task. {DATE_CONDITION} receives the
        /// clause for the chosen detail column, and DISTINCT collapses identical rows.
        /// </summary>
        internal string detailQuery = @" SELECT DISTINCT {CUSTOMIZED_COLUMNS} " +
                @" FROM VWBA_WFE_WORKITEM wi " +
                @" INNER JOIN CURRENTASSIGNEE ca ON ca.idWorkItem = wi.idWorkItem " +
                @" INNER JOIN VWBA_WFE_WFCASE c ON c.idCase = wi.idCase " +
                @" {DIMENSION_JOIN} " +
                @" {CUSTOMIZED_COLUMNS_JOIN} " +
                @" WHERE 1=1 {WORKITEM_STATE_CLAUSE} " +
                @" {CASE_STATE_COMMON_CLAUSE} " +
                @" AND ca.deleted = 0 " +
                @" AND wi.idTask = @taskId " +
                @" AND ca.idUser = @userId " +
                @" {DATE_CONDITION} {DIMENSION_CONDITION} ";

        public ResourceTask(IDatabaseFacadeHelperFactory factory, ILocalizationManager manager, IAuthorizationManager authManager, IFilterDimensionManager dimensionSolver, IDetailListFactory detailListFactory, IConfigurationService configurationService, IMetadataHelper metadataHelper, ICustomizedColumnService customizedColumnService, IDateColumnPkiServices dateColumnPkiServices) : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
            _metadataHelper = metadataHelper;
            _dateColumnPkiAtRiskService = dateColumnPkiServices;
        }

        /// <summary>
        /// Gets the query for processes
        /// </summary>
        /// <param name="parameters">Query parameters</param>
        /// <param name="helper">database helper</param>
        /// <returns>Query statement to get people resource report</returns>
        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var filters = ((FilterParameter)parameters).ReportFilters;

            // The at-risk cutoff comes from GetAtRiskDate, fed with the minutes the date-column
            // service returns for the process.
            var atRiskDate = GetAtRiskDate(_dateColumnPkiAtRiskService.GetMinutesToAdd(filters.Process.Id));

            // With a task filter the query matches the task by its guid; without one it takes
            // every task of the process. The parameter added below follows the same choice, since
            // each branch of the clause names only its own parameter.
            string TaskOrWorkflowClause = $@" {(filters.Task != null ? "AND t.guidTask = @taskId" : "AND t.idWorkflow = @processId")} ";

            // The workflow restriction is built from the caller's credential.
            string workflowClause = GetWorkflowsClause(credential);

            // ApplyFilters runs first on the raw template with the "taskOpen" key, then this
            // class's own placeholders are replaced. {DIMENSION_JOIN} and {DIMENSION_CONDITION}
            // are not replaced in this method. The query field is left unchanged because Replace
            // returns new strings.
            var querySentence = new QuerySentence(this.ApplyFilters((FilterParameter)parameters, this.query, "taskOpen", true)
               .Replace("{WORKITEM_STATE_CLAUSE}", _workitemStateClause)
               .Replace("{CASE_STATE_COMMON_CLAUSE}", _caseStateNumberCommonClause)
               .Replace("{CURRENT_ASSIGNEE_CLAUSE}", _currentAssigneeClause)
               .Replace("{RESOURCES_JOIN}", _resourcesJoin)
               .Replace("{WORKFLOWS_CLAUSE}", workflowClause)
               .Replace("{TASK_OR_WORKFLOW_CLAUSE}", TaskOrWorkflowClause))
            {
                // @todayDate is DateTime.Now including the time of day, so an item due earlier
                // today already counts as overdue.
                Params =
                {
                    filters.Task != null ? new QueryParam("@taskId", EDataType.VarChar, 36, filters.Task.Guid) : new QueryParam("@processId", EDataType.Int, 4, filters.Process.Id),
                    new QueryParam("@todayDate", EDataType.DateTime, 8, DateTime.Now),
                    new QueryParam("@atRiskDate", EDataType.DateTime, 8, atRiskDate),
                }
            };

            return querySentence;
        }

        /// <summary>
        /// Builds a new model
        /// </summary>
        /// <param name="data">Data table with informtation</param>
        /// <returns>New instance of the model</returns>
        protected override IModel BuildModel(DataTable data)
        {
            // Builds one ResourceTaskItem per row, in the order the database returns them, since
            // the outer GROUP BY has no ORDER BY. The task name is taken from the resource catalog
            // by task guid, with the stored display name passed alongside. new Guid throws
            // FormatException if guidTask is not a GUID, and Convert.ToInt32 throws on DBNull.
            return new ResourceTaskModel
            {
                Items = data.Rows.Cast<DataRow>().Select(row =>
                        new ResourceTaskItem
                        {
                            FullName = row["fullname"].ToString(),
                            Id = Convert.ToInt32(row["idUser"]),
                            IdTask = Convert.ToInt32(row["idTask"]),
                            GuidTask = row["guidTask"].ToString(),
                            OnTime = Convert.ToInt32(row["ontime"]),
                            OnRisk = Convert.ToInt32(row["onrisk"]),
                            Overdue = Convert.ToInt32(row["overdue"]),
                            TaskName = this.LocalizationManager.GetResourceCatalog(new Guid(row["guidTask"].ToString()), "DisplayName", row["tskDisplayName"].ToString())
                        }).ToList()
            };
        }

        /// <summary>
        /// Returns the detail information of a reporting KPI
        /// </summary>
        /// <param name="parameters">Query parameters</param>
        /// <param name="helper">database helper</param>
        /// <returns>Query statement to get people resource report</returns>
        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var filters = (FilterParameter)parameters;
            // The detail column name selects a detail-list implementation. That implementation
            // returns a date condition on wi.wiEstimatedSolutionDate for the process, together
            // with its parameters.
            var timeClause = this.DetailListFactory.GetInstance(filters.ReportFilters.DetailList.ColumnName).GetDetailListTypeClause("wi.wiEstimatedSolutionDate", filters.ReportFilters.Process.Id);

            // The detail query filters by the numeric task id while the summary uses the guid, so
            // the guid from the detail request is converted here.
            int taskId = this._metadataHelper.GetTaskIdFromGuid(filters.ReportFilters.DetailList.Task);
            // The filled-in text is kept in a local, so the field keeps its placeholders for every
            // call on the same instance.
            var detailSql = this.ApplyFilters(filters, this.detailQuery, "taskOpen", true);
            detailSql = detailSql.Replace("{WORKITEM_STATE_CLAUSE}", _workitemStateClause);
            detailSql = detailSql.Replace("{CASE_STATE_COMMON_CLAUSE}", _caseStateNumberCommonClause);
            detailSql = detailSql.Replace("{CUSTOMIZED_COLUMNS}", CustomizedColumnService.GetWorkItemListSelectFields(true, filters.ReportFilters.Process.Id, filters.ReportFilters.DetailList.ReportName));
            detailSql = detailSql.Replace("{CUSTOMIZED_COLUMNS_JOIN}", CustomizedColumnService.GetWorkItemListInnerJoinPart(filters.ReportFilters.Process.Id, CasesType.OpenOnly, true, false));
            detailSql = detailSql.Replace("{DATE_CONDITION}", timeClause.Clause);
            // Both alias passes run after every fragment has been inserted, so they see the full
            // statement.
            detailSql = this.RemoveDuplicatedTableAlias(detailSql);
            detailSql = this.RemoveDuplicatedTableAliasWorkflow(detailSql);
            
            var dataQuery = new QuerySentence(detailSql);
            // @taskId is an Int here, unlike the VarChar guid parameter of the same name in
            // GetQuery.
            dataQuery.Params.Add(new QueryParam("@taskId", EDataType.Int, 4, taskId));
            dataQuery.Params.Add(new QueryParam("@userId", EDataType.Int, 4, filters.ReportFilters.DetailList.User));
            dataQuery.Params.AddRange(timeClause.Params);
            
            // TASKTABLE holds the work item rows that the second query builds on.
            var dataTable = this.GetData(dataQuery, "TASKTABLE");
            
            string customizedColumnsWithoutTable = CustomizedColumnService.GetInvolvedCasesFromWorkitem(CasesType.OpenOnly, true, filters.ReportFilters.Process.Id, filters.ReportFilters.DetailList.ReportName, false);
            // The case columns query goes through ApplyFilters with false as its last argument,
            // unlike the true used for the work item template.
            customizedColumnsWithoutTable = ApplyFilters(filters, customizedColumnsWithoutTable, "taskOpen", false);
            customizedColumnsWithoutTable = this.RemoveDuplicatedTableAliasWorkflow(customizedColumnsWithoutTable);
            var columnsQuery = new QuerySentence(customizedColumnsWithoutTable);
            // The first result passes through GetCaseIDList into a table-valued integer list
            // parameter, which ties the second query to the rows of the first.
            columnsQuery.Params.Add(new QueryParam("@caseTableValueParam", GetCaseIDList(dataTable), TableParameter.GetTableValuedIntegerListTypeName()));

            var columnsTable = this.GetData(columnsQuery, "CASETABLE");
            
            var result = new DataSet();
            // Copies are added because a DataTable can belong to only one DataSet at a time. The
            // case columns table goes in first and the work item table second, and
            // ConfigureResultList receives the set in that order.
            result.Tables.Add(columnsTable.Copy());
            result.Tables.Add(dataTable.Copy());

            CustomizedColumnService.ConfigureResultList(result, true, filters.ReportFilters.Process.Id, EInstanceType.Case, filters.ReportFilters.DetailList.ReportName, credential);
            return result;
        }
    }
}

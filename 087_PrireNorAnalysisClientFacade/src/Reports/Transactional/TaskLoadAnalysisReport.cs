/*
 * Splits each task's open work items in a process into on-time, at-risk and overdue counts, and
 * adds each task's Guid and, for reusable-process tasks, the sub-process it calls. GetQuery
 * derives an at-risk cut-off from a per-process minute count and binds it with the current time,
 * so the SQL can bucket work items by estimated solution date. BuildModel walks the grouped rows
 * and, through one data context, looks up each task's Guid and, via GetTypeModel, its type model.
 * GetDetailsQuery lists one task's work items for the selected column, then fetches their cases by
 * ID and returns both tables together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.BusinessEntities.Processes;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Authorization;
using Prirenor.DataServices;
using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    internal class TaskLoadAnalysisReport : QueryResolverBase
    {
        #region Constants

        internal const string query =
            @"    SELECT idTask, idTaskType, tskName, tskDisplayName, SUM(ontime) ontime, SUM(onrisk) onrisk, SUM(overdue) overdue 
                    FROM   ((
                        SELECT t.idTask, t.idTaskType, t.tskName, t.tskDisplayName, COUNT(*) ontime, 0 onrisk, 0 overdue                       
                        FROM   VWBA_WFE_WORKITEM wi
                        INNER JOIN VWBA_WFE_WFCASE c ON c.idCase = wi.idcase
                        INNER JOIN VWBA_TASK t ON t.idtask = wi.idtask
                        {DIMENSION_JOIN}
                        WHERE  t.idWorkflow = @processId
                        {TASK_TYPE_CLAUSE}
                        {WORKITEM_STATE_CLAUSE}
                        {CASE_STATE_COMMON_CLAUSE}
                        AND wi.wiEstimatedSolutionDate >= @atRiskDate
                        {DIMENSION_CONDITION}
                        GROUP  BY t.idtask, t.idTaskType, t.tskName, t.tskDisplayName) 

                        UNION ALL 

                        (                       
                        SELECT t.idTask, t.idTaskType, t.tskName, t.tskDisplayName, 0 ontime, COUNT(*) onrisk, 0 overdue
                        FROM   VWBA_WFE_WORKITEM wi
                        INNER JOIN VWBA_WFE_WFCASE c ON c.idCase = wi.idcase
                        INNER JOIN VWBA_TASK t ON t.idtask = wi.idtask
                        {DIMENSION_JOIN}
                        WHERE  t.idWorkflow = @processId
                        {TASK_TYPE_CLAUSE}
                        {WORKITEM_STATE_CLAUSE}
                        {CASE_STATE_COMMON_CLAUSE}
                        AND wi.wiEstimatedSolutionDate >= @todayDate
                        AND wi.wiEstimatedSolutionDate < @atRiskDate
                        {DIMENSION_CONDITION}
                        GROUP  BY t.idtask, t.idTaskType, t.tskName, t.tskDisplayName)
                        UNION ALL
                        (
                        SELECT t.idTask, t.idTaskType, t.tskName, t.tskDisplayName, 0 ontime, 0 onrisk, COUNT(*) overdue                      
                        FROM   VWBA_WFE_WORKITEM wi
                        INNER JOIN VWBA_WFE_WFCASE c ON c.idCase = wi.idcase
                        INNER JOIN VWBA_TASK t ON t.idtask = wi.idtask
                        {DIMENSION_JOIN}
                        WHERE  t.idWorkflow = @processId
                        {TASK_TYPE_CLAUSE}
                        {WORKITEM_STATE_CLAUSE}
                        {CASE_STATE_COMMON_CLAUSE}
                        AND wi.wiEstimatedSolutionDate < @todayDate 
                        {DIMENSION_CONDITION}
                        GROUP  BY t.idtask, t.idTaskType, t.tskName, t.tskDisplayName)
                        UNION ALL
                        (
                        SELECT idTask, idTaskType, tskName, tskDisplayName, 0 ontime, 0 onrisk, 0 overdue
                        FROM   VWBA_TASK
                        WHERE  idWorkflow = @processId
                        AND idTaskType IN (2, 43, 7, 14, 21))
                        ) SUBQUERY
                    GROUP  BY idtask, idTaskType, tskName, tskDisplayName ";

        /// <summary>
        /// Shared by the grouped query and the detail list. Each clause starts with AND so it can
        /// follow any earlier condition in the WHERE.
        /// </summary>
        private const string _caseStateNumberCommonClause = " AND c.idcasestate IN (1, 2, 6)  AND c.hasCaseNumber = 1 ";

        private const string _workitemStateClause = " AND wi.idworkitemstate <> 4  AND wi.idworkitemstate <> 7 ";
        /// <summary>
        /// The same type list is written literally in the zero-row branch of the query. Keeping
        /// both lists equal keeps the zero rows and the counted rows on the same set of tasks, so
        /// change them together.
        /// </summary>
        private const string _taskTypeClause = " AND t.idTaskType IN (2, 43, 7, 14, 21) ";
        /// <summary>
        /// Adds the workflow and workflow-class tables under the aliases w and wfc, for the detail
        /// list only. RemoveDuplicatedTableAliasWorkflow runs after this text is inserted.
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
                        INNER JOIN VWBA_WFE_WFCASE c on c.idCase = wi.idCase
                        {WORKFLOW_JOIN}
                        {DIMENSION_JOIN}
                        {CUSTOMIZED_COLUMNS_JOIN}
                        WHERE 1=1
                        {WORKITEM_STATE_CLAUSE}
                        {CASE_STATE_COMMON_CLAUSE}
                        AND wi.idTask = @idTask
                        {DATE_CONDITION}
                       {DIMENSION_CONDITION} ";

        #endregion

        #region Fields
        private readonly IMetadataHelper _metadataHelper;
        private readonly IDateColumnPkiServices _dateColumnPkiAtRiskService;
        #endregion

        #region Constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="TaskLoadAnalysisReport" /> class.
        /// </summary>
        public TaskLoadAnalysisReport(
            IDatabaseFacadeHelperFactory factory,
            ILocalizationManager manager,
            IAuthorizationManager authManager,
            IFilterDimensionManager dimensionSolver,
            IDetailListFactory detailListFactory,
            IConfigurationService configurationService,
            IMetadataHelper metadataHelper,
            ICustomizedColumnService customizedColumnService,
            IDateColumnPkiServices dateColumnPkiAtRiskService) :
            base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
            _metadataHelper = metadataHelper;
            _dateColumnPkiAtRiskService = dateColumnPkiAtRiskService;
        }

        #endregion

        #region Overrided methods

        /// <summary>
        /// Gets task type and reusable process information
        /// </summary>
        /// <param name="idTask">Task Id</param>
        /// <param name="dataContext">Data context</param>
        /// <returns>Reusable Process properties model</returns>
        private TaskTypeModel GetTypeModel(int idTask, CustomDataContext dataContext)
        {
            // currentTask is used without a check, so idTask must be a task that this data context
            // can return. BuildModel passes in its own context, so the lookups for a row share one
            // context.
            var currentTask = dataContext.Processes.GetTask(idTask);

            // Returns null for a task with no type and for any type other than ReusableProcess;
            // only reusable-process tasks get a model.
            if (currentTask.TaskType.HasValue)
            {
                if (currentTask.TaskType == TaskType.ReusableProcess)
                {
                    TaskTypeModel taskTypeModel = new TaskTypeModel();
                    taskTypeModel.Type = currentTask.TaskType.ToString();
                    // If a reusable-process task has no IdSubWorkflow, the model is returned with
                    // Type set and Process left null.
                    if (currentTask.IdSubWorkflow.HasValue)
                    {
                        // There are two lookups: the sub-workflow by id, then its workflow class,
                        // whose Guid is passed to the localization call. As a result, Process
                        // carries the sub-workflow's Id and Guid but the class's localized name.
                        var subWorkflow = dataContext.Processes.GetWorkflow(currentTask.IdSubWorkflow.Value);
                        var subWorkflowClass = dataContext.Processes.GetWorkflowClassById(subWorkflow.IdWorkflowClass);
                        var reusableProcessName = LocalizationManager.GetResourceCatalog(subWorkflowClass.Guid, "DisplayName", subWorkflowClass.DisplayName);
                        taskTypeModel.Process = new ReusableProcess();
                        taskTypeModel.Process.Id = subWorkflow.Id;
                        taskTypeModel.Process.Guid = subWorkflow.Guid.ToString();
                        taskTypeModel.Process.Name = reusableProcessName;
                    }
                    return taskTypeModel;
                }
            }
            return null;
        }

        /// <summary>
        ///     Gets the query to be executed
        /// </summary>
        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper,
            Defs.ICredential credential)
        {
            var filterParameter = (FilterParameter) parameters;
            // The cut-off is computed once per call from the minutes that GetMinutesToAdd returns
            // for this process. @todayDate is DateTime.Now, which is server local time including
            // the time of day, read a moment later while the parameters are built.
            DateTime atRiskDate = GetAtRiskDate(_dateColumnPkiAtRiskService.GetMinutesToAdd(filterParameter.ReportFilters.Process.Id));
            // ApplyFilters runs on the raw template before the three clause tokens are replaced.
            // string.Replace substitutes every occurrence, so one call per token fills it in all
            // three counting branches.
            var sentence = new QuerySentence(ApplyFilters(filterParameter, query, "taskOpen")
                        .Replace("{TASK_TYPE_CLAUSE}", _taskTypeClause)
                        .Replace("{WORKITEM_STATE_CLAUSE}", _workitemStateClause)
                        .Replace("{CASE_STATE_COMMON_CLAUSE}", _caseStateNumberCommonClause))
                {
                    Params =
                    {
                        new QueryParam("@processId", EDataType.Int, 4, filterParameter.ReportFilters.Process.Id),
                        new QueryParam("@todayDate", EDataType.DateTime, 8, DateTime.Now),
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
            // One data context is created per BuildModel call and reused for every row's task
            // lookups.
            var currentDataContext = DataContext.GetCustomDataContext(Defs.UtilServer.CreateDataProvider().DatabaseConfiguration);

            TaskListModel listModel = new TaskListModel();
            listModel.Rows = new List<TaskModel>();

            // Each grouped row becomes one TaskModel. Each row costs two task lookups, one for the
            // Guid and one inside GetTypeModel, so the work grows with the number of tasks in the
            // process.
            for (int i = 0; i < data.Rows.Count; i++)
            {
                TaskModel taskModel = new TaskModel();

                int idTask = Convert.ToInt32(data.Rows[i]["idTask"]);
                taskModel.Id = idTask;
                taskModel.Type = Convert.ToInt32(data.Rows[i]["idTaskType"]);
                taskModel.Name = Convert.ToString(data.Rows[i]["tskName"]);
                taskModel.DisplayName = Convert.ToString(data.Rows[i]["tskDisplayName"]);
                // The SUM columns are converted with Convert.ToInt32, which accepts whichever
                // boxed numeric type the provider returns for them.
                taskModel.Ontime = Convert.ToInt32(data.Rows[i]["ontime"]);
                taskModel.Onrisk = Convert.ToInt32(data.Rows[i]["onrisk"]);
                taskModel.Overdue = Convert.ToInt32(data.Rows[i]["overdue"]);
                // The Guid comes from the data context, not from the query. TaskType stays null
                // for every task that is not a reusable process.
                taskModel.Guid = currentDataContext.Processes.GetTask(idTask).Guid.ToString();
                taskModel.TaskType = GetTypeModel(idTask, currentDataContext);

                listModel.Rows.Add(taskModel);
            }

            return listModel;
        }

        /// <summary>
        ///     Gets the query to be executed in the detail list
        /// </summary>
        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper,
            Defs.ICredential credential)
        {
            var filterParameter = (FilterParameter) parameters;
            int idTask = _metadataHelper.GetTaskIdFromGuid(filterParameter.ReportFilters.DetailList.Task);

            // The column name picks a detail-list type from the factory. That type yields both a
            // SQL condition on wi.wiEstimatedSolutionDate and the parameters the condition refers
            // to. The Clause is inserted as text below and its Params are appended to the same
            // sentence, so the two must stay together.
            var dateClause = DetailListFactory
                .GetInstance(filterParameter.ReportFilters.DetailList.ColumnName)
                .GetDetailListTypeClause("wi.wiEstimatedSolutionDate", filterParameter.ReportFilters.Process.Id);
            
            // This local variable shadows the field; this.detailQuery reads the template. The
            // template has no task-type token and no @processId, so the list is limited by @idTask
            // alone.
            var detailQuery = ApplyFilters(filterParameter, this.detailQuery, "taskOpen");

            detailQuery = detailQuery.Replace("{WORKITEM_STATE_CLAUSE}", _workitemStateClause);
            detailQuery = detailQuery.Replace("{WORKFLOW_JOIN}", _workflowJoin);
            detailQuery = detailQuery.Replace("{CASE_STATE_COMMON_CLAUSE}", _caseStateNumberCommonClause);

            #region Customized columns

            detailQuery = detailQuery.Replace("{CUSTOMIZED_COLUMNS}",
                CustomizedColumnService.GetWorkItemListSelectFields(true,
                    filterParameter.ReportFilters.Process.Id,
                    filterParameter.ReportFilters.DetailList.ReportName));

            detailQuery = detailQuery.Replace("{CUSTOMIZED_COLUMNS_JOIN}",
                CustomizedColumnService.GetWorkItemListInnerJoinPart(
                    filterParameter.ReportFilters.Process.Id,
                    CasesType.Both,
                    true));

            // Both alias cleanups run after the customized-column join and the workflow join are
            // in the text, so they see every join the query will contain.
            detailQuery = RemoveDuplicatedTableAlias(detailQuery);
            detailQuery = RemoveDuplicatedTableAliasWorkflow(detailQuery);
            #endregion Customized columns

            // The template puts no AND before {DATE_CONDITION}. The clause text must therefore
            // supply its own connector, or be empty, for the WHERE to parse.
            detailQuery = detailQuery.Replace("{DATE_CONDITION}", dateClause.Clause);

            var querySentence = new QuerySentence(detailQuery);
            querySentence.Params.Add(new QueryParam("@idTask", EDataType.Int, 4, idTask));
            querySentence.Params.AddRange(dateClause.Params);
            // The work-item list runs first; the case IDs of its rows feed @caseTableValueParam of
            // the cases query.
            var taskTableDataModel = GetData(querySentence, "TASKTABLE");

            var casesQuery = CustomizedColumnService.GetInvolvedCasesFromWorkitem(CasesType.Both,
                true,
                filterParameter.ReportFilters.Process.Id,
                filterParameter.ReportFilters.DetailList.ReportName);
            // Here the workflow alias cleanup runs on the service's query text before
            // ApplyFilters.
            casesQuery = RemoveDuplicatedTableAliasWorkflow(casesQuery);
            casesQuery = ApplyFilters(filterParameter, casesQuery, "taskOpen");

            var casesQuerySentence = new QuerySentence(casesQuery);
            casesQuerySentence.Params.Add(new QueryParam("@caseTableValueParam", GetCaseIDList(taskTableDataModel),
                TableParameter.GetTableValuedIntegerListTypeName()));
            var caseTableDataModel = GetData(casesQuerySentence, "CASETABLE");

            // The case table is added first and the work-item table second, each copied into the
            // new set. ConfigureResultList is then called on the combined result with the report
            // name and credential.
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

/*
 * Counts a process's open work items for each value of a date expression on their estimated
 * solution date, and turns the grouped rows into day, month and year models. GetQuery fills the
 * named clause tokens, then string.Format inserts three expressions built by the database helper;
 * BuildModel reads the daysLeft, workitemCount and duedate aliases that this query produces.
 * GetDetailsQuery drills into one column: it lists the matching work items, passes their case IDs
 * to a second query and returns both tables in one DataSet.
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
    internal class TaskGoingOverdue : QueryResolverBase
    {
        #region Constants

        /// <summary>
        /// {0}, {1} and {2} are filled by string.Format in GetQuery, while the upper-case named
        /// tokens must already be gone by then. {0} and {1} appear in SELECT, GROUP BY and ORDER
        /// BY, so each result row is one distinct pair of daysLeft and duedate, and COUNT(*) gives
        /// the number of work items in that pair.
        /// </summary>
        internal const string query =
            @"   SELECT  {0}         AS daysLeft,            
                         COUNT(*)    AS workitemCount,            
                         {1}			AS duedate
                 FROM VWBA_WFE_WORKITEM wi
                 INNER JOIN TASK t ON t.idtask = wi.idtask
                 INNER JOIN VWBA_WFE_WFCASE c ON c.idCase = wi.idCase
                 {DIMENSION_JOIN}
                 WHERE 1=1
                 AND t.idWorkflow = @processId
                 {TASK_TYPE_CLAUSE}
                 {WORKITEM_STATE_CLAUSE}
                 {CASE_STATE_COMMON_CLAUSE}
                 AND {2}
                 {DIMENSION_CONDITION}
                 GROUP  BY {0}, {1}
                 ORDER  BY {0}, {1} ";

        /// <summary>
        /// Shared by GetQuery and GetDetailsQuery, so the chart counts and the drill-down list
        /// filter cases the same way. Each clause begins with AND, which works because both
        /// templates open their WHERE with 1=1.
        /// </summary>
        private const string _caseStateNumberCommonClause = " AND c.idcasestate IN (1, 2, 6)  AND c.hasCaseNumber = 1 ";

        private const string _workitemStateClause = " AND wi.idworkitemstate <> 4  AND wi.idworkitemstate <> 7 ";
        /// <summary>
        /// These constants are pasted verbatim into both queries, so changing one value here
        /// changes the chart and the detail list together.
        /// </summary>
        private const string _taskTypeClause = " AND t.idTaskType IN (2, 43, 7, 14, 10) ";
        #endregion

        #region Constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="TaskGoingOverdue" /> class.
        /// </summary>
        public TaskGoingOverdue(IDatabaseFacadeHelperFactory factory, ILocalizationManager manager,
            IAuthorizationManager authManager, IFilterDimensionManager dimensionSolver,
            IDetailListFactory detailListFactory, IConfigurationService configurationService,
            ICustomizedColumnService customizedColumnService) :
            base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
        }
        #endregion

        #region Overrided methods

        /// <summary>
        ///     Gets the query to be executed
        /// </summary>
        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper,
            Defs.ICredential credential)
        {
            var filterParameter = (FilterParameter) parameters;

            // The order of steps matters. ApplyFilters and the three Replace calls run first,
            // because string.Format throws FormatException on a brace token it cannot parse, such
            // as {TASK_TYPE_CLAUSE}; for the same reason, the inserted text must contain no
            // braces. Then {0} becomes the date-difference expression, {1} the date-only
            // expression and {2} the future-dates condition, all on wiestimatedsolutiondate.
            // @processId is bound as a parameter and is not formatted into the text.
            var sentence = new QuerySentence(string.Format(ApplyFilters(filterParameter, query, "taskOpen")
                        .Replace("{TASK_TYPE_CLAUSE}", _taskTypeClause)
                        .Replace("{WORKITEM_STATE_CLAUSE}", _workitemStateClause)
                        .Replace("{CASE_STATE_COMMON_CLAUSE}", _caseStateNumberCommonClause),
                    helper.GetDateDiffClause("wiestimatedsolutiondate"),
                    helper.GetCurrentDateWithoutHourClause("wiestimatedsolutiondate"),
                    helper.GetFutureDatesClause("wiestimatedsolutiondate")))
                {Params = {new QueryParam("@processId", EDataType.Int, 4, filterParameter.ReportFilters.Process.Id)}};

            return sentence;
        }

        /// <summary>
        ///     Build query model
        /// </summary>
        protected override IModel BuildModel(DataTable data)
        {
            // Each grouped row becomes one entry, in query order; a row with daysLeft 2 and
            // workitemCount 5 becomes DaysLeft 2 and Tasks 5. Only the calendar parts of duedate
            // are kept. Convert throws on DBNull, so all three columns must be non-null, and an
            // empty table gives an empty Rows list.
            var result = new TasksGoingOverdueModel
            {
                Rows = data.Rows.Cast<DataRow>().Select(row => new TasksGoingOverdue
                {
                    DaysLeft = Convert.ToInt32(row["daysLeft"]),
                    Tasks = Convert.ToInt32(row["workitemCount"]),
                    DueDate = new DateModel
                    {
                        Day = Convert.ToDateTime(row["duedate"]).Day,
                        Month = Convert.ToDateTime(row["duedate"]).Month,
                        Year = Convert.ToDateTime(row["duedate"]).Year
                    }
                }).ToList()
            };

            return result;
        }

        /// <summary>
        /// Template for the detail list; GetDetailsQuery replaces its tokens in a local copy, so
        /// every call starts from the unreplaced tokens.
        /// </summary>
        internal string detailQuery = 
                   @"   SELECT {CUSTOMIZED_COLUMNS}
                        FROM VWBA_WFE_WORKITEM wi
                        INNER JOIN VWBA_WFE_WFCASE c ON c.idCase = wi.idCase
                        {DIMENSION_JOIN}
                        {CUSTOMIZED_COLUMNS_JOIN}
                        WHERE 1=1
                        AND t.idWorkflow = @processId
                        {TASK_TYPE_CLAUSE}
                        {WORKITEM_STATE_CLAUSE}
                        {CASE_STATE_COMMON_CLAUSE}
                        AND {DATE_CONDITION}
                        AND {FUTURE_DATE}
                        {DIMENSION_CONDITION} ";

        /// <summary>
        ///     Gets the query to be executed in the detail list
        /// </summary>
        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper,
            Defs.ICredential credential)
        {
            var filterParameter = (FilterParameter) parameters;

            // ColumnIndex is both the selected column and the value compared with the date
            // difference. Index 3 yields "<diff> = 3", while index 10 yields "<diff> >= 10", so
            // the last column gathers every work item at ten or more. The number is concatenated
            // into the SQL as text.
            var date = filterParameter.ReportFilters.DetailList.ColumnIndex == 10
                ? helper.GetDateDiffClause("wiestimatedsolutiondate") + " >= " +
                  filterParameter.ReportFilters.DetailList.ColumnIndex
                : helper.GetDateDiffClause("wiestimatedsolutiondate") + " = " +
                  filterParameter.ReportFilters.DetailList.ColumnIndex;

            // This local variable shadows the field of the same name; this.detailQuery reads the
            // template and never writes to it.
            var detailQuery = ApplyFilters(filterParameter, this.detailQuery, "taskOpen");


            detailQuery = detailQuery.Replace("{TASK_TYPE_CLAUSE}", _taskTypeClause);
            detailQuery = detailQuery.Replace("{WORKITEM_STATE_CLAUSE}", _workitemStateClause);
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

            detailQuery = RemoveDuplicatedTableAlias(detailQuery);

            #endregion Customized columns

            // The date tokens are filled last. DATE_CONDITION gets the comparison built above, and
            // FUTURE_DATE gets the helper's condition on the alias-qualified column.
            detailQuery = detailQuery.Replace("{DATE_CONDITION}", date);
            detailQuery = detailQuery.Replace("{FUTURE_DATE}", helper.GetFutureDatesClause("wi.wiestimatedsolutiondate"));

            var querySentence = new QuerySentence(detailQuery)
            {
                Params =
                {
                    new QueryParam("@processId", EDataType.Int, 4,
                        ((FilterParameter) parameters).ReportFilters.Process.Id)
                }
            };

            // The work-item list must be fetched first, because its rows supply the case IDs for
            // the cases query.
            var taskTableDataModel = GetData(querySentence, "TASKTABLE");

            // The cases query goes through ApplyFilters with the same "taskOpen" key. It receives
            // the listed work items' case IDs through the table-valued integer parameter, not as
            // SQL text.
            var casesQuery = CustomizedColumnService.GetInvolvedCasesFromWorkitem(CasesType.Both,
                true,
                filterParameter.ReportFilters.Process.Id,
                filterParameter.ReportFilters.DetailList.ReportName);

            casesQuery = ApplyFilters(filterParameter, casesQuery, "taskOpen");

            var casesQuerySentence = new QuerySentence(casesQuery);
            casesQuerySentence.Params.Add(new QueryParam("@caseTableValueParam", GetCaseIDList(taskTableDataModel),
                TableParameter.GetTableValuedIntegerListTypeName()));

            var caseTableDataModel = GetData(casesQuerySentence, "CASETABLE");

            // The case table is added first and the work-item table second. Copy gives the DataSet
            // its own tables with the same schema and rows, and ConfigureResultList is then called
            // on the combined set with the caller's credential.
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

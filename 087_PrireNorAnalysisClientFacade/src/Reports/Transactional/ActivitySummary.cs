/*
 * Produces a summary of one process over a date range: new, closed and aborted case counts, plus
 * an effectiveness percentage. It can also list the cases behind any one of these figures.
 * GetQuery binds the process and date parameters to a single aggregate query, and BuildModel turns
 * its one row into the model. GetDetailsQuery works on its own. It takes the clicked column name,
 * turns it into a case-state condition and a date condition, fills the customizable case-list
 * query and hands the result to the customized column service for formatting.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using Prirenor.Injection.Factories;
using Prirenor.DA.Defs;
using Prirenor.DataServices;
using PrireNor.Defs;
using PrireNor.EntityManager;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    /// <summary>
    /// Represents a group with many summaries information about a process
    /// </summary>
    internal class ActivitySummary : QueryResolverBase, IQueryResolver
    {

        #region Constructors

        public ActivitySummary(IDatabaseFacadeHelperFactory factory, ILocalizationManager manager, IAuthorizationManager authManager, IFilterDimensionManager dimensionSolver, IDetailListFactory detailListFactory, IConfigurationService configurationService, ICustomizedColumnService customizedColumnService)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService) { }

        #endregion

        #region Queries

        /// <summary>
        /// Every branch is a COUNT(*) with no GROUP BY, so each returns exactly one row even when
        /// nothing matches. The outer SUMs therefore always see four rows and return one row with
        /// no nulls. New cases are counted by creation date, while closed (state 5) and aborted
        /// (state 4) cases are counted by solution date.
        /// </summary>
        internal const string query = @"   SELECT	SUM (newCases) as newCases,            SUM (closedCases) as closedCases,            SUM (abortedCases) as abortedCases    FROM (        SELECT  COUNT(*) AS newCases,                 0        AS closedCases,                0        AS abortedCases        FROM   WFCASE c        {DIMENSION_JOIN}           WHERE  idWorkflow = @processId        {DIMENSION_CONDITION}           AND casCreationDate >= @dateFrom         AND casCreationDate <= @dateTo        AND c.hasCaseNumber = 1        AND c.idCaseState <> 3        UNION ALL        SELECT  COUNT(*) AS newCases,                0        AS closedCases,                0        AS abortedCases        FROM   WFCASECL c        {DIMENSION_JOIN}           WHERE  idWorkflow = @processId        {DIMENSION_CONDITION}           AND casCreationDate >= @dateFrom        AND casCreationDate <= @dateTo        UNION ALL        SELECT  0        AS newCases,                COUNT(*) AS closedCases,                0        AS abortedCases        FROM   VWBA_WFE_WFCASECL c        {DIMENSION_JOIN}           WHERE  idWorkflow = @processId        {DIMENSION_CONDITION}           AND idCaseState = 5        AND casSolutionDate >= @dateFrom        AND casSolutionDate <= @dateTo        UNION ALL        SELECT  0        AS newCases,                0        AS closedCases,                COUNT(*) AS abortedCases        FROM   VWBA_WFE_WFCASECL c        {DIMENSION_JOIN}           WHERE  idWorkflow = @processId        {DIMENSION_CONDITION}           AND idCaseState = 4        AND casSolutionDate >= @dateFrom        AND casSolutionDate <= @dateTo    ) ALLCASES ";

        #endregion

        #region Helper Methods

        /// <summary>
        /// Gets the column condition based on a column name
        /// </summary>
        /// <param name="columnName"></param> 
        /// <returns></returns>
        private string GetColumnCondition(string columnName)
        {
            var columnCondition = string.Empty;
            // A column name other than these three leaves the condition empty, so the detail list
            // is not restricted by state.
            switch (columnName)
            {
                case "open":
                    columnCondition = " AND idCaseState >= 0 " +
                                      " AND idCaseState <> 3 ";

                    break;

                case "closed":
                    columnCondition = " AND idCaseState = 5 ";

                    break;

                case "aborted":
                    columnCondition = " AND idCaseState = 4 ";

                    break;
            }

            return columnCondition;
        }

        /// <summary>
        /// Open cases are filtered by creation date, and closed or aborted cases by solution date,
        /// matching the counters in the summary query. An unknown column name adds no date
        /// restriction.
        /// </summary>
        private string GetDateCondition(string columnName)
        {
            var dateCondition = string.Empty;
            switch (columnName)
            {
                case "open":
                    dateCondition = " AND casCreationDate >= @dateFrom " +
                                    " AND casCreationDate <= @dateTo ";

                    break;

                case "closed":
                case "aborted":
                    dateCondition = " AND casSolutionDate >= @dateFrom " +
                                    " AND casSolutionDate <= @dateTo ";
                    break;
            }

            return dateCondition;
        }

        #endregion

        #region Overwritten Methods

        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var filter = (FilterParameter) parameters;
            // ApplyFilters fills the dimension placeholders in the constant template, and only the
            // bound parameters vary between calls.
            var qSentence = new QuerySentence(ApplyFilters(filter, query))
            {
                Params = {new QueryParam("@processId", EDataType.Int, 4, filter.ReportFilters.Process.Id)}
            };

            var dateFrom = Convert.ToDateTime(filter.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            qSentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom)); //- Needs to be casted to datetime to avoid implicitly cast errors

            // Adding one day keeps cases from the whole last selected day inside the <= bound. The
            // detail query uses the same range, so its list matches the counts.
            var dateTo = Convert.ToDateTime(filter.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            qSentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            return qSentence;
        }

        protected override IModel BuildModel(DataTable data)
        {
            // The aggregate query always yields exactly one row, so reading First() is enough.
            var result = new ActivitySummaryModel
            {
                NewCases = Convert.ToInt32(data.Rows.Cast<DataRow>().First()["newCases"], CultureInfo.InvariantCulture),
                ClosedCases = Convert.ToInt32(data.Rows.Cast<DataRow>().First()["closedCases"], CultureInfo.InvariantCulture),
                AbortedCases = Convert.ToInt32(data.Rows.Cast<DataRow>().First()["abortedCases"], CultureInfo.InvariantCulture)
            };

            // The ratio is rounded to two decimals before it is scaled. For example, 7 closed out
            // of 9 new gives 0.777…, then 0.78, then 78. 3 closed out of 2 new gives 150, and 0
            // new cases gives 0.
            result.Effectiveness = Math.Round(Math.Round(result.NewCases == 0 ? 0 : Convert.ToDouble(result.ClosedCases) / Convert.ToDouble(result.NewCases), 2) * 100);

            return result;
        }

        /// <summary>
        /// Gets the cases details
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="helper"></param>
        /// <param name="credential">Entity credential</param>
        /// <returns></returns>
        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var filter = (FilterParameter) parameters;
            // Both conditions begin with " AND", so they can be appended straight after the WHERE
            // clause of each branch.
            var columnCondition = GetColumnCondition(filter.ReportFilters.DetailList.ColumnName);
            var stateCondition = GetDateCondition(filter.ReportFilters.DetailList.ColumnName);
            // Open cases come from VWBA_WFE_WFCASE, limited to cases with a case number, and
            // closed cases come from VWBA_WFE_WFCASECL. Both branches share the same filters, and
            // the outer SELECT sorts the combined rows by radNumber.
            var detailQuery = @"select * from ( (   SELECT {CUSTOMIZED_COLUMNS}      FROM VWBA_WFE_WFCASE c      {DIMENSION_JOIN}      {CUSTOMIZED_COLUMNS_JOIN}      WHERE c.idWorkflow = @processId      {DIMENSION_CONDITION}      {COLUMN_TYPE_CONDITION}      {STATE_CONDITION}      AND hasCaseNumber = 1  )  UNION ALL  (   SELECT {CUSTOMIZED_COLUMNS}      FROM VWBA_WFE_WFCASECL c      {DIMENSION_JOIN}      {CUSTOMIZED_COLUMNS_JOIN}      WHERE c.idWorkflow = @processId      {DIMENSION_CONDITION}      {COLUMN_TYPE_CONDITION}      {STATE_CONDITION}  )  ) s order by radNumber";
            // ApplyFilters runs first. The remaining named tokens are then replaced with plain
            // string Replace calls.
            detailQuery = ApplyFilters(filter, detailQuery);
            detailQuery = detailQuery.Replace("{CUSTOMIZED_COLUMNS}", CustomizedColumnService.GetCaseListSelectFields(true, filter.ReportFilters.Process.Id, filter.ReportFilters.DetailList.ReportName));
            // The customized column joins go through RemoveDuplicatedTableAliasWorkflow before
            // insertion, and the select fields are inserted as returned.
            detailQuery = detailQuery.Replace("{CUSTOMIZED_COLUMNS_JOIN}", RemoveDuplicatedTableAliasWorkflow(CustomizedColumnService.GetCaseListCustomizedColumnJoins(filter.ReportFilters.Process.Id, CasesType.Both, true, true)));
            detailQuery = detailQuery.Replace("{COLUMN_TYPE_CONDITION}", columnCondition);
            detailQuery = detailQuery.Replace("{STATE_CONDITION}", stateCondition);
            var query = new QuerySentence(detailQuery);
            query.Params.Add(new QueryParam("@processId", EDataType.Int, 4, filter.ReportFilters.Process.Id));

            var dateFrom = Convert.ToDateTime(filter.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            query.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));

            // The same one-day extension as in GetQuery keeps the detail list consistent with the
            // summary counts.
            var dateTo = Convert.ToDateTime(filter.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            query.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            var data = GetData(query, "CASETABLE");

            var result = new DataSet { Locale = CultureInfo.InvariantCulture };

            // A copy of the CASETABLE result is placed in a new DataSet with an invariant locale.
            // The table returned by GetData is left as it is.
            result.Tables.Add(data.Copy());

            // The service receives the process, report name and credential to configure the
            // case-list columns of the DataSet in place.
            CustomizedColumnService.ConfigureResultList(result, true, filter.ReportFilters.Process.Id, EInstanceType.Case, filter.ReportFilters.DetailList.ReportName, credential);

            return result;
        }
        #endregion
    }
}

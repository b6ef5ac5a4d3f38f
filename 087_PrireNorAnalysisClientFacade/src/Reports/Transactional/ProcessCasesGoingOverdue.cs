/*
 * Counts the open, numbered cases of one process whose solution date is still ahead, grouped by
 * days left and due date, and lists the cases for a chosen day bucket. GetQuery fills a template
 * with date expressions from the database helper so the SQL matches the database dialect, and
 * binds the process id. BuildModel turns each group row into a CasesGoingOverdue item.
 * GetDetailsQuery uses a local template with the same state and future-date filters, adds a
 * day-count condition taken from the clicked column index, and formats the result with the
 * customized column service.
 */
using System;
using System.Data;
using Prirenor.Injection.Factories;
using Prirenor.DA.Defs;
using Prirenor.DataServices;
using PrireNor.Defs;
using PrireNor.EntityManager;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    /// <summary>
    /// Represents the cases that are going to get overdue depending on its due date
    /// </summary>
    internal class ProcessCasesGoingOverdue : QueryResolverBase, IQueryResolver
    {
        /// <summary>
        /// This is an instance field, not a constant, and GetQuery assigns to it. {0} is the
        /// days-left expression, {1} the due-date expression and {2} the future-date filter.
        /// </summary>
        internal string query =
            " SELECT     {0}  AS daysLeft," +
            "     COUNT(*) cases," +
            "     {1} AS dueDate" +
            "  FROM VWBA_WFE_WFCASE c" +
            "     {DIMENSION_JOIN}" +
            "  WHERE 1=1" +
            "  {CASE_STATE_COMMON_CLAUSE}" +
            "  AND idWorkflow = @processId" +
            "  AND  {2}" +
            "     {DIMENSION_CONDITION}" +
            "  GROUP BY {0}, {1}" +
            "  ORDER BY {0}, {1} ";

        /// <summary>
        /// The clause begins with AND to follow "WHERE 1=1". It keeps cases in states 1, 2 or 6
        /// that have a case number, the same set as in ProcessCaseStatusReport.
        /// </summary>
        private const string _caseStateNumberCommonClause = 
            " AND c.idcasestate IN (1, 2, 6) " +
            " AND c.hasCaseNumber = 1 ";

        #region Constructors

        public ProcessCasesGoingOverdue(IDatabaseFacadeHelperFactory factory, ILocalizationManager manager, IAuthorizationManager authManager, IFilterDimensionManager dimensionSolver, IDetailListFactory detailListFactory, IConfigurationService configurationService, ICustomizedColumnService customizedColumnService):
             base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
        }
        #endregion

        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var querySentence = ApplyFilters((FilterParameter)parameters, query);
            querySentence = querySentence.Replace("{CASE_STATE_COMMON_CLAUSE}", _caseStateNumberCommonClause);
            // {0} is used in the SELECT, GROUP BY and ORDER BY clauses, and {1} in the SELECT and
            // GROUP BY. Each is filled from one argument, so the grouping matches the selected
            // columns exactly.
            querySentence =
                string.Format(querySentence, helper.GetDateDiffClause("cassolutiondate"),
                    helper.GetCurrentDateWithoutHourClause("cassolutiondate"), helper.GetFutureDatesClause("cassolutiondate"));
            // The formatted SQL is written back into the query field, and the returned
            // QuerySentence is built from that field.
            this.query = string.Format(querySentence);
            return new QuerySentence(query)
            {
                Params = { new QueryParam("@processId", EDataType.Int, 4, ((FilterParameter)parameters).ReportFilters.Process.Id) }
            };
        }

        protected override IModel BuildModel(DataTable data)
        {
            var model = new CasesGoingOverdueModel();
            // Rows arrive ordered by daysLeft and then dueDate. They are added in that order, so
            // the model keeps the same order.
            foreach (DataRow row in data.Rows)
            {
                var item = new CasesGoingOverdue
                {
                    DaysLeft = Convert.ToInt32(row["daysLeft"]),
                    Cases = Convert.ToInt32(row["cases"]),
                    DueDate = DateModel.Load(Convert.ToDateTime(row["dueDate"]))
                };
                model.Rows.Add(item);
            }
            return model;
        }

        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var filter = (FilterParameter)parameters;

            const string detailQuery =
                  "   SELECT  {CUSTOMIZED_COLUMNS}" +
                  "    FROM    VWBA_WFE_WFCASE c" +
                  "    {DIMENSION_JOIN}" +
                  "    {CUSTOMIZED_COLUMNS_JOIN}" +
                  "    WHERE 1=1" +
                  "    {CASE_STATE_COMMON_CLAUSE}" +
                  "    AND c.idWorkflow = @processId" +
                  "    AND {DATE_CONDITION}" +
                  "    AND {FUTURE_DATE}" +
                  "    {DIMENSION_CONDITION}" +
                  "  ORDER BY c.radNumber";

            // The column index is used directly as the day count. Index 3 produces "= 3", while
            // index 10 produces ">= 10", so the last bucket collects every case due ten or more
            // days ahead.
            var datecondition = filter.ReportFilters.DetailList.ColumnIndex == 10 ? helper.GetDateDiffClause("cassolutiondate") + " >= " + filter.ReportFilters.DetailList.ColumnIndex : helper.GetDateDiffClause("cassolutiondate") + " = " + filter.ReportFilters.DetailList.ColumnIndex;
            var query = ApplyFilters(filter, detailQuery);
            query = query.Replace("{CASE_STATE_COMMON_CLAUSE}", _caseStateNumberCommonClause);
            query = query.Replace("{CUSTOMIZED_COLUMNS}", CustomizedColumnService.GetCaseListSelectFields(true, filter.ReportFilters.Process.Id, filter.ReportFilters.DetailList.ReportName));
            query = query.Replace("{CUSTOMIZED_COLUMNS_JOIN}", CustomizedColumnService.GetCaseListCustomizedColumnJoins(filter.ReportFilters.Process.Id, CasesType.Both, true, false));
            query = query.Replace("{DATE_CONDITION}", datecondition);
            // The same future-date filter as in GetQuery is applied, so the detail rows stay
            // within the set that was counted. Both date tokens follow a literal AND in the
            // template, so the inserted clauses need none of their own.
            query = query.Replace("{FUTURE_DATE}", helper.GetFutureDatesClause("cassolutiondate"));

            var nquery = new QuerySentence(query);
            nquery.Params.Add(new QueryParam("@processId", EDataType.Int, 4, ((FilterParameter)parameters).ReportFilters.Process.Id));

            var cdata = GetData(nquery, "CASETABLE");

            var result = new DataSet();

            result.Tables.Add(cdata.Copy());
            
            CustomizedColumnService.ConfigureResultList(result, true, filter.ReportFilters.Process.Id, EInstanceType.Case, filter.ReportFilters.DetailList.ReportName, credential);
            
            return result;
            
        }
    }
}

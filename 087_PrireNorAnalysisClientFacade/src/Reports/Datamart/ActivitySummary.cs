/*
 * Computes, for one process and date range, how many cases were created, closed and aborted, plus
 * an effectiveness percentage from those counts. GetQuery fills one aggregate query. Each union
 * branch counts one kind of case, and the outer SUM folds them into a single row that BuildModel
 * reads. GetDetailsQuery lists the cases behind one of those figures. The requested column name
 * picks a state filter and a date filter, which are spliced into a union over the live case view
 * and the closed-case table. Customized columns and joins come from the column service, which also
 * configures the final DataSet.
 */
using PrireNor.EntityManager;
using System;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using System.Data;
using System.Globalization;
using System.Linq;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart
{
    internal class ActivitySummary : QueryResolverBase, IQueryResolver
    {
        #region Statics

        /// <summary>
        /// Each branch yields one COUNT row with zeros in the other two columns, so the outer SUM
        /// adds them column by column. New cases are counted by creation date; in the live view,
        /// only numbered cases outside states 3, 4 and 5 count. Closed (state 5) and aborted (state
        /// 4) come from the closed-case table by solution date. With no GROUP BY, the result is one
        /// row.
        /// </summary>
        internal const string query = @"
   SELECT	SUM (newCases) as newCases, 
             SUM (closedCases) as closedCases, 
             SUM (abortedCases) as abortedCases
   FROM (
       SELECT  COUNT(c.idCase) AS newCases, 
                0        AS closedCases, 
                0        AS abortedCases
       FROM VWBA_WFE_WFCASE c
       {DIMENSION_JOIN}  
          WHERE guidWorkflow = @processGuid
       {DIMENSION_CONDITION}  
          AND casCreationDate >= @dateFrom 
        AND casCreationDate <= @dateTo
       AND c.hasCaseNumber = 1
       AND c.idCaseState NOT IN (3,4,5)
       UNION ALL
       SELECT  COUNT(c.guidCase) AS newCases, 
               0        AS closedCases, 
               0        AS abortedCases
       FROM   BADSCLOSEDCASES c
       {DIMENSION_JOIN}  
          WHERE  guidWorkflow = @processGuid
       {DIMENSION_CONDITION}  
          AND casCreationDate >= @dateFrom 
       AND casCreationDate <= @dateTo
       UNION ALL
       SELECT  0        AS newCases, 
                COUNT(c.guidCase) AS closedCases, 
                0        AS abortedCases
       FROM   BADSCLOSEDCASES c
       {DIMENSION_JOIN}  
          WHERE  guidWorkflow = @processGuid
       {DIMENSION_CONDITION}  
          AND idCaseState = 5
       AND casSolutionDate >= @dateFrom
       AND casSolutionDate <= @dateTo
       UNION ALL
       SELECT  0        AS newCases, 
               0        AS closedCases, 
               COUNT(c.guidCase) AS abortedCases
       FROM   BADSCLOSEDCASES c
       {DIMENSION_JOIN}  
          WHERE  guidWorkflow = @processGuid
       {DIMENSION_CONDITION}  
          AND idCaseState = 4
       AND casSolutionDate >= @dateFrom
       AND casSolutionDate <= @dateTo
   ) ALLCASES ";

        #endregion

        #region Constructor

        public ActivitySummary(IDatabaseFacadeHelperFactory factory, ILocalizationManager manager, IAuthorizationManager authManager, IFilterDimensionManager dimensionSolver, IDetailListFactory detailListFactory, IConfigurationService configurationService, ICustomizedColumnService customizedColumnService)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Returns the state condition
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        private string GetColumnCondition(string columnName)
        {
            // Maps the detail column name to a state filter. "open" keeps states of 0 or more
            // except 3, "closed" keeps only 5 and "aborted" only 4. Any other name gives an empty
            // string, so no state filter is applied.
            string filter = string.Empty;
            switch (columnName)
            {
                case "open":
                    filter = " AND idCaseState >= 0 " +
                               " AND idCaseState <> 3 "; //Not suspended
                    break;
                case "closed":
                    filter = " AND idCaseState = 5 "; //Solved
                    break;
                case "aborted":
                    filter = " AND idCaseState = 4 "; //Aborted
                    break;
            }
            return filter;
        }

        /// <summary>
        /// Returns the date condition
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        private string GetDateCondition(string columnName)
        {
            // "open" filters by creation date, while "closed" and "aborted" filter by solution
            // date, matching how the summary counts each figure. Any other name gives an empty
            // string and no date bound.
            string filter = string.Empty;
            switch (columnName)
            {
                case "open":
                    filter = " AND casCreationDate >= @dateFrom " +
                             " AND casCreationDate <= @dateTo ";
                    break;
                case "closed":
                case "aborted":
                    filter = " AND casSolutionDate >= @dateFrom " +
                             " AND casSolutionDate <= @dateTo ";
                    break;
            }
            return filter;
        }

        #endregion

        #region Super class overrides

        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            FilterParameter param = (FilterParameter)parameters;

            // ApplyFilters fills the dimension placeholders in all four union branches before the
            // parameters are bound.
            QuerySentence sentence = new QuerySentence(this.ApplyFilters(param, query, "process", true))
            {
                Params = {
                      new QueryParam("@processId", EDataType.Int, 4, param.ReportFilters.Process.Id),
                      new QueryParam("@processGuid", EDataType.Guid, 36, new Guid(param.ReportFilters.Process.Guid)),
                }
            };

            DateTime dateFrom = Convert.ToDateTime(param.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            sentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));
            // Adding a day lets the <= bound include the whole last selected day, for creation
            // dates and solution dates alike.
            DateTime dateTo = Convert.ToDateTime(param.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            sentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            return sentence;
        }

        protected override IModel BuildModel(DataTable data)
        {
            // The aggregate without GROUP BY returns one row, and First() reads all three counts
            // from it.
            ActivitySummaryModel result = new ActivitySummaryModel()
            {
                NewCases = Convert.ToInt32(data.Rows.Cast<DataRow>().First()["newCases"], CultureInfo.InvariantCulture),
                ClosedCases = Convert.ToInt32(data.Rows.Cast<DataRow>().First()["closedCases"], CultureInfo.InvariantCulture),
                AbortedCases = Convert.ToInt32(data.Rows.Cast<DataRow>().First()["abortedCases"], CultureInfo.InvariantCulture),
            };

            // Divides closed by new, rounds to two decimals, then scales to a percentage. For
            // example, 7 closed of 9 new gives 0.777…, which rounds to 0.78 and becomes 78. With
            // no new cases the result is 0. Closed cases are counted by solution date, so the
            // figure can pass 100: 5 closed of 4 new gives 125.
            result.Effectiveness = Math.Round(Math.Round(result.NewCases == 0 ? 0 : Convert.ToDouble(result.ClosedCases) / Convert.ToDouble(result.NewCases), 2) * 100);

            return result;
        }

        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            FilterParameter param = (FilterParameter)parameters;
            string columnzCondition = GetColumnCondition(param.ReportFilters.DetailList.ColumnName);
            string datesCondition = GetDateCondition(param.ReportFilters.DetailList.ColumnName);

            // Both branches are wrapped in parentheses and joined by UNION ALL. Only the live-view
            // branch requires a case number.
            const string sentenceTemplate = @" ( 
  SELECT {CUSTOMIZED_COLUMNS} 
  FROM VWBA_WFE_WFCASE c 
  {DIMENSION_JOIN}
  {CUSTOMIZED_COLUMNS_JOIN}
  WHERE c.guidWorkflow = @processGuid 
  {DIMENSION_CONDITION}
  {COLUMN_TYPE_CONDITION}
  {STATE_CONDITION}
  AND hasCaseNumber = 1
  ) 
UNION ALL
  ( 
  SELECT {CUSTOMIZED_COLUMNS} 
  FROM BADSCLOSEDCASES c 
  {DIMENSION_JOIN}
  {CUSTOMIZED_COLUMNS_JOIN}
  WHERE c.guidWorkflow = @processGuid 
  {DIMENSION_CONDITION}
  {COLUMN_TYPE_CONDITION}
  {STATE_CONDITION}
  ) ";

            Guid wfClassGuid = new Guid(param.ReportFilters.Process.Guid);
            string sentenceTemplateApplyFilter = this.ApplyFilters(param, sentenceTemplate, "process", true);
            sentenceTemplateApplyFilter = sentenceTemplateApplyFilter.Replace("{CUSTOMIZED_COLUMNS}", this.CustomizedColumnService.GetCaseListSelectFields(true, wfClassGuid, param.ReportFilters.DetailList.ReportName));
            sentenceTemplateApplyFilter = sentenceTemplateApplyFilter.Replace("{CUSTOMIZED_COLUMNS_JOIN}", this.CustomizedColumnService.GetCaseListCustomizedColumnJoins(wfClassGuid, CasesType.Both, true, true));
            // {COLUMN_TYPE_CONDITION} receives the state filter and {STATE_CONDITION} the date
            // filter, in both branches. With an unmatched column name, only the process, dimension
            // and case-number filters remain.
            sentenceTemplateApplyFilter = sentenceTemplateApplyFilter.Replace("{COLUMN_TYPE_CONDITION}", columnzCondition);
            sentenceTemplateApplyFilter = sentenceTemplateApplyFilter.Replace("{STATE_CONDITION}", datesCondition);

            QuerySentence sentence = new QuerySentence(sentenceTemplateApplyFilter);
            sentence.Params.Add(new QueryParam("@processGuid", EDataType.Guid, 36, wfClassGuid));

            DateTime dateFrom = Convert.ToDateTime(param.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            sentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));

            DateTime dateTo = Convert.ToDateTime(param.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            sentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            DataTable table = this.GetData(sentence, "CASETABLE");
            DataSet dataSet = new DataSet();
            dataSet.Locale = CultureInfo.InvariantCulture;
            // Copy detaches the table from any other DataSet, which Tables.Add requires.
            dataSet.Tables.Add(table.Copy());

            // This call comes after the table is added, because it works on the DataSet as a
            // whole.
            this.CustomizedColumnService.ConfigureResultList(dataSet, true, wfClassGuid, PrireNor.Defs.EInstanceType.Case, param.ReportFilters.DetailList.ReportName, credential);

            return dataSet;
        }

        #endregion
    }
}

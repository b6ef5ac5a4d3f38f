/*
 * Computes an activity summary for one embedded process, meaning counts of new, closed and aborted
 * cases in a date range, and builds the matching case detail list. Both paths start from the
 * shared SQL templates below. They run them through the base ApplyFilters, which fills the
 * dimension placeholders, and then bind @taskId, @dateFrom and @dateTo. The summary path resolves
 * the task through the case identifier service and reads a single aggregated row. The detail path
 * takes the task id straight from the detail-list filter, fills the customized column
 * placeholders, and hands the result to the customized column service for final shaping.
 */
using System;
using System.Data;
using System.Linq;
using System.Globalization;
using PrireNor.Defs;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.WFES.Query.DA.Ods;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses
{
    internal class AnalyticsProcessActivitySummary : EmbeddedProcessBase, IEmbeddedProcessSolver
    {
        private readonly ICaseIdentifierService _caseIdentifierService;
        private readonly ICustomizedColumnService _customizedColumnService;

        /// <summary>
        /// Five UNION ALL branches each return one COUNT row, and the outer SUM without GROUP BY
        /// folds them into exactly one row, which GetEmbeddedProcessesInfo relies on when it reads
        /// First(). New cases are counted from three work-item/case view pairings by creation date.
        /// Closed (idCaseState = 5) and aborted (idCaseState = 4) cases are counted only from the
        /// CL/CL pairing, by solution date. The first two branches also require hasCaseNumber = 1
        /// and idCaseState &lt;&gt; 3, which the third does not.
        /// </summary>
        internal const string Query = @"   SELECT	SUM (newCases) as newCases,            SUM (closedCases) as closedCases,            SUM (abortedCases) as abortedCases    FROM (        SELECT  COUNT(*) AS newCases,                 0        AS closedCases,                0        AS abortedCases        FROM (       SELECT wfc.*            FROM VWBA_WFE_WORKITEM wi            LEFT OUTER JOIN VWBA_WFE_WFCASE wfc ON wfc.idCase = wi.idCase            WHERE wi.idTask IN (@taskId)        ) c        {DIMENSION_JOIN}           WHERE  1 = 1        {DIMENSION_CONDITION}           AND casCreationDate >= @dateFrom         AND casCreationDate <= @dateTo        AND c.hasCaseNumber = 1        AND c.idCaseState <> 3        UNION ALL        SELECT  COUNT(*) AS newCases,                0        AS closedCases,                0        AS abortedCases        FROM (           SELECT wfc.*            FROM VWBA_WFE_WORKITEMCL wi            LEFT OUTER JOIN VWBA_WFE_WFCASE wfc ON wfc.idCase = wi.idCase            WHERE wi.idTask IN (@taskId)        ) c        {DIMENSION_JOIN}           WHERE  1 = 1        {DIMENSION_CONDITION}           AND casCreationDate >= @dateFrom        AND casCreationDate <= @dateTo        AND c.hasCaseNumber = 1        AND c.idCaseState <> 3        UNION ALL        SELECT  COUNT(*) AS newCases,                0        AS closedCases,                0        AS abortedCases        FROM  (            SELECT wfc.*            FROM VWBA_WFE_WORKITEMCL wi            LEFT OUTER JOIN VWBA_WFE_WFCASECL wfc ON wfc.idCase = wi.idCase            WHERE wi.idTask IN (@taskId)        )c        {DIMENSION_JOIN}           WHERE  1 = 1        {DIMENSION_CONDITION}           AND casCreationDate >= @dateFrom        AND casCreationDate <= @dateTo        UNION ALL        SELECT  0        AS newCases,                COUNT(*) AS closedCases,                0        AS abortedCases        FROM (           SELECT wfc.*            FROM VWBA_WFE_WORKITEMCL wi            LEFT OUTER JOIN VWBA_WFE_WFCASECL wfc ON wfc.idCase = wi.idCase            WHERE wi.idTask IN (@taskId)        )c        {DIMENSION_JOIN}           WHERE  1 = 1        {DIMENSION_CONDITION}           AND idCaseState = 5        AND casSolutionDate >= @dateFrom        AND casSolutionDate <= @dateTo        UNION ALL        SELECT  0        AS newCases,                0        AS closedCases,                COUNT(*) AS abortedCases        FROM (           SELECT wfc.*            FROM VWBA_WFE_WORKITEMCL wi            LEFT OUTER JOIN VWBA_WFE_WFCASECL wfc ON wfc.idCase = wi.idCase            WHERE wi.idTask IN (@taskId)        ) c        {DIMENSION_JOIN}           WHERE  1 = 1        {DIMENSION_CONDITION}           AND idCaseState = 4        AND casSolutionDate >= @dateFrom        AND casSolutionDate <= @dateTo    ) ALLCASES ";

        /// <summary>
        /// The three branches repeat the three new-case pairings of Query. {COLUMN_TYPE_CONDITION}
        /// and {STATE_CONDITION} are replaced by GetColumnCondition and GetDateCondition, so the
        /// selected column picks both the case states and the date field that is filtered.
        /// </summary>
        internal const string DetailQuery = @" (   SELECT {CUSTOMIZED_COLUMNS}      FROM (           SELECT wfc.*            FROM VWBA_WFE_WORKITEM wi            LEFT OUTER JOIN VWBA_WFE_WFCASE wfc ON wfc.idCase = wi.idCase            WHERE wi.idTask IN (@taskId)        ) c      {DIMENSION_JOIN}      {CUSTOMIZED_COLUMNS_JOIN}      WHERE 1=1      {DIMENSION_CONDITION}      {COLUMN_TYPE_CONDITION}      {STATE_CONDITION}      AND hasCaseNumber = 1  )  UNION ALL  (   SELECT {CUSTOMIZED_COLUMNS}      FROM (           SELECT wfc.*            FROM VWBA_WFE_WORKITEMCL wi            LEFT OUTER JOIN VWBA_WFE_WFCASE wfc ON wfc.idCase = wi.idCase            WHERE wi.idTask IN (@taskId)        ) c      {DIMENSION_JOIN}      {CUSTOMIZED_COLUMNS_JOIN}      WHERE 1=1      {DIMENSION_CONDITION}      {COLUMN_TYPE_CONDITION}      {STATE_CONDITION}      AND hasCaseNumber = 1  )  UNION ALL  (   SELECT {CUSTOMIZED_COLUMNS}      FROM (           SELECT wfc.*            FROM VWBA_WFE_WORKITEMCL wi            LEFT OUTER JOIN VWBA_WFE_WFCASECL wfc ON wfc.idCase = wi.idCase            WHERE wi.idTask IN (@taskId)        ) c      {DIMENSION_JOIN}      {CUSTOMIZED_COLUMNS_JOIN}      WHERE 1=1      {DIMENSION_CONDITION}      {COLUMN_TYPE_CONDITION}      {STATE_CONDITION}  ) ";

        /// <summary>
        /// Maps the clicked summary column to a SQL state filter that matches the counts in Query.
        /// Any other name, including null, yields an empty string, which leaves the state
        /// unfiltered.
        /// </summary>
        private string GetColumnCondition(string columnName)
        {
            string result = string.Empty;
            switch (columnName)
            {
                case "open":
                    result = " AND idCaseState >= 0 " +
                             " AND idCaseState <> 3 ";
                    break;
                case "closed":
                    result = " AND idCaseState = 5 ";
                    break;
                case "aborted":
                    result = " AND idCaseState = 4 ";
                    break;
            }
            return result;
        }

        private string GetDateCondition(string columnName)
        {
            string result = string.Empty;
            switch (columnName)
            {
                case "open":
                    result = " AND casCreationDate >= @dateFrom " +
                             " AND casCreationDate <= @dateTo ";
                    break;
                case "closed":
                case "aborted":
                    result = " AND casSolutionDate >= @dateFrom " +
                             " AND casSolutionDate <= @dateTo ";
                    break;
            }
            return result;
        }

        public AnalyticsProcessActivitySummary(IFilterDimensionManager dimensionSolver,
                                              IConfigurationService configurationService,
                                              ICaseIdentifierService caseIdentifierService,
                                              ICustomizedColumnService customizedColumnService
                                              )
            : base(dimensionSolver, configurationService)
        {
            _caseIdentifierService = caseIdentifierService;
            _customizedColumnService = customizedColumnService;
        }

        /// <summary>
        /// The parameters must be a FilterParameter, or the cast throws. The task id comes from the
        /// embedded process resolved for the report's process filter, not from the detail-list
        /// filter.
        /// </summary>
        public IModel GetEmbeddedProcessesInfo(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            FilterParameter filters = (FilterParameter)parameters;
            string query = ApplyFilters(filters, Query, "process", true);

            DateTime dateFrom = Convert.ToDateTime(filters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            // Adding one day lets cases from the whole last selected day pass the inclusive <=
            // @dateTo checks. A DateTo at midnight of day D becomes midnight of D+1.
            DateTime dateTo = Convert.ToDateTime(filters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture)
                                       .AddDays(1);
            EmbeddedProcessesItem embeddedProcess = _caseIdentifierService.GetEmbeddedProcess(credential, filters.ReportFilters.Process);
            ActivitySummaryModel result = new ActivitySummaryModel();
            using (IDataProvider provider = ConfigurationService.GetDataProvider())
            {
                provider.AddParameter("@dateFrom", EDataType.DateTime, 8, dateFrom);
                provider.AddParameter("@dateTo", EDataType.DateTime, 8, dateTo);
                provider.AddParameter("@taskId", EDataType.Int, 4, embeddedProcess.TaskId);
                DataTable data = provider.RunQuery(query, "DATA").Tables["DATA"];

                // All three counts come from the single row produced by the outer SUM in Query.
                result.NewCases = Convert.ToInt32(data.Rows.Cast<DataRow>().First()["newCases"], CultureInfo.InvariantCulture);
                result.ClosedCases = Convert.ToInt32(data.Rows.Cast<DataRow>().First()["closedCases"], CultureInfo.InvariantCulture);
                result.AbortedCases = Convert.ToInt32(data.Rows.Cast<DataRow>().First()["abortedCases"], CultureInfo.InvariantCulture);
                // Closed divided by new is rounded to two decimals and then scaled to a
                // percentage. For example, 7 closed and 9 new gives 0.777…, which becomes 0.78 and
                // then 78. Zero new cases gives 0 instead of dividing by zero.
                result.Effectiveness = Math.Round(Math.Round(result.NewCases == 0 ? 0 : Convert.ToDouble(result.ClosedCases) / Convert.ToDouble(result.NewCases), 2) * 100);
                // ParentProcessId here is the resolved item's ParentProcessId, so the client can
                // link the summary back to the parent process.
                result.Embedded = new EmbeddedInfo
                {
                    Embedded = true,
                    TaskGuid = embeddedProcess.TaskGuid,
                    TaskId = embeddedProcess.TaskId,
                    ParentProcessId = embeddedProcess.ParentProcessId
                };
            }
            return result;
        }

        public DataSet GetEmbeddedDetailList(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            FilterParameter filters = (FilterParameter)parameters;
            string columnCondition = GetColumnCondition(filters.ReportFilters.DetailList.ColumnName);
            string dateCondition = GetDateCondition(filters.ReportFilters.DetailList.ColumnName);
            QuerySentence sentence = new QuerySentence(
                                                        ApplyFilters(filters, DetailQuery, "process", true)
                                                        .Replace("{CUSTOMIZED_COLUMNS}",
                                                            _customizedColumnService.GetCaseListSelectFields(true, filters.ReportFilters.DetailList.Embedded.ParentProcess.Id, filters.ReportFilters.DetailList.ReportName))
                                                        .Replace("{CUSTOMIZED_COLUMNS_JOIN}",
                                                            _customizedColumnService.GetCaseListCustomizedColumnJoins(filters.ReportFilters.DetailList.Embedded.ParentProcess.Id, CasesType.Both, true, true))
                                                        .Replace("{COLUMN_TYPE_CONDITION}", columnCondition)
                                                        .Replace("{STATE_CONDITION}", dateCondition)
                                                );
            sentence.Params.Add(new QueryParam("@taskId", EDataType.Int, 4, filters.ReportFilters.DetailList.Embedded.Task.Id));

            DateTime dateFrom = Convert.ToDateTime(filters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            sentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));

            // The same one-day extension as the summary path applies, so the detail list and the
            // counts agree on the upper date bound.
            DateTime dateTo = Convert.ToDateTime(filters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            sentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            // GetData reads through the ODS provider with the default configuration, unlike the
            // summary path, which uses ConfigurationService.GetDataProvider.
            DataTable data = GetData(sentence, "CASETABLE");
            DataSet results = new DataSet {Locale = CultureInfo.InvariantCulture};
            // The table is copied before it is added because a DataTable can belong to only one
            // DataSet.
            results.Tables.Add(data.Copy());

            // The customized column service shapes the result set in place, using the parent
            // process id, the report name and the caller's credential.
            _customizedColumnService.ConfigureResultList(results, true, filters.ReportFilters.DetailList.Embedded.ParentProcess.Id, EInstanceType.Case, filters.ReportFilters.DetailList.ReportName, credential);
            return results;
        }
    }
}

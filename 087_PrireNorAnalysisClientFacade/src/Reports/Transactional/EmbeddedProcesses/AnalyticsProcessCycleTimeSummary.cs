/*
 * Builds the cycle-time summary for one embedded process, covering closed cases by solution date
 * in a range, and the on-time or overdue case detail list. The summary path fills the duration
 * expression into Query, runs it, and then fills the hours, days and months columns in memory
 * through GetDurationsForData. From the days column it computes the average, the sample standard
 * deviation and an on-time count. The expected duration comes from the parent process estimate,
 * converted to days by the working-time schema. The detail path mirrors the activity summary's,
 * with a column condition that splits on-time from overdue cases.
 */
using System;
using System.Data;
using System.Linq;
using System.Globalization;
using PrireNor.Defs;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using PrireNor.WFES.Query.DA.Ods;


namespace PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses
{
    internal class AnalyticsProcessCycleTimeSummary : EmbeddedProcessBase, IEmbeddedProcessSolver
    {
        /// <summary>
        /// Both fields are overwritten on every GetEmbeddedProcessesInfo call and read later in
        /// that same call.
        /// </summary>
        private double _expectedDurationDays;
        private string _durationColumnName;
        private const string _durationUnit = "days";
        private const int _roundDecimal = 4;
        private readonly IMetadataHelper _metadataHelper;
        private readonly ICaseIdentifierService _caseIdentifierService;
        private readonly ICustomizedColumnService _customizedColumnService;

        /// <summary>
        /// {0} becomes the duration expression through string.Format. The hours, days and months
        /// columns are 0.0 placeholders that GetDurationsForData overwrites. Only cases with
        /// idcasestate = 5 from the CL/CL views whose solution date falls in the range are
        /// returned.
        /// </summary>
        internal const string Query = @"   SELECT  c.idCase,            c.casCreationDate,            c.casSolutionDate,            c.casEstimatedSolutionDate,            {0} as minutes,            0.0 as hours,            0.0 as days,            0.0 as months    FROM (           SELECT wfc.*            FROM VWBA_WFE_WORKITEMCL wi            LEFT OUTER JOIN VWBA_WFE_WFCASECL wfc ON wfc.idCase = wi.idCase            WHERE wi.idTask IN (@taskId)    ) c    INNER JOIN WORKFLOW w on w.idworkflow = c.idworkflow    {DIMENSION_JOIN}    WHERE idcasestate = 5    AND casSolutionDate >= @dateFrom    AND casSolutionDate <= @dateTo    {DIMENSION_CONDITION} ";

        internal const string DetailQuery = @" SELECT {CUSTOMIZED_COLUMNS}   FROM (           SELECT wfc.*            FROM VWBA_WFE_WORKITEMCL wi            LEFT OUTER JOIN VWBA_WFE_WFCASECL wfc ON wfc.idCase = wi.idCase            WHERE wi.idTask IN (@taskId)    ) c   {DIMENSION_JOIN}   {CUSTOMIZED_COLUMNS_JOIN}   WHERE 1=1   {DIMENSION_CONDITION}   {COLUMN_TYPE_CONDITION}   AND idcasestate = 5   AND casSolutionDate >= @dateFrom   AND casSolutionDate <= @dateTo ";
        private string GetDurationColumn()
        {
            // The setting can replace the duration column expression. If it is missing, the
            // expression defaults to c.duration.
            return CSettingsFactory.Settings["AnalyticsCaseDurationColum"] ?? "c.duration";
        }

        /// <summary>
        /// For each row, gets a minute count and derives the other units in place. When the
        /// database gave no minutes (DBNull), the count is computed by the working-time schema
        /// between the two named date columns. Hours, days and months are only written if the table
        /// has those columns. Minutes are floored first, so 960.7 becomes 960. That gives 16 hours
        /// and, with an 8-hour schema day, 2 days and 2/30 of a month, since a month is counted as
        /// 30 working days.
        /// </summary>
        private void GetDurationsForData(DataTable data, string dateFromColumn, string dateToColumn)
        {
            DataColumn hoursColumn = data.Columns.Contains("hours") ? data.Columns["hours"] : null;
            DataColumn daysColumn = data.Columns.Contains(_durationUnit) ? data.Columns[_durationUnit] : null;
            DataColumn monthsColumn = data.Columns.Contains("months") ? data.Columns["months"] : null;
            DataColumn minutesColumn = data.Columns["minutes"];

            foreach (DataRow row in data.Rows)
            {
                //verify if db-function has results....minutes == Value.DBNull -> no results
                double minutesDuration = row[minutesColumn] == DBNull.Value
                                           ? WorkingTimeSchemaHelper.GetTimeWorkedWithSchema(Convert.ToDateTime(row[dateFromColumn], CultureInfo.InvariantCulture),
                                                                                            Convert.ToDateTime(row[dateToColumn], CultureInfo.InvariantCulture))
                                           : Convert.ToDouble(row[minutesColumn], CultureInfo.InvariantCulture);

                minutesDuration = Math.Floor(minutesDuration);
                if (hoursColumn != null)
                {
                    row[hoursColumn] = minutesDuration / 60;
                }
                if (daysColumn != null)
                {
                    row[daysColumn] = minutesDuration / (60 * WorkingTimeSchemaHelper.GetHoursDayWithSchema(null));
                }
                if (monthsColumn != null)
                {
                    row[monthsColumn] = minutesDuration / (30 * 60 * WorkingTimeSchemaHelper.GetHoursDayWithSchema(null));
                }
            }
        }

        /// <summary>
        /// Splits the detail list by comparing solution and estimated dates. Any other column name
        /// adds no condition, so all closed cases in range are listed.
        /// </summary>
        private string GetColumnCondition(string columnName)
        {
            string result = string.Empty;
            switch (columnName)
            {
                case "ontime":
                    result = " AND casSolutionDate <= casEstimatedSolutionDate ";
                    break;
                case "overdue":
                    result = " AND casSolutionDate > casEstimatedSolutionDate ";
                    break;
            }
            return result;
        }


        public AnalyticsProcessCycleTimeSummary(IFilterDimensionManager dimensionSolver,
                                              IConfigurationService configurationService,
                                              ICaseIdentifierService caseIdentifierService,
                                              ICustomizedColumnService customizedColumnService,
                                              IMetadataHelper metadataHelper)
            : base(dimensionSolver, configurationService)
        {
            _caseIdentifierService = caseIdentifierService;
            _customizedColumnService = customizedColumnService;
            _metadataHelper = metadataHelper;
        }

        public IModel GetEmbeddedProcessesInfo(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            FilterParameter filters = (FilterParameter)parameters;
            // ApplyFilters must run before string.Format. Any {DIMENSION_…} placeholders still in
            // the text would otherwise make Format throw, because they are not numeric format
            // items.
            string query = ApplyFilters(filters, Query, "process", true);

            DateTime dateFrom = Convert.ToDateTime(filters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            DateTime dateTo = Convert.ToDateTime(filters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture)
                                   .AddDays(1);
            EmbeddedProcessesItem embeddedProcess = _caseIdentifierService.GetEmbeddedProcess(credential, filters.ReportFilters.Process);

            int parentProcess = embeddedProcess.ParentProcessId;
            // The estimate belongs to the parent process, and the conversion factor turns it into
            // days for comparison with the days column.
            double expectedDuration = _metadataHelper.GetEstimateDurationByProcess(parentProcess);

            _expectedDurationDays = expectedDuration * WorkingTimeSchemaHelper.GetFactorConversionforDays(null);
            // The database helper wraps the configured duration column into the SQL text that is
            // substituted for {0}.
            _durationColumnName = helper.GetAverageDurationText(GetDurationColumn());
            query = string.Format(CultureInfo.InvariantCulture, query, _durationColumnName);

            CycleTimeModel result = new CycleTimeModel();
            using (IDataProvider provider = ConfigurationService.GetDataProvider())
            {
                provider.AddParameter("@dateFrom", EDataType.DateTime, 8, dateFrom);
                provider.AddParameter("@dateTo", EDataType.DateTime, 8, dateTo);
                provider.AddParameter("@taskId", EDataType.Int, 4, embeddedProcess.TaskId);
                DataTable data = provider.RunQuery(query, "DATA").Tables["DATA"];
                var totalCases = data.Rows.Count;

                double averageDuration = 0;
                double sumSquaredDeviation = 0;
                int totalAccomplishedCases = 0;

                // This must run before the statistics, because the days column holds only the
                // query's 0.0 placeholder until it is filled.
                GetDurationsForData(data, "casCreationDate", "casSolutiondate");

                if (totalCases > 0)
                {
                    // A case counts as accomplished only if it has an estimated solution date and
                    // was solved strictly before it. Cases without an estimate therefore count as
                    // overdue in the pie.
                    totalAccomplishedCases = data.Rows.Cast<DataRow>().Count(
                        row =>
                        !UtilCommons.IsNull(row["casEstimatedSolutionDate"]) &&
                        Convert.ToDateTime(row["casSolutionDate"], CultureInfo.InvariantCulture) <
                        Convert.ToDateTime(row["casEstimatedSolutionDate"], CultureInfo.InvariantCulture));
                    averageDuration = data.Rows.Cast<DataRow>().Average(row => Convert.ToDouble(row[_durationUnit], CultureInfo.InvariantCulture));
                    sumSquaredDeviation = data.Rows.Cast<DataRow>()
                                              .Sum(row =>
                                                   Math.Pow(
                                                       Convert.ToDouble(row[_durationUnit], CultureInfo.InvariantCulture) -
                                                       averageDuration, 2));
                }

                // This is the sample variance, dividing by n − 1, and fewer than two cases gives
                // 0. For example, days of 2 and 4 give an average of 3, squared deviations summing
                // to 2, a variance of 2 and a standard deviation of about 1.4142 after rounding to
                // four decimals.
                double variance = totalCases < 2 ? 0 : sumSquaredDeviation / (Convert.ToDouble(totalCases) - 1);
                double stardardDeviation = totalCases == 0 ? 0 : Math.Sqrt(variance);

                result.SummaryTable = new CycleTimeSummary
                {
                    ClosedCases = data.Rows.Count,
                    AverageDuration = Math.Round(averageDuration, _roundDecimal),
                    ExpectedDuration = Math.Round(_expectedDurationDays, _roundDecimal),
                    StardardDeviation = Math.Round(stardardDeviation, _roundDecimal),
                    TotalAccomplishedCases = totalAccomplishedCases
                };
                // OnTime and Overdue always add up to the number of closed cases returned.
                result.CaseState = new CycleTimePie
                {
                    OnTime = totalAccomplishedCases,
                    Overdue = data.Rows.Count - totalAccomplishedCases
                };
                // ParentProcessId is filled from EmbeddedWorkflowId here, not from the item's
                // ParentProcessId.
                result.Embedded = new EmbeddedInfo
                {
                    Embedded = true,
                    TaskGuid = embeddedProcess.TaskGuid,
                    TaskId = embeddedProcess.TaskId,
                    ParentProcessId = embeddedProcess.EmbeddedWorkflowId
                };
            }
            return result;
        }

        public DataSet GetEmbeddedDetailList(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            FilterParameter filters = (FilterParameter)parameters;
            string columnCondition = GetColumnCondition(filters.ReportFilters.DetailList.ColumnName);
            // The placeholders are filled as in the activity summary's detail list. This template
            // has no {STATE_CONDITION}, because the closed state and the solution-date range are
            // written into DetailQuery itself.
            QuerySentence sentence = new QuerySentence(
                                                        ApplyFilters(filters, DetailQuery, "process", true)
                                                        .Replace("{CUSTOMIZED_COLUMNS}",
                                                            _customizedColumnService.GetCaseListSelectFields(true, filters.ReportFilters.DetailList.Embedded.ParentProcess.Id, filters.ReportFilters.DetailList.ReportName))
                                                        .Replace("{CUSTOMIZED_COLUMNS_JOIN}",
                                                            _customizedColumnService.GetCaseListCustomizedColumnJoins(filters.ReportFilters.DetailList.Embedded.ParentProcess.Id, CasesType.Both, true, true))
                                                        .Replace("{COLUMN_TYPE_CONDITION}", columnCondition)
                                                );
            sentence.Params.Add(new QueryParam("@taskId", EDataType.Int, 4, filters.ReportFilters.DetailList.Embedded.Task.Id));

            DateTime dateFrom = Convert.ToDateTime(filters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            sentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));

            DateTime dateTo = Convert.ToDateTime(filters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            sentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            DataTable data = GetData(sentence, "CASETABLE");
            DataSet results = new DataSet { Locale = CultureInfo.InvariantCulture };
            results.Tables.Add(data.Copy());

            _customizedColumnService.ConfigureResultList(results, true, filters.ReportFilters.DetailList.Embedded.ParentProcess.Id, EInstanceType.Case, filters.ReportFilters.DetailList.ReportName, credential);
            return results;
        }
    }
}

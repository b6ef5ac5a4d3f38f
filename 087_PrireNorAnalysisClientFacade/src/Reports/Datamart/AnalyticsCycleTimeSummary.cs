/*
 * Builds the cycle-time summary for the closed cases of one workflow, and the case list behind it.
 * GetQuery selects closed cases in the date range and also stores the process's expected duration
 * in a field, which BuildModel later reads; GetQuery therefore has to run on the instance before
 * BuildModel for the expected duration to be filled. BuildModel fills each row's hours, days and
 * months columns, then derives the case count, average, sample standard deviation and on-time
 * count, all in days. GetDetailsQuery separately builds the case list, optionally narrowed to
 * on-time or overdue cases.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using Prirenor.Injection;
using Prirenor.Interfaces;
using Prirenor.UtilCommon;
using PrireNor.Authorization;
using PrireNor.Log;
using PrireNor.WFES.Query;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Globalization;
using System.Linq;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart
{
    /// <inheritdoc />
    ///
    ///<summary>
    /// Allows to resolve the cycle time for a tag
    ///</summary>
    ///
    internal class AnalyticsCycleTimeSummary : QueryResolverBase, IQueryResolver
    {
        /// <summary>
        /// Written by GetQuery and read by BuildModel. It holds the metadata estimate already
        /// multiplied by the schema's days factor, and stays 0 until GetQuery has run on this
        /// instance.
        /// </summary>
        private double _expectedDurationDays;
        private readonly IMetadataHelper _mdHelper;
        /// <summary>
        /// Name of the column that every statistic in BuildModel reads, which is why the summary
        /// figures are in days. Setting it to "hours" or "months" would switch the unit of the
        /// average and the deviation together.
        /// </summary>
        private const string _durationUnit = "days";
        /// <summary>
        /// Decimal places kept when rounding the average, expected duration and deviation; for
        /// example, 1.13541666 becomes 1.1354.
        /// </summary>
        private const int _roundDecimal = 4;

        #region Queries

        /// <summary>
        /// Query used to return the Cycle TIme Analytics
        /// </summary>
        internal const string query = @"   SELECT  c.idCase,
            c.guidCase,
            c.casCreationDate,
            c.casSolutionDate,
            c.casEstimatedSolutionDate,
            c.duration as minutes,
            0.0 as hours,
            0.0 as days,
            0.0 as months
    FROM BADSCLOSEDCASES c
    INNER JOIN BADSWORKFLOW w on w.guidWorkflow = c.guidWorkflow
   {DIMENSION_JOIN}
    WHERE c.idCaseState = 5
    AND c.casSolutionDate >= @dateFrom
    AND c.casSolutionDate <= @dateTo
    AND w.guidWorkflow  = @guidWorkflow
    {DIMENSION_CONDITION} ";

        #endregion Queries

        /// <summary>
        /// Keeps the metadata helper for the expected-duration lookup in GetQuery. The database,
        /// localization, authorization, dimension, detail-list and customized-column services go to
        /// the base class.
        /// </summary>
        public AnalyticsCycleTimeSummary(IMetadataHelper helper, IDatabaseFacadeHelperFactory factory, ILocalizationManager manager, IAuthorizationManager authManager, IFilterDimensionManager dimensionSolver, IDetailListFactory detailListFactory, IConfigurationService configurationService, ICustomizedColumnService customizedColumnService)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
            _mdHelper = helper;
        }

        /// <summary>
        /// Overwrites the hours, days and months columns of every row in place. The values come
        /// from the stored minutes or, when those are null, from the span between the two named
        /// date columns. Each target column is optional and skipped when the table lacks it, but
        /// the minutes column is required.
        /// </summary>
        private void GetDurationsForData(DataTable data, string dateFromColumn, string dateToColumn)
        {
            var hoursColumn = data.Columns.Contains("hours") ? data.Columns["hours"] : null;
            var daysColumn = data.Columns.Contains(_durationUnit) ? data.Columns[_durationUnit] : null;
            var monthsColumn = data.Columns.Contains("months") ? data.Columns["months"] : null;
            var minutesColumn = data.Columns["minutes"];
            foreach (DataRow row in data.Rows)
            {
                double minutes;
                if (row[minutesColumn] == DBNull.Value) // If total minutes is null it means that the process hasn't finished yet
                {
                    // Only reached for rows without a stored duration. Both dates are read with
                    // the invariant culture, and a null date in either column would make this
                    // conversion throw.
                    var startTime = Convert.ToDateTime(row[dateFromColumn], CultureInfo.InvariantCulture);
                    var endTime = Convert.ToDateTime(row[dateToColumn], CultureInfo.InvariantCulture);

                    // Minutes come from the schema helper for the span between the two dates, not
                    // from subtracting the timestamps directly.
                    minutes = WorkingTimeSchemaHelper.GetTimeWorkedWithSchema(startTime, endTime);
                }
                else
                {
                    minutes = Convert.ToDouble(row[minutesColumn], CultureInfo.InvariantCulture);
                }

                // Clear decimal part
                minutes = Math.Floor(minutes);
                // Worked example after the floor: 545.7 minutes becomes 545, which is 9.0833
                // hours; if the schema day is 8 hours, that is 1.1354 days and 0.0378 months.
                var hoursdecimal = minutes / 60;

                if (hoursColumn != null)
                {
                    row[hoursColumn] = hoursdecimal;
                }

                if (daysColumn != null)
                {
                    // Days are counted in schema hours per day, so the same minutes give more days
                    // when the schema day is shorter.
                    row[daysColumn] = (hoursdecimal) / WorkingTimeSchemaHelper.GetHoursDayWithSchema();
                }

                if (monthsColumn != null)
                {
                    // A month is treated as 30 schema days, so for any row months always equals
                    // days divided by 30.
                    row[monthsColumn] = (minutes) / (30 * 60 * WorkingTimeSchemaHelper.GetHoursDayWithSchema());
                }
            }
        }

        /// <summary>
        /// Maps the detail column name to an extra WHERE fragment comparing the solution and
        /// estimated dates. Any other name, including null, gives an empty string, so the detail
        /// list is not narrowed.
        /// </summary>
        private string GetColumnCondition(string columnName)
        {
            string result = String.Empty;

            switch (columnName)
            {
                case "ontime":
                    result = " AND c.casSolutionDate <= c.casEstimatedSolutionDate ";
                    break;

                case "overdue":
                    result = " AND c.casSolutionDate > c.casEstimatedSolutionDate ";
                    break;
            }

            return result;
        }

        #region Overrides

        /// <inheritdoc />
        ///
        /// <summary>
        /// Return the corresponding query for Cycle Time Analytics Report.
        ///</summary>
        /// <param name="parameters">Query parameters</param>
        /// <param name="helper">The corresponding database helper</param>
        /// <param name="credential">Corresponding <see cref="!:ICredential" /> implementation</param>
        /// <returns></returns>
        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            // The cast requires the caller to pass a FilterParameter; any other IQueryParams
            // throws InvalidCastException here.
            var filters = (FilterParameter)parameters;

            // Get the estimated duration of the process
            var estimateDurationActualDays = _mdHelper.GetEstimateDurationByProcess(filters.ReportFilters.Process.Guid);
            // Stored in the field rather than returned, because BuildModel only receives the
            // result table and has no access to the filters.
            _expectedDurationDays = estimateDurationActualDays * WorkingTimeSchemaHelper.GetFactorConversionforDays();

            // Works on a new string, since strings are immutable, so the constant stays intact for
            // later calls. The {DIMENSION_JOIN} and {DIMENSION_CONDITION} placeholders are not
            // replaced anywhere else in this class.
            var querySlq = ApplyFilters(filters, query, "process", true);

            var querySentence = new QuerySentence(querySlq);

            var dateFrom = Convert.ToDateTime(filters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            querySentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));

            // One day is added so the last selected day is covered in full. A DateTo of day D
            // becomes midnight at the start of D+1, and the <= comparison then keeps cases solved
            // at any time on day D.
            var dateTo = Convert.ToDateTime(filters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            querySentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            // The process GUID string must be a valid GUID; otherwise the Guid constructor throws
            // FormatException before any query runs.
            querySentence.Params.Add(new QueryParam("@guidWorkflow", EDataType.Guid, 36, new Guid(filters.ReportFilters.Process.Guid)));

            return querySentence;
        }

        /// <summary>
        /// Build the <see cref="CycleTimeModel"/> with the case information.
        /// </summary>
        /// <param name="data">Results of the query</param>
        /// <returns>Model containing all the cycle time information</returns>
        protected override IModel BuildModel(DataTable data)
        {
            var casesClosed = data.Rows.Count;
            var averageDuration = 0.0d;
            var variance = 0.0d;
            var totalAccomplished = 0;

            // Must run before the statistics below, which read the days column it writes. The two
            // date column names only matter for rows whose minutes are null.
            GetDurationsForData(data, "casCreationDate", "casSolutiondate");
            if (casesClosed > 0)
            {
                // A case counts as accomplished only when it has an estimated date and was solved
                // strictly before it. Cases without an estimate therefore land in Overdue in the
                // pie below.
                totalAccomplished = data.Rows.Cast<DataRow>().Count(row => !UtilCommons.IsNull(row["casEstimatedSolutionDate"]) && Convert.ToDateTime(row["casSolutionDate"], CultureInfo.InvariantCulture) < Convert.ToDateTime(row["casEstimatedSolutionDate"], CultureInfo.InvariantCulture));
                // Averages over every row; for example, durations of 1 and 3 days give 2.
                averageDuration = data.Rows.Cast<DataRow>().Average(row => Convert.ToDouble(row[_durationUnit], CultureInfo.InvariantCulture));

                // Compute sd
                variance = data.Rows.Cast<DataRow>().Sum(row => Math.Pow(Convert.ToDouble(row[_durationUnit], CultureInfo.InvariantCulture) - averageDuration, 2));
            }

            // Sample variance with n-1 in the denominator. For 1 and 3 days, the squared
            // deviations sum to 2, and dividing by 1 gives 2, whose square root on the next line
            // is 1.4142. With fewer than two cases the result is 0.
            var std = (casesClosed < 2) ? 0 : (variance / (Convert.ToDouble(casesClosed) - 1));
            var sd = (casesClosed == 0) ? 0 : Math.Sqrt(std);

            // Resolver model
            var model = new CycleTimeModel
            {
                SummaryTable = new CycleTimeSummary
                {
                    ClosedCases = data.Rows.Count,
                    AverageDuration = Math.Round(averageDuration, _roundDecimal),
                    ExpectedDuration = Math.Round(_expectedDurationDays, _roundDecimal),
                    StardardDeviation = Math.Round(sd, _roundDecimal),
                    TotalAccomplishedCases = totalAccomplished
                },
                CaseState = new CycleTimePie
                {
                    OnTime = totalAccomplished,
                    Overdue = data.Rows.Count - totalAccomplished,
                }
            };

            return model;
        }

        /// <inheritdoc />
        ///  ///
        ///<summary>
        /// Gets the query that's going to generate the detailed list data
        ///</summary>
        /// <param name="parameters">Query parameters</param>
        /// <param name="helper">The corresponding database helper</param>
        /// <param name="credential">Credential of the current user</param>
        /// <returns></returns>
        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var filters = (FilterParameter)parameters;

            // Empty unless the requested column is ontime or overdue. In those cases the
            // {COLUMN_TYPE_CONDITION} placeholder narrows the list by comparing solution and
            // estimated dates.
            string colTypeClause = GetColumnCondition(filters.ReportFilters.DetailList.ColumnName);

            string detailQuery = @"  SELECT {CUSTOMIZED_COLUMNS} 
                                       FROM BADSCLOSEDCASES c 
                                       {DIMENSION_JOIN} 
                                       {CUSTOMIZED_COLUMNS_JOIN} 
                                       WHERE c.guidWorkflow = @processGuid 
                                       {DIMENSION_CONDITION} 
                                       {COLUMN_TYPE_CONDITION} 
                                       AND c.idCaseState = 5 
                                       AND c.casSolutionDate >= @dateFrom 
                                       AND c.casSolutionDate <= @dateTo ";

            var guidProcess = new Guid(filters.ReportFilters.Process.Guid);

            // Dimension filters are applied first; the customized-column and column-type
            // placeholders are then filled by plain string substitution.
            detailQuery = ApplyFilters(filters, detailQuery, "process", true);

            detailQuery = detailQuery.Replace("{CUSTOMIZED_COLUMNS}", CustomizedColumnService.GetCaseListSelectFields(true, guidProcess, filters.ReportFilters.DetailList.ReportName));
            detailQuery = detailQuery.Replace("{CUSTOMIZED_COLUMNS_JOIN}", CustomizedColumnService.GetCaseListCustomizedColumnJoins(guidProcess, CasesType.Both, true, true));
            detailQuery = detailQuery.Replace("{COLUMN_TYPE_CONDITION}", colTypeClause);

            var querySentence = new QuerySentence(detailQuery);
            querySentence.Params.Add(new QueryParam("@processGuid", EDataType.Guid, 36, guidProcess));
            var dateFrom = Convert.ToDateTime(filters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            querySentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));
            var dateTo = Convert.ToDateTime(filters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            querySentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            // The result is copied into a fresh DataSet with the invariant locale. It is then
            // passed, with the report name and credential, to ConfigureResultList as a case list.
            var dtCaseList = GetData(querySentence, "CASETABLE");

            // Return data as a new dataset
            var dsQuery = new DataSet();

            dsQuery.Locale = CultureInfo.InvariantCulture;
            dsQuery.Tables.Add(dtCaseList.Copy());
            CustomizedColumnService.ConfigureResultList(
                dsQuery,
                true,
                guidProcess,
                EInstanceType.Case,
                filters.ReportFilters.DetailList.ReportName,
                credential
            );

            return dsQuery;
        }

        #endregion Overrides
    }
}

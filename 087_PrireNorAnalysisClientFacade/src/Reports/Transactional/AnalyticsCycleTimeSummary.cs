/*
 * Computes a cycle-time summary of closed cases (state 5) for one process and lists those cases on
 * demand. GetQuery fills the summary SQL template with filters, the solution-date window and a
 * duration expression, and stores the expected duration in a field. BuildModel then converts each
 * row's minutes into hours, days and months and derives the average, sample standard deviation and
 * on-time versus overdue counts in days. GetDetailsQuery fills a separate template with customized
 * columns, an optional on-time or overdue condition and the same date window. It returns the rows
 * in a new DataSet.
 */
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using PrireNor.Authorization;
using PrireNor.Defs;
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Prirenor.Settings;
using Prirenor.UtilCommon;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    /// <summary>
    /// CycleTimeSummary implementation
    /// </summary>
    internal class AnalyticsCycleTimeSummary : QueryResolverBase, IQueryResolver
    {
        /// <summary>
        /// Supplies the process's estimated duration, which GetQuery converts into
        /// _expectedDurationDays.
        /// </summary>
        private readonly IMetadataHelper _mdHelper;
        /// <summary>
        /// Set in GetQuery and only read in BuildModel, so the summary reports the value from the
        /// latest GetQuery call on this instance.
        /// </summary>
        private double _expectedDurationDays;
        /// <summary>
        /// Holds the SQL expression that GetQuery substitutes for the {0} slot, so the query
        /// returns it as the "minutes" column.
        /// </summary>
        private string _durationColumnName;
        /// <summary>
        /// Serves both as the name of the result column holding days and as the unit used for the
        /// average and standard deviation.
        /// </summary>
        private const string _durationUnit = "days";
        /// <summary>
        /// Number of decimals kept when rounding the average, expected duration and standard
        /// deviation.
        /// </summary>
        private const int _roundDecimal = 4;

        /// <summary>
        /// Case duration required columns
        /// </summary>
        internal const string query = @"
   SELECT  c.idCase,
            c.casCreationDate,
            c.casSolutionDate,
            c.casEstimatedSolutionDate,
            {0} as minutes,
            0.0 as hours,
            0.0 as days,
            0.0 as months
    FROM VWBA_WFE_WFCASECL c
    INNER JOIN WORKFLOW w on w.idworkflow = c.idworkflow
    {DIMENSION_JOIN}
    WHERE 1=1
    {SOLUTION_DATE_CLAUSE}
    AND idcasestate = 5
    AND w.idWorkflow  = @idWorkflow
    {DIMENSION_CONDITION} ";

        private const string _solutionDateClause = " AND casSolutionDate >= @dateFrom " +
             " AND casSolutionDate <= @dateTo ";
        /// <summary>
        /// Details SQL sentence
        /// </summary>
        internal string detailQuery = @"
  SELECT {CUSTOMIZED_COLUMNS}
   FROM VWBA_WFE_WFCASECL c
   {DIMENSION_JOIN}
   {CUSTOMIZED_COLUMNS_JOIN}
   WHERE c.idWorkflow = @processId
   {DIMENSION_CONDITION}
   {COLUMN_TYPE_CONDITION}
   {SOLUTION_DATE_CLAUSE}
  AND idcasestate = 5
  ORDER BY c.radNumber";

        /// <summary>
        /// Constructor
        /// </summary>
        public AnalyticsCycleTimeSummary([Named("Metadata")] IMetadataHelper helper,
            [Named("Transactional")]IDatabaseFacadeHelperFactory factory,
            ILocalizationManager manager,
            IAuthorizationManager authManager,
            IFilterDimensionManager dimensionSolver,
            IDetailListFactory detailListFactory,
            IConfigurationService configurationService,
            ICustomizedColumnService customizedColumnService)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
            _mdHelper = helper;
        }

        /// <summary>
        /// The setting named "AnalyticsCaseDurationColum" can override the duration column. Only a
        /// null setting falls back to "c.duration"; an empty string is returned as is.
        /// </summary>
        private string GetDurationColumn()
        {
            var durationColumn = CSettingsFactory.Settings["AnalyticsCaseDurationColum"];
            if (durationColumn == null)
            {
                durationColumn = "c.duration";
            }

            return durationColumn;
        }

        /// <summary>
        /// Gets the durations for row data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="dateFromColumn">The date from.</param>
        /// <param name="dateToColumn">The date to.</param>
        private void GetDurationsForData(DataTable data, string dateFromColumn, string dateToColumn)
        {
            // The hours, days and months columns are optional and are skipped when absent. The
            // minutes column is always read, so it must be present.
            var hoursColumn = data.Columns.Contains("hours") ? data.Columns["hours"] : null;
            var daysColumn = data.Columns.Contains(_durationUnit) ? data.Columns[_durationUnit] : null;
            var monthColumn = data.Columns.Contains("months") ? data.Columns["months"] : null;
            var minutesColumn = data.Columns["minutes"];
            var organization = Organization.COrganizationManager.GetInstance().GetUniqueOrganization();

            foreach (DataRow row in data.Rows)
            {
                // A null or zero stored duration is replaced by the working time between the two
                // date columns under the organization's schema. In that case both dates must be
                // convertible.
                var minutes = row[minutesColumn] == DBNull.Value || Convert.ToInt32(row[minutesColumn]) == 0 ?
                    WorkingTimeSchemaHelper.GetTimeWorkedWithSchema(Convert.ToDateTime(row[dateFromColumn], CultureInfo.InvariantCulture), Convert.ToDateTime(row[dateToColumn], CultureInfo.InvariantCulture)) :
                    Convert.ToDouble(row[minutesColumn], CultureInfo.InvariantCulture);

                // Fractional minutes are dropped before any unit is derived, so every derived unit
                // comes from whole minutes.
                minutes = Math.Floor(minutes);
                if (hoursColumn != null)
                {
                    row[hoursColumn] = minutes / 60;
                }

                if (daysColumn != null)
                {
                    // Days are counted in working days. For example, 960 minutes with an 8-hour
                    // schema day gives 960 / (60 * 8) = 2 days, and hours becomes 16.
                    row[daysColumn] = minutes / (60 * WorkingTimeSchemaHelper.GetHoursDayWithSchema(organization));
                }

                if (monthColumn != null)
                {
                    // A month is treated as 30 working days. With the same 960 minutes and 8-hour
                    // day, this gives 960 / 14400 ≈ 0.0667 months.
                    row[monthColumn] = minutes / (30 * 60 * WorkingTimeSchemaHelper.GetHoursDayWithSchema(organization));
                }
            }
        }

        /// <summary>
        /// "ontime" keeps cases solved no later than their estimated date, and "overdue" keeps
        /// cases solved after it. Any other column name yields an empty string, which adds no
        /// condition.
        /// </summary>
        private string GetColumnCondition(string columnName)
        {
            var columValue = string.Empty;
            switch (columnName)
            {
                case "ontime":
                    columValue = " AND casSolutionDate <= casEstimatedSolutionDate ";
                    break;
                case "overdue":
                    columValue = " AND casSolutionDate > casEstimatedSolutionDate ";
                    break;
            }

            return columValue;
        }


        /// <summary>
        /// Gets the query.
        /// </summary>
        /// <param name="parameters">Report parameters</param>
        /// <param name="helper">Database helper</param>
        /// <param name="credential">Query credential</param>
        /// <returns>Sentence and parameters</returns>
        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var filter = (FilterParameter)parameters;
            var processId = filter.ReportFilters.Process.Id;
            var estimatedDuration = _mdHelper.GetEstimateDurationByProcess(processId);
            var organization = Organization.COrganizationManager.GetInstance().GetUniqueOrganization();
            // The stored estimate is multiplied by the organization's conversion factor to give
            // the expected duration in days. BuildModel reports this value later.
            _expectedDurationDays = estimatedDuration * WorkingTimeSchemaHelper.GetFactorConversionforDays(organization);
            _durationColumnName = helper.GetAverageDurationText(GetDurationColumn());

            // ApplyFilters and the solution-date replacement must run before string.Format.
            // Otherwise the remaining {DIMENSION_JOIN}-style placeholders would not be valid
            // format items and Format would throw.
            var sql = ApplyFilters(filter, query, "process", true);
            sql = sql.Replace("{SOLUTION_DATE_CLAUSE}", _solutionDateClause);
            // Fills the only numeric slot, {0}, with the duration expression. The SQL returns it
            // as "minutes" and leaves hours, days and months at 0.0 for GetDurationsForData to
            // fill.
            sql = string.Format(CultureInfo.InvariantCulture, sql, _durationColumnName);
            var sentence = new QuerySentence(sql);

            // Populate parameters
            var paramDateFrom = Convert.ToDateTime(filter.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            sentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, paramDateFrom));

            var paramDateTo = Convert.ToDateTime(filter.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture);
            // Moves the upper bound to the next day so that the inclusive comparison covers the
            // whole final day of the filter range.
            paramDateTo = paramDateTo.AddDays(1);
            sentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, paramDateTo));

            sentence.Params.Add(new QueryParam("@idWorkflow", EDataType.Int, 4, filter.ReportFilters.Process.Id));

            return sentence;
        }

        /// <summary>
        /// Building model
        /// </summary>
        /// <param name="data">Database data</param>
        /// <returns>Model build</returns>
        protected override IModel BuildModel(DataTable data)
        {
            // The Rows.Count captured here decides which statistics run. With no rows, the
            // average, deviation and on-time count stay 0.
            var cases = data.Rows.Count;
            double averageDuration = 0;
            double totalDuration = 0;
            var totalAccomplishedCases = 0;

            // Get duration and diff columns
            GetDurationsForData(data, "casCreationDate", "casSolutiondate");

            // Evaluate if there're rows
            if (cases > 0)
            {
                // A case counts as on time only when it has an estimated date and its solution
                // date is strictly earlier. Rows without an estimate therefore fall into Overdue.
                totalAccomplishedCases = data.Rows.Cast<DataRow>().Count(row => !UtilCommons.IsNull(row["casEstimatedSolutionDate"]) && Convert.ToDateTime(row["casSolutionDate"], CultureInfo.InvariantCulture) < Convert.ToDateTime(row["casEstimatedSolutionDate"], CultureInfo.InvariantCulture));
                averageDuration = data.Rows.Cast<DataRow>().Average(row => Convert.ToDouble(row[_durationUnit], CultureInfo.InvariantCulture));
                // Despite its name, totalDuration holds the sum of squared deviations of each
                // row's days from the average.
                totalDuration = data.Rows.Cast<DataRow>().Sum(row => Math.Pow(Convert.ToDouble(row[_durationUnit], CultureInfo.InvariantCulture) - averageDuration, 2));
            }

            // This is the sample variance, which divides by n - 1, so it is 0 for fewer than two
            // cases. For example, days of 1 and 3 give an average of 2, squared deviations summing
            // to 2, a variance of 2 and a deviation of about 1.4142.
            var variance = cases < 2 ? 0 :
                totalDuration / (Convert.ToDouble(cases) - 1);
            var standardDeviation = cases == 0 ? 0 : Math.Sqrt(variance);


            // Populate model
            var response = new CycleTimeModel();
            response.SummaryTable = new CycleTimeSummary();
            response.SummaryTable.ClosedCases = data.Rows.Count;
            response.SummaryTable.AverageDuration = Math.Round(averageDuration, _roundDecimal);
            response.SummaryTable.ExpectedDuration = Math.Round(_expectedDurationDays, _roundDecimal);
            response.SummaryTable.StardardDeviation = Math.Round(standardDeviation, _roundDecimal);
            response.SummaryTable.TotalAccomplishedCases = totalAccomplishedCases;

            response.CaseState = new CycleTimePie();
            response.CaseState.OnTime = totalAccomplishedCases;
            // Overdue is every closed case not counted as on time, so OnTime plus Overdue always
            // equals ClosedCases.
            response.CaseState.Overdue = data.Rows.Count - totalAccomplishedCases;

            return response;
        }

        /// <summary>
        /// Gets the details query.
        /// </summary>
        /// <param name="parameters">Report parameeters</param>
        /// <param name="helper">Database helper</param>
        /// <param name="credential">Query credential</param>
        /// <returns>Sentence and parameters</returns>
        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var filter = (FilterParameter)parameters;

            //BoolColumn condition
            var columnCondition = this.GetColumnCondition(filter.ReportFilters.DetailList.ColumnName);

            // detailQuery is an instance field used as a template; the placeholders are filled
            // in on a local copy so each call starts from the unmodified template.
            var detailSql = ApplyFilters(filter, this.detailQuery, "process", true);
            // The detail query reuses the summary's solution-date clause, so both lists cover the
            // same window.
            detailSql = detailSql.Replace("{SOLUTION_DATE_CLAUSE}", _solutionDateClause);

            // Selected fields come from the customized-column configuration for this process and
            // report name. The detail columns therefore vary by report.
            detailSql = detailSql.Replace("{CUSTOMIZED_COLUMNS}", this.CustomizedColumnService.GetCaseListSelectFields(true, filter.ReportFilters.Process.Id, filter.ReportFilters.DetailList.ReportName));
            // Supplies the joins that the customized columns need. These may introduce a workflow
            // alias that RemoveDuplicatedTableAliasWorkflow later reconciles.
            detailSql = detailSql.Replace("{CUSTOMIZED_COLUMNS_JOIN}", this.CustomizedColumnService.GetCaseListCustomizedColumnJoins(filter.ReportFilters.Process.Id, CasesType.Both, true, true));
            // Replace columtType condition
            detailSql = detailSql.Replace("{COLUMN_TYPE_CONDITION}", columnCondition);

            //Replace joins for duplicated table alias
            detailSql = RemoveDuplicatedTableAliasWorkflow(detailSql);
            // The sentence gets @processId, @dateFrom and @dateTo, matching the placeholders that
            // the filled template uses.
            var sentence = new QuerySentence(detailSql);

            //Populate parameters
            sentence.Params.Add(new QueryParam("@processId", EDataType.Int, 4, filter.ReportFilters.Process.Id));

            var paramDateFrom = Convert.ToDateTime(filter.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            sentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, paramDateFrom));

            var paramDateTo = Convert.ToDateTime(filter.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture);
            // Moves the upper bound to the next day, as in GetQuery, so the last selected day is
            // fully included.
            paramDateTo = paramDateTo.AddDays(1);
            sentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, paramDateTo));

            var caseTable = this.GetData(sentence, "CASETABLE");

            var result = new DataSet();
            result.Locale = CultureInfo.InvariantCulture;
            // The fetched table is added as a copy, so the returned DataSet owns its own table,
            // which ConfigureResultList then adjusts.
            result.Tables.Add(caseTable.Copy());
            this.CustomizedColumnService.ConfigureResultList(result, true, filter.ReportFilters.Process.Id, EInstanceType.Case, filter.ReportFilters.DetailList.ReportName, credential);

            //Return results
            return result;
        }
    }
}

/*
 * Produces the stopwatch cycle-time summary report and its case drill-down from GRPHASEINSTANCE.
 * GetQuery and GetDetailsQuery both first build any missing instances for the calling user. Each
 * then fills the placeholders of a SQL template and binds user and date parameters. The summary
 * query merges two branches with UNION ALL and sums them per stopwatch; BuildModel turns the sums
 * into percentages and SLA-formatted durations. BuildQueryForDetailList narrows the drill-down by
 * day bucket and by on-time or overdue status, using the same column names the summary returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using PrireNor.Defs;
using Prirenor.DA.Defs;
using Prirenor.BusinessEntities.Analysis;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    internal class StopwatchCycleTimeSummary : QueryResolverBase, IQueryResolver
    {
        /// <summary>
        /// The first branch yields counts and duration statistics with onTime set to 0. The second
        /// branch yields only the count of instances within the SLA, with every other figure 0.
        /// Summing per stopwatch merges the two, so SLA and the statistics come from the first
        /// branch alone. For example, 10 instances of which 7 have durationMinutes &lt;= cphSLA
        /// give instances 10, ontime 7 and overdue 3. An instance is counted only when both its
        /// dateFrom and its dateTo fall inside the range.
        /// </summary>
        internal const string query = "   SELECT "
                                   + "  idCustomPhase id, "
                                   + "  cphName stopwatch, "
                                   + "  cphDisplayName stopwatchDisplayName, "
                                   + "  SUM(instances) instances, "
                                   + "  SUM(onTime) ontime, "
                                   + "  SUM(instances)-SUM(onTime) overdue, "
                                   + "  SUM(cphSLA) SLA, "
                                   + "  SUM(minDuration) mindur, "
                                   + "  SUM(maxDuration) maxdur, "
                                   + "  SUM(average) avgdur, "
                                   + "  SUM(stdevDuration) stdev "
                                   + "  FROM (( "
                                   + "        SELECT cph.idCustomPhase, "
                                   + "                cphName, cphDisplayName, "
                                   + "                COUNT(*) instances, "
                                   + "                0 onTime, cphSLA, "
                                   + "                MIN(durationMinutes) minDuration, "
                                   + "                MAX(durationMinutes) maxDuration, "
                                   + "                {AVERAGE_CLAUSE} average, "
                                   + "                {STDDEV_CLAUSE} stdevDuration "
                                   + "        FROM GRPHASEINSTANCE c "
                                   + "        INNER JOIN GRCUSTOMPHASE cph ON cph.idCustomPhase = c.idCustomPhase "
                                   + "        INNER JOIN Task t ON t.idTask = cph.idTaskTo "
                                   + "        {DIMENSION_JOIN} "
                                   + "        WHERE cph.idUser = @userId "
                                   + "        {DIMENSION_CONDITION} "
                                   + "        AND dateFrom >= @dateFrom "
                                   + "        AND dateTo <= @dateTo "
                                   + "        {STOPWATCH_CONDITION} "
                                   + "        {WORKFLOW_CONDITION} "
                                   + "        GROUP BY cph.idCustomPhase, cphName, cphDisplayName, cphSLA "
                                   + "    ) "
                                   + " UNION ALL"
                                   + "  ( "
                                   + "        SELECT cph.idCustomPhase, "
                                   + "        cphName, cphDisplayName, "
                                   + "        0, "
                                   + "        COUNT(*) onTime, "
                                   + "        0, 0, 0, 0, 0 "
                                   + "        FROM GRPhaseinstance c "
                                   + "        INNER JOIN GRCUSTOMPHASE cph ON cph.idCustomPhase = c.idCustomPhase "
                                   + "        INNER JOIN Task t ON t.idTask = cph.idTaskTo "
                                   + "        {DIMENSION_JOIN} "
                                   + "        WHERE cph.idUser = @userId "
                                   + "        {DIMENSION_CONDITION} "
                                   + "        AND dateFrom >= @dateFrom "
                                   + "        AND dateTo <= @dateTo "
                                   + "        {STOPWATCH_CONDITION} "
                                   + "        {WORKFLOW_CONDITION} "
                                   + "        AND c.durationMinutes <= cph.cphSLA "
                                   + "        GROUP BY cph.idCustomPhase, cphName, cphDisplayName "
                                   + "    )) SUBQUERY "
                                   + " GROUP BY cphName, idCustomPhase, cphDisplayName "
                                   + " ORDER BY cphName ";

        public StopwatchCycleTimeSummary(IDatabaseFacadeHelperFactory factory,
                        ILocalizationManager manager,
                        IAuthorizationManager authManager,
                        IFilterDimensionManager dimensionSolver,
                        IDetailListFactory detailListFactory,
                        IConfigurationService configurationService,
                        ICustomizedColumnService customizedColumnService)
                        : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService) 
        {
        }

        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var reportParameters = (FilterParameter)parameters;
            
            //Build Stopwatch instances if they are not already built
            var stopwatchCalculator = new StopwatchBuildInstances();
            // Instances must exist before the query runs. This call adds only the user's missing
            // ones, and it adds nothing if another build holds the same lock.
            stopwatchCalculator.BuildNewInstancesForuser(credential.UserId);

            string sentence = query;

            // Dimension placeholders are left to ApplyFilters, and the other tokens are replaced
            // below. Each token appears in both union branches, and string.Replace substitutes
            // every occurrence.
            sentence = this.ApplyFilters(reportParameters, sentence, "process", true);

            //--stopwatch filter. Stopwatch filter could be null in some reports
            sentence = reportParameters.ReportFilters.Sensor != null && reportParameters.ReportFilters.Sensor.Id.HasValue
                           ? sentence.Replace("{STOPWATCH_CONDITION}", " AND cph.idCustomPhase = " + reportParameters.ReportFilters.Sensor.Id)
                           : sentence.Replace("{STOPWATCH_CONDITION}", string.Empty);

            //-- Replace workflow condition
            sentence = reportParameters.ReportFilters.Process == null
                           ? sentence.Replace("{WORKFLOW_CONDITION}", string.Empty)
                           : sentence.Replace("{WORKFLOW_CONDITION}", " AND t.idWorkflow = " + reportParameters.ReportFilters.Process.Id);

            // The helper supplies the average and standard deviation expressions over
            // durationMinutes for the database in use.
            sentence = sentence.Replace("{AVERAGE_CLAUSE}", helper.GetAverageClause("durationMinutes"));
            sentence = sentence.Replace("{STDDEV_CLAUSE}", helper.GetStdDevClause("durationMinutes"));

            var result = new QuerySentence(sentence);
            result.Params.Add(new QueryParam("@userId", EDataType.Int, 4, credential.UserId));
            var dateFrom = Convert.ToDateTime(
                reportParameters.ReportFilters.Time.DateFrom,
                CultureInfo.InvariantCulture);

            result.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));

            // One day is added so that instances ending at any time on the selected last day still
            // pass dateTo <= @dateTo. Both dates are parsed with the invariant culture.
            var dateTo = Convert.ToDateTime(
                reportParameters.ReportFilters.Time.DateTo,
                CultureInfo.InvariantCulture)
                .AddDays(1);

            result.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            return result;
        }

        protected override IModel BuildModel(DataTable data)
        {
            // Percentages divide by instances and round to two decimals, so 7 of 10 on time gives
            // "70%" and "30%". instances is never 0 here, because the second branch applies the
            // first branch's filters plus one more, so a row exists only when the first branch
            // counted something. A null stdev gives 0. Otherwise the stdev in minutes is divided
            // by 60 times the schema hours, so 240 with 8 hours gives 0.5.
            return new StopwatchSummaryModel()
            {
                List = data.Rows.Cast<DataRow>().Select(row => new StopwatchSummaryItem()
                {
                    Id = Convert.ToInt32(row["id"]),
                    Name = row["stopwatch"].ToString(),
                    DisplayName = row["stopwatchDisplayName"].ToString(),
                    Counts = Convert.ToInt32(row["instances"]),
                    OnTime = Math.Round((Convert.ToDouble(row["ontime"]) / Convert.ToDouble(row["instances"]) * 100), 2) + "%",
                    Overdue = Math.Round((Convert.ToDouble(row["overdue"]) / Convert.ToDouble(row["instances"]) * 100), 2) + "%",
                    Sla = SlaModel.Load(Convert.ToInt32(row["sla"])),
                    MinDuration = SlaModel.Load(Convert.ToInt32(row["mindur"])),
                    MaxDuration = SlaModel.Load(Convert.ToInt32(row["maxdur"])),
                    AverageDuration = SlaModel.Load(Convert.ToInt32(row["avgdur"])),
                    StandardDeviation = Prirenor.UtilCommon.UtilCommons.IsNull(row["stdev"]) ? 0 : Convert.ToDouble(row["stdev"]) / (WorkingTimeSchemaHelper.GetHoursDayWithSchema(null) * 60)
                }).ToList()
            };
        }

        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var reportParameters = (FilterParameter)parameters;

            //Validate if stopwatch instances have been built
            var stopwatchCalculator = new StopwatchBuildInstances();
            // Runs the same instance build as GetQuery, so the drill-down sees current data even
            // when it is requested first.
            stopwatchCalculator.BuildNewInstancesForuser(credential.UserId);

            var sentence = new QuerySentence(this.BuildQueryForDetailList(reportParameters));
            // The drill-down requires Sensor and Process to be set: Sensor.Id binds @stopwatchId,
            // and Process.Id selects the customized columns.
            sentence.Params.Add(new QueryParam("@stopwatchId", EDataType.Int, 4, reportParameters.ReportFilters.Sensor.Id));

            var dateFrom = Convert.ToDateTime(
                reportParameters.ReportFilters.Time.DateFrom,
                CultureInfo.InvariantCulture);

            sentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));

            // As in GetQuery, one day is added to include the whole last day. Here only the
            // instance's dateTo is tested against the range.
            var dateTo = Convert.ToDateTime(
                reportParameters.ReportFilters.Time.DateTo,
                CultureInfo.InvariantCulture)
                .AddDays(1);

            sentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            DataTable data = GetData(sentence, "CASETABLE");

            DataSet result = new DataSet();
            // A copy is added instead of the table itself because a DataTable can belong to only
            // one DataSet.
            result.Tables.Add(data.Copy());

            //-- Use the customized column configuration for the detail list
            this.CustomizedColumnService.ConfigureResultList(result, true, reportParameters.ReportFilters.Process.Id, EInstanceType.Case, reportParameters.ReportFilters.DetailList.ReportName, credential);

            return result;
        }

        private string BuildQueryForDetailList(FilterParameter filters)
        {
            // The same select runs against VWBA_WFE_WFCASE and VWBA_WFE_WFCASECL and the results
            // are unioned. The outer order by radNumber needs the customized select fields to
            // produce a column with that name.
            string query = "   select * from (   SELECT {CUSTOMIZED_COLUMNS} "
                         + "   FROM VWBA_WFE_WFCASE c "
                         + "   INNER JOIN GRPHASEINSTANCE pi ON c.idCase = pi.idCase "
                         + "   INNER JOIN GRCUSTOMPHASE cp ON pi.idCustomPhase = cp.idCustomPhase "
                         + "   {DIMENSION_JOIN} "
                         + "   {CUSTOMIZED_COLUMNS_JOIN} "
                         + "   WHERE pi.idCustomPhase = @stopwatchId "
                         + "   AND pi.dateTo >= @dateFrom "
                         + "   AND pi.dateTo <= @dateTo "
                         + "   {DAYS_CONDITION} "
                         + "  {COLUMN_TYPE_CONDITION} "
                         + "  {DIMENSION_CONDITION} "
                         + "   UNION ALL "
                         + "   SELECT {CUSTOMIZED_COLUMNS} "
                         + "   FROM VWBA_WFE_WFCASECL c "
                         + "   INNER JOIN GRPHASEINSTANCE pi ON c.idCase = pi.idCase "
                         + "   INNER JOIN GRCUSTOMPHASE cp ON pi.idCustomPhase = cp.idCustomPhase "
                         + "   {DIMENSION_JOIN} "
                         + "   {CUSTOMIZED_COLUMNS_JOIN} "
                         + "   WHERE pi.idCustomPhase = @stopwatchId "
                         + "   AND pi.dateTo >= @dateFrom "
                         + "   AND pi.dateTo <= @dateTo "
                         + "   {DAYS_CONDITION} "
                         + "  {COLUMN_TYPE_CONDITION} "
                         + "   {DIMENSION_CONDITION} "
                         + "   ) s order by radNumber";

            //-- Build days consition
            string condition = string.Empty;
            // A null or negative DayCount adds no day filter.
            if (filters.ReportFilters.DetailList.DayCount != null && filters.ReportFilters.DetailList.DayCount >= 0)
            {
                // The duration is converted to whole days with the working-time factor and
                // compared with DayCount. A DayCount of 7 uses >=, so it covers every instance of
                // seven days or more. Any other value needs an exact match, so 3 gives "= 3".
                condition = " AND CAST ((durationMinutes * {WORKING_TIME_SCHEMA}) AS INTEGER) {COMPARISON_TYPE} {NUMBER_OF_DAYS} ";

                // The invariant culture keeps a dot as the decimal separator inside the SQL
                // literal.
                condition = condition.Replace("{WORKING_TIME_SCHEMA}", WorkingTimeSchemaHelper.GetFactorConversionforDays(null).ToString(CultureInfo.InvariantCulture));
                condition = condition.Replace("{NUMBER_OF_DAYS}", filters.ReportFilters.DetailList.DayCount.ToString());
                condition = condition.Replace("{COMPARISON_TYPE}", filters.ReportFilters.DetailList.DayCount == 7 ? ">=" : "=");
            }

            //--  Build on-time/mired condition
            string automationClause;
            // "ontime" and "overdue" are the summary's column names, so the clicked column picks
            // instances within or beyond the SLA using the summary's comparison. Any other column
            // keeps all instances.
            switch (filters.ReportFilters.DetailList.ColumnName)
            {
                case "ontime":
                    automationClause = " AND pi.durationMinutes <= cp.cphSLA ";
                    break;
                case "overdue":
                    automationClause = " AND pi.durationMinutes > cp.cphSLA ";
                    break;
                default:
                    automationClause = string.Empty;
                    break;
            }

            //--Add customized columns
            var selectFields = this.CustomizedColumnService.GetCaseListSelectFields(true, filters.ReportFilters.Process.Id, filters.ReportFilters.DetailList.ReportName);

            // Every placeholder appears in both union branches, and Replace substitutes all
            // occurrences.
            query = this.ApplyFilters(filters, query, "process", true);
            query = query.Replace("{CUSTOMIZED_COLUMNS}", selectFields);
            query = query.Replace("{CUSTOMIZED_COLUMNS_JOIN}", this.CustomizedColumnService.GetCaseListCustomizedColumnJoins(filters.ReportFilters.Process.Id, CasesType.Both, true, true));
            query = query.Replace("{DAYS_CONDITION}", condition);
            query = query.Replace("{COLUMN_TYPE_CONDITION}", automationClause);
            return query;
        }
    }
}

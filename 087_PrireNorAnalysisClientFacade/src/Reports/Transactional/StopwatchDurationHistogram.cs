/*
 * Builds the duration histogram of one stopwatch: how many of the user's instances ended in the
 * date range, grouped by whole working days. GetQuery converts durationMinutes to days inside SQL.
 * When a sensor id is given, GetQuery also loads the stopwatch into _stopwatch for BuildModel to
 * read, so GetQuery must run first on the same instance. BuildModel passes the rows through
 * StopwatchLevelHelper, reads back its "unit_" columns as day buckets and adds the SLA expressed
 * in days. Detail lists are not supported.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using Prirenor.BusinessEntities.Analysis;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    internal class StopwatchDurationHistogram : QueryResolverBase, IQueryResolver
    {
        /// <summary>
        /// Assigned by GetQuery only when a sensor id is given, and read by BuildModel.
        /// </summary>
        private Prirenor.BusinessEntities.Analysis.Stopwatch _stopwatch;
        
        /// <summary>
        /// Rows are grouped by the integer day value. With a factor of 1/480, an instance of 960
        /// minutes lands in bucket 2. Only dateTo is tested against the range.
        /// </summary>
        private const string query = "   SELECT  cph.idCustomPhase, "
                                   + "           CAST((durationMinutes * {TIME_CONVERSION}) AS integer) AS duration, "
                                   + "           COUNT(*) instanceCount "
                                   + "   FROM GRPHASEINSTANCE c "
                                   + "   INNER JOIN GRCUSTOMPHASE cph ON cph.idCustomPhase = c.idCustomPhase "
                                   + "   INNER JOIN Task t ON t.idTask = cph.idTaskTo " 
                                   + "   {DIMENSION_JOIN} "
                                   + "   WHERE cph.idUser = @userId "
                                   + "   {DIMENSION_CONDITION} "
                                   + "   AND dateTo >= @dateFrom "
                                   + "   AND dateTo <= @dateTo "
                                   + "   {STOPWATCH_CONDITION} "
                                   + "   GROUP BY cph.idCustomPhase, CAST((durationMinutes * {TIME_CONVERSION}) AS integer) "
                                   + "   ORDER BY cph.idCustomPhase ";

        public StopwatchDurationHistogram(IDatabaseFacadeHelperFactory factory,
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
            // The factor is 1 divided by 60 times the schema hours per day, so 8 hours gives 1/480
            // and multiplying minutes by it gives working days.
            var hourToDays = 1 / Convert.ToDouble((60 * WorkingTimeSchemaHelper.GetHoursDayWithSchema(null)));

            string sentence = query;
            sentence = this.ApplyFilters(reportParameters, sentence, "process", true);

            // Sensor must not be null here; only its Id decides whether the stopwatch condition is
            // added.
            sentence = reportParameters.ReportFilters.Sensor.Id != null
                           ? sentence.Replace("{STOPWATCH_CONDITION}",
                                              " AND cph.idCustomPhase = " +
                                              reportParameters.ReportFilters.Sensor.Id)
                           : sentence.Replace("{STOPWATCH_CONDITION}", string.Empty);

            if (reportParameters.ReportFilters.Sensor.Id.HasValue)
            {
                _stopwatch = Prirenor.DataServices.DataContext.Analysis.GetStopwatch(reportParameters.ReportFilters.Sensor.Id.Value);
            }
            
            // The invariant culture keeps the factor's decimal separator a dot in the SQL text.
            sentence = sentence.Replace("{TIME_CONVERSION}", hourToDays.ToString(CultureInfo.InvariantCulture));

            var result = new QuerySentence(sentence);
            result.Params.Add(new QueryParam("@userId", EDataType.Int, 4, credential.UserId));

            var dateFrom = Convert.ToDateTime(
                reportParameters.ReportFilters.Time.DateFrom,
                CultureInfo.InvariantCulture);

            result.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));

            // One day is added so that instances ending on the last selected day are included.
            var dateTo = Convert.ToDateTime(
                reportParameters.ReportFilters.Time.DateTo,
                CultureInfo.InvariantCulture)
                .AddDays(1);

            result.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            return result;
        }

        protected override IModel BuildModel(DataTable data)
        {
            // Without a sensor id no stopwatch was loaded, so there is no histogram to build.
            if (_stopwatch == null)
            {
                return new StopWatchDurationHistogramModel();
            }

            var stopwatchLevelHelper = new StopwatchLevelHelper();
            // The helper receives the grouped rows together with the single stopwatch. Its first
            // row is read below through columns whose names start with "unit_".
            var table = stopwatchLevelHelper.GetLevelOfServicesTable(data, new List<Prirenor.BusinessEntities.Analysis.Stopwatch> {_stopwatch}, true);

            var result = new DataTable();
            result.Columns.Add("units", typeof (int));
            result.Columns.Add("caseCount", typeof(int));

            foreach (DataColumn column in table.Columns)
            {
                const string phasePrefix = "unit_";
                var columnName = column.ColumnName;
                // Only "unit_" columns are buckets. The name's suffix is the day count, and row 0
                // holds the case count, so "unit_3" holding 12 gives Days 3 and 12 stopwatches.
                // The name is lowercased before comparing, so "UNIT_3" matches as well.
                if (columnName.ToLower().StartsWith(phasePrefix))
                {
                    var units = Convert.ToInt32(columnName.Substring(phasePrefix.Length));
                    var caseCount = Convert.ToInt32(table.Rows[0][columnName]);

                    result.Rows.Add(new object[] { units, caseCount });
                }
            }

            var stopWatchDurationHistogramModel = new StopWatchDurationHistogramModel();

            foreach (DataRow row in result.Rows)
            {
                var item = new StopwatchDurationHistogramItem
                    {
                        StopwatchCount = Convert.ToInt32(row["caseCount"]),
                        Days = Convert.ToInt32(row["units"])
                    };

                stopWatchDurationHistogramModel.Items.Add(item);
            }

            // ExpectedDuration is the SLA converted to days with the same factor as the query,
            // rounded to two decimals. An SLA of 600 minutes at 8 hours gives 1.25.
            var hourToDays = 1 / Convert.ToDouble(60 * WorkingTimeSchemaHelper.GetHoursDayWithSchema(null));
            stopWatchDurationHistogramModel.ExpectedDuration = Math.Round((_stopwatch.SLA * hourToDays), 2);
            return stopWatchDurationHistogramModel;
        }

        protected override DataSet GetDetailsQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            // This report has no drill-down, so any request for one throws.
            throw new NotSupportedException();
        }

    }
}

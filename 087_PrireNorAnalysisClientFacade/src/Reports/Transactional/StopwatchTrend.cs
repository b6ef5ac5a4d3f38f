/*
 * Builds two stopwatch reports from phase instances. StopwatchTrend does all its reading in
 * GetQuery: it runs two filtered queries through StopwatchTrendHelper, keeps the tables and the
 * period in fields, and returns an empty clause. Its BuildModel therefore ignores the table
 * argument and turns the stored rows into per-date duration, activation and closing trends via
 * TrendHelper. StopwatchLevelOfService instead returns a real query that groups instances by
 * stopwatch and by duration in business days, and it collects the matching stopwatch definitions
 * in a list. Its BuildModel passes both to StopwatchLevelHelper and then captions the duration
 * columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Threading.Tasks;
using PrireNor.Analysis.ClientFacade.Reports.Transactional;
using PrireNor.Defs;
using Prirenor.DA.Defs;
using Prirenor.BusinessEntities.Analysis;
using Prirenor.DataServices;
using Prirenor.DataServices.Analysis;
using PrireNor.Organization;
using Prirenor.Settings;
using Prirenor.DataServices.Organization;
using Newtonsoft.Json;
using PrireNor.Log;
using PrireNor.Defs.AppDomains.Interfaces;
namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    internal class StopwatchTrend : QueryResolverBase, IQueryResolver
    {
        /// <summary>
        /// Set by GetQuery and read by BuildModel, so both methods must run on the same instance in
        /// that order.
        /// </summary>
        private DataTable _activationsData;
        private DataTable _closingDurationsData;
        private DateTime _dateFrom;
        private DateTime _dateTo;

        /// <summary>
        /// Start times of the phase instances that began in the period; they become the activation
        /// counts.
        /// </summary>
        internal const string queryActivations = @"
   SELECT dateFrom
    FROM GRPhaseInstance c
    {DIMENSION_JOIN}
    WHERE idCustomPhase = @stopwatchId
    {DIMENSION_CONDITION}
    AND dateFrom >= @dateFrom
    AND dateFrom <= @dateTo ";
        
        /// <summary>
        /// Filters on dateFrom like the activation query, so closings and durations are taken only
        /// from instances that started in the period, even when their dateTo falls outside it.
        /// </summary>
        internal const string queryClosingAndDurations = @"
   SELECT dateTo, durationMinutes
    FROM GRPhaseInstance c
    {DIMENSION_JOIN}
    WHERE idCustomPhase = @stopwatchId
    {DIMENSION_CONDITION}
    AND dateFrom >= @dateFrom
    AND dateFrom <= @dateTo ";

        public StopwatchTrend(IDatabaseFacadeHelperFactory factory,
                               ILocalizationManager manager,
                               IAuthorizationManager authManager,
                               IFilterDimensionManager dimensionSolver,
                               IDetailListFactory detailListFactory,
                               IConfigurationService configurationService,
                               ICustomizedColumnService customizedColumnService)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService) { }

        private DataTable GetDataTable(FilterParameter filters, string query)
        {
            query = ApplyFilters(filters, query,"process",  true);

            var helper = new StopwatchTrendHelper(query);

            helper.AddParam(new QueryParam("@stopwatchId", EDataType.Int, 4, filters.ReportFilters.Sensor.Id));

            var dateFrom = Convert.ToDateTime(filters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            helper.AddParam(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));

            var dateTo = Convert.ToDateTime(filters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            helper.AddParam(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            return helper.GetDataFromQuery();
        }

        /// <summary>
        /// Keeps each end time and its duration in minutes at the same index of the DateSeries.
        /// </summary>
        private DateSeries GetSeriesForClosingsAndDurations(DataTable data)
        {
            var eventSeries = new DateSeries();

            foreach (DataRow row in data.Rows)
            {
                eventSeries.Add(Convert.ToDateTime(row["dateTo"]), Convert.ToInt32(row["durationMinutes"]));
            }
            return eventSeries;
        }

        private List<DateTime> GetSeriesForActivations(DataTable data)
        {
            var eventSeries = new List<DateTime>();
            foreach (DataRow row in data.Rows)
            {
                eventSeries.Add(Convert.ToDateTime(row["dateFrom"]));
            }
            return eventSeries;
        }

        /// <summary>
        /// Performs the data reads as a side effect; the returned sentence carries only the
        /// helper's empty clause.
        /// </summary>
        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var builder = new StopwatchBuildInstances();
            builder.BuildNewInstancesForuser(credential.UserId);

            var filters = (FilterParameter)parameters;

            _activationsData = GetDataTable(filters, queryActivations);
            _closingDurationsData = GetDataTable(filters, queryClosingAndDurations);
            _dateFrom = Convert.ToDateTime(filters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            _dateTo = Convert.ToDateTime(filters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture);
            return new QuerySentence(helper.GetEmptyClause());
        }

        protected override IModel BuildModel(DataTable data)
        {
            var activations = GetSeriesForActivations(_activationsData);
            var closingsAndDurations = GetSeriesForClosingsAndDurations(_closingDurationsData);

            // Factor that turns minutes into business days: with 8 working hours a day it is
            // 1/480, so 960 minutes become 2 days.
            var percentageOfBusinessDay = 1.0 / Convert.ToDouble(60d * WorkingTimeSchemaHelper.GetHoursDayWithSchema(null));

            var trendHelper = new TrendHelper(_dateFrom, _dateTo);
            // All three Build calls share one TrendHelper range. The loop below indexes
            // activationsByDate and closingsByDate by the position in durations, so the three
            // results must line up bucket for bucket.
            var durations = trendHelper.Build(closingsAndDurations.GetDateSeries(), closingsAndDurations.GetDurationSeries());
            var activationsByDate = trendHelper.Build(activations);
            var closingsByDate = trendHelper.Build(closingsAndDurations.GetDateSeries());

            var model = new DurationTrendModel();
            model.Range = trendHelper.GetDateRange(_dateFrom, _dateTo);

            var durationsTrend = new List<DurationTrendItem>();
            var activationVsClosingTrend = new List<ActivationVsClosingTrendItem>();

            for (var i = 0; i < durations.Count; i++)
            {
                var item = durations[i];

                var duration = new DurationTrendItem();
                duration.Date = DateModel.Load(item.Date);
                // TotalDuration is multiplied by the minutes-to-days factor and rounded to two
                // decimals.
                duration.Duration = Math.Round(item.TotalDuration * percentageOfBusinessDay, 2);
                durationsTrend.Add(duration);

                var activationVsClosing = new ActivationVsClosingTrendItem();
                activationVsClosing.Date = DateModel.Load(item.Date);
                // Activations are counted by start time and closings by end time, so one instance
                // can land in different buckets for each.
                activationVsClosing.Activations = activationsByDate[i].Count;
                activationVsClosing.Closings = closingsByDate[i].Count;
                activationVsClosingTrend.Add(activationVsClosing);
            }

            model.DurationTrend = durationsTrend;
            model.ActivationVsClosingTrend = activationVsClosingTrend;
            return model;
        }
    }

    internal class StopwatchLevelOfService : QueryResolverBase, IQueryResolver
    {
        /// <summary>
        /// Filled by GetQuery and consumed by BuildModel; it is only ever appended to, never
        /// cleared.
        /// </summary>
        private readonly List<Stopwatch> _stopwatches;

        /// <summary>
        /// {TIME_CONVERSION} becomes the minutes-to-business-days factor, so each row counts the
        /// instances per stopwatch per integer day bucket. Unlike the trend queries, both dateFrom
        /// and dateTo must lie in the period.
        /// </summary>
        private const string query = @"
   SELECT  cph.idCustomPhase,
            CAST((durationMinutes * {TIME_CONVERSION}) AS integer) AS duration,
            COUNT(*) instanceCount
            
    FROM GRPHASEINSTANCE c
    INNER JOIN GRCUSTOMPHASE cph ON cph.idCustomPhase = c.idCustomPhase
    INNER JOIN Task t ON t.idTask = cph.idTaskTo
    {DIMENSION_JOIN}
    WHERE cph.idUser = @userId
    {DIMENSION_CONDITION}
    AND dateFrom >= @dateFrom
    AND dateTo <= @dateTo
    {STOPWATCH_CONDITION}
    {WORKFLOW_CONDITION}
    GROUP BY cph.idCustomPhase, CAST((durationMinutes * {TIME_CONVERSION}) AS integer)
    ORDER BY cph.idCustomPhase ";

        public StopwatchLevelOfService(IDatabaseFacadeHelperFactory factory,
                               ILocalizationManager manager,
                               IAuthorizationManager authManager,
                               IFilterDimensionManager dimensionSolver,
                               IDetailListFactory detailListFactory,
                               IConfigurationService configurationService,
                               ICustomizedColumnService customizedColumnService)
            : base(factory, manager, authManager, dimensionSolver, detailListFactory, customizedColumnService)
        {
            _stopwatches = new List<Stopwatch>();
        }

        /// <summary>
        /// Treats every column from index 3 on as a duration bucket and returns its count and its
        /// share of the row's bucket total. For counts 2, 6 and 2 the total is 10, giving 20, 60
        /// and 20 percent. A zero total gives 0 for every share instead of dividing.
        /// </summary>
        private List<ValueItem> GetValuesList(DataColumnCollection column, DataRow row)
        {
            var values = new List<ValueItem>();
            int rowSum = 0;

            for (int j = 3; j < column.Count; j++)
            {
                rowSum += Convert.ToInt32(row[j]);
            }

            for (int i = 3; i < column.Count; i++)
            {
                var item = new ValueItem
                {
                    ColumnName = column[i].Caption,
                    Value = Convert.ToInt32(row[i], CultureInfo.InvariantCulture),
                    Percentage = rowSum == 0
                                     ? 0d
                                     : Math.Round(
                                         (Convert.ToDouble(row[i], CultureInfo.InvariantCulture) / rowSum) * 100d, 2)
                };
                values.Add(item);
            }
            return values;
        }

        protected override QuerySentence GetQuery(IQueryParams parameters, IDatabaseHelper helper, ICredential credential)
        {
            var filters = (FilterParameter)parameters;
            var organization = COrganizationManager.GetInstance().GetUniqueOrganization();
            // Factor from minutes to business days, based on the unique organization's hours per
            // day; for example, 8 hours gives 1/480.
            var percentageOfBusinessDay = 1.0 / Convert.ToDouble(60d * WorkingTimeSchemaHelper.GetHoursDayWithSchema(organization));

            var paramQuery = query;
            paramQuery = ApplyFilters(filters, paramQuery, "process", true);
            // The id is put straight into the SQL text. Without a sensor or its id, the
            // placeholder is cleared.
            paramQuery = filters.ReportFilters.Sensor != null && filters.ReportFilters.Sensor.Id != null
                ? paramQuery.Replace("{STOPWATCH_CONDITION}", " AND cph.idCustomPhase = " + filters.ReportFilters.Sensor.Id)
                : paramQuery.Replace("{STOPWATCH_CONDITION}", string.Empty);
            // A sensor Id selects one stopwatch; without an Id, all of the process's stopwatches
            // for the user are loaded, which requires Process to be set. With no sensor, the list
            // stays empty.
            if (filters.ReportFilters.Sensor != null)
            {
                if (filters.ReportFilters.Sensor.Id != null)
                {
                    _stopwatches.Add(Prirenor.DataServices.DataContext.Analysis.GetStopwatch(filters.ReportFilters.Sensor.Id.Value));                    
                }
                else
                {
                    _stopwatches.AddRange(Prirenor.DataServices.DataContext.Analysis.GetWorkflowStopwatchesByUser((int) filters.ReportFilters.Process.Id, credential.UserId));                    
                }
            }
            paramQuery = filters.ReportFilters.Process == null
                                 ? paramQuery.Replace("{WORKFLOW_CONDITION}", string.Empty)
                                 : paramQuery.Replace("{WORKFLOW_CONDITION}", " AND t.idWorkflow = " + filters.ReportFilters.Process.Id);

            // Invariant culture keeps the factor's decimal separator a dot whatever the thread
            // culture, as a SQL numeric literal needs.
            paramQuery = paramQuery.Replace("{TIME_CONVERSION}", percentageOfBusinessDay.ToString(CultureInfo.InvariantCulture));

            var sentence = new QuerySentence(paramQuery);
            sentence.Params.Add(new QueryParam("@userId", EDataType.Int, 4, credential.UserId));
            
            var dateFromTime = Convert.ToDateTime(filters.ReportFilters.Time.DateFrom, CultureInfo.InvariantCulture);
            sentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFromTime));

            var dateToTime = Convert.ToDateTime(filters.ReportFilters.Time.DateTo, CultureInfo.InvariantCulture).AddDays(1);
            sentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateToTime));
            return sentence;
        }

        protected override IModel BuildModel(DataTable data)
        {
            var helper = new StopwatchLevelHelper();
            var levelOfServicesTable = helper.GetLevelOfServicesTable(data, _stopwatches, false);
            levelOfServicesTable.Columns["stopwatch"].Caption = ResourceCatalogServiceLocator.Service.GetResource("Analytics_lbl_Fase");

            foreach (DataColumn col in levelOfServicesTable.Columns)
            {
                var name = col.ColumnName;
                // Bucket columns are named unit_N. N 0 is captioned "< 1 Day", N 1 "1 Day", the
                // last column "> N-1 Days" and any other "N Days". With unit_0 to unit_5 and
                // unit_5 last, that column reads "> 4 Days". The first two checks win even when
                // that column is the last one.
                if (name.StartsWith("unit_"))
                {
                    var int_part = Convert.ToInt32(name.Substring("unit_".Length));

                    var colname = int_part == 0 ? string.Format("< 1 {0}", ResourceCatalogServiceLocator.Service.GetResource("Analytics_lbl_Day"))
                        : int_part == 1 ? string.Format("1 {0}", ResourceCatalogServiceLocator.Service.GetResource("Analytics_lbl_Day"))
                        : col.Ordinal == (levelOfServicesTable.Columns.Count - 1) ? string.Format("> {0} {1}", int_part - 1, ResourceCatalogServiceLocator.Service.GetResource("Analytics_lbl_Days"))
                        : string.Format("{0} {1}", int_part, ResourceCatalogServiceLocator.Service.GetResource("Analytics_lbl_Days"));

                    col.Caption = colname;
                    // N is also kept in the column's ExtendedProperties under "units".
                    col.ExtendedProperties["units"] = int_part;
                }
            }

            var model = new LevelOfServiceModel();
            for (int rowIndex = 0; rowIndex < levelOfServicesTable.Rows.Count; rowIndex ++ )
            {
                // Reads the id, stopwatch and stopwatchDisplayName columns the helper supplies,
                // while GetValuesList takes the remaining columns as buckets.
                var item = new LevelOfServiceItem()
                {
                    Id = Convert.ToInt32(levelOfServicesTable.Rows[rowIndex]["id"], CultureInfo.InvariantCulture),
                    Name = levelOfServicesTable.Rows[rowIndex]["stopwatch"].ToString(),
                    DisplayName = levelOfServicesTable.Rows[rowIndex]["stopwatchDisplayName"].ToString(),
                    Values = this.GetValuesList(levelOfServicesTable.Columns, levelOfServicesTable.Rows[rowIndex])
                };
                model.Items.Add(item);
            }

            return model;
        }
    }

    /// <summary>
    /// Two parallel lists kept in step by Add, so index i of the dates pairs with index i of the
    /// durations. The getters return the lists themselves, so a caller's changes alter this series.
    /// </summary>
    internal class DateSeries
    {
        private readonly List<DateTime> _dates = new List<DateTime>();
        private readonly List<Int32> _durations = new List<Int32>();

        public void Add(DateTime date, int duration)
        {
            _dates.Add(date);
            _durations.Add(duration);
        }

        public List<Int32> GetDurationSeries()
        {
            return _durations;
        }

        public List<DateTime> GetDateSeries()
        {
            return _dates;
        }
    }

    internal class DurationTrendModel : IModel
    {
        [JsonProperty(PropertyName = "range")]
        public string Range { get; set; }

        [JsonProperty(PropertyName = "durationTrend")]
        public List<DurationTrendItem> DurationTrend { get; set; }

        [JsonProperty(PropertyName = "activationClosingTrend")]
        public List<ActivationVsClosingTrendItem> ActivationVsClosingTrend { get; set; }
    }

    internal class DurationTrendItem
    {
        [JsonProperty(PropertyName = "date")]
        public DateModel Date { get; set; }

        /// <summary>
        /// Serialized as durationDays; StopwatchTrend fills it with business days, not minutes.
        /// </summary>
        [JsonProperty(PropertyName = "durationDays")]
        public double Duration { get; set; }
    }

    internal class ActivationVsClosingTrendItem
    {
        [JsonProperty(PropertyName = "date")]
        public DateModel Date { get; set; }

        [JsonProperty(PropertyName = "activations")]
        public int Activations { get; set; }

        [JsonProperty(PropertyName = "closings")]
        public int Closings { get; set; }
    }
}

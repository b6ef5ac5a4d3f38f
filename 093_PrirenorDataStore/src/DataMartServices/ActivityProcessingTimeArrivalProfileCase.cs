/*
 * Builds an arrival profile for one process from its closed cases. Prepare binds the process guid
 * and the user's date range to a query that returns each case's duration and creation date.
 * CreateModel takes rows with those columns and lets a time-range solver from the injected factory
 * average the durations per period. It then wraps each period as a data point in a
 * ConstantUserDistributionModel. Both methods read the same user distribution parameters and
 * derive the same date bounds, so the grouping window matches the query window.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using Prirenor.DA.Defs;
using Prirenor.Injection.Factories;
using Prirenor.Settings;

namespace Prirenor.DataStore.DataMartServices
{
    internal class ActivityProcessingTimeArrivalProfileCase : ParameterBase, IParameterSolver
    {
        #region Private variables

        /// <summary>
        /// Supplies the solver that splits rows into periods, chosen by the range that CreateModel
        /// parses.
        /// </summary>
        private readonly ITimeRangeFactory _timeRangeFactory;
        #endregion

        #region Constructor

        public ActivityProcessingTimeArrivalProfileCase(IConfigurationService configurationService, ITimeRangeFactory timeRangeFactory)
        {
            _configurationService = configurationService;
            _timeRangeFactory = timeRangeFactory;
        }

        #endregion

        #region Public and Internal Methods

        #endregion

        #region Pre-Data-Processing

        /// <summary>
        /// Both date bounds are inclusive here. The 1=1 lets every real condition start with AND.
        /// </summary>
        internal const string Query = @"SELECT 
                                            c.duration,
                                            c.casCreationDate
                                        FROM BADSCLOSEDCASES c
                                        WHERE 1=1
                                        AND c.guidWorkflow = @processGuid
                                        AND c.casCreationDate >= @dateFrom
                                        AND c.casCreationDate <= @dateTo ";

        protected override QuerySentence Prepare(IParameterFilters filters)
        {
            // Prepare sentence
            var sentence = new QuerySentence(Query);
            var parameters = filters.GetUserDistributionParameters();
            // The Guid constructor throws if the process guid text is not a valid guid, so a bad
            // filter fails before any query is built.
            var processUUID = new Guid(parameters.Process.Guid);

            // Date range should be to depending on selected by user
            var dateFrom = Convert.ToDateTime(parameters.TimeLapse.From, CultureInfo.InvariantCulture);
            // Adding a day moves the upper bound to midnight after the chosen To day, so cases
            // created at any time on that day pass the <= test; a To of day D becomes the start of
            // D+1.
            var dateTo = Convert.ToDateTime(parameters.TimeLapse.To, CultureInfo.InvariantCulture).AddDays(1);

            sentence.Params.Add(new QueryParam("@processGuid", EDataType.Guid, 36, processUUID));
            sentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));
            sentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            return sentence;
        }

        #endregion

        #region Post-Data-Processing

        protected override ISimulationParameterModel CreateModel(DataTable data, IParameterFilters filters)
        {
            var parameters = filters.GetUserDistributionParameters();

            // With no rows, the model only echoes the filter values and leaves DataPoints unset.
            if (data.Rows.Count == 0)
            {
                // Build empty result
                return new ConstantUserDistributionModel
                {
                    Process = parameters.Process.Guid,
                    Discrete = parameters.Discrete,
                    TimeParameters = new TimeParameters
                    {
                        Range = parameters.TimeLapse.Range,
                        DateFrom = parameters.TimeLapse.From,
                        DateTo = parameters.TimeLapse.To
                    }
                };
            }

            // These are the same bounds Prepare used, so the solver groups exactly the window that
            // the query covered.
            var dateFrom = Convert.ToDateTime(parameters.TimeLapse.From, CultureInfo.InvariantCulture);
            var dateTo = Convert.ToDateTime(parameters.TimeLapse.To, CultureInfo.InvariantCulture).AddDays(1);

            // Matching ignores case. If the text matches no TimeRange member, TryParse leaves the
            // enum's zero value and the solver for that value is used.
            Enum.TryParse(parameters.TimeLapse.Range, true, out TimeRange timeRangeParsed);
            var timeRangeSolver = _timeRangeFactory.GetInstance(timeRangeParsed);
            var grouped = timeRangeSolver.GetGroupedDataAverage(data, dateFrom, dateTo, @"casCreationDate", @"duration");

            // Each group becomes one point: Duration is the group's average and RangeOcurrence is
            // its label.
            return new ConstantUserDistributionModel
            {
                Process = parameters.Process.Guid,
                Discrete = parameters.Discrete,
                TimeParameters = new TimeParameters
                {
                    Range = parameters.TimeLapse.Range,
                    DateFrom = parameters.TimeLapse.From,
                    DateTo = parameters.TimeLapse.To,
                    DataPoints = grouped.Select(item => new DataPointArrival { Duration = item.Average, RangeOcurrence = item.Label }).ToList<IDataPoint>(),
                }
            };
        }

        #endregion
    }
}

/*
 * Turns closed activity rows of one task into a histogram of per-period average durations. Prepare
 * binds the task guid and the user's dates to the activity query. CreateModel first has a
 * time-range solver average the durations per period, then sorts those averages into equal-width
 * buckets between the smallest and largest average. Each bucket's count is scaled against the
 * number of periods with a positive average, and the buckets become the model's data points.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Prirenor.DA.Defs;
using Prirenor.Injection.Factories;
using Prirenor.Settings;

namespace Prirenor.DataStore.DataMartServices
{
    internal class ActivityProcessingTimeSampleArrivalTask : ParameterBase, IParameterSolver
    {
        #region Private variables

        /// <summary>
        /// Provides the solver that groups rows into periods by the parsed range.
        /// </summary>
        private readonly ITimeRangeFactory _timeRangeFactory;
        #endregion

        #region Constructor

        public ActivityProcessingTimeSampleArrivalTask(IConfigurationService configurationService, ITimeRangeFactory timeRangeFactory)
        {
            _configurationService = configurationService;
            _timeRangeFactory = timeRangeFactory;
        }

        #endregion

        #region Public and Internal Methods

        #endregion

        #region Pre-Data-Processing

        /// <summary>
        /// Both date bounds are exclusive.
        /// </summary>
        internal const string Query = @"SELECT 
                                            c.wiDuration,
                                            c.wiEntryDate
                                        FROM BADSCLOSEDCASEACTIVITIES c
                                        WHERE 1=1
                                        AND c.guidTask = @taskGuid
                                        AND c.wiEntryDate > @dateFrom
                                        AND c.wiEntryDate < @dateTo ";

        protected override QuerySentence Prepare(IParameterFilters filters)
        {
            // Prepare sentence
            var sentence = new QuerySentence(Query);
            var parameters = filters.GetUserDistributionParameters();
            // Throws on task guid text that is not a valid guid.
            var taskGuid = new Guid(parameters.Task.Guid);

            // Date range should be to depending on selected by user
            var dateFrom = Convert.ToDateTime(parameters.TimeLapse.From, CultureInfo.InvariantCulture);
            // The upper bound becomes midnight after the To day, so entries on that day stay below
            // it.
            var dateTo = Convert.ToDateTime(parameters.TimeLapse.To, CultureInfo.InvariantCulture).AddDays(1);

            sentence.Params.Add(new QueryParam("@taskGuid", EDataType.Guid, 36, taskGuid));
            sentence.Params.Add(new QueryParam("@dateFrom", EDataType.DateTime, 8, dateFrom));
            sentence.Params.Add(new QueryParam("@dateTo", EDataType.DateTime, 8, dateTo));

            return sentence;
        }

        #endregion

        #region Post-Data-Processing

        protected override ISimulationParameterModel CreateModel(DataTable data, IParameterFilters filters)
        {
            var parameters = filters.GetUserDistributionParameters();

            // With no rows, no buckets are built and DataPoints stays unset.
            if (data.Rows.Count == 0)
            {
                // Build empty result
                return new ConstantUserDistributionModel
                {
                    Task = parameters.Task.Guid,
                    Discrete = parameters.Discrete,
                    TimeParameters = new TimeParameters
                    {
                        Range = parameters.TimeLapse.Range,
                        DateFrom = parameters.TimeLapse.From,
                        DateTo = parameters.TimeLapse.To
                    }
                };
            }

            var dateFrom = Convert.ToDateTime(parameters.TimeLapse.From, CultureInfo.InvariantCulture);
            var dateTo = Convert.ToDateTime(parameters.TimeLapse.To, CultureInfo.InvariantCulture).AddDays(1);

            // Case-insensitive; unmatched text leaves the enum's zero value.
            Enum.TryParse(parameters.TimeLapse.Range, true, out TimeRange timeRangeParsed);
            var timeRangeSolver = _timeRangeFactory.GetInstance(timeRangeParsed);
            var grouped = timeRangeSolver.GetGroupedDataAverage(data, dateFrom, dateTo, @"wiEntryDate", @"wiDuration");

            // Periods whose average is zero or less are left out of the denominator used below.
            var totalGroups = grouped.Count(groupModel => groupModel.Average>0);
            var maxAverage = grouped.Max(groupModel => groupModel.Average);
            var minAverage = grouped.Min(groupModel => groupModel.Average);

            var arrivalDatapoints = grouped.Select(groupModel => new DataPointArrival { Duration = groupModel.Average, RangeOcurrence = groupModel.Label }).Cast<IDataPoint>().ToList();

            // Buckets begin at the truncated smallest average.
            var currentBucket = (int)(minAverage);
            // A fifth of the integer span, floored at 5. Averages 3 and 33 give (33-3)/5 = 6,
            // while 3 and 15 give 2, which is raised to 5.
            var bucketSize = ((int)maxAverage - (int)minAverage)/5;
            bucketSize = bucketSize> 5? bucketSize: 5;

            var bucketedDatapoints = new List<IDataPoint>();
            // With averages 3 and 33 and width 6, buckets start at 3, 9, 15, 21 and 27. The 33
            // falls in "27 to 33" because upper bounds are inclusive. The 3 falls in none because
            // lower bounds are exclusive.
            while (currentBucket < maxAverage)
            {
                var totalItems = arrivalDatapoints.Cast<DataPointArrival>().Count(dataPoint => dataPoint.Duration > currentBucket && dataPoint.Duration <= currentBucket + bucketSize);

                var dataPointSample = new DataPointSample { Cases = totalItems, RangeOcurrence = currentBucket + " to " + (currentBucket + bucketSize) };
                bucketedDatapoints.Add(dataPointSample);

                currentBucket += bucketSize;
            }

            // Rescales each count by totalGroups and 100. Buckets exist only when the largest
            // average exceeds the start, so at least one period is positive and totalGroups is not
            // zero.
            foreach (DataPointSample dataPointSample in bucketedDatapoints)
            {
                dataPointSample.Cases = ((dataPointSample.Cases)/totalGroups)*100;

            }
           

            return new ConstantUserDistributionModel
            {
                Task = parameters.Task.Guid,
                Discrete = parameters.Discrete,
                TimeParameters = new TimeParameters
                {
                    Range = parameters.TimeLapse.Range,
                    DateFrom = parameters.TimeLapse.From,
                    DateTo = parameters.TimeLapse.To,
                    DataPoints = bucketedDatapoints
                }
            };
        }

        #endregion
    }
}

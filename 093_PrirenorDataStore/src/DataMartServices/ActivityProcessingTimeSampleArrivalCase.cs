/*
 * Turns closed cases of one process into a histogram of per-period average durations. Prepare
 * binds the process guid and the user's dates to the case query. CreateModel first has a
 * time-range solver average the durations per period, as the profile solver does. It then sorts
 * those averages into equal-width buckets between the smallest and largest average and scales each
 * bucket's count against the number of periods with a positive average. The buckets become the
 * model's data points.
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
    internal class ActivityProcessingTimeSampleArrivalCase : ParameterBase, IParameterSolver
    {
        #region Private variables

        /// <summary>
        /// Provides the solver that groups rows into periods by the parsed range.
        /// </summary>
        private readonly ITimeRangeFactory _timeRangeFactory;
        #endregion

        #region Constructor

        public ActivityProcessingTimeSampleArrivalCase(IConfigurationService configurationService, ITimeRangeFactory timeRangeFactory)
        {
            _configurationService = configurationService;
            _timeRangeFactory = timeRangeFactory;
        }

        #endregion

        #region Public and Internal Methods

        #endregion

        #region Pre-Data-Processing

        /// <summary>
        /// Both date bounds are inclusive.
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
            // Throws on guid text that is not a valid guid.
            var processUUID = new Guid(parameters.Process.Guid);

            // Date range should be to depending on selected by user
            var dateFrom = Convert.ToDateTime(parameters.TimeLapse.From, CultureInfo.InvariantCulture);
            // The upper bound becomes midnight after the To day, so that whole day is included.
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

            // With no rows, no buckets are built and DataPoints stays unset.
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

            var dateFrom = Convert.ToDateTime(parameters.TimeLapse.From, CultureInfo.InvariantCulture);
            var dateTo = Convert.ToDateTime(parameters.TimeLapse.To, CultureInfo.InvariantCulture).AddDays(1);

            // Case-insensitive; unmatched text leaves the enum's zero value.
            Enum.TryParse(parameters.TimeLapse.Range, true, out TimeRange timeRangeParsed);
            var timeRangeSolver = _timeRangeFactory.GetInstance(timeRangeParsed);
            var grouped = timeRangeSolver.GetGroupedDataAverage(data, dateFrom, dateTo, @"casCreationDate", @"duration");

            // Only periods with a positive average count toward the denominator used below.
            var totalGroups = grouped.Count(groupModel => groupModel.Average>0);
            var maxAverage = grouped.Max(groupModel => groupModel.Average);
            var minAverage = grouped.Min(groupModel => groupModel.Average);

            var arrivalDatapoints = grouped.Select(groupModel => new DataPointArrival { Duration = groupModel.Average, RangeOcurrence = groupModel.Label }).Cast<IDataPoint>().ToList();

            // Buckets start at the truncated smallest average and advance until they pass the
            // largest.
            var currentBucket = (int)(minAverage);
            // The width is a fifth of the integer span, never below 5. Averages 0, 10 and 40 give
            // (40-0)/5 = 8, while a span of 12 gives 2, which is raised to 5.
            var bucketSize = ((int)maxAverage - (int)minAverage)/5;
            bucketSize = bucketSize> 5? bucketSize: 5;

            var bucketedDatapoints = new List<IDataPoint>();
            // With averages 0, 10 and 40 and width 8, buckets start at 0, 8, 16, 24 and 32. The 10
            // lands in "8 to 16" and the 40 in "32 to 40". The 0 lands nowhere, because each lower
            // bound is exclusive. If every average is 0, the loop adds nothing.
            while (currentBucket < maxAverage)
            {
                var totalItems = arrivalDatapoints.Cast<DataPointArrival>().Count(dataPoint => dataPoint.Duration > currentBucket && dataPoint.Duration <= currentBucket + bucketSize);

                var dataPointSample = new DataPointSample { Cases = totalItems, RangeOcurrence = currentBucket + " to " + (currentBucket + bucketSize) };
                bucketedDatapoints.Add(dataPointSample);

                currentBucket += bucketSize;
            }

            // Rescales each bucket's count by totalGroups and 100. This runs only when a bucket
            // exists, which needs a positive largest average, so totalGroups is at least 1 here.
            foreach (DataPointSample dataPointSample in bucketedDatapoints)
            {
                dataPointSample.Cases = ((dataPointSample.Cases)/totalGroups)*100;

            }

            return new ConstantUserDistributionModel
            {
                Process = parameters.Process.Guid,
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

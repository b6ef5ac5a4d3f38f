/*
 * Builds an arrival profile for one task from its closed activity rows. Prepare binds the task
 * guid and the user's date range to a query that returns each work item's duration and entry date.
 * CreateModel has a time-range solver from the injected factory average those durations per period
 * and wraps each period in a ConstantUserDistributionModel keyed by the task. Both methods derive
 * the same date bounds from the same parameters, so the grouping window matches the query window.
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
    internal class ActivityProcessingTimeArrivalProfileTask : ParameterBase, IParameterSolver
    {
        #region Private variables

        /// <summary>
        /// Supplies the per-period grouping solver, chosen by the range that CreateModel parses.
        /// </summary>
        private readonly ITimeRangeFactory _timeRangeFactory;
        #endregion

        #region Constructor

        public ActivityProcessingTimeArrivalProfileTask(IConfigurationService configurationService, ITimeRangeFactory timeRangeFactory)
        {
            _configurationService = configurationService;
            _timeRangeFactory = timeRangeFactory;
        }

        #endregion

        #region Public and Internal Methods

        #endregion

        #region Pre-Data-Processing

        /// <summary>
        /// Both bounds are exclusive here, unlike the inclusive case query, so an entry stamped
        /// exactly at midnight starting From is left out.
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
            // Throws if the task guid text is not a valid guid, before any query is built.
            var taskGuid = new Guid(parameters.Task.Guid);

            // Date range should be to depending on selected by user
            var dateFrom = Convert.ToDateTime(parameters.TimeLapse.From, CultureInfo.InvariantCulture);
            // The extra day makes the bound midnight after the To day, so entries on that whole
            // day fall below it; a To of day D becomes the start of D+1.
            var dateTo = Convert.ToDateTime(parameters.TimeLapse.To, CultureInfo.InvariantCulture).AddDays(1);

            // 36 is the length of a guid's hyphenated text form.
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

            // With no rows, the model echoes the task and time filters and leaves DataPoints
            // unset.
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

            // These repeat Prepare's bounds so the solver's window matches the queried rows.
            var dateFrom = Convert.ToDateTime(parameters.TimeLapse.From, CultureInfo.InvariantCulture);
            var dateTo = Convert.ToDateTime(parameters.TimeLapse.To, CultureInfo.InvariantCulture).AddDays(1);

            // Case is ignored. Text that matches no TimeRange member leaves the enum's zero value,
            // whose solver is then used.
            Enum.TryParse(parameters.TimeLapse.Range, true, out TimeRange timeRangeParsed);
            var timeRangeSolver = _timeRangeFactory.GetInstance(timeRangeParsed);
            // The column names are the two that Query selects.
            var grouped = timeRangeSolver.GetGroupedDataAverage(data, dateFrom, dateTo, @"wiEntryDate", @"wiDuration");

            // Each group becomes a point holding the group's average duration and its label.
            return new ConstantUserDistributionModel
            {
                Task = parameters.Task.Guid,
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

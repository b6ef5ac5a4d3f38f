/*
 * Turns closed-case records for one process into a constant processing-time model for simulation.
 * Prepare builds a parameterised select on BADSCLOSEDCASES, filtered by process GUID and a
 * creation-date window. CreateModel reads the duration column of the resulting rows, averages it
 * and pairs the mean with a count of time-range occurrences over the same window. Both methods
 * read the same user distribution filter, and both widen the end date by one day.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Prirenor.DataStore.DataMartServices
{
    /// <summary>
    /// Class to calculate activity processing time
    /// using cases and constant values
    /// </summary>
    internal class ActivityProcessingTimeConstantCase : ParameterBase, IParameterSolver
    {
        #region Constants

        /// <summary>
        /// The WHERE 1=1 lets every condition start with AND; all three values come in as
        /// parameters rather than being formatted into the text.
        /// </summary>
        internal const string Query = "SELECT c.duration, c.casCreationDate FROM BADSCLOSEDCASES c WHERE 1=1 AND c.guidWorkflow = @processGuid AND c.casCreationDate >= @dateFrom AND c.casCreationDate <= @dateTo ";

        #endregion

        #region Methods

        private readonly ITimeRangeFactory _timeRangeFactory;
        public ActivityProcessingTimeConstantCase(IConfigurationService configurationService, ITimeRangeFactory timeRangeFactory)
        {
            _configurationService = configurationService;
            _timeRangeFactory = timeRangeFactory;
        }

        protected override QuerySentence Prepare(IParameterFilters filters)
        {
            var query = new QuerySentence(Query);

            var filter = filters.GetUserDistributionParameters();

            Guid processGuid = new Guid(filter.Process.Guid);
            DateTime dateFrom = Convert.ToDateTime(filter.TimeLapse.From, CultureInfo.InvariantCulture);
            // Adding a day turns the inclusive To day into midnight of the next day, so cases
            // created at any time on that last day still meet the <= bound.
            DateTime dateTo = Convert.ToDateTime(filter.TimeLapse.To, CultureInfo.InvariantCulture).AddDays(1);

            query.Params.Add(new QueryParam("@processGuid", Prirenor.DA.Defs.EDataType.Guid, 36, processGuid));
            query.Params.Add(new QueryParam("@dateFrom", Prirenor.DA.Defs.EDataType.DateTime, 8, dateFrom));
            query.Params.Add(new QueryParam("@dateTo", Prirenor.DA.Defs.EDataType.DateTime, 8, dateTo));

            return query;
        }

        protected override ISimulationParameterModel CreateModel(DataTable data, IParameterFilters filters)
        {
            var filter = filters.GetUserDistributionParameters();

            // With no matching cases the model keeps the process, the discrete flag and the time
            // window but gets no DataPoints, so no mean or occurrence count is computed.
            if (data.Rows.Count == 0)
                return new ConstantUserDistributionModel
                {
                    Process = filter.Process.Guid,
                    Discrete = filter.Discrete,
                    TimeParameters = new TimeParameters
                    {
                        Range = filter.TimeLapse.Range,
                        DateFrom = filter.TimeLapse.From,
                        DateTo = filter.TimeLapse.To                       
                    }
                };

            // Each duration goes through Convert.ToInt32 before averaging, so durations of 10, 20
            // and 45 give a mean of 25; a DBNull duration makes Convert.ToInt32 throw.
            double meanDuration = data.Rows.Cast<DataRow>().Average(row => Convert.ToInt32(row["duration"]));

            DateTime dateFrom = Convert.ToDateTime(filter.TimeLapse.From, CultureInfo.InvariantCulture);
            DateTime dateTo = Convert.ToDateTime(filter.TimeLapse.To, CultureInfo.InvariantCulture).AddDays(1);

            TimeRange parsedEnum;
            // If the range text does not parse, TryParse leaves parsedEnum at the enum's default
            // value, and that value then picks the factory instance.
            Enum.TryParse(filter.TimeLapse.Range, true, out parsedEnum);
            double timeRangeOcurrence = _timeRangeFactory.GetInstance(parsedEnum).GetTimeRangeOcurrences(dateFrom, dateTo);

            return new ConstantUserDistributionModel
            {
                Process = filter.Process.Guid,
                Discrete = filter.Discrete,
                TimeParameters = new TimeParameters
                {
                    Range = filter.TimeLapse.Range,
                    DateFrom = filter.TimeLapse.From,
                    DateTo = filter.TimeLapse.To,
                    DataPoints = new System.Collections.Generic.List<IDataPoint>
                {
                   new DataPointConstant
                   {
                       Duration = meanDuration,
                       RangeOcurrence = timeRangeOcurrence
                   }
               }
                }
            };
        }

        #endregion
    }
}

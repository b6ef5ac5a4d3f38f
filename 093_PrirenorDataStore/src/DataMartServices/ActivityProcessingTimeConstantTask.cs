/*
 * Builds the same kind of constant processing-time model as the case-based solver, but from closed
 * work items of one task. Prepare selects wiDuration and wiEntryDate from BADSCLOSEDCASEACTIVITIES
 * for a task GUID and an entry-date window. CreateModel averages wiDuration and adds a count of
 * time-range occurrences. Both methods read the filter's Task and TimeLapse, and the returned
 * model carries Task instead of Process.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Prirenor.DataStore.DataMartServices
{
    /// <summary>
    /// Class to calculate activity processing time
    /// using activities and constant values
    /// </summary>
    internal class ActivityProcessingTimeConstantTask : ParameterBase, IParameterSolver
    {
        #region Constants

        /// <summary>
        /// Both date comparisons are strict, so a work item entered exactly at the From instant is
        /// left out, as is one entered exactly at midnight after the To day.
        /// </summary>
        internal const string Query = "SELECT c.wiDuration, c.wiEntryDate FROM BADSCLOSEDCASEACTIVITIES c WHERE 1=1 AND c.guidTask = @taskGuid AND c.wiEntryDate > @dateFrom AND c.wiEntryDate < @dateTo ";

        #endregion

        #region Methods

        private readonly ITimeRangeFactory _timeRangeFactory;
        public ActivityProcessingTimeConstantTask(IConfigurationService configurationService, ITimeRangeFactory timeRangeFactory)
        {
            _configurationService = configurationService;
            _timeRangeFactory = timeRangeFactory;
        }

        protected override QuerySentence Prepare(IParameterFilters filters)
        {
            var query = new QuerySentence(Query);

            var filter = filters.GetUserDistributionParameters();

            // new Guid throws a FormatException if the task GUID text is not a valid GUID.
            Guid taskGuid = new Guid(filter.Task.Guid);
            DateTime dateFrom = Convert.ToDateTime(filter.TimeLapse.From, CultureInfo.InvariantCulture);
            // The extra day makes the upper bound midnight after the To day, so items entered at
            // any time during that day pass the < test.
            DateTime dateTo = Convert.ToDateTime(filter.TimeLapse.To, CultureInfo.InvariantCulture).AddDays(1);

            query.Params.Add(new QueryParam("@taskGuid", Prirenor.DA.Defs.EDataType.Guid, 36, taskGuid));
            query.Params.Add(new QueryParam("@dateFrom", Prirenor.DA.Defs.EDataType.DateTime, 8, dateFrom));
            query.Params.Add(new QueryParam("@dateTo", Prirenor.DA.Defs.EDataType.DateTime, 8, dateTo));

            return query;
        }

        protected override ISimulationParameterModel CreateModel(DataTable data, IParameterFilters filters)
        {
            var filter = filters.GetUserDistributionParameters();

            // When no work items match, the model holds only the task, the discrete flag and the
            // window, with no DataPoints.
            if (data.Rows.Count == 0)
               
                return new ConstantUserDistributionModel
                {
                    Task = filter.Task.Guid,                    
                    Discrete = filter.Discrete,
                    TimeParameters = new TimeParameters
                    {
                        Range = filter.TimeLapse.Range,
                        DateFrom = filter.TimeLapse.From,
                        DateTo = filter.TimeLapse.To
                    }
                };

            // Each row is converted with Convert.ToInt32 before averaging, so wiDuration values
            // 30, 30 and 60 give 40; a row with a DBNull duration throws.
            double meanDuration = data.Rows.Cast<DataRow>().Average(row => Convert.ToInt32(row["wiDuration"]));

            DateTime dateFrom = Convert.ToDateTime(filter.TimeLapse.From, CultureInfo.InvariantCulture);
            // As in the query and the case class, this end date is moved one day later, so
            // occurrences are counted over the same range as the data.
            DateTime dateTo = Convert.ToDateTime(filter.TimeLapse.To, CultureInfo.InvariantCulture).AddDays(1);

            TimeRange parsedEnum;
            // A range text that fails to parse leaves parsedEnum at its default value, which then
            // selects the factory's instance.
            Enum.TryParse(filter.TimeLapse.Range, true, out parsedEnum);
            double timeRangeOcurrence = _timeRangeFactory.GetInstance(parsedEnum).GetTimeRangeOcurrences(dateFrom, dateTo);

            return new ConstantUserDistributionModel
            {
                Task = filter.Task.Guid,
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

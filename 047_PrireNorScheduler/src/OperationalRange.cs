using PrireNor.Scheduler.Util;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using System;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// Calendar lengths of an OperationalRange (only one month is used)
    /// </summary>
    internal enum RangeType
    {
        ONE_MONTH
    }

    internal class OperationalRange : IOperationalRange
    {
        private TimeSpan _timeFrom;
        private TimeSpan _timeTo;

        public OperationalRange(TimeSpan timeFrom, TimeSpan timeTo)
        {
            _timeFrom = timeFrom;
            _timeTo = timeTo;
        }

        public OperationalRange(DateTime timeFrom, int seconds)
        {
            _timeFrom = timeFrom.TimeOfDay;
            // Adding seconds can pass midnight, and TimeOfDay then wraps: 23:00 plus 7200 s gives
            // 01:00.
            _timeTo = timeFrom.AddSeconds(seconds).TimeOfDay;
        }

        /// <summary>
        /// A range of whole calendar length from timeFrom (CleanOperationalTablesRecurringService: one month from the run)
        /// </summary>
        public OperationalRange(DateTime timeFrom, RangeType rangeType)
        {
            _dateTo = timeFrom.AddMonths(1);
        }

        private DateTime? _dateTo;

        public bool InActiveTimeRange()
        {
            // A calendar-length range is active until its end date, whatever the time of day.
            if (_dateTo.HasValue)
            {
                return DateTime.Now < _dateTo.Value;
            }

            // A TimeSpan with whole days only comes from the first constructor; the range is then
            // also checked as one that began yesterday.
            if (_timeTo.Days > 0)
            {
                return (TimeRangeHelper.IsThereActiveTimeRange(_timeFrom, _timeTo) ||
                        TimeRangeHelper.IsThereActiveTimeRangeSinceYesterday(_timeFrom, _timeTo));
            }

            return TimeRangeHelper.IsThereActiveTimeRange(_timeFrom, _timeTo);
        }
    }
}

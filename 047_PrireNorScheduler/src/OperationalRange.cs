using PrireNor.Scheduler.Util;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using System;

namespace PrireNor.Scheduler
{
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

        public bool InActiveTimeRange()
        {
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

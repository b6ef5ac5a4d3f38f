/*
 * Checks whether the local clock falls inside a daily time window, including windows that run past
 * midnight.
 */
using System;

namespace PrireNor.Scheduler.Util
{
    class TimeRangeHelper
    {

        internal static bool IsThereActiveTimeRange(TimeSpan timeFrom, TimeSpan timeTo)
        {
            TimeSpan now = DateTime.Now.TimeOfDay;
            return timeFrom <= now && now <= timeTo;
        }

        internal static bool IsThereActiveTimeRangeSinceYesterday(TimeSpan timeFrom, TimeSpan timeTo)
        {
            var now = DateTime.Now;
            var today = DateTime.Today;
            // Window from yesterday at timeFrom to today at timeTo; seconds and the Days part of
            // timeTo are ignored.
            DateTime fromTime = today.AddDays(-1)
                .AddHours(timeFrom.Hours)
                .AddMinutes(timeFrom.Minutes);
            DateTime toTime = today
                .AddHours(timeTo.Hours)
                .AddMinutes(timeTo.Minutes);

            return fromTime <= now && now <= toTime;
        }

        internal static bool AreValidHoursForExecution(TimeSpan timeFrom, TimeSpan timeTo)
        {
            // A timeTo over one day marks a window ending after midnight, e.g. 22:00 to 1.02:00:
            // at 01:00 the same-day test fails, but yesterday 22:00 to today 02:00 matches.
            if(timeTo.Days > 0)
            {
                return IsThereActiveTimeRange(timeFrom, timeTo) || IsThereActiveTimeRangeSinceYesterday(timeFrom, timeTo);
            }
            return IsThereActiveTimeRange(timeFrom, timeTo);
        }
    }
}

/*
 * Answers two questions about a date by asking the configuration: whether the date is a working
 * day, and at what minute the day's last work-time block ends.
 */
using System;
using System.Linq;
using Prirenor.UtilCommon.Organization.Calendars;
using Prirenor.UtilCommon.Organization.Calendars.Helper;
using Prirenor.UtilCommon.Organization.Calendars.Solver;

namespace Prirenor.Organization.Calendars.Solver
{
    class WorkingDaySolver
    {
        internal bool IsWorkingDay(WorkCalendarConfiguration configuration, DateTime date)
        {
            return configuration.IsWorkingDay(date);
        }

        internal int? EndHourWorkingByDate(WorkCalendarConfiguration configuration, DateTime date)
        {
            int dateInt = WorkCalendarDateHelper.ConvertDateToInt(date);
            var dayWorkTimes= configuration.DayWorkTimes(date, dateInt);

            // A null or empty block list gives null. Otherwise the result is the EndTime of the
            // last element in the order DayWorkTimes returned, since the list is not sorted here.
            if (dayWorkTimes != null && dayWorkTimes.Count > 0)
            {
                return dayWorkTimes.Last().EndTime;
            }

            return null;
        }        
    }
}

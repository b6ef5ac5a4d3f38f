/*
 * Tells whether an instant falls inside a work-time block of its own day. The date selects that
 * day's blocks from the configuration, and the time of day, in minutes, is tested with each
 * block's ContainsTime.
 */
using System;
using Prirenor.UtilCommon.Organization.Calendars;
using Prirenor.UtilCommon.Organization.Calendars.Entities;
using Prirenor.UtilCommon.Organization.Calendars.Helper;
using Prirenor.UtilCommon.Organization.Calendars.Solver;
using System.Collections.Generic;

namespace Prirenor.Organization.Calendars.Solver
{
    class WorkingMinuteSolver
    {
        public bool IsWorkingMinute(WorkCalendarConfiguration configuration, DateTime date)
        {
            int dateInt = WorkCalendarDateHelper.ConvertDateToInt(date);
            var dayWorkTimes = configuration.DayWorkTimes(date, dateInt);
            int time = WorkCalendarDateHelper.ConvertTimeToMinutes(date);
            return this.IsWorkingMinute(dayWorkTimes, time);


        }

        /// <summary>
        /// The scan stops at the first block that contains the minute. An empty list, such as a day
        /// with no blocks, returns false.
        /// </summary>
        private bool IsWorkingMinute(List<WorkTimeVO> workTimes, int time)
        {
            bool isWorkingMinute = false;
            foreach (WorkTimeVO workTime in workTimes)
            {
                if (workTime.ContainsTime(time))
                {
                    isWorkingMinute = true;
                    break;
                }
            }
            return isWorkingMinute;

        }
    }
}

/*
 * Counts the working minutes between two instants under a WorkCalendarConfiguration by walking
 * calendar days from the start date to the end date, inclusive. For each day it asks the
 * configuration for that day's work-time blocks and chooses one of four helpers, depending on
 * whether the day is the first, the last, both or neither. Each helper adds up minutes block by
 * block, clipping at the start or end time of day. A day with no blocks adds nothing.
 */
using Prirenor.UtilCommon.Organization.Calendars;
using Prirenor.UtilCommon.Organization.Calendars.Entities;
using Prirenor.UtilCommon.Organization.Calendars.Helper;
using Prirenor.UtilCommon.Organization.Calendars.Solver;
using System;
using System.Collections.Generic;

namespace Prirenor.Organization.Calendars.Solver
{
    class EffectiveDurationSolver
    {
        /// <summary>
        /// Gets effective duration between two dates for a work calendar configuration
        /// </summary>
        /// <param name="configuration">A work calendar configuration</param>
        /// <param name="fromDate">Start date</param>
        /// <param name="toDate">Ending date</param>
        /// <returns>Effective duration in minutes</returns>
        internal int EffectiveDuration(WorkCalendarConfiguration configuration, DateTime fromDate, DateTime toDate)
        {
            // An end at or before the start returns 0, so the day loop below never sees a reversed
            // range.
            if (toDate.CompareTo(fromDate) <= 0)
            {
                return 0;
            }

            // Dates become day integers so days can be compared. Times become minutes of the day
            // so they can be compared with each block's StartTime and EndTime.
            int fromDateInt = WorkCalendarDateHelper.ConvertDateToInt(fromDate);
            int fromTime = WorkCalendarDateHelper.ConvertTimeToMinutes(fromDate);
            int toDateInt = WorkCalendarDateHelper.ConvertDateToInt(toDate);
            int toTime = WorkCalendarDateHelper.ConvertTimeToMinutes(toDate);
            int duration = 0;

            DateTime workingDay = new DateTime(fromDate.Ticks);
            int workingDayInt = WorkCalendarDateHelper.ConvertDateToInt(workingDay);

            // The loop ends by comparing day integers, so it relies on ConvertDateToInt growing
            // with the date. AddDays keeps the time of day, but only the day integer is used from
            // workingDay.
            do
            {
                List<WorkTimeVO> dayWorkTimes = configuration.DayWorkTimes(workingDay, workingDayInt);

                if (dayWorkTimes.Count != 0)
                {
                    // When both ends fall on the same day, only the span from fromTime to toTime
                    // counts. Otherwise the first day counts from fromTime onward, the last day
                    // counts up to toTime, and the days between count in full.
                    if (fromDateInt == workingDayInt && toDateInt == workingDayInt)
                    {
                        duration += SameDayDuration(fromTime, toTime, dayWorkTimes);
                    }
                    else if (fromDateInt == workingDayInt)
                    {
                        duration += LowerLimitDuration(fromTime, dayWorkTimes);
                    }
                    else if (toDateInt == workingDayInt)
                    {
                        duration += UpperLimitDuration(toTime, dayWorkTimes);
                    }
                    else
                    {
                        duration += WholeDayDuration(dayWorkTimes);
                    }
                }

                workingDay = workingDay.AddDays(1);
                workingDayInt = WorkCalendarDateHelper.ConvertDateToInt(workingDay);
            } while (workingDayInt <= toDateInt);

            return duration;
        }

        /// <summary>
        /// Each block adds its overlap with the span from fromTime to toTime. Example: fromTime 600
        /// and toTime 900 with blocks 540–780 and 840–1080. The first block holds only fromTime and
        /// adds 780-600=180. The second holds only toTime and adds 900-840=60. The total is 240. A
        /// block lying wholly inside the span adds its Duration, and a block wholly outside it adds
        /// nothing.
        /// </summary>
        private int SameDayDuration(int fromTime, int toTime, List<WorkTimeVO> dayWorkTimes)
        {
            int duration = 0;

            foreach (WorkTimeVO workTime in dayWorkTimes)
            {
                if (workTime.ContainsTime(fromTime) && workTime.ContainsTime(toTime))
                {
                    duration += toTime - fromTime;
                }
                else if (workTime.ContainsTime(fromTime))
                {
                    duration += workTime.EndTime - fromTime;
                }
                else if (workTime.ContainsTime(toTime))
                {
                    duration += toTime - workTime.StartTime;
                }
                else if (fromTime <= workTime.StartTime && workTime.EndTime <= toTime)
                {
                    duration += workTime.Duration;
                }
            }

            return duration;
        }

        /// <summary>
        /// A block that contains fromTime counts from fromTime to its end. A block starting at or
        /// after fromTime counts whole, and one ending before it is ignored. Example: fromTime 600
        /// with blocks 540–780 and 840–1080 gives 180 plus the second block's Duration.
        /// </summary>
        private int LowerLimitDuration(int fromTime, List<WorkTimeVO> dayWorkTimes)
        {
            int duration = 0;

            foreach (WorkTimeVO workTime in dayWorkTimes)
            {
                if (workTime.ContainsTime(fromTime))
                {
                    duration += workTime.EndTime - fromTime;
                }
                else if (fromTime <= workTime.StartTime)
                {
                    duration += workTime.Duration;
                }
            }

            return duration;
        }

        /// <summary>
        /// The mirror of LowerLimitDuration. A block that contains toTime counts from its start up
        /// to toTime, a block ending at or before toTime counts whole, and a later block is
        /// ignored.
        /// </summary>
        private int UpperLimitDuration(int toTime, List<WorkTimeVO> dayWorkTimes)
        {
            int duration = 0;

            foreach (WorkTimeVO workTime in dayWorkTimes)
            {
                if (workTime.ContainsTime(toTime))
                {
                    duration += toTime - workTime.StartTime;
                }
                else if (toTime >= workTime.EndTime)
                {
                    duration += workTime.Duration;
                }
            }

            return duration;
        }

        /// <summary>
        /// Used for days strictly between the first and last day, where every block counts in full.
        /// </summary>
        private int WholeDayDuration(List<WorkTimeVO> dayWorkTimes)
        {
            int duration = 0;

            foreach (WorkTimeVO workTime in dayWorkTimes)
            {
                duration += workTime.Duration;
            }

            return duration;
        }
    }
}

/*
 * Adds a duration of working minutes to a start date by walking each day's work time ranges
 * forward. The first day is handled separately, because the start may fall before, inside or after
 * a range. Every later day is consumed from its first range. Both steps spend DurationLeft through
 * the shared SolutionDateData until one range can hold the rest, and the Time set there gives the
 * answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Organization.Calendars.Entities;
using Prirenor.Organization.Calendars.Helper;

namespace Prirenor.Organization.Calendars.Solver
{
    class SolutionDateForwardSolver
    {
        #region Public Method

        public DateTime SolutionDate(WorkCalendarConfiguration configuration, DateTime fromDate, int duration)
        {
            //Validate zero or negative duration
            if (duration <= 0)
            {
                return fromDate;
            }

            SolutionDateData workData = new SolutionDateData(fromDate, duration);
            EvaluateFirstDay(configuration, workData);
            EvaluateFollowingDays(configuration, workData);

            return workData.ResultDate;
        }
        #endregion Public Method

        #region Privates
        private void EvaluateFirstDay(WorkCalendarConfiguration configuration, SolutionDateData workData)
        {
            List<WorkTimeVO> dayConfiguration = workData.DayWorkTimes(configuration);

            // Start minute of the day, compared with the ranges' StartTime and EndTime, which are
            // also minutes of the day.
            int time = WorkCalendarHelper.ConvertTimeToMinutes(workData.Date);
            foreach (WorkTimeVO workTime in dayConfiguration)
            {
                //Ends before fromDate
                if (workTime.EndTime <= time)
                {
                    continue;
                }

                //Contains from Date
                else if (workTime.ContainsTime(time))
                {
                    //Duration goes beyond this range
                    if (workData.DurationLeft + time >= workTime.EndTime)
                    {
                        // The test uses >=, so a duration that ends exactly at EndTime leaves 0
                        // and lands at the start of the next range. For example, starting at 720
                        // in 540–780 with 60 minutes left gives 840 if the next range starts
                        // there.
                        workData.DurationLeft = workData.DurationLeft - (workTime.EndTime - time);
                    }

                    //Solution in the same range
                    else
                    {
                        workData.Time = time + workData.DurationLeft;
                        break;
                    }
                }

                //Rest of the day
                else
                {
                    if (ProcessWorkTime(workData, workTime))
                    {
                        break;
                    }
                }
            }
        }

        private void EvaluateFollowingDays(WorkCalendarConfiguration configuration, SolutionDateData workData)
        {
            // Adds one day per pass. Days with no work times, such as holidays, change nothing and
            // the loop continues.
            while (workData.KeepLooking())
            {
                workData.Date = workData.Date.AddDays(1);
                foreach (WorkTimeVO workTime in workData.DayWorkTimes(configuration))
                {
                    if (ProcessWorkTime(workData, workTime))
                    {
                        break;
                    }
                }
            }
        }

        private bool ProcessWorkTime(SolutionDateData workData, WorkTimeVO workTime)
        {
            bool dayFinded = false;

            // In a 540–780 range with 100 minutes left, the result is 640. With exactly 240 left,
            // the range is used up and the search moves on to the next range.
            if (workData.DurationLeft >= workTime.Duration)
            {
                workData.DurationLeft = workData.DurationLeft - workTime.Duration;
            }
            else
            {
                workData.Time = workTime.StartTime + workData.DurationLeft;
                dayFinded = true;
            }

            return dayFinded;
        }
        #endregion Privates
    }
}

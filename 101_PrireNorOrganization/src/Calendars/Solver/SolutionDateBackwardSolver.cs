/*
 * Finds the instant reached by going back a number of working minutes from a start instant. The
 * negative duration is kept as DurationLeft in a SolutionDateData. That object also carries the
 * current date, supplies each day's work-time blocks and yields ResultDate. The first day is
 * consumed backwards from the start's time of day. After that, earlier days are consumed block by
 * block, latest block first, until a block covers what is left and Time is set.
 */
using Prirenor.UtilCommon.Organization.Calendars;
using Prirenor.UtilCommon.Organization.Calendars.Entities;
using Prirenor.UtilCommon.Organization.Calendars.Helper;
using Prirenor.Organization.Calendars.Helper;
using Prirenor.UtilCommon.Organization.Calendars.Solver;
using System;
using System.Linq;

namespace Prirenor.Organization.Calendars.Solver
{
    class SolutionDateBackwardSolver
    {
        /// <summary>
        /// Gets the solution date based on a work calendar configuration and a duration
        /// </summary>
        /// <param name="configuration">A work calendar configuration</param>
        /// <param name="fromDate">From Date</param>
        /// <param name="duration">duration in minutes</param>
        /// <returns>The solution date</returns>
        public DateTime SolutionDate(WorkCalendarConfiguration configuration, DateTime fromDate, int duration)
        {
            // A zero or positive duration returns fromDate unchanged. WorkCalendarManager sends a
            // zero duration here, so an estimate of zero minutes is the start itself.
            if (duration >= 0)
            {
                return fromDate; //I don't have to work
            }
            SolutionDateData workData = new SolutionDateData(fromDate, duration);

            // Evaluate the first day
            this.EvaluateFirstDay(configuration, workData);

            // Evaluate next days
            this.EvaluatePreviousDays(configuration, workData);

            return workData.ResultDate;
        }

        private void EvaluateFirstDay(WorkCalendarConfiguration configuration, SolutionDateData workData)
        {
            // Get the working times for the first day
            var dayWorkTimes = workData.DayWorkTimes(configuration);

            // If the date is a holiday... uffff... nothing to do
            if (dayWorkTimes.Count == 0)
            {
                return;
            }

            // Evaluate first day
            var orderedWorkTimes = dayWorkTimes.OrderByDescending(workTime => workTime.StartTime).ToList();
            var currentTime = WorkCalendarDateHelper.ConvertTimeToMinutes(workData.Date);

            foreach (WorkTimeVO workTime in orderedWorkTimes)
            {
                if (currentTime > workTime.StartTime)
                {
                    if (workTime.ContainsTime(currentTime))
                    {
                        // Example: currentTime 700 inside block 540–780. With DurationLeft -60,
                        // 640 is not before 540, so Time becomes 640. With -200, 500 is before
                        // 540, so the 160 minutes back to the block start are used and
                        // DurationLeft becomes -40. The continue then skips ProcessWorkTime so
                        // this block is not counted twice.
                        if (currentTime + workData.DurationLeft < workTime.StartTime)
                        {
                            workData.DurationLeft = workData.DurationLeft + (currentTime - workTime.StartTime);
                            continue;
                        }
                        else
                        {
                            workData.Time = (currentTime + workData.DurationLeft);
                            return;
                        }
                    }
                    // Here the block starts earlier and does not contain currentTime, so it lies
                    // wholly before it and can be used in full. A true result means Time was set.
                    if (this.ProcessWorkTime(workData, workTime))
                    {
                        break;
                    }
                }
            }
        }

        private void EvaluatePreviousDays(WorkCalendarConfiguration configuration, SolutionDateData workData)
        {
            // Each pass steps back one calendar day. A day without blocks is passed over, and
            // within a day the blocks are used latest first until one finishes.
            while (workData.KeepLooking())
            {

                workData.Date = workData.Date.AddDays(-1);

                var dayWorkTimes = workData.DayWorkTimes(configuration);

                if (dayWorkTimes.Count != 0)
                {
                    // Evaluate next days
                    var orderedWorkTime = dayWorkTimes.OrderByDescending(workTime => workTime.StartTime).ToList();

                    foreach (WorkTimeVO workTime in orderedWorkTime)
                    {
                        if (this.ProcessWorkTime(workData, workTime))
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// DurationLeft is negative. If the block's Duration does not cover it, the block is used
        /// up and DurationLeft moves toward zero. Otherwise Time becomes EndTime plus DurationLeft.
        /// Example with block 540–780 and Duration 240: DurationLeft -30 gives Time 750 and returns
        /// true, while -300 leaves -60 and returns false.
        /// </summary>
        private bool ProcessWorkTime(SolutionDateData workData, WorkTimeVO workTime)
        {
            var finished = false;
            int workTimelength = workTime.Duration;

            if (workTimelength + workData.DurationLeft < 0)
            {
                workData.DurationLeft = workData.DurationLeft + workTimelength;
            }
            else
            {
                workData.Time = (workTime.EndTime + workData.DurationLeft);
                finished = true;
            }
            return finished;
        }
    }
}

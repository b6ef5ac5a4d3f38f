using Prirenor.UtilCommon.Organization.Calendars.Entities;
using System;
using System.Collections.Generic;

namespace Prirenor.UtilCommon.Organization.Calendars.Solver
{
    /// <summary>
    /// Resuelve la nueva fecha sumando un tiempo a una fecha inicial dada  
    /// </summary>
    public class SolutionDateForwardSolver
    {
        /// <summary>
        /// Solver method
        /// </summary>
        /// <param name="configuration">Horario de trabajo esperado</param>
        /// <param name="fromDate">Fecha inicial</param>
        /// <param name="duration">Cantidad de timepo a sumar</param>
        /// <returns>Data la cual contiene la nueva fecha encontrada</returns>
        public DateTime SolutionDate(WorkCalendarConfiguration configuration, DateTime fromDate, int duration)
        {
            // A zero or negative duration returns the start unchanged, including its time of day.
            if (duration <= 0)
                return fromDate;

            SolutionDateData workData = new SolutionDateData(fromDate, duration);
            // Only the first day is measured from the start time. Every later day is consumed from
            // the start of each of its periods.
            EvaluateFirstDay(configuration, workData);
            EvaluateFollowingDays(configuration, workData);
            return workData.ResultDate;
        }


        /// <summary>
        /// Evaluates the day corresponding of starting date.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="workData">The work data.</param>
        private void EvaluateFirstDay(WorkCalendarConfiguration configuration, SolutionDateData workData)
        {
            List<WorkTimeVO> firstDaywork = workData.DayWorkTimes(configuration);
            // Seconds are ignored here. For example, 09:30:45 becomes 570.
            int time = Helper.WorkCalendarDateHelper.ConvertTimeToMinutes(workData.Date);
            foreach (WorkTimeVO w in firstDaywork)
            {
                // Periods that end at or before the start time are skipped. List order is taken to
                // be chronological order.
                if (w.EndTime > time)
                {
                    if (w.ContainsTime(time))
                    {
                        // Only the part of the period after the start counts. Take period 540–780
                        // with start 600: 120 minutes left ends at 720, while 200 left uses 180
                        // and carries 20 forward.
                        if (workData.DurationLeft + time > w.EndTime)
                        {
                            workData.DurationLeft -= (w.EndTime - time);
                            continue;
                        }
                        else
                        {
                            workData.Time = time + workData.DurationLeft;
                            break;
                        }
                    }
                    else
                    {
                        // A period that begins after the start time is consumed from its own
                        // start.
                        if (ProcessWorkTime(workData, w))
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Evaluates the following dateTimes while duration is equals to zero minutes left.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="workData">The work data.</param>
        private void EvaluateFollowingDays(WorkCalendarConfiguration configuration, SolutionDateData workData)
        {
            while (workData.KeepLooking())
            {
                // The loop ends only when some later day absorbs the remainder. A calendar that
                // never has working periods would loop forever.
                workData.Date = workData.Date.AddDays(1);
                foreach (WorkTimeVO w in workData.DayWorkTimes(configuration))
                {
                    if (ProcessWorkTime(workData, w))
                        break;
                }
            }
        }

        /// <summary>
        /// Processes the work times.
        /// </summary>
        /// <param name="workData">The work data.</param>
        /// <param name="workTime">The work time.</param>
        /// <returns>
        /// A value indicating whether a workTime was found or not.
        /// </returns>
        private bool ProcessWorkTime(SolutionDateData workData, WorkTimeVO workTime)
        {
            bool foundDate = false;
            // The comparison is strict, so a remainder equal to the period length ends at that
            // period's end rather than at the next period's start.
            if (workData.DurationLeft > workTime.Duration)
            {
                workData.DurationLeft -= workTime.Duration;
            }
            else
            {
                workData.Time = workTime.StartTime + workData.DurationLeft;
                foundDate = true;
            }

            return foundDate;
        }
    }
}

/*
 * Answers, for a given date, which work intervals apply and whether it is a working day.
 * DayWorkTimes and IsWorkingDay resolve a date in the same order: caller-supplied ranges first,
 * then the calendar's own ranges sorted by start, then the holiday list, and finally the weekday
 * definition. The first source that covers the date decides, so a non-working range can cancel a
 * normal weekday and a working range takes precedence over a holiday. IsWorkingDay builds the
 * integer date with ConvertDateToInt, while DayWorkTimes expects the caller to pass that integer
 * alongside the DateTime.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Prirenor.UtilCommon.Organization.Calendars.Entities;

namespace Prirenor.UtilCommon.Organization.Calendars
{
    /// <summary>
    /// Configuración que se usa en la solución del calendario en un solución dada
    /// </summary>
    public class WorkCalendarConfiguration
    {
        /// <summary>
        /// Empty when no user ranges are given, so lookups fall straight through to the calendar
        /// ranges.
        /// </summary>
        private readonly ReadOnlyCollection<CalendarRangeVO> _userConfiguration;
        private readonly WorkCalendarVO _workCalendar;
        private readonly HolidaysVO _holidays;

        public WorkCalendarConfiguration(
            WorkCalendarVO workCalendar,
            HolidaysVO holidays)
        {
            _workCalendar = workCalendar;
            _holidays = holidays;
            _userConfiguration = new ReadOnlyCollection<CalendarRangeVO>(new List<CalendarRangeVO>());
        }

        public WorkCalendarConfiguration(
            List<CalendarRangeVO> userConfiguration,
            WorkCalendarVO workCalendar,
            HolidaysVO holidays)
        {
            // A null list becomes empty; otherwise the read-only wrapper shares the caller's list,
            // so later edits to that list show through.
            _userConfiguration = new ReadOnlyCollection<CalendarRangeVO>(userConfiguration ?? new List<CalendarRangeVO>());
            _workCalendar = workCalendar;
            _holidays = holidays;
        }

        /// <summary>
        /// REturns the work times for the date consulted.
        /// </summary>
        /// <returns></returns>
        public List<WorkTimeVO> DayWorkTimes(DateTime dateCalendar, int dateTime)
        {
            bool foundDate;
            // A matching non-working range sets foundDate with an empty list, which stops every
            // later step.
            List<WorkTimeVO> workTimes = FindWorkTimes(_userConfiguration, dateTime, out foundDate);
            if (!foundDate)
            {
                workTimes = FindWorkTimes(_workCalendar.Ranges, dateTime, out foundDate);
            }

            if (!foundDate)
            {
                // On a holiday, workTimes keeps the empty list from the failed range search, and
                // foundDate skips the weekday step.
                if (_holidays.IsHoliday(dateTime))
                {
                    foundDate = true;
                }
            }

            if (!foundDate)
            {
                CalendarDefinitionVO definitionVO = _workCalendar.DayConfiguration(dateCalendar.DayOfWeek);
                // The returned list is the definition's own list, not a copy.
                workTimes = definitionVO.IsWorking ? definitionVO.WorkTimes : new List<WorkTimeVO>();
            }

            return workTimes;
        }


        /// <summary>
        /// Determines whether the specified date is working date.
        /// </summary>
        /// <returns>Indica si la fecha será laboral</returns>
        public bool IsWorkingDay(DateTime date)
        {

            bool? isWorking = null;
            int dateTime = UtilCommon.Organization.Calendars.Helper.WorkCalendarDateHelper.ConvertDateToInt(date);

            // Same precedence as DayWorkTimes. Here, as in FindWorkTimes, the first matching
            // range wins, so overlapping ranges answer alike.
            isWorking = IsWorkkingDateByRange(_userConfiguration, dateTime);
            if (!isWorking.HasValue)
                isWorking = IsWorkkingDateByRange(_workCalendar.Ranges, dateTime);
            if (!isWorking.HasValue && _holidays.IsHoliday(dateTime))
                isWorking = false;
            if (!isWorking.HasValue)
                isWorking = _workCalendar.DayConfiguration(date.DayOfWeek).IsWorking;

            // The value is always set by now, because the weekday step assigns a plain bool.
            return isWorking.Value;
        }

        #region Private 

        /// <summary>
        /// Scans in collection order and stops at the first range whose inclusive span contains the
        /// date. With no match it returns a fresh empty list and sets foundDate to false.
        /// </summary>
        private List<WorkTimeVO> FindWorkTimes(ReadOnlyCollection<CalendarRangeVO> ranges, int date, out bool foundDate)
        {
            List<WorkTimeVO> definitionVO = new List<WorkTimeVO>();
            foundDate = false;
            foreach (CalendarRangeVO rVO in ranges)
            {
                if (rVO.ContainsDate(date))
                {
                    foundDate = true;
                    definitionVO = rVO.Calendar.IsWorking ? rVO.Calendar.WorkTimes : new List<WorkTimeVO>();
                    break;
                }
            }

            return definitionVO;
        }


        /// <summary>
        /// Checks the calendar.
        /// </summary>
        /// <param name="ranges">The ranges</param>
        /// <param name="date">The date.</param>
        /// <returns>A value indicating whether it is working or not</returns>
        private bool? IsWorkkingDateByRange(ReadOnlyCollection<CalendarRangeVO> ranges, int date)
        {
            // Null means no range covers the date, which tells the caller to fall through to the
            // next source.
            bool? isWorking = null;
            foreach (CalendarRangeVO rVO in ranges)
            {
                if (rVO.ContainsDate(date))
                {
                    isWorking = rVO.Calendar.IsWorking;
                    break;
                }
            }

            return isWorking;
        }
        #endregion
    }
}

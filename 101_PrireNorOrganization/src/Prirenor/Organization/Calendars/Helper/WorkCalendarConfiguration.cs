/*
 * Decides what a given date looks like by checking sources in a fixed order: user-supplied ranges
 * first, then the work calendar's own ranges, then the holiday list, and last the weekday
 * definition. DayWorkTimes returns the day's work time ranges and IsWorkingDay only its working
 * flag, and both follow that same order. A matching range wins even on a holiday, and a holiday
 * wins over the weekday definition.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Prirenor.Organization.Calendars.Entities;

namespace Prirenor.Organization.Calendars.Helper
{
    class WorkCalendarConfiguration
    {
        #region Privates

        ReadOnlyCollection<CalendarRangeVO> _userConfiguration;
        WorkCalendarVO _workCalendar;
        HolidaysVO _holidays;

        #endregion Privates

        #region Constructors
        
        internal WorkCalendarConfiguration(WorkCalendarVO workCalendar, HolidaysVO holidays)
        {
            _workCalendar = workCalendar;
            _holidays = holidays;
            // An empty user list never matches, so the calendar's own ranges are checked first in
            // practice.
            _userConfiguration = new List<CalendarRangeVO>().AsReadOnly();
        }

        internal WorkCalendarConfiguration(List<CalendarRangeVO> userConfiguration, WorkCalendarVO workCalendar, HolidaysVO holidays)
        {
            _userConfiguration = (userConfiguration ?? new List<CalendarRangeVO>()).AsReadOnly();
            _workCalendar = workCalendar;
            _holidays = holidays;
        }
        
        #endregion Constructors

        #region Internal Methods
        /// <summary>
        /// dateCalendar supplies the weekday, and dateTime is the int-encoded date used for the
        /// range and holiday lookups. Both must describe the same day.
        /// </summary>
        internal List<WorkTimeVO> DayWorkTimes(DateTime dateCalendar, int dateTime)
        {
            List<WorkTimeVO> workTimes;
            bool foundDate;

            workTimes = this.FindWorkTimes(_userConfiguration, dateTime, out foundDate);

            if (!foundDate)
                workTimes = this.FindWorkTimes(_workCalendar.Ranges, dateTime, out foundDate);

            // On a holiday, workTimes is still the empty list returned by the failed FindWorkTimes
            // call, so the day gets no work time.
            if (!foundDate && _holidays.IsHoliday(dateTime))
                foundDate = true;

            if (!foundDate)
            {
                CalendarDefinitionVO calendarDay = this._workCalendar.DayConfiguration(dateCalendar.DayOfWeek);
                // A non-working weekday yields an empty list even if its definition holds ranges.
                workTimes = calendarDay.IsWorking ? calendarDay.WorkTimes : new List<WorkTimeVO>();
            }

            return workTimes;
        }

        internal bool IsWorkingDay(DateTime date)
        {
            bool? isWorkingDay = null;
            int intTime = WorkCalendarHelper.ConvertDateToInt(date);

            isWorkingDay = this.IsWorkkingDateByRange(_userConfiguration, intTime);

            if (!isWorkingDay.HasValue)
                isWorkingDay = this.IsWorkkingDateByRange(_workCalendar.Ranges, intTime);

            if (!isWorkingDay.HasValue && _holidays.IsHoliday(intTime))
                isWorkingDay = false;

            if (!isWorkingDay.HasValue)
                isWorkingDay = this._workCalendar.DayConfiguration(date.DayOfWeek).IsWorking;

            // Value is always set at this point, because the weekday step fills any null left
            // over.
            return isWorkingDay.Value;
        }

        #endregion Internal Methods

        #region Private Methods
        /// <summary>
        /// Returns the work times of the first range that covers the date, in collection order. For
        /// calendar ranges that order is ascending start date, because Ranges sorts before it
        /// returns. foundDate separates the empty result of a non-working range from having no
        /// match at all.
        /// </summary>
        private List<WorkTimeVO> FindWorkTimes(ReadOnlyCollection<CalendarRangeVO> ranges, int date, out bool foundDate)
        {
            List<WorkTimeVO> workTimes = new List<WorkTimeVO>();
            foundDate = false;

            foreach (CalendarRangeVO currentRange in ranges)
            {
                if (currentRange.ContainsDate(date))
                {
                    foundDate = true;
                    workTimes = currentRange.Calendar.IsWorking ? currentRange.Calendar.WorkTimes : new List<WorkTimeVO>();
                    break;
                }
            }
            return workTimes;
        }

        /// <summary>
        /// Like FindWorkTimes this takes the first matching range, so with overlapping ranges the
        /// two methods agree.
        /// </summary>
        private bool? IsWorkkingDateByRange(ReadOnlyCollection<CalendarRangeVO> ranges, int date)
        {
            // Null means no range covers the date, which lets the caller fall through to the next
            // source.
            bool? isWorkkingDate = null;

            foreach (CalendarRangeVO currentRange in ranges)
            {
                if (currentRange.ContainsDate(date))
                {
                    isWorkkingDate = currentRange.Calendar.IsWorking;
                    break;
                }
            }

            return isWorkkingDate;
        }
        #endregion Private Methods
    }
}

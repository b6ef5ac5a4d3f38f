/*
 * Ties an inclusive span of integer dates to a day definition, so a calendar can override normal
 * weekdays for that span. CompareTo orders ranges by start date only, which is what List.Sort
 * relies on in WorkCalendarVO.
 */
using System;

namespace Prirenor.UtilCommon.Organization.Calendars.Entities
{
    public class CalendarRangeVO : IComparable
    {
        private CalendarDefinitionVO _hoursRanges;
        private int _startDate;
        private int _endDate;

        public int StartDate
        {
            get { return _startDate; }
        }
        public int EndDate
        {
            get { return _endDate; }
        }
        public CalendarDefinitionVO Calendar
        {
            get { return _hoursRanges; }
        }

        public CalendarRangeVO(int startDate, int endDate, CalendarDefinitionVO hoursRanges)
        {
            _startDate = startDate;
            _endDate = endDate;
            _hoursRanges = hoursRanges;
        }

        /// <summary>
        /// Both bounds are inclusive, so a range whose start equals its end covers exactly that one
        /// date.
        /// </summary>
        public bool ContainsDate(int date)
        {
            return _startDate <= date && date <= _endDate;
        }

        /// <summary>
        /// Equal starts compare as 0, whatever the end dates are.
        /// </summary>
        public int CompareTo(object range)
        {
            CalendarRangeVO localRange = range as CalendarRangeVO;
            if (localRange.StartDate >= _startDate)
            {
                if (localRange.StartDate == _startDate)
                    return 0;
                else
                    return -1;
            }
            else
                return 1;
        }
    }
}

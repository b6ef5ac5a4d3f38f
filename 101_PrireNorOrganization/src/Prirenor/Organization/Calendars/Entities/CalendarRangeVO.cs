/*
 * Ties an inclusive span of int-encoded dates to the day definition that applies on those dates.
 * WorkCalendarVO sorts its ranges through CompareTo, and the configuration uses the first range
 * whose ContainsDate matches.
 */
using System;

namespace Prirenor.Organization.Calendars.Entities
{
    public class CalendarRangeVO : IComparable
    {
        #region Privates

        private int _startDate;
        private int _endDate;
        private CalendarDefinitionVO _hoursRanges;

        #endregion Privates

        #region Constructor

        public CalendarRangeVO(int startDate, int endDate, CalendarDefinitionVO hoursRanges)
        {
            _startDate = startDate;
            _endDate = endDate;
            _hoursRanges = hoursRanges;
        }

        #endregion

        #region GetterSetter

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

        #endregion GetterSetter

        /// <summary>
        /// Both bounds are included, so a range whose start equals its end covers exactly one date.
        /// </summary>
        public bool ContainsDate(int date)
        {
            return _startDate <= date && date <= _endDate;
        }

        /// <summary>
        /// Orders by StartDate alone. A range starting at 5 compared with one starting at 9 gives
        /// -1, and equal starts give 0 whatever the end dates are.
        /// </summary>
        public int CompareTo(object range)
        {
            CalendarRangeVO itemToCompare = range as CalendarRangeVO;

            if (itemToCompare.StartDate < _startDate)
            {
                return 1;
            }

            if (itemToCompare.StartDate > _startDate)
            {
                return -1;
            }

            return 0;
        }
    }
}

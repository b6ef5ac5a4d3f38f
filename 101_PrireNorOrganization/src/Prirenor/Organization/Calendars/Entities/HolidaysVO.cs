/*
 * Holds the holiday dates, int-encoded like the range dates. The configuration checks this list
 * only after no range covers a date.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.Organization.Calendars.Entities
{
    public class HolidaysVO
    {
        #region privates

        Guid _guid;
        List<int> _dates;

        #endregion privates

        #region constructors

        internal HolidaysVO(Guid guid)
        {
            _guid = guid;
            _dates = new List<int>();
        }

        #endregion constructors

        internal void AddHoliday(int date)
        {
            _dates.Add(date);
        }

        internal bool IsHoliday(int date)
        {
            // Linear scan; a date added twice still just answers true.
            return _dates.Contains(date);
        }
    }
}

/*
 * Holds a list of integer holiday dates under a Guid; IsHoliday is a linear Contains search, and
 * duplicate dates are kept.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.UtilCommon.Organization.Calendars.Entities
{
    public class HolidaysVO
    {
        public HolidaysVO(Guid guid)
        {
            _guid = guid;
            _dates = new List<int>();
        }

        private Guid _guid;
        private List<int> _dates;

        public void AddHoliday(int date)
        {
            _dates.Add(date);
        }

        public bool IsHoliday(int date)
        {
            return _dates.Contains(date);
        }  
    }
}

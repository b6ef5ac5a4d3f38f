/*
 * Holds one calendar's weekday definitions and its date-range overrides. AddRange appends ranges
 * unsorted and only marks the list dirty. The Ranges getter sorts them by start date under a lock
 * on the first read after a change, then returns a read-only wrapper over the internal list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Prirenor.UtilCommon.Organization.Calendars.Entities
{

    public class WorkCalendarVO
    {
        private object _lockObject = new object();
        private Guid _id;
        private Dictionary<DayOfWeek, CalendarDefinitionVO> _daysConfiguration;
        private bool _rangesIsSorted;
        private List<CalendarRangeVO> _ranges;
        public WorkCalendarVO(Guid id)
        {
            _id = id;
            _daysConfiguration = new Dictionary<DayOfWeek, CalendarDefinitionVO>();
            _ranges = new List<CalendarRangeVO>();
        }

        public ReadOnlyCollection<CalendarRangeVO> Ranges
        {
            get
            {
                SynchronizedSortRangesWhenNeeded();
                return _ranges.AsReadOnly();
            }
        }

        public void AddRange(CalendarRangeVO range)
        {
            _ranges.Add(range);
            _rangesIsSorted = false;
        }

        public void AddDayConfiguration(DayOfWeek day, CalendarDefinitionVO calendarDef)
        {
            // Dictionary.Add throws ArgumentException if the same weekday is configured twice.
            _daysConfiguration.Add(day, calendarDef);
        }

        public CalendarDefinitionVO DayConfiguration(DayOfWeek day)
        {
            // A weekday that was never configured throws KeyNotFoundException.
            return _daysConfiguration[day];
        }

        private void SynchronizedSortRangesWhenNeeded()
        {
            if (!_rangesIsSorted)
            {
                lock (_lockObject)
                {
                    if (!_rangesIsSorted)
                    {
                        _ranges.Sort();
                    }

                    // The flag is set after sorting, so later reads skip the lock until AddRange
                    // clears it again.
                    _rangesIsSorted = true;
                }
            }
        }
    }
}

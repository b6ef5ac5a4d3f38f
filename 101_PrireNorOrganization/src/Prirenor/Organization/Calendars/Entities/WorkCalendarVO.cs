/*
 * Holds a calendar's per-weekday definitions and its dated exception ranges. Ranges are appended
 * unsorted. They are sorted by start date under a lock the first time Ranges is read after a
 * change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Prirenor.Organization.Calendars.Entities
{
    public class WorkCalendarVO
    {
        #region privates

        private Guid _id;
        private Dictionary<DayOfWeek, CalendarDefinitionVO> _daysConfiguration;

        bool _rangesIsSorted;
        List<CalendarRangeVO> _ranges;

        #endregion privates

        #region constructors

        private object _lockObject = new object();
        internal WorkCalendarVO(Guid id)
        {
            _id = id;
            _daysConfiguration = new Dictionary<DayOfWeek, CalendarDefinitionVO>();

            _ranges = new List<CalendarRangeVO>();
        }

        #endregion constructors

        internal ReadOnlyCollection<CalendarRangeVO> Ranges
        {
            get
            {
                this.SynchronizedSortRangesWhenNeeded();

                return _ranges.AsReadOnly();
            }
        }

        internal void AddRange(CalendarRangeVO range)
        {
            _ranges.Add(range);
            // Marks the list unsorted so the next read of Ranges sorts it again.
            _rangesIsSorted = false;
        }
        
        internal void AddDayConfiguration(DayOfWeek day, CalendarDefinitionVO calendarDef)
        {
            // Dictionary.Add throws if a weekday is given a second definition.
            _daysConfiguration.Add(day, calendarDef);
        }

        internal CalendarDefinitionVO DayConfiguration(DayOfWeek day)
        {
            // Throws KeyNotFoundException for a weekday that was never configured, so any weekday
            // the configuration asks about needs a definition.
            return _daysConfiguration[day];
        }

        #region Private Methods
        /// <summary>
        /// The flag is checked again inside the lock so that a sort another caller has already done
        /// is not repeated. List.Sort is not stable, so ranges that share a start date may come out
        /// in any order.
        /// </summary>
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
                    _rangesIsSorted = true;
                }
            }
        }
        #endregion
    }
}

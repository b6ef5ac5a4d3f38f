using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.ProcessEngine.Calendar
{
    /// <summary>
    /// The weekly configuration of one day of the week of a work calendar.
    /// </summary>
    public class CalendarDay
    {
        public DayOfWeek WeekDay { get; set; }

        public bool IsWorking { get; set; }

        public List<Times> WorkTimes { get; set; }
    }
}

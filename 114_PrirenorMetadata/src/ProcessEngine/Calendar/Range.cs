using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.ProcessEngine.Calendar
{
    /// <summary>
    /// A date range of a work calendar that overrides the weekly configuration.
    /// </summary>
    public class Range
    {
        public DateTime DateFrom { get; set; }

        public DateTime DateTo { get; set; }

        public bool IsWorking { get; set; }

        public List<Times> WorkTimes { get; set; }
    }
}

using System;

namespace Prirenor.Metadata.ProcessEngine.Calendar
{
    /// <summary>
    /// A work time span of a calendar day or range; only the hour and minute of From and To count.
    /// </summary>
    public class Times
    {
        public DateTime From { get; set; }

        public DateTime To { get; set; }
    }
}

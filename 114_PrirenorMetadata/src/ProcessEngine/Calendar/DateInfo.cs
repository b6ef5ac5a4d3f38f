using System;

namespace Prirenor.Metadata.ProcessEngine.Calendar
{
    /// <summary>
    /// One date of a holiday set, with its description.
    /// </summary>
    public class DateInfo
    {
        public DateTime Date { get; set; }

        public string Description { get; set; }
    }
}

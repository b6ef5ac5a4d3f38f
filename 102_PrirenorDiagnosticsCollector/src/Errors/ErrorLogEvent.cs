using System;

namespace Prirenor.Diagnostics.Collector.Errors
{
    /// <summary>
    /// An error waiting in the ErrorLogQueue until the consumer registers it in the error log.
    /// </summary>
    internal class ErrorLogEvent
    {
        public string Description { get; set; }

        public string Content { get; set; }

        public DateTime? DateTime { get; set; }

        public string UserName { get; set; }

        public string Node { get; set; }
    }
}

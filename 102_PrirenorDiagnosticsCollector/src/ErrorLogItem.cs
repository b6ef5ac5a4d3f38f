using System;

namespace Prirenor.Diagnostics.Collector
{
    /// <summary>
    /// One row of the error log, as listed by IErrorLog.GetErrorLogs.
    /// </summary>
    public class ErrorLogItem
    {
        public Guid Id { get; set; }

        public DateTime DateTime { get; set; }

        public string UserName { get; set; }

        public string CaseNumber { get; set; }

        public string Node { get; set; }

        public string Description { get; set; }
    }

    /// <summary>
    /// An error log row with its full content, as read by IErrorLog.GetErrorsContent.
    /// </summary>
    public class ErrorLogItemContent : ErrorLogItem
    {
        public byte[] Content { get; set; }
    }
}

using System;
using Newtonsoft.Json;

namespace Prirenor.Diagnostics.Collector
{
    /// <summary>
    /// Written as JSON into error logs and warning files.
    /// </summary>
    public class ErrorReport
    {
        public ErrorReportEnvironmentInfo EnvironmentInfo { get; set; } = new ErrorReportEnvironmentInfo();

        public string TracingInfo { get; set; }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }

    public class ErrorReportEnvironmentInfo
    {
        public DateTime DateTime { get; set; }

        public string MachineName { get; set; }

        public string SourceType { get; set; }

        public string SourceID { get; set; }

        public string ProjectName { get; set; }

        /// <summary>
        /// What the report is about, e.g. "Performance" for a slow request.
        /// </summary>
        public string ReportingIssue { get; set; }
    }
}

/*
 * Describes one recorded request for the logger: every logged property writes its field name and
 * then its value starting on a new line. Target carries no LogProperty attribute and is left to
 * the base class's default handling.
 */
namespace Prirenor.AutoTesting.Scenario.Model.Log
{
    using Contracts.Model;

    internal class RecordingLogModel : LoggeableBase
    {
        public string Target { get; set; }

        [LogProperty(IncludeFieldName = true, Format = "\n{0}")]
        public string Url { get; set; }

        [LogProperty(IncludeFieldName = true, Format = "\n{0}")]
        public string Data { get; set; }

        [LogProperty(IncludeFieldName = true, Format = "\n{0}")]
        public string Method { get; set; }

        [LogProperty(IncludeFieldName = true, Format = "\n{0}")]
        public string Response { get; set; }

        [LogProperty(IncludeFieldName = true, Format = "\n{0}")]
        public bool Success { get; set; }

        [LogProperty(IncludeFieldName = true, Format = "\n{0}")]
        public string ServiceType { get; set; }
    }
}

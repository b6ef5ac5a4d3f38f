using System.Net.Http;

namespace Prirenor.UtilCommon.Logger.CloudLog.Util
{
    /// <summary>
    /// One operation of a table storage $batch request. ContentType is "json" (an insert with a
    /// body) or "http" (a request without body, e.g. a delete); BatchHandler drops any other.
    /// </summary>
    public class BatchElement
    {
        public HttpMethod Method { get; set; }
        public string Url { get; set; }
        public string Content { get; set; }
        public string ContentType { get; set; }
    }
}

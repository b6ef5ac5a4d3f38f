/*
 * Result of one availability check, serialized by Newtonsoft.Json under the camel-case names in
 * its JsonProperty attributes.
 */
using Newtonsoft.Json;

namespace Prirenor.Diagnostics.Collector.Health
{
    public class HealthAnalyerItem
    {
        [JsonProperty("testType")]
        public string TestType { get; set; }
        [JsonProperty("testDetail")]
        public string TestDetail { get; set; }
        [JsonProperty("serviceAvailable")]
        public bool Available { get; set; }
        /// <summary>
        /// Elapsed check time in milliseconds, as HealthAnalyzer sets it.
        /// </summary>
        [JsonProperty("time")]
        public double Time { get; set; }
    }
}

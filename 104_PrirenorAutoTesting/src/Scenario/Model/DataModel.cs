/*
 * Holds an XPath expression with its associated data text, read from the JSON keys "xpath" and
 * "data".
 */
using Newtonsoft.Json;

namespace Prirenor.AutoTesting.Scenario.Model
{
    internal class DataModel
    {
        /// <summary>
        /// XPath definition
        /// </summary>
        [JsonProperty("xpath")]
        public string XPath { get; set; }

        /// <summary>
        /// Data definition
        /// </summary>
        [JsonProperty("data")]
        public string Data { get; set; }
    }
}

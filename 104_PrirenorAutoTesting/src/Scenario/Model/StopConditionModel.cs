/*
 * JSON-bound condition made of a key, an operator and a value, all kept as strings.
 */
namespace Prirenor.AutoTesting.Scenario.Model
{
    using Newtonsoft.Json;

    internal class StopConditionModel
    {
        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("operator")]
        public string Operator { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }
}

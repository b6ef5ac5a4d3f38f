/*
 * Describes one render test definition read from JSON. Action and RenderType have no JSON binding;
 * ControlDefinitionService fills them from the enclosing property names.
 */
using Newtonsoft.Json;

namespace Prirenor.AutoTesting.Scenario.Model
{
    internal class RenderDefinitionModel
    {
        public string Action { get; set; }

        public string RenderType { get; set; }

        [JsonProperty("source")]
        public string DataSource { get; set; }

        [JsonProperty("values")]
        public string DataValue { get; set; }

        [JsonProperty("type")]
        public string DataType { get; set; }

        [JsonProperty("includeDataAssert")]
        public bool IncludeDataAssert { get; set; }

        [JsonProperty("excludeIndex")]
        public int ExcludeIndex { get; set; }

        public RenderDefinitionModel()
        {
            // Stays -1 when the JSON has no "excludeIndex" key.
            ExcludeIndex = -1;
        }
    }
}

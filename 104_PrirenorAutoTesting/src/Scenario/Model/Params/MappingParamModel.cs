/*
 * Describes one mapping parameter as read from JSON, with each property bound to the camel-case
 * key named in its attribute.
 */
using Prirenor.AutoTesting.Scenario.Operations;
using Newtonsoft.Json;

namespace Prirenor.AutoTesting.Scenario.Model.Params
{
    /// <summary>
    ///     Defines a generic setting object
    /// </summary>
    internal class MappingParamModel
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("relatedFrom")]
        public string RelatedFrom { get; set; }

        [JsonProperty("relatedTo")]
        public string RelatedTo { get; set; }

        [JsonProperty("mappingType")]
        public MappingType MappingType { get; set; }

        [JsonProperty("keyOrIndex")]
        public string KeyOrIndex { get; set; }

        [JsonProperty("isXpathKey")]
        public bool IsXpathKey { get; set; }

        [JsonProperty("required")]
        public bool Required { get; set; }

        public MappingParamModel()
        {
            // Defaults to true, so JSON without a "required" key yields a required parameter; only
            // an explicit false turns it off.
            Required = true;
        }
    }
}

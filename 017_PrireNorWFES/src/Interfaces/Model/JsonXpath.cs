/*
 * Models an XPath in JSON as three nested levels:
 * {"xpath":{"baxpath":{"xpath":...,"contextentity":...}},"relatedentity":...}. Readers must step
 * through Xpath and then BaXpath, and either is null when its object is absent.
 */
using Newtonsoft.Json;

namespace PrireNor.WFES.Interfaces.Model
{
    public class JsonXpath
    {
        [JsonProperty("xpath")]
        public PrirenorJsonXpath Xpath { get; set; }

        [JsonProperty("relatedentity")]
        public string RelatedEntity { get; set; }
    }

    public class PrirenorJsonXpath
    {
        [JsonProperty("baxpath")]
        public BaXpath BaXpath { get; set; }
    }

    public class BaXpath
    {
        [JsonProperty("xpath")]
        public string Xpath { get; set; }
        [JsonProperty("contextentity")]
        public string ContextEntity { get; set; }
    }
}

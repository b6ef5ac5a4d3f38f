using Newtonsoft.Json;
using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Condition Expression of definition
    /// </summary>
    internal class ConditionExpression
    {
        /// <summary>
        /// Element type
        /// </summary>
        [JsonProperty(PropertyName = "type", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Type { get => "Expression"; }

        /// <summary>
        /// Element text
        /// </summary>
        [JsonProperty(PropertyName = "text", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> Text { get; set; }

        /// <summary>
        /// Element ID
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
    }
}

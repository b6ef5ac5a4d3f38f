/*
 * JSON shape for an XPath string with optional context entity and scope definition Guids, under
 * lowercase property names.
 */
using Newtonsoft.Json;
using System;

namespace Prirenor.MD.Persistence
{
    public class BaXpath
    {
        [JsonProperty("xpath")]
        public string Xpath { get; set; }

        [JsonProperty("contextentity")]
        public Guid? ContextEntity { get; set; }

        [JsonProperty("scopedefinition")]
        public Guid? ScopeDefinition { get; set; }
    }
}

using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;

namespace PrireNor.Organization.SCIM.Schema
{
    /// <summary>
    /// A SCIM PATCH request (RFC 7644 section 3.5.2).
    /// </summary>
    public class PatchRequest
    {
        [JsonProperty("schemas")]
        public IEnumerable<string> Schemas { get; set; }

        [JsonProperty("Operations")]
        public IEnumerable<PatchOperation> Operations { get; set; }

        public JObject ToJson(bool includeNullValues = true)
        {
            var settings = new JsonSerializerSettings();
            settings.NullValueHandling = includeNullValues ? NullValueHandling.Include : NullValueHandling.Ignore;

            return JObject.Parse(JsonConvert.SerializeObject(this, settings));
        }
    }

    /// <summary>
    /// One operation of a PATCH request; op is "add", "replace" or "remove" in any casing.
    /// </summary>
    public class PatchOperation
    {
        [JsonProperty("op")]
        [JsonConverter(typeof(StringEnumConverter))]
        public PatchOpType Op { get; set; }

        [JsonProperty("path")]
        public string Path { get; set; }

        [JsonProperty("value")]
        public object Value { get; set; }
    }
}

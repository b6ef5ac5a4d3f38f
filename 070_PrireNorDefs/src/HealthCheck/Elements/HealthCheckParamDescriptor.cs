/*
 * Describes one test parameter for JSON output. The enum TypeValue is hidden and is written
 * instead as its member name under the key type.
 */
using PrireNor.Defs.HealthCheck.Definitions;
using Newtonsoft.Json;

namespace PrireNor.Defs.HealthCheck.Elements
{
    public class HealthCheckParamDescriptor
    {
        public string Name { get; set; }
        [JsonIgnore]
        public HealthCheckTypeParam TypeValue { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "type")]
        public string Type
        {
            get { return TypeValue.ToString(); }
        }
        public bool Required { get; set; }
        public string Description { get; set; }
    }
}

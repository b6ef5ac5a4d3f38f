/*
 * Describes one test as reported by discovery. When serialized with Json.NET, Id is left out and
 * Parameters is omitted while it is null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PrireNor.Defs.HealthCheck.Elements
{
    public class HealthCheckDiscoveredTest
    {
        [JsonIgnore]
        public string Id { get; internal set; }

        public string Name { get; internal set; }
        public string Description { get; internal set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<HealthCheckParamDescriptor> Parameters { get; internal set; }
    }
}

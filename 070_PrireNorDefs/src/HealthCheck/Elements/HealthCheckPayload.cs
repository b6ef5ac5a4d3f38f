/*
 * Defines the JSON shape of a health-check request. It holds a list of modules, each naming a
 * module and listing its tests, and each test is picked by Id or Name with optional parameters.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.Defs.HealthCheck.Elements
{
    public class HealthCheckTestPayloadMethod
    {
        /// <summary>
        /// Null members are left out when serialized, so unset fields do not appear in the output.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public HealthCheckParams Params { get; set; }
    }

    public class HealthCheckTestPayloadModule
    {
        [JsonProperty()]
        public string Name { get; set; }

        [JsonProperty()]
        public List<HealthCheckTestPayloadMethod> Tests { get; set; }

        public HealthCheckTestPayloadModule()
        {
            Tests = new List<HealthCheckTestPayloadMethod>();
        }
    }

    /// <summary>
    /// Modules is not initialized, so it stays null unless it is set or read from JSON.
    /// </summary>
    public class HealthCheckTestPayload
    {
        [JsonProperty()]
        public List<HealthCheckTestPayloadModule> Modules { get; set; }
    }
}

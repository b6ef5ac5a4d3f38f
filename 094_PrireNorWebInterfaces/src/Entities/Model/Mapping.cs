/*
 * Pairs an xpath string with a list of surrogate key values.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PrireNor.Web.Interfaces.Entities.Model
{
    public class Mapping
    {
        public Mapping()
        {
            // Starts with an empty list so callers can add keys without a null check.
            SurrogateKey = new List<object>();
        }

        [JsonProperty(PropertyName = "surrogateKey")]
        public List<object> SurrogateKey { get; set; }

        [JsonProperty(PropertyName = "xpath")]
        public string Xpath { get; set; }
    }
}

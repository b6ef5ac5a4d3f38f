/*
 * Holds one counter entry as JSON with lower-case property names. The optional cases and
 * percentage fields are left out when they are null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    internal class CounterItem
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "instances")]
        public int Instances { get; set; }

        /// <summary>
        /// Being nullable, Cases is omitted from the JSON when unset and written when it holds any
        /// number.
        /// </summary>
        [JsonProperty(PropertyName = "cases", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        public int? Cases { get; set; }

        [JsonProperty(PropertyName = "percentage", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        public string Percentage { get; set; }
    }
}

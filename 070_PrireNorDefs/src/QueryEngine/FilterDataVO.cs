/*
 * Carries a filter's JSON payload: its default value options and optional min and max bounds. Null
 * members are left out of the output.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PrireNor.Defs.QueryEngine
{
    public class FilterDataVO
    {
        [JsonProperty("defaultValues", NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<DataVO> DefaultValues { get; set; }

        [JsonProperty("min", NullValueHandling = NullValueHandling.Ignore)]
        public string Min { get; set; }

        [JsonProperty("max", NullValueHandling = NullValueHandling.Ignore)]
        public string Max { get; set; }
    }

    public class DataVO
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// A false Applied is omitted when JSON is written, and a missing one reads back as false.
        /// Id and DisplayName are always written, even when null.
        /// </summary>
        [JsonProperty("applied", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool Applied { get; set; }
    }
}

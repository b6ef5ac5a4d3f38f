namespace PrireNor.Defs.QueryEngine
{
    using System.Dynamic;

    using Newtonsoft.Json;

    /// <summary>
    /// Model class for the filters to apply
    /// </summary>
    public class FilterVO
    {
        /// <summary>
        /// Gets or sets the filter attribute
        /// </summary>
        [JsonProperty("attribute")]
        public string Attribute { get; set; }
        /// <summary>
        /// Gets or sets the display name of the filter
        /// </summary>
        [JsonProperty("display")]
        public string Display { get; set; }
        /// <summary>
        /// Gets or sets the filter basic type
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }
        /// <summary>
        /// Gets or sets the filter specific type
        /// </summary>
        [JsonProperty("subType")]
        public string SubType { get; set; }
        /// <summary>
        /// Gets or sets the filter complete data
        /// </summary>
        [JsonProperty("data")]
        public FilterDataVO Data { get; set; }
    }
}

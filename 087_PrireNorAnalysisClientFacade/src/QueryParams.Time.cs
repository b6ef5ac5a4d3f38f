#region Using Statements

using Newtonsoft.Json;

#endregion

namespace PrireNor.Analysis.ClientFacade
{
    /// <summary>
    /// Model of time parameters
    /// </summary>
    public class TimeParameter : IQueryParams
    {
        /// <summary>
        /// Gets or sets DateFrom
        /// </summary>
        [JsonProperty(PropertyName = "dateFrom")]
        public string DateFrom { get; set; }

        /// <summary>
        /// Gets or sets DateTo
        /// </summary>
        [JsonProperty(PropertyName = "dateTo")]
        public string DateTo { get; set; }
    }
}

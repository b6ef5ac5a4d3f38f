#region Using Statements

using Newtonsoft.Json;

#endregion

namespace PrireNor.Analysis.ClientFacade
{
    /// <summary>
    /// Model of process parameters
    /// </summary>
    public class ProcessParameter : IQueryParams
    {
        /// <summary>
        /// Gets or sets Id
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets Guid
        /// </summary>
        [JsonProperty(PropertyName = "guid")]
        public string Guid { get; set; }
    }
}

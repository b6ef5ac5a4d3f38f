#region Using Statements

using Newtonsoft.Json;

#endregion

namespace PrireNor.Analysis.ClientFacade
{
    /// <summary>
    /// Model of task parameters
    /// </summary>
    public class TaskParameter : IQueryParams
    {
        /// <summary>
        /// Gets or sets Guid
        /// </summary>
        [JsonProperty(PropertyName = "guid", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Guid { get; set; }

        /// <summary>
        /// Gets or sets Id
        /// </summary>
        [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore ,DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Id { get; set; }
    }
}

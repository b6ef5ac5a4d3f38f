#region Using Statements

using Newtonsoft.Json;

#endregion

namespace PrireNor.Analysis.ClientFacade
{
    /// <summary>
    /// Model of embedded filters
    /// </summary>
    public class EmbeddedParameter : IQueryParams
    {
        /// <summary>
        /// Gets or sets Task
        /// </summary>
        [JsonProperty(PropertyName = "task")]
        public TaskParameter Task { get; set; }

        /// <summary>
        /// Gets or sets ParentProcess
        /// </summary>
        [JsonProperty(PropertyName = "parentProcess")]
        public ProcessParameter ParentProcess { get; set; }
    }
}

/*
 * Describes one outgoing path from a task: the target task, how many transitions took it, and its
 * share in percent of all rows.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace Prirenor.DataStore.DataMartServices
{
    internal class ProbabilityModel
    {
        #region Public properties

        /// <summary>
        /// DefaultValue matches the Ignore handling, so an empty TaskTo is left out of the JSON.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(PropertyName = "task-to", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        public string TaskTo { get; set; }
        /// <summary>
        /// A zero Count or Probability is also omitted.
        /// </summary>
        [JsonProperty(PropertyName = "count", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        public int Count { get; set; }
        [JsonProperty(PropertyName = "probability", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        public double Probability { get; set; }

        #endregion
    }
}

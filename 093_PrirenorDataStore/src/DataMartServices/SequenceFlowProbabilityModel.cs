/*
 * Result shape for sequence-flow probabilities: the source task, the time window, and one
 * probability entry per target task. Every property skips null or default values when serialized,
 * so the empty model returned when there are no rows serializes without any of these fields.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Prirenor.Injection;
using Newtonsoft.Json;

namespace Prirenor.DataStore.DataMartServices
{
    internal class SequenceFlowProbabilityModel : ISimulationParameterModel
    {
        #region Public properties

        [DefaultValue("")]
        [JsonProperty(PropertyName = "task", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        public string Task { get; set; }
        [JsonProperty(PropertyName = "time-parameters", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        public TimeParameters Time { get; set; }
        /// <summary>
        /// Lists each distinct taskTo value once, with its share of all returned transitions.
        /// </summary>
        [JsonProperty(PropertyName = "probability", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<ProbabilityModel> Probability { get; set; }
        #endregion
    }
}

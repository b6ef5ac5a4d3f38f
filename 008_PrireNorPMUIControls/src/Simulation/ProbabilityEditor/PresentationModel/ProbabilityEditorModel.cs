/*
 * Carries the sequence-flow probability models that Json.NET reads and writes under the
 * "sequenceFlows" key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.PresentationModel
{
    public class ProbabilityEditorModel
    {
        /// <summary>
        /// A null list is left out of the serialized JSON rather than written as null.
        /// </summary>
        [JsonProperty(PropertyName = "sequenceFlows", NullValueHandling = NullValueHandling.Ignore)]
        public List<SequenceFlowProbabilityModel> SequenceFlows { get; set; }
    }
}

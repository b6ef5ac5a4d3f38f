/*
 * Carries one sequence flow's id, display text and probability to and from JSON. Json.NET leaves
 * out any key whose value is null, and the probability is passed as text rather than as a number.
 */
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.PresentationModel
{
    public class SequenceFlowProbabilityModel
    {
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }

        [JsonProperty("displayText", NullValueHandling = NullValueHandling.Ignore)]
        public string DisplayText { get; set; }

        [JsonProperty("probability", NullValueHandling = NullValueHandling.Ignore)]
        public string Probability { get; set; }
    }
}

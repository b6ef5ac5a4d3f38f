/*
 * Carries the captions of the probability editor page. The JsonProperty names fix the camelCase
 * keys the page reads; for example, OkButton is serialized as "okButton".
 */
namespace PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.PresentationModel
{
    using Newtonsoft.Json;

    /// <summary>
    /// The texts the probability editor page shows.
    /// </summary>
    public class ProbabilityEditorTemplateTexts
    {
        /// <summary>
        /// The keys are fixed by these attributes, so renaming a property does not change the JSON.
        /// </summary>
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "helpText")]
        public string HelpText { get; set; }

        [JsonProperty(PropertyName = "probabilityText")]
        public string ProbabilityText { get; set; }

        [JsonProperty(PropertyName = "okButton")]
        public string OkButton { get; set; }

        [JsonProperty(PropertyName = "cancelButton")]
        public string CancelButton { get; set; }
    }
}

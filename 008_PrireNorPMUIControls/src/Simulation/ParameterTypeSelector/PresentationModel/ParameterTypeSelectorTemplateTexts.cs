namespace PrireNor.PM.UI.Controls.Simulation.ParameterTypeSelector.PresentationModel
{
    using Newtonsoft.Json;

    /// <summary>
    /// Class that represents the translatable values in the ParameterTypeSelector control.
    /// </summary>
    public class ParameterTypeSelectorTemplateTexts
    {
        /// <summary>
        /// Gets or sets the ok buttontext.
        /// </summary>
        [JsonProperty(PropertyName = "okButtontext")]
        public string OkButtontext { get; set; }

        /// <summary>
        /// Gets or sets the cancel buttontext.
        /// </summary>
        [JsonProperty(PropertyName = "cancelButtontext")]
        public string CancelButtontext { get; set; }

        /// <summary>
        /// Gets or sets the all filter text
        /// </summary>
        [JsonProperty(PropertyName = "allFilterText")]
        public string AllFilterText { get; set; }

        /// <summary>
        /// Gets or sets the type selector title text
        /// </summary>
        [JsonProperty(PropertyName = "typeSelectorTitleText")]
        public string TypeSelectorTitleText { get; set; }
    }
}

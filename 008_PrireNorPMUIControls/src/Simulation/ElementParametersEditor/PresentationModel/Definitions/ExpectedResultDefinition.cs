namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions
{
    using Newtonsoft.Json;

    /// <summary>
    /// A result that may be requested for a parameter: its label and its ResultType name.
    /// </summary>
    public class ExpectedResultDefinition
    {
        public ExpectedResultDefinition()
        {
        }

        public ExpectedResultDefinition(string displayName, string value)
        {
            this.DisplayName = displayName;
            this.Value = value;
        }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// The ResultType name, e.g. "Mean".
        /// </summary>
        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }
    }
}

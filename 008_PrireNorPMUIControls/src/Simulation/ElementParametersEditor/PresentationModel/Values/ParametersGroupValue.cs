namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Values
{
    using Newtonsoft.Json;

    /// <summary>
    /// Parameter Group Value
    /// </summary>
    public class ParametersGroupValue
    {
        /// <summary>
        /// Gets or sets the parameter group value.
        /// </summary>
        /// <value>
        /// The parameter group value.
        /// </value>
        [JsonProperty(PropertyName = "groupInternalName")]
        public string GroupInternalName { get; set; }

        /// <summary>
        /// Gets or sets the parameter group values.
        /// </summary>
        /// <value>
        /// The parameter group values.
        /// </value>
        [JsonProperty(PropertyName = "groupValues", NullValueHandling = NullValueHandling.Ignore)]
        public ParameterListValues GroupValues { get; set; }
    }
}

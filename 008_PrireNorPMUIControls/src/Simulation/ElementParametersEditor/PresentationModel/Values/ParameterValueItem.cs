namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Values
{
    using Newtonsoft.Json;

    /// <summary>
    /// One parameter's value: the name of its ParameterValueType and the value itself.
    /// </summary>
    public class ParameterValueItem
    {
        /// <summary>
        /// Name of the parameter's ParameterValueType (for example "BetaDistribution"); tells how
        /// Value is read back.
        /// </summary>
        [JsonProperty(PropertyName = "dataType")]
        public string DataType { get; set; }

        [JsonProperty(PropertyName = "value", NullValueHandling = NullValueHandling.Ignore)]
        public ParamValue Value { get; set; }
    }
}

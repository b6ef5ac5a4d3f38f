namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Values
{
    using Newtonsoft.Json;

    /// <summary>
    /// The values of all of an element's parameters, by parameter group.
    /// </summary>
    public class ElementParameterValues
    {
        [JsonProperty(PropertyName = "allParametersValues", NullValueHandling = NullValueHandling.Ignore)]
        public ParametersGroupsValues AllParametersValues { get; set; }
    }
}

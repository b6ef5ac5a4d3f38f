namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions
{
    using Newtonsoft.Json;

    /// <summary>
    /// What an expression parameter may be built from: the functions, the process resources and the
    /// quantity field.
    /// </summary>
    public class ExpressionDefinition
    {
        [JsonProperty(PropertyName = "functionsDefinition", NullValueHandling = NullValueHandling.Ignore)]
        public FunctionsDefinition FunctionsDefinition { get; set; }

        [JsonProperty(PropertyName = "resourcesDefinition", NullValueHandling = NullValueHandling.Ignore)]
        public ResourcesDefinition ResourcesDefinition { get; set; }

        [JsonProperty(PropertyName = "quantitiesDefinition", NullValueHandling = NullValueHandling.Ignore)]
        public Quantity QuantitiesDefinition { get; set; }
    }

    /// <summary>
    /// A function of an expression: the label shown and the type stored in the model
    /// ("getResource", "orResource").
    /// </summary>
    public class Function
    {
        [JsonProperty(PropertyName = "displayText")]
        public string DisplayText { get; set; }

        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }
    }
}

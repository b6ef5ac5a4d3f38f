using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions
{
    /// <summary>
    /// ParameterQuantity 
    /// </summary>
    public class Quantity
    {
        /// <summary>
        /// Parameter quantity DisplayName 
        /// </summary>
        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }
    }
}

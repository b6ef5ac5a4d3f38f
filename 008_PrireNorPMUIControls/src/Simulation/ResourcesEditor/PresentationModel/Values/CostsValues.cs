using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.PresentationModel.Values
{
    /// <summary>
    /// Class for transmitting Costs Values
    /// </summary>
    internal class CostsValues
    {
        /// <summary>
        /// Gets or sets the resource id.
        /// </summary>
        /// <value>
        /// The resource id.
        /// </value>
        [JsonProperty(PropertyName = "resourceId")]
        public string ResourceId { get; set; }

        /// <summary>
        /// Gets or sets the fixed cost values.
        /// </summary>
        /// <value>
        /// The fixed cost values.
        /// </value>
        [JsonProperty(PropertyName = "fixedCostValue")]
        public string FixedCostValue { get; set; }

        /// <summary>
        /// Gets or sets the unit cost values.
        /// </summary>
        /// <value>
        /// The unit cost values.
        /// </value>
        [JsonProperty(PropertyName = "unitCostValue")]
        public string UnitCostValue { get; set; }
        
    }
}

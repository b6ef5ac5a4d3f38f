using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Values
{
    /// <summary>
    /// Class for transmitting data from the view to the controller
    /// </summary>
    public class ResourceValue
    {
        #region Properties

        /// <summary>
        /// Gets or sets the bpmn id.
        /// </summary>
        /// <value>
        /// The bpmn id.
        /// </value>
        [JsonProperty(PropertyName = "bpmnId")]
        public string BpmnId { get; set; }

        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        /// <value>
        /// The quantity.
        /// </value>
        [JsonProperty(PropertyName = "quantity")]
        public int Quantity { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ResourceValue"/> is selected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if selected; otherwise, <c>false</c>.
        /// </value>
        [JsonProperty(PropertyName = "selected")]
        public bool Selected { get; set; }
        #endregion
    }
}

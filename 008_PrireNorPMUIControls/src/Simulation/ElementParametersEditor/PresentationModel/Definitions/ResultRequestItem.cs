namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions
{
    using Newtonsoft.Json;

    /// <summary>
    /// ResultRequest item
    /// </summary>
    internal class ResultRequestItem
    {
        /// <summary>
        /// Gets or sets the definition display.
        /// </summary>
        /// <value>The definition display.</value>
        [JsonProperty(PropertyName = "display")]
        public string Display { get; set; }

        /// <summary>
        /// Gets or sets the definition value.
        /// </summary>
        /// <value>The definition value.</value>
        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResultRequestItem"/> class.
        /// </summary>
        /// <param name="displayName">The group name.</param>
        /// <param name="value">The group value.</param>
        public ResultRequestItem(string displayName, string value)
        {
            // The constructor takes a display name and value pair in that order.
            this.Display = displayName;
            this.Value = value;
        }
    }
}

using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.PresentationModel.Values
{
    /// <summary>
    /// Contains calendar/quantity
    /// </summary>
	internal class CalendarQuantityValue
	{
        /// <summary>
        /// Gets or sets the calendar id.
        /// </summary>
        /// <value>The calendar id.</value>
        [JsonProperty(PropertyName = "calendarId")]
        public string CalendarId { get; set; }

        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        /// <value>The quantity.</value>
        [JsonProperty(PropertyName = "quantity")]
        public string Quantity { get; set; }
	}
}

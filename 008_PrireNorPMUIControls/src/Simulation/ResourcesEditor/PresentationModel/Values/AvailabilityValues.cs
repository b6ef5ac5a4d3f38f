using Newtonsoft.Json;

using System.Collections.Generic;


namespace PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.PresentationModel.Values
{

    /// <summary>
    /// Container for the availability values to use in the resource editor presentation model.
    /// </summary>
    internal class AvailabilityValues
    {
        /// <summary>
        /// Gets or sets the id of the resource
        /// </summary>
        [JsonProperty(PropertyName = "resourceId")]
        public string ResourceId { get; set; }

        /// <summary>
        /// Gets or sets the availability values for a resource
        /// </summary>
        [JsonProperty(PropertyName = "calendarsValues")]
        public List<CalendarQuantityValue> CalendarsValues { get; set; }
    }
}

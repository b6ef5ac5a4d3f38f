/*
 * Holds one weekly calendar recurrence: a text Weeks value plus one flag per weekday, on top of
 * CalendarRecurrence. Newtonsoft.Json maps each property to the lower-case key named in its
 * attribute.
 */
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel
{
    internal class WeeklyRecurrence:CalendarRecurrence
    {
        [JsonProperty(PropertyName = "weeks")]
        public string Weeks { get; set; }

        [JsonProperty(PropertyName = "sunday")]
        public bool Sunday { get; set; }

        [JsonProperty(PropertyName = "monday")]
        public bool Monday { get; set; }

        [JsonProperty(PropertyName = "tuesday")]
        public bool Tuesday { get; set; }

        [JsonProperty(PropertyName = "wednesday")]
        public bool Wednesday { get; set; }

        [JsonProperty(PropertyName = "thursday")]
        public bool Thursday { get; set; }

        [JsonProperty(PropertyName = "friday")]
        public bool Friday { get; set; }

        /// <summary>
        /// The key stays "saturday" like the other days, so the property's SaturDay casing does not
        /// reach the JSON.
        /// </summary>
        [JsonProperty(PropertyName = "saturday")]
        public bool SaturDay { get; set; }
    }
}

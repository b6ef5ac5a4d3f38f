using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel
{
    /// <summary>
    /// Defines a monthly Recurrence Entity
    /// </summary>
    class MonthlyRecurrence : CalendarRecurrence
    {
        /// <summary>
        /// Gets or sets the Months.
        /// </summary>
        [JsonProperty(PropertyName = "months")]
        public string Months { get; set; }
        /// <summary>
        /// Gets or sets the MonthDay.
        /// </summary>
        [JsonProperty(PropertyName = "monthDay")]
        public string MonthDay { get; set; }
        /// <summary>
        /// Gets or sets the Ordinal.
        /// </summary>
        [JsonProperty(PropertyName = "ordinal")]
        public string Ordinal { get; set; }
        /// <summary>
        /// Gets or sets the WeekDay.
        /// </summary>
        [JsonProperty(PropertyName = "weekDay")]
        public string WeekDay { get; set; }

        /// <summary>
        /// Gets or sets the ByMothDaySelected.
        /// </summary>
        [JsonProperty(PropertyName = "byMothDaySelected")]
        public string ByMothDaySelected { get; set; }

    }
}

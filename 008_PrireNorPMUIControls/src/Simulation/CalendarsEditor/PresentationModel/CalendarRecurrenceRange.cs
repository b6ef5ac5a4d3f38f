/*
 * Maps a recurrence range to and from JSON via Newtonsoft.Json: the selected range type, an
 * occurrence count held as text, and an optional end date.
 */
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel
{
    internal class CalendarRecurrenceRange
    {
        [JsonProperty(PropertyName = "rangeTypeSelected")]
        public string RangeTypeSelected { get; set; }

        [JsonProperty(PropertyName = "occurrences")]
        public string Occurrences { get; set; }

        /// <summary>
        /// When null, the untilDateTime key is left out of serialized JSON.
        /// </summary>
        [JsonProperty(PropertyName = "untilDateTime", NullValueHandling = NullValueHandling.Ignore)]
        public CalendarDateTimeModel UntilDateTime { get; set; }
    }
}

using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel
{
    /// <summary>
    /// The calendars the editor page shows and the one selected.
    /// </summary>
    internal class CalendarsModel
    {
        [JsonProperty(PropertyName = "calendars")]
        public List<SingleCalendarModel> Calendars { get; set; }

        [JsonProperty(PropertyName = "selectedCalendarId")]
        public string SelectedCalendarId { get; set; }
    }

    /// <summary>
    /// One calendar as the page edits it: its ids, start, duration and recurrence, each recurrence
    /// kind kept so switching RecurrenceType keeps what was entered.
    /// </summary>
    internal class SingleCalendarModel
    {
        [JsonProperty(PropertyName = "calendarId")]
        public string CalendarId { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "dtStamp")]
        public string DtStamp { get; set; }

        [JsonProperty(PropertyName = "uid")]
        public string Uid { get; set; }

        [JsonProperty(PropertyName = "startDateTime")]
        public CalendarDateTimeModel StartDateTime { get; set; }

        /// <summary>
        /// Duration text, e.g. "30m".
        /// </summary>
        [JsonProperty(PropertyName = "duration")]
        public string Duration { get; set; }

        /// <summary>
        /// Name of the RecurrenceType in force.
        /// </summary>
        [JsonProperty(PropertyName = "recurrenceType")]
        public string RecurrenceType { get; set; }

        [JsonProperty(PropertyName = "dailyRecurrence")]
        public DailyRecurrence DailyRecurrence { get; set; }

        [JsonProperty(PropertyName = "weeklyRecurrence")]
        public WeeklyRecurrence WeeklyRecurrence { get; set; }

        [JsonProperty(PropertyName = "monthlyRecurrence")]
        public MonthlyRecurrence MonthlyRecurrence { get; set; }

        [JsonProperty(PropertyName = "yearlyRecurrence")]
        public YearlyRecurrence YearlyRecurrence { get; set; }

        [JsonProperty(PropertyName = "recurrenceRange")]
        public CalendarRecurrenceRange RecurrenceRange { get; set; }
    }
}

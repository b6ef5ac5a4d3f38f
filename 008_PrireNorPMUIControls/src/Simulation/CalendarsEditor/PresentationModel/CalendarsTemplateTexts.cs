/*
 * Holds the localized labels and option lists for the calendars editor, serialized with Json.NET.
 * Each property is written under the JSON key named in its JsonProperty attribute, so the C# names
 * can change but the keys cannot. Most members are single strings. RecurrenceTypes, WeekDays,
 * Ordinals and Months are lists of id/name pairs for selectable options.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using PrireNor.PM.UI.Controls.Common.PresentationModel;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel
{
    /// <summary>
    /// Internal, so only code in this assembly can build or fill these texts.
    /// </summary>
    internal class CalendarsTemplateTexts
    {
        /// <summary>
        /// No NullValueHandling is set on any member, so Json.NET writes an unset property as an
        /// explicit null instead of leaving the key out.
        /// </summary>
        [JsonProperty("calendarTitleText")]
        public string CalendarTitle { get; set; }

        [JsonProperty("calendarLegendText")]
        public string CalendarLegend { get; set; }

        [JsonProperty("scheduleText")]
        public string Schedule { get; set; }

        [JsonProperty("displayNameText")]
        public string DisplayName { get; set; }

        [JsonProperty("intervalStartText")]
        public string IntervalStart { get; set; }

        /// <summary>
        /// Unlike its neighbours, this key has no "Text" suffix; whatever reads the JSON matches
        /// keys exactly, so it must stay as written.
        /// </summary>
        [JsonProperty("startTime")]
        public string StartTime { get; set; }

        [JsonProperty("intervalEndText")]
        public string IntervalEnd { get; set; }

        [JsonProperty("recurrenceText")]
        public string Recurrence { get; set; }

        [JsonProperty("everyText")]
        public string Every { get; set; }

        /// <summary>
        /// The key string is matched literally by the JSON reader, so it must keep its current
        /// spelling even if the property is renamed.
        /// </summary>
        [JsonProperty("reccursEveryText")]
        public string ReccursEvery { get; set; }

        [JsonProperty("weeksOnText")]
        public string WeeksOn { get; set; }

        [JsonProperty("sundayText")]
        public string Sunday { get; set; }

        [JsonProperty("mondayText")]
        public string Monday { get; set; }

        [JsonProperty("tuesdayText")]
        public string Tuesday { get; set; }

        [JsonProperty("wednesdayText")]
        public string Wednesday { get; set; }

        [JsonProperty("thursdayText")]
        public string Thursday { get; set; }

        [JsonProperty("fridayText")]
        public string Friday { get; set; }

        [JsonProperty("saturdayText")]
        public string Saturday { get; set; }

        /// <summary>
        /// Each IdNameItem pairs an option id with its display name; a null list is written as
        /// null, not as an empty array.
        /// </summary>
        [JsonProperty("recurrenceTypes")]
        public List<IdNameItem> RecurrenceTypes { get; set; }

        [JsonProperty("weekDays")]
        public List<IdNameItem> WeekDays { get; set; }

        [JsonProperty("ordinals")]
        public List<IdNameItem> Ordinals { get; set; }

        [JsonProperty("ofEveryText")]
        public string OfEvery { get; set; }

        [JsonProperty("minutesText")]
        public string Minutes { get; set; }

        [JsonProperty("hourText")]
        public string Hour { get; set; }

        [JsonProperty("hoursText")]
        public string Hours { get; set; }

        [JsonProperty("dayText")]
        public string Day { get; set; }

        [JsonProperty("daysText")]
        public string Days { get; set; }

        [JsonProperty("weekText")]
        public string Week { get; set; }

        [JsonProperty("weeksText")]
        public string Weeks { get; set; }

        /// <summary>
        /// The C# name keeps the "Text" suffix while most siblings drop it; only the key
        /// "monthsText" matters to serialization.
        /// </summary>
        [JsonProperty("monthsText")]
        public string MonthsText { get; set; }

        [JsonProperty("theText")]
        public string The { get; set; }

        [JsonProperty("yearsText")]
        public string Years { get; set; }

        [JsonProperty("onText")]
        public string On { get; set; }

        [JsonProperty("onTheText")]
        public string OnThe { get; set; }

        [JsonProperty("ofText")]
        public string Of { get; set; }

        /// <summary>
        /// Sits apart from the "months" text keys above it; this is the list of month options, not
        /// a label.
        /// </summary>
        [JsonProperty("months")]
        public List<IdNameItem> Months { get; set; }

        [JsonProperty("noEndDateText")]
        public string NoEndDate { get; set; }

        [JsonProperty("endAfterText")]
        public string EndAfter { get; set; }

        [JsonProperty("occurrencesText")]
        public string Occurrences { get; set; }

        [JsonProperty("endByText")]
        public string EndBy { get; set; }

        [JsonProperty("rangeText")]
        public string Range { get; set; }

        /// <summary>
        /// This key and the next two have no "Text" suffix, so anything that reads them must use
        /// these exact names.
        /// </summary>
        [JsonProperty("emptyCalendars")]
        public string EmptyCalendars { get; set; }

        [JsonProperty("add")]
        public string Add { get; set; }

        [JsonProperty("remove")]
        public string Remove { get; set; }

        /// <summary>
        /// Keeps the suffix in both the property name and the key.
        /// </summary>
        [JsonProperty("intervalDurationText")]
        public string IntervalDurationText { get; set; }

    }
}

/*
 * Holds the settings of a yearly calendar recurrence on top of the CalendarRecurrence base, with
 * every value kept as a string under a lowercase JSON name. None of these properties sets
 * NullValueHandling, so Newtonsoft.Json's default applies and a null property is written as a JSON
 * null.
 */
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel
{
	internal class YearlyRecurrence : CalendarRecurrence
	{
		[JsonProperty(PropertyName = "years")]
		public string Years { get; set; }

		[JsonProperty(PropertyName = "selectedMonthRule")]
		public string SelectedMonthRule { get; set; }

		[JsonProperty(PropertyName = "byMonthDayMonthNumber")]
		public string ByMonthDayMonthNumber { get; set; }
		
		[JsonProperty(PropertyName = "monthDay")]
		public string MonthDay { get; set; }

		[JsonProperty(PropertyName = "selectedOrdinal")]
		public string SelectedOrdinal { get; set; }

		[JsonProperty(PropertyName = "selectedWeekDay")]
		public string SelectedWeekDay { get; set; }

		[JsonProperty(PropertyName = "byDayMonthNumber")]
		public string ByDayMonthNumber { get; set; }
	}
}

/*
 * Defines JSON-mapped calendar recurrence types; the daily kind carries its days as one string.
 */
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel
{
	class CalendarRecurrence
	{
	}

	class DailyRecurrence : CalendarRecurrence
	{
		[JsonProperty(PropertyName = "days")]
		public string Days
		{
			get;
			set;
		}
	}
}

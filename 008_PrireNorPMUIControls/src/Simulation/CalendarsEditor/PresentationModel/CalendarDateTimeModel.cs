/*
 * Holds a calendar date and time as six separate string parts that Newtonsoft.Json writes under
 * lowercase names. Any part left null is left out of the JSON. AddNewCalendar fills each part from
 * DateTime.Now as an unpadded number, so month 3 becomes "3" and not "03".
 */
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel
{
	internal class CalendarDateTimeModel
	{
		[JsonProperty(PropertyName = "year", NullValueHandling = NullValueHandling.Ignore)]
		public string Year { get; set; }

		[JsonProperty(PropertyName = "month", NullValueHandling = NullValueHandling.Ignore)]
		public string Month { get; set; }

		[JsonProperty(PropertyName = "day", NullValueHandling = NullValueHandling.Ignore)]
		public string Day { get; set; }

		[JsonProperty(PropertyName = "hours", NullValueHandling = NullValueHandling.Ignore)]
		public string Hours { get; set; }

		[JsonProperty(PropertyName = "minutes", NullValueHandling = NullValueHandling.Ignore)]
		public string Minutes { get; set; }

		[JsonProperty(PropertyName = "seconds", NullValueHandling = NullValueHandling.Ignore)]
		public string Seconds { get; set; }
	}
}

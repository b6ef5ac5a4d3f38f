/*
 * Holds one result cell's text and styling for JSON output under lower-camel names; each property
 * left null is omitted from the JSON rather than written as null, and bold is a string, not a
 * boolean.
 */
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.Common.PresentationModel
{
	public class ResultCell
	{
		[JsonProperty(PropertyName = "value", NullValueHandling = NullValueHandling.Ignore)]
		public string Value
		{
			get;
			set;
		}

		[JsonProperty(PropertyName = "cellColor", NullValueHandling = NullValueHandling.Ignore)]
		public string CellColor
		{
			get;
			set;
		}

		[JsonProperty(PropertyName = "fontColor", NullValueHandling = NullValueHandling.Ignore)]
		public string FontColor
		{
			get;
			set;
		}

		[JsonProperty(PropertyName = "bold", NullValueHandling = NullValueHandling.Ignore)]
		public string Bold
		{
			get;
			set;
		}
	}
}

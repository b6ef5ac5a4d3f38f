/*
 * JSON model of one bot variable: its name, description, type and subtype, and whether it is
 * read-only, an input or an output. The three flags are plain bools, so NullValueHandling.Ignore
 * never drops them on write, and a missing or null flag reads as false.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.Commons.Clients.RPA.AAE
{
	[ExcludeFromCodeCoverage]
	public class Variable
	{

		[JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
		public string Name { get; set; }

		[JsonProperty(PropertyName = "description", NullValueHandling = NullValueHandling.Ignore)]
		public string Description { get; set; }

		[JsonProperty(PropertyName = "type", NullValueHandling = NullValueHandling.Ignore)]
		public string Type { get; set; }

		[JsonProperty(PropertyName = "subtype", NullValueHandling = NullValueHandling.Ignore)]
		public string Subtype { get; set; }

		[JsonProperty(PropertyName = "readOnly", NullValueHandling = NullValueHandling.Ignore)]
		public bool ReadOnly { get; set; }

		[JsonProperty(PropertyName = "input", NullValueHandling = NullValueHandling.Ignore)]
		public bool Input { get; set; }

		[JsonProperty(PropertyName = "output", NullValueHandling = NullValueHandling.Ignore)]
		public bool Output { get; set; }
	}
}

using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.Commons.Clients.RPA.AAE.Model
{
	/// <summary>
	/// A work item of a queue as polled: its status, result and error text.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class QueueWorkItem
	{
		[JsonProperty(PropertyName = "status", NullValueHandling = NullValueHandling.Ignore)]
		public string Status { get; set; }

		[JsonProperty(PropertyName = "result", NullValueHandling = NullValueHandling.Ignore)]
		public string Result { get; set; }

		[JsonProperty(PropertyName = "error", NullValueHandling = NullValueHandling.Ignore)]
		public string Error { get; set; }
	}
}

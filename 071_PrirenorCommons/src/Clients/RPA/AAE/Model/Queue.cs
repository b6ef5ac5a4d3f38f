using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.Commons.Clients.RPA.AAE.Model
{
	/// <summary>
	/// A work load management queue, looked up by name or id.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class Queue
	{
		[JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
		public int Id { get; set; }

		[JsonProperty(PropertyName = "name", NullValueHandling = NullValueHandling.Ignore)]
		public string Name { get; set; }
	}
}

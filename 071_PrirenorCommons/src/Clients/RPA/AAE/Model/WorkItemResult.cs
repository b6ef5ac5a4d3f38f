/*
 * Holds the id, status and error text of one created work item as read from or written to JSON.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.Commons.Clients.RPA.AAE.Model
{
	/// <summary>
	/// One work item as created by AddWorkItemToQueue.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class WorkItemResult
	{
		/// <summary>
		/// An int is never null, so it is always written; a null or missing id on reading leaves 0.
		/// </summary>
		[JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
		public int Id { get; set; }

		[JsonProperty(PropertyName = "status", NullValueHandling = NullValueHandling.Ignore)]
		public string Status { get; set; }

		[JsonProperty(PropertyName = "error", NullValueHandling = NullValueHandling.Ignore)]
		public string Error { get; set; }
	}
}

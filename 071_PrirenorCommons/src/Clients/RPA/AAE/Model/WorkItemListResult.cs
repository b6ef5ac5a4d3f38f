using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.Commons.Clients.RPA.AAE.Model
{
	/// <summary>
	/// The A2019 reply to adding work items: one result per work item under "list".
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class WorkItemListResult
	{
		[JsonProperty(PropertyName = "list", NullValueHandling = NullValueHandling.Ignore)]
		public WorkItemResult[] list { get; set; }
	}
}

using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.Commons.Clients.RPA.AAE.Model
{
	/// <summary>
	/// A work item model (the fields of a queue's work items); no member is read by the clients.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class WorkItemModel
	{
	}
}

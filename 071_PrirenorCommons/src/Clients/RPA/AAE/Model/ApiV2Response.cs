using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.Commons.Clients.RPA.AAE.Model
{
	/// <summary>
	/// The v2 list envelope: the items come in its "list" member.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class ApiV2Response<T>
	{
		[JsonProperty(PropertyName = "list", NullValueHandling = NullValueHandling.Ignore)]
		public T List { get; set; }
	}
}

using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.Commons.Clients.RPA.AAE.Model
{
	/// <summary>
	/// Error body of a failed control room call; its message becomes the AaeServiceException message.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class Error
	{
		[JsonProperty(PropertyName = "message", NullValueHandling = NullValueHandling.Ignore)]
		public string Message { get; set; }
	}
}

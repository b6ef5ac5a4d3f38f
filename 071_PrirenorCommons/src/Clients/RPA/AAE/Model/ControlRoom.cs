using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.Commons.Clients.RPA.AAE.Model
{
	/// <summary>
	/// Connection data of a control room: its API address and the sign-in user.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class ControlRoom
	{
		[JsonProperty(PropertyName = "baseAddress", NullValueHandling = NullValueHandling.Ignore)]
		public string BaseAddress { get; set; }

		[JsonProperty(PropertyName = "username", NullValueHandling = NullValueHandling.Ignore)]
		public string Username { get; set; }

		[JsonProperty(PropertyName = "password", NullValueHandling = NullValueHandling.Ignore)]
		public string Password { get; set; }
	}
}

/*
 * Holds the username and password pair sent as the sign-in body; a null property is left out of
 * the JSON rather than written as null.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.Commons.Clients.RPA.AAE.Model
{
	/// <summary>
	/// Sign-in body sent to the authentication endpoint.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class Credential
	{
		[JsonProperty(PropertyName = "username", NullValueHandling = NullValueHandling.Ignore)]
		public string Username { get; set; }

		[JsonProperty(PropertyName = "password", NullValueHandling = NullValueHandling.Ignore)]
		public string Password { get; set; }
	}
}

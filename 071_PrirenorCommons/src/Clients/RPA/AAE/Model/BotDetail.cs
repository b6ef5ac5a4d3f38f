using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.Commons.Clients.RPA.AAE.Model
{
	/// <summary>
	/// A repository file entry returned by the bot list; the clients filter on its path.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class BotDetail
	{
		[JsonProperty(PropertyName = "path", NullValueHandling = NullValueHandling.Ignore)]
		public string Path { get; set; }
	}
}

using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.Commons.Clients.RPA.AAE.Model
{
	/// <summary>
	/// A repository file (11.3 API, and the A2019 repository list); no member is read by the clients.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class File
	{
	}
}

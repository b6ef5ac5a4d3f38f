using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.Commons.Clients.RPA.AAE.Model
{
	/// <summary>
	/// A device pool entry; no member is read by the clients.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class PoolDeviceDetail
	{
	}
}

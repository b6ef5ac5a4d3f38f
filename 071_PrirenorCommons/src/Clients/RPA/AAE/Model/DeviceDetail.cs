using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.Commons.Clients.RPA.AAE.Model
{
	/// <summary>
	/// A device of the control room (v2 device list); no member is read by the clients.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class DeviceDetail
	{
	}
}

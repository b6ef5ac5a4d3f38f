/*
 * Carries one activity entry (automation id and name, device and status) that Newtonsoft.Json maps
 * to and from camel-case keys; NullValueHandling.Ignore leaves null properties out when writing
 * and skips null values when reading.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.Commons.Clients.RPA.AAE.Model
{
	/// <summary>
	/// One activity entry of a deployment or automation.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class AutomationDetail
	{
		[JsonProperty(PropertyName = "automationId", NullValueHandling = NullValueHandling.Ignore)]
		public string AutomationId { get; set; }

		[JsonProperty(PropertyName = "automationName", NullValueHandling = NullValueHandling.Ignore)]
		public string AutomationName { get; set; }

		[JsonProperty(PropertyName = "deviceName", NullValueHandling = NullValueHandling.Ignore)]
		public string DeviceName { get; set; }

		[JsonProperty(PropertyName = "status", NullValueHandling = NullValueHandling.Ignore)]
		public string Status { get; set; }
	}
}

using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.Commons.Clients.RPA.AAE.Model
{
	/// <summary>
	/// A control room user; its license features are matched against LicenseFeature names.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class UserDetail
	{
		[JsonProperty(PropertyName = "licenseFeatures", NullValueHandling = NullValueHandling.Ignore)]
		public string[] LicenseFeatures { get; set; }
	}
}

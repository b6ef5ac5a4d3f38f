/*
 * Pairs license details with active user and process counts; LicenseInformation starts as an empty
 * instance, not null.
 */
namespace Prirenor.Interfaces.Licensing.Model
{
	public class RuntimeLicense
	{
		public LicenseInformation LicenseInformation { get; set; }
		public int ActiveUsers { get; set; }
		public int ActiveProcessses { get; set; }

		public RuntimeLicense()
		{
			LicenseInformation = new LicenseInformation();
		}
	}
}

namespace Prirenor.Commons.Clients.RPA.AAE.Model
{
	/// <summary>
	/// Filter of GetUserDetails: ALL and WITHOUT_LICENCE are special cases, any other member is
	/// matched by name against the user's license features.
	/// </summary>
	public enum LicenseFeature
	{
		ALL,
		WITHOUT_LICENCE,
		RUNTIME
	}
}

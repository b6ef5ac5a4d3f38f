/*
 * Abstract base with an unlimited flag and a license count that only subclasses can set.
 */
namespace Prirenor.Interfaces.Licensing.Model
{
	public abstract class LicenseGroup
	{
		public bool IsUnlimited { get; protected set; }
		public int NumLicenses { get; protected set; }
	}
}

/*
 * Binds ILicensingRuntime to the GlobalLazyComponentForLegacyCode base and adds no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.Interfaces.Licensing
{
	public class LicensingRuntimeServiceLocator : GlobalLazyComponentForLegacyCode<ILicensingRuntime>
	{ }
}

/*
 * Binds ISettingsValueService to the GlobalLazyComponentForLegacyCode base and adds no members.
 */
using Prirenor.Injection.ServiceLocator;


namespace Prirenor.Interfaces.Settings
{
	public class SettingsValueServiceLocator : GlobalLazyComponentForLegacyCode<ISettingsValueService> {}
}

/*
 * Exposes ISettingLoadService through the lazy global locator base, adding no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Configuration.Web.Settings
{
    public class SettingLoadServiceLocator : GlobalLazyComponentForLegacyCode<ISettingLoadService>
    {
    }
}

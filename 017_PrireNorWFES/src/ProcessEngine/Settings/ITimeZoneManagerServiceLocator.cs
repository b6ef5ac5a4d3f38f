/*
 * Exposes ITimeZoneManager through GlobalLazyComponentForLegacyCode and adds no members.
 */
namespace PrireNor.WFES.ProcessEngine.Settings
{
    using Prirenor.Injection.ServiceLocator;

    public class ITimeZoneManagerServiceLocator : GlobalLazyComponentForLegacyCode<ITimeZoneManager>
    {
    }
}

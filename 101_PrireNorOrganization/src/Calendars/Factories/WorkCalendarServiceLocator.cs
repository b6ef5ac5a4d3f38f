using Prirenor.Injection.ServiceLocator;

namespace Prirenor.Organization.Calendars.Factories
{
    /// <summary>
    /// Implements a service locator based on the old PrireNor Work Calendar framework
    /// </summary>
    public class WorkCalendarServiceLocator : GlobalLazyComponentForLegacyCode<IWorkCalendarManager>
    {
    }
}

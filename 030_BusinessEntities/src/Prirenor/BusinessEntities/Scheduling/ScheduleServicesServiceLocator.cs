/*
 * Exposes IScheduleServices through the GlobalLazyComponentForLegacyCode base and adds no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.BusinessEntities.Scheduling
{
    public class ScheduleServicesServiceLocator : GlobalLazyComponentForLegacyCode<IScheduleServices>
    {
    }
}

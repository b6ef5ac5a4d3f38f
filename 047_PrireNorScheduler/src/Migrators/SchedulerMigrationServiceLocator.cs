/*
 * Exposes the global lazy legacy-code lookup for ISchedulerMigrationService as a named class.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.Migrators
{
    public class SchedulerMigrationServiceLocator : GlobalLazyComponentForLegacyCode<ISchedulerMigrationService>
    {
    }
}

/*
 * Exposes the global lazy legacy-code lookup for IJobExecution under its own name.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.JobsMetadataExecution
{
    public class JobsExecutionServiceLocator : GlobalLazyComponentForLegacyCode<IJobExecution>
    {
    }
}

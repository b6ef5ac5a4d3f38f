/*
 * Gives legacy code lazy global access to the IReplicationManager service.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.JobsMetadataExecution.Replication
{
    public class ReplicationManagerServiceLocator : GlobalLazyComponentForLegacyCode<IReplicationManager>
    {
    }
}

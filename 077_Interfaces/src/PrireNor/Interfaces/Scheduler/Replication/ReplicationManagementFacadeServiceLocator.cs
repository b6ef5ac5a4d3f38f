/*
 * Binds IReplicationManagementFacade to the GlobalLazyComponentForLegacyCode base and adds no
 * members.
 */
using Prirenor.Injection.ServiceLocator;


namespace PrireNor.Interfaces.Scheduler.Replication
{
    public class ReplicationManagementFacadeServiceLocator : GlobalLazyComponentForLegacyCode<IReplicationManagementFacade>
    {
    }
}

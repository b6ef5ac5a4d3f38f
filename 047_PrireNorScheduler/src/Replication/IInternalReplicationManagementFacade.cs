using Prirenor.Injection.Factories;
using Prirenor.Interfaces.Jobs;
using PrireNor.Interfaces.Scheduler.Replication;

namespace PrireNor.Scheduler.Replication
{
    /// <summary>
    /// A replication facade for one scheduler version (ReplicationManagementFacadeOld for 1.0,
    /// ReplicationManagementFacadeHangfire for 2.0); ReplicationManagementFacade hands on to the one
    /// the installed version picks.
    /// </summary>
    public interface IInternalReplicationManagementFacade : IReplicationManagementFacade
    {
    }

    /// <summary>
    /// Gives the replication facade of a scheduler version (see InternalReplicationManagementFacadeFactory).
    /// </summary>
    public interface IInternalReplicationManagementFacadeFactory : IFactory<ESchedulerType, IInternalReplicationManagementFacade>
    {
    }
}

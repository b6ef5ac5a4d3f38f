/*
 * Contract for managing a replication identified by Guid: remove or reschedule its service, read
 * its settings as a ReplicationVO, and read its entities and log as DataTables.
 */
using System;
using System.Data;

namespace PrireNor.Interfaces.Scheduler.Replication
{
    public interface IReplicationManagementFacade
    {
        void RemoveService(Guid guidReplication);

        bool RescheduleService(ReplicationVO replicationVO);

        ReplicationVO GetReplication(Guid guidReplication);

        DataTable GetReplicationEntities(Guid guidReplication);

        DataTable GetReplicationLog(Guid guidReplication);
    }
}

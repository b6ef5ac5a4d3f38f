/*
 * Public entry point for replication management. It picks one internal facade when constructed and
 * forwards every call to it unchanged. The choice comes from the stored scheduler version: the
 * Hangfire facade for version "2" and the scheduler 1.0 facade for anything else.
 */
using System;
using Prirenor.Injection.Attributes;
using PrireNor.Interfaces.Scheduler.Replication;
using Prirenor.Interfaces.Jobs;
using Prirenor.Metadata.Configuration;
using PrireNor.Scheduler.JobsMetadataExecution.Replication;
using PrireNor.Defs;

namespace PrireNor.Scheduler.Replication
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.SingleInstance)]
    public class ReplicationManagementFacade : IReplicationManagementFacade
    {
        private IInternalReplicationManagementFacade _currentFacade;

        public ReplicationManagementFacade(IInternalReplicationManagementFacadeFactory factory,
            IPrirenorInfoManager prirenorInfoManager)
        {
            // The version is read only once. The chosen facade is kept for the lifetime of the
            // instance, so this instance does not see a later change to the setting.
            var value = prirenorInfoManager.GetValue(PrirenorInfoKeys.SchedulerVersion, null, false);
            // Only the exact string "2" selects Hangfire. Null, blank, or values such as " 2" or
            // "2.0" fall back to the old facade.
            if (!string.IsNullOrWhiteSpace(value) && value.Equals("2")) /*Scheduler2*/
            {
                _currentFacade = factory.GetInstance(ESchedulerType.Hangfire);
            }
            else
            {
                _currentFacade = factory.GetInstance(ESchedulerType.OldVersion);
            }
        }

        public ReplicationVO GetReplication(Guid guidReplication)
        {
            return _currentFacade.GetReplication(guidReplication);
        }

        public System.Data.DataTable GetReplicationEntities(Guid guidReplication)
        {
            return _currentFacade.GetReplicationEntities(guidReplication);
        }

        public System.Data.DataTable GetReplicationLog(Guid guidReplication)
        {
            return _currentFacade.GetReplicationLog(guidReplication);
        }

        public bool RescheduleService(ReplicationVO replicationVO)
        {
            return _currentFacade.RescheduleService(replicationVO);
        }

        public void RemoveService(Guid guidReplication)
        {
            _currentFacade.RemoveService(guidReplication);
        }
    }
}

/*
 * Replication management for scheduler 1.0. It reads and edits replications through
 * CReplicationManager and the replication's own Update, without any job queue. RemoveService
 * returns without doing anything in this mode.
 */
using System;
using Prirenor.Injection.Attributes;
using PrireNor.Defs;
using PrireNor.Interfaces.Scheduler.Replication;
using PrireNor.Scheduler.JobsMetadataExecution.Replication;

namespace PrireNor.Scheduler.Replication
{
    /// <summary>
    /// For scheduler 1.0.
    /// </summary>
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.SingleInstance)]
    internal class ReplicationManagementFacadeOld : IInternalReplicationManagementFacade
    {
        public ReplicationManagementFacadeOld()
        {
        }

        ReplicationVO IReplicationManagementFacade.GetReplication(Guid guidReplication)
        {
            IReplication currentReplication = GetReplication(guidReplication);
            // Has the same shape as the Hangfire facade's result: the id, the enabled flag and the
            // replication's current next run time.
            var vo = new ReplicationVO
            {
                Id = guidReplication,
                Enabled = currentReplication.Job.Enabled,
                CurNextRunTime = currentReplication.NextRunTime
            };
            return vo;
        }

        /// <InheritDoc />
        System.Data.DataTable IReplicationManagementFacade.GetReplicationEntities(Guid guidReplication)
        {
            return GetReplication(guidReplication).getReplicationEntities();
        }

        /// <InheritDoc />
        System.Data.DataTable IReplicationManagementFacade.GetReplicationLog(Guid guidReplication)
        {
            var repManager = new CReplicationManager();
            return repManager.GetReplicationLog(guidReplication);
        }

        /// <InheritDoc />
        bool IReplicationManagementFacade.RescheduleService(ReplicationVO vo)
        {
            var replication = GetReplication(vo.Id);
            // When ScheduleNowTime is given, it replaces the next run time on the loaded object
            // before Update. A requested run therefore travels through the stored replication, not
            // through a queued job.
            if (vo.ScheduleNowTime != null)
            {
                replication.SetNextRunTime(vo.ScheduleNowTime.Value);
            }

            ((IReplication)replication).Job.Enabled = vo.Enabled;
            // The result of Update is returned directly as the success flag.
            return replication.Update();
        }

        /// <InheritDoc />
        void IReplicationManagementFacade.RemoveService(Guid guidReplication)
        {
        }

        private Defs.CReplication GetReplication(Guid guidReplication)
        {
            var repManager = new CReplicationManager();
            // A fresh manager is created for each lookup, as in the Hangfire facade.
            return repManager.GetReplicationComplete(guidReplication);
        }
    }
}

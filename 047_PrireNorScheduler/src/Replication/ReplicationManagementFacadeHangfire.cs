/*
 * Replication management for the Hangfire-based scheduler. It reads replications through
 * CReplicationManager and saves edits with the replication's Update. It keeps the recurring
 * replication schedule, and any requested one-off run, in step through the injected executor and
 * schedule.
 */
using System;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Configuration;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.Scheduler.Framework.Hangfire;
using PrireNor.Defs;
using PrireNor.Interfaces.Scheduler.Replication;
using PrireNor.Scheduler.Execution;
using PrireNor.Scheduler.RecurringJobs;

namespace PrireNor.Scheduler.Replication
{
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.SingleInstance)]
    internal class ReplicationManagementFacadeHangfire : IInternalReplicationManagementFacade
    {
        private readonly IWrapperSchedulerExecution _schedulerExecutor;
        private readonly IRecurringSchedule _replicationSchedule;

        public ReplicationManagementFacadeHangfire(IWrapperSchedulerExecution executor, IRecurringJobScheduleFactory scheduleFactory)
        {
            _schedulerExecutor = executor;
            // The recurring schedule for the Replication task type is resolved once here and
            // reused by every RescheduleService call.
            _replicationSchedule =
                scheduleFactory.GetInstance(Prirenor.UtilCommon.Scheduler.Enum.MaintenanceTaskType.Replication);
        }

        ReplicationVO IReplicationManagementFacade.GetReplication(Guid guidReplication)
        {
            IReplication currentReplication = GetReplication(guidReplication);
            // Only the id, the enabled flag and the current next run time are returned.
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
        bool IReplicationManagementFacade.RescheduleService(ReplicationVO replicationVO)
        {
            // The enabled flag is saved first. If Update reports false, no run is queued and the
            // recurring schedule is left unchanged.
            var replication = GetReplication(replicationVO.Id);
            ((IReplication)replication).Job.Enabled = replicationVO.Enabled;
            if (!replication.Update())
            {
                return false;
            }
            if (replicationVO.ScheduleNowTime != null)
            {
                // A ScheduleNowTime queues a one-off ExecuteRecurrentJob for this replication at
                // that time, in addition to the recurring schedule.
                _schedulerExecutor.ScheduleJob<IRecurrentJobProcessorExecution>(
                    j => j.ExecuteRecurrentJob(replicationVO.Id,
                        Prirenor.UtilCommon.Scheduler.Enum.MaintenanceTaskType.Replication, false),
                    replicationVO.ScheduleNowTime.Value);
            }

            // The recurring entry carries the job's numeric Id, so Id must have a value; Id.Value
            // throws InvalidOperationException otherwise.
            var data = new Prirenor.UtilCommon.Scheduler.VOs.RecurringJobData()
            {
                Enabled = ((IReplication)replication).Job.Enabled,
                Id = ((IReplication)replication).Job.Id.Value,
                Type = Prirenor.UtilCommon.Scheduler.Enum.MaintenanceTaskType.Replication
            };

            _replicationSchedule.Update(data);

            return true;
        }

        /// <InheritDoc />
        void IReplicationManagementFacade.RemoveService(Guid guidReplication)
        {
            // The recurring job id is the GUID in "N" form (32 hex digits, no hyphens) in upper
            // case, followed by "_Sch_0". The interpolated {0} is the constant 0.
            string sched =
                $"{guidReplication.ToString("N").ToUpper()}_Sch_{0}";
            _schedulerExecutor.RemoveRecurringJob(sched);
        }

        private Defs.CReplication GetReplication(Guid guidReplication)
        {
            // A new CReplicationManager is created for each lookup, so no manager state is kept
            // between calls.
            var repManager = new CReplicationManager();
            return repManager.GetReplicationComplete(guidReplication);
        }
    }
}

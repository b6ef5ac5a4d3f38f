/*
 * Binds the shared system-job logic to the UploadOfflineForms type. The constructor gets that
 * type's executor from the factory and passes it to the base class, which uses JobGuid to load,
 * schedule and save the job definition.
 */
using Prirenor.Metadata.Interfaces;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.UtilCommon.Scheduler.Enum;
using PrireNor.Scheduler.AsynchExecutionJobs;
using System;
using EAsynchJobType = PrireNor.Scheduler.AsynchExecutionJobs.EAsynchJobType;

namespace PrireNor.Scheduler.RecurringJobs
{
    [Obsolete("scheduler 2.0 - Deprecated")]
    internal class UploadOfflineFormsRecurringService : SystemJobsRecurringService
    {
        public UploadOfflineFormsRecurringService(
            IAsynchExecutionJobFactory jobFactory,
            IWrapperSchedulerExecution schedulerProgrammer,
            IMetadataManager metadataManager)
            : base(jobFactory.GetInstance(EAsynchJobType.UploadOfflineForms), EAsynchJobType.UploadOfflineForms, schedulerProgrammer, metadataManager)
        {
        }

        /// <summary>
        /// Fixed id of this job's metadata record. Each scheduled call carries it, and Update
        /// rejects any other non-empty id.
        /// </summary>
        protected override Guid JobGuid => Guid.Parse("1A496267-083F-4840-84D3-7A8216BFA312");
    }
}

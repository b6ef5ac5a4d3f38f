/*
 * Binds the shared system-job logic to the CleanWFEData type. The constructor fetches that type's
 * executor from the factory and passes it, with the type, to the base class, which uses JobGuid to
 * load, schedule and save the job definition.
 */
using Prirenor.Metadata.Interfaces;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.UtilCommon.Scheduler.Enum;
using PrireNor.Scheduler.AsynchExecutionJobs;
using System;
using EAsynchJobType = PrireNor.Scheduler.AsynchExecutionJobs.EAsynchJobType;

namespace PrireNor.Scheduler.RecurringJobs
{
    [Obsolete("scheduler 2.0 - Clean WFE tables adaptor - not for current use")]
    internal class CleanWFEDataRecurringService : SystemJobsRecurringService
    {
        public CleanWFEDataRecurringService(
            IAsynchExecutionJobFactory jobFactory,
            IWrapperSchedulerExecution schedulerProgrammer,
            IMetadataManager metadataManager)
            : base(jobFactory.GetInstance(EAsynchJobType.CleanWFEData), EAsynchJobType.CleanWFEData, schedulerProgrammer, metadataManager)
        {
        }

        /// <summary>
        /// Fixed id of this job's metadata record. Each scheduled call carries it, and Update
        /// rejects any other non-empty id.
        /// </summary>
        protected override Guid JobGuid => Guid.Parse("D05E4C55-56FC-4C85-A70E-D008E504C0EB");
    }
}

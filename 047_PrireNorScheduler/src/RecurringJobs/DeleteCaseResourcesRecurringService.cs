/*
 * Binds the shared system-job logic to the DeleteCaseResources type. The constructor takes that
 * type's executor from the factory and passes it to the base class, which uses JobGuid to load,
 * schedule and save the definition.
 */
using Prirenor.Metadata.Interfaces;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.UtilCommon.Scheduler.Enum;
using PrireNor.Scheduler.AsynchExecutionJobs;
using System;
using EAsynchJobType = PrireNor.Scheduler.AsynchExecutionJobs.EAsynchJobType;

namespace PrireNor.Scheduler.RecurringJobs
{
    internal class DeleteCaseResourcesRecurringService : SystemJobsRecurringService
    {
        public DeleteCaseResourcesRecurringService(
            IAsynchExecutionJobFactory jobFactory,
            IWrapperSchedulerExecution schedulerProgrammer,
            IMetadataManager metadataManager)
            : base(jobFactory.GetInstance(EAsynchJobType.DeleteCaseResources), EAsynchJobType.DeleteCaseResources, schedulerProgrammer, metadataManager)
        {
        }

        /// <summary>
        /// Fixed id of this job's metadata record. Each scheduled call carries it, and Update
        /// rejects any other non-empty id.
        /// </summary>
        protected override Guid JobGuid => Guid.Parse("2864DFAC-25B4-4967-9201-D4EECBAD15A0");
    }
}

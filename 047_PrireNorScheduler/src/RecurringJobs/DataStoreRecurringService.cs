/*
 * Sets up the data store system job. The constructor gets the DataStore job from the async job
 * factory and passes it, with the same job type, the scheduler wrapper and the metadata manager,
 * to the system-job base class. JobGuid parses a fixed identifier on each read.
 */
using System;
using PrireNor.Scheduler.AsynchExecutionJobs;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.Metadata.Interfaces;
using Prirenor.UtilCommon.Scheduler.Enum;
using EAsynchJobType = PrireNor.Scheduler.AsynchExecutionJobs.EAsynchJobType;

namespace PrireNor.Scheduler.RecurringJobs
{
    class DataStoreRecurringService : SystemJobsRecurringService
    {
        public DataStoreRecurringService(IAsynchExecutionJobFactory jobFactory, IWrapperSchedulerExecution schedulerProgrammer, IMetadataManager metadataManager)
            : base(jobFactory.GetInstance(EAsynchJobType.DataStore), EAsynchJobType.DataStore, schedulerProgrammer, metadataManager)
        {
        }

        protected override Guid JobGuid
        {
            get { return Guid.Parse("841931FB-667E-40DA-B87F-2E2C259DD3FF"); }
        }
    }
}

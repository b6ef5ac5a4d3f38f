/*
 * Sets up the catalog-table cleanup system job. The constructor gets the CleanCatalogTables job
 * from the async job factory and passes it, with the matching job type, to the shared system-job
 * base class. JobGuid parses a fixed identifier on each read.
 */
using System;
using PrireNor.Scheduler.AsynchExecutionJobs;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.Metadata.Interfaces;
using Prirenor.UtilCommon.Scheduler.Enum;
using EAsynchJobType = PrireNor.Scheduler.AsynchExecutionJobs.EAsynchJobType;

namespace PrireNor.Scheduler.RecurringJobs
{
    class CleanCatalogTablesRecurringService : SystemJobsRecurringService
    {
        public CleanCatalogTablesRecurringService(IAsynchExecutionJobFactory jobFactory, IWrapperSchedulerExecution schedulerProgrammer, IMetadataManager metadataManager)
            : base(jobFactory.GetInstance(EAsynchJobType.CleanCatalogTables), EAsynchJobType.CleanCatalogTables, schedulerProgrammer, metadataManager)
        {
        }

        protected override Guid JobGuid
        {
            get { return Guid.Parse("1B91AC47-D69D-454C-9644-220054CC569E"); }
        }
    }
}

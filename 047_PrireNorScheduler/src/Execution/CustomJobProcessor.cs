/*
 * Background job processor for Metadata content jobs, which are identified by Guid and stored as
 * metadata records. It builds its job data access through CJobFactory and looks up background job
 * ids through that object. After a run it decides whether to close or reschedule the job, and the
 * enabled state lives on the metadata job record.
 */
using System;
using System.Linq;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Scheduler;
using Prirenor.Metadata.Scheduler.Custom;
using PrireNor.Scheduler.Job;
using PrireNor.Scheduler.Job.DA;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.VOs;
using PrireNor.Scheduler.JobsMetadataExecution;
using PrireNor.Web.Interfaces.Scheduler;

namespace PrireNor.Scheduler.Execution
{
    public class CustomJobProcessor : BackgroundJobProcessor
    {
        private readonly IMetadataManager _metadataManager;

        public CustomJobProcessor(IJobFacade jobFacade, ILoggerFacade loggerFacade,
            IWrapperSchedulerExecution schExecutionFacade, IMetadataManager metadataManager,
            IBackgroundJobExecutionWrapper backGroundJobExecutionWrapper) : base(jobFacade, loggerFacade,
            schExecutionFacade, backGroundJobExecutionWrapper)
        {
            // _jobDA is inherited, and GetBackgroundJobId relies on it being a CCustomJobDA.
            _jobDA = CJobFactory.CreateJobDA(JobContentType.Metadata);
            _metadataManager = metadataManager;
        }

        public override string GetBackgroundJobId(object jobId)
        {
            // jobId must be a boxed Guid; any other type throws InvalidCastException on unboxing.
            return ((CCustomJobDA) _jobDA).GetBackgroundJob((Guid) jobId);
        }
        protected override void PostJobProcessing(JobVO jobInfo)
        {
            // Without a recurring scheduling the job log is closed with DateTime.MaxValue. With at
            // least one recurring scheduling, the job is rescheduled.
            if (jobInfo.Schedulings == null || !jobInfo.Schedulings.Any(obj => obj.Recurring))
            {
                SetPrirenorJobLog(jobInfo.GuidJob, null, DateTime.MaxValue);
            }
            else
            {
                RescheduleJob(jobInfo);
            }
        }

        protected override void DisableJob(JobVO jobInfo)
        {
            // GuidJob must parse as a Guid, or Guid.Parse throws FormatException.
            var customJob = _metadataManager.GetById<Prirenor.Metadata.Scheduler.Custom.Job>(Guid.Parse(jobInfo.GuidJob));
            customJob.Enabled = false;
            _metadataManager.Save(customJob);
        }

        protected override bool IsJobStillValid(JobVO jobInfo)
        {
            var customJob = _metadataManager.GetById<Prirenor.Metadata.Scheduler.Custom.Job>(Guid.Parse(jobInfo.GuidJob));
            return customJob.Enabled;
        }
    }
}

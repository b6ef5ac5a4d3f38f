/*
 * Background job processor for Data content jobs, identified by integer ids and stored through
 * CInternalJobDA. After a run, a job with no recurring scheduling has its log closed with
 * DateTime.MaxValue, and any other job is rescheduled.
 */
using System;
using System.Linq;
using PrireNor.Scheduler.Job;
using PrireNor.Scheduler.Job.DA;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.VOs;
using PrireNor.Scheduler.JobsMetadataExecution;
using PrireNor.Web.Interfaces.Scheduler;

namespace PrireNor.Scheduler.Execution
{
    public class InternalJobProcessor : BackgroundJobProcessor
    {
        public InternalJobProcessor(IJobFacade jobFacade, ILoggerFacade loggerFacade,
            IWrapperSchedulerExecution schExecutionFacade,
            IBackgroundJobExecutionWrapper backGroundJobExecutionWrapper) : base(jobFacade, loggerFacade,
            schExecutionFacade, backGroundJobExecutionWrapper)
        {
            _jobDA = CJobFactory.CreateJobDA(JobContentType.Data);
        }

        public override string GetBackgroundJobId(object jobId)
        {
            // jobId must be a boxed int; a long or any other type throws InvalidCastException.
            return ((CInternalJobDA) _jobDA).GetBackgroundJob((int) jobId);
        }

        protected override void PostJobProcessing(JobVO jobInfo)
        {
            if (jobInfo.Schedulings == null || !jobInfo.Schedulings.Any(obj => obj.Recurring))
            {
                SetPrirenorJobLog(jobInfo.IdJob, null, DateTime.MaxValue);
            }
            else
            {
                RescheduleJob(jobInfo);
            }
        }

        protected override void DisableJob(JobVO jobInfo)
        {
            // The flag on the passed object is always cleared, but the store is updated only for a
            // positive IdJob. A job with IdJob 0 is therefore disabled in memory alone.
            jobInfo.Enabled = false;
            if (jobInfo.IdJob > 0)
            {
                ((CInternalJobDA) _jobDA).DisableJob(jobInfo.IdJob);
            }
        }

        protected override bool IsJobStillValid(JobVO jobInfo)
        {
            return ((CInternalJobDA) _jobDA).IsValidJob(jobInfo.IdJob);
        }
    }
}

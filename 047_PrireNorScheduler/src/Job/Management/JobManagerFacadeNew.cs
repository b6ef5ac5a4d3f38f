/*
 * Job manager facade for the Hangfire scheduler version. Every call except UpdateJob and
 * DeleteCustomJobData is forwarded unchanged to the old-version facade, which is obtained from the
 * factory at construction. Those two calls also keep the background job scheduler in step. An
 * update saves through the old facade, removes any background job already registered for the job,
 * and schedules it again if it is enabled. Data jobs are identified by a positive integer id and
 * custom jobs by Guid, each through its own background job processor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Interfaces.Jobs;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.VOs;
using PrireNor.Web.Interfaces.Scheduler;
using JobType = Prirenor.UtilCommon.Scheduler.Enum.JobType;
using JobContentType = Prirenor.UtilCommon.Scheduler.Enum.JobContentType;
using IJob = Prirenor.UtilCommon.Scheduler.Interfaces.IJob;
using IJobSchedule = Prirenor.UtilCommon.Scheduler.Interfaces.IJobSchedule;
using IJobStep = Prirenor.UtilCommon.Scheduler.Interfaces.IJobStep;

namespace PrireNor.Scheduler.Job.Management
{
    /// <summary>
    /// Manager for the Job.
    /// </summary>
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    class JobManagerFacadeNew : IJobManagerFacade
    {
        /// <summary>
        /// Created here rather than injected; it is used only to load custom jobs by Guid in
        /// UpdateJob.
        /// </summary>
        private readonly JobManagementDA _jobDA = new JobManagementDA();
        private readonly IJobManagerFacade _prevFacade;
        private readonly IWrapperSchedulerExecution _schedulerExecution;
        private readonly IBackgroundJobProcessorFactory _jobProcessorFactory;
        private readonly IBackgroundJobExecutionWrapper _backGroundJobExecutionWrapper;

        #region constructor

        /// <summary>
        /// Initializes the Job Manager.
        /// </summary>
        public JobManagerFacadeNew(IWrapperSchedulerExecution schedulerExecution, IBackgroundJobProcessorFactory jobProcessorFactory, IJobManagerFacadeFactory factory, IBackgroundJobExecutionWrapper backGroundJobExecutionWrapper)
        {
            _schedulerExecution = schedulerExecution;
            _jobProcessorFactory = jobProcessorFactory;
            _backGroundJobExecutionWrapper = backGroundJobExecutionWrapper;
            // Resolved once per instance; all reads and plain updates go through this old-version
            // facade.
            _prevFacade = factory.GetInstance(ESchedulerType.OldVersion);
        }
        #endregion

        public void DisableJobType(JobType jobType)
        {
            _prevFacade.DisableJobType(jobType);
        }

        public void EnableJobType(JobType jobType)
        {
            _prevFacade.EnableJobType(jobType);
        }

        public DataTable GetExecutionLog(IJob job)
        {
            return _prevFacade.GetExecutionLog(job);
        }

        public IJob GetJob(int jobId)
        {
            return _prevFacade.GetJob(jobId);
        }

        public DataTable GetJobs(JobType jobType, bool bExecuted)
        {
            return _prevFacade.GetJobs(jobType, bExecuted);
        }

        public DataTable GetRpaJobs(JobType jobType, bool bExecuted, bool enabled)
        {
            return _prevFacade.GetRpaJobs(jobType, bExecuted, enabled);
        }

        public DataTable GetRpaJobsByTask()
        {
            return _prevFacade.GetRpaJobsByTask();
        }

        public Dictionary<string, IJobSchedule> GetJobSchedules(int jobId)
        {
            return _prevFacade.GetJobSchedules(jobId);
        }

        public Dictionary<string, IJobStep> GetJobSteps(int jobId)
        {
            return _prevFacade.GetJobSteps(jobId);
        }

        public List<JobTypeInfo> GetJobTypes()
        {
            return _prevFacade.GetJobTypes();
        }

        public void UpdateJob(JobInfo jobState)
        {
            // The state is saved through the old facade before any background job is touched.
            _prevFacade.UpdateJob(jobState);

            CJob job = null;

            // A positive Id marks a data job loaded by id and handled as Data content. Otherwise
            // the job is a custom job found by its Guid and handled as Metadata content.
            if (jobState.Id > 0)
            {
                job = new CJobManager().GetJob(jobState.Id);
                // A null id means no background job is currently registered for this job, so there
                // is nothing to remove.
                var jobId = _jobProcessorFactory.GetInstance(JobContentType.Data).GetBackgroundJobId(jobState.Id);

                if (jobId != null)
                {
                    // The existing registration is removed even when the job stays enabled.
                    // Scheduling always starts from a clean state, so an update never leaves the
                    // old background job next to the new one.
                    _schedulerExecution.RemoveJob(jobId);
                }

                // Schedules from the update replace the loaded ones only when supplied; a null
                // collection keeps what was loaded.
                if (jobState.Schedules != null)
                    job.SetSchedules(jobState.Schedules);

                // A disabled job ends up with no background job at all, since the old one was
                // already removed above.
                if (jobState.Enabled)
                {
                    ReScheduleJob(job, JobContentType.Data);
                }
            }
            else
            {
                // Mirrors the data-job branch, but looks the job up by Guid and uses the Metadata
                // processor and content type.
                job = _jobDA.GetCustomJob(jobState.Guid);
                var jobId = _jobProcessorFactory.GetInstance(JobContentType.Metadata).GetBackgroundJobId(jobState.Guid);

                if (jobId != null)
                {
                    _schedulerExecution.RemoveJob(jobId);
                }

                if (jobState.Schedules != null)
                    job.SetSchedules(jobState.Schedules);

                if (jobState.Enabled)
                {
                    ReScheduleJob(job, JobContentType.Metadata);
                }
            }
        }

        /// <summary>
        /// The value object is built before the next run time is corrected. Only the NextRunTime
        /// passed to ExecuteJob reflects the recalculation.
        /// </summary>
        private void ReScheduleJob(CJob job, JobContentType jobType)
        {
            var jobvo = job.ConvertToJobVO();

            // A next run time of DateTime.MinValue, or any time on the last representable day, is
            // treated as unset and recalculated before scheduling.
            if (job.NextRunTime == DateTime.MinValue || job.NextRunTime.Date == DateTime.MaxValue.Date)
                job.UpdateNextRunTime();

            _backGroundJobExecutionWrapper.ExecuteJob(jobvo, jobType, job.NextRunTime);
        }

        public bool EnableAsyncRpaJobsByTask(int idWFClass, int idTask, DateTime nextRunTime)
        {
            return _prevFacade.EnableAsyncRpaJobsByTask(idWFClass, idTask, nextRunTime);
        }

        public DataTable GetAsyncRpaJobsByTask(int idWFClass, int idTask, DateTime nextRunTime)
        {
            return _prevFacade.GetAsyncRpaJobsByTask(idWFClass, idTask, nextRunTime);
        }

        public void DeleteCustomJobData(Guid id)
        {
            // The background job is removed first, then the stored custom job data is deleted
            // through the old facade.
            var jobId = _jobProcessorFactory.GetInstance(JobContentType.Metadata).GetBackgroundJobId(id);

            if (jobId != null)
            {
                _schedulerExecution.RemoveJob(jobId);
            }

            _prevFacade.DeleteCustomJobData(id);
        }
    }
}

/*
 * Exposes job management to callers as a singleton. Most requests pass straight to one shared
 * JobManagementDA, and job lookups are built through CJobManager. GetJobTypes turns job type rows
 * into JobTypeInfo objects. UpdateJob either updates the row directly for jobs with a positive id,
 * or loads, changes and saves a custom job found by Guid.
 */
using Prirenor.DA;
using Prirenor.DA.AppTablesSchema;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Jobs;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using JobType = Prirenor.UtilCommon.Scheduler.Enum.JobType;
using IJob = Prirenor.UtilCommon.Scheduler.Interfaces.IJob;
using IJobSchedule = Prirenor.UtilCommon.Scheduler.Interfaces.IJobSchedule;
using IJobStep = Prirenor.UtilCommon.Scheduler.Interfaces.IJobStep;
using JobContentType = Prirenor.UtilCommon.Scheduler.Enum.JobContentType;

namespace PrireNor.Scheduler.Job.Management
{
    /// <summary>
    /// With singleton scope this instance, and the JobManagementDA it creates, are shared by every
    /// caller that resolves the facade.
    /// </summary>
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class JobManagerFacadeOld : IJobManagerFacade
    {
        readonly JobManagementDA _jobDA = new JobManagementDA();

        public void DisableJobType(JobType jobType)
        {
            _jobDA.EnableDisableJobType(jobType, false);
        }

        public void EnableJobType(JobType jobType)
        {
            _jobDA.EnableDisableJobType(jobType, true);
        }

        public DataTable GetExecutionLog(IJob job)
        {
            // The DA object is chosen on each call from the job's own content type.
            return CJobFactory.CreateJobDA(job.ContentType).GetExecutionLog(job);
        }

        public IJob GetJob(int jobId)
        {
            // Loads through a manager set to Metadata content; GetJobSchedules and GetJobSteps use
            // the parameterless manager instead.
            var x = new CJobManager(JobContentType.Metadata);
            return x.GetJob(jobId);
        }

        public DataTable GetJobs(JobType jobType, bool bExecuted)
        {
            return _jobDA.GetJobs(jobType, bExecuted);
        }

        public DataTable GetRpaJobs(JobType jobType, bool bExecuted, bool enabled)
        {
            return _jobDA.GetRpaJobs(jobType, bExecuted, enabled);
        }

        public DataTable GetRpaJobsByTask()
        {
            return _jobDA.GetRpaJobsByTask();
        }

        public Dictionary<string, IJobSchedule> GetJobSchedules(int jobId)
        {
            var myManager = new CJobManager();
            // The lookup result is cast with as to CJobAdapter before its schedules are read, and
            // the pairs are copied into a new dictionary.
            var job = myManager.GetJob(jobId) as CJobAdapter;
            return new Dictionary<string, IJobSchedule>(job.Schedules.ToDictionary());
        }

        public Dictionary<string, IJobStep> GetJobSteps(int jobId)
        {
            var myManager = new CJobManager();
            var job = myManager.GetJob(jobId) as CJobAdapter;
            return new Dictionary<string, IJobStep>(job.Steps.ToDictionary());
        }


        public List<JobTypeInfo> GetJobTypes()
        {
            var jobTypes = _jobDA.GetJobTypes();
            var list = new List<JobTypeInfo>();
            foreach (DataRow row in jobTypes.Rows)
            {
                // Null columns fall back to (JobType)0, an empty name and disabled.
                var type = UtilCommons.NullToEnum<JobType>(row["idJobType"], (JobType)0);
                var name = UtilCommons.NullToString(row["jobTypeName"], "");
                var enabled = UtilCommons.NullToBool(row["jobTypeEnabled"], false);
                // Only the System type maps to Data content; every other type maps to Metadata.
                var contentJobType = type == JobType.System ? JobContentType.Data : JobContentType.Metadata;
                list.Add(new JobTypeInfo()
                {
                    Type = type,
                    Name = name,
                    Enabled = enabled,
                    ContentJobType = contentJobType,
                });
            }

            return list;
        }

        public void UpdateJob(JobInfo jobState)
        {
            // A positive Id means a stored job that is updated in place with its enabled flag and
            // next run time; any other Id means a custom job located by Guid.
            if (jobState.Id > 0)
            {
                _jobDA.UpdateJobData(jobState.Id, jobState.Enabled, jobState.NextRunTime);
            }
            else
            {
                var customJob = _jobDA.GetCustomJob(jobState.Guid);
                customJob.SetEnabled(jobState.Enabled);
                // An explicit next run time wins; without one, enabling a job whose next run falls
                // on the date of DateTime.MaxValue sets it to now, so the job becomes due at once.
                if (jobState.NextRunTime.HasValue)
                {
                    customJob.SetNextRunTime(jobState.NextRunTime.Value);
                }
                else if (jobState.Enabled && customJob.NextRunTime.Date == DateTime.MaxValue.Date)
                {
                    customJob.SetNextRunTime(DateTime.Now);
                }

                // Schedules are replaced only when the caller supplies them; null keeps the stored
                // ones.
                if (jobState.Schedules != null)
                {
                    customJob.SetSchedules(jobState.Schedules);
                }
                // The setter changes above take effect through this single Update call, made after
                // all of them have run.
                customJob.Update();
            }

        }

        #region asynctask version 1
        public bool EnableAsyncRpaJobsByTask(int idWFClass, int idTask, DateTime nextRunTime)
        {
            return _jobDA.EnableAsyncRpaJobsByTask(idWFClass, idTask, nextRunTime);
        }

        public DataTable GetAsyncRpaJobsByTask(int idWFClass, int idTask, DateTime nextRunTime)
        {
            return _jobDA.GetAsyncRpaJobsByTask(idWFClass, idTask, nextRunTime);
        }

        public void DeleteCustomJobData(Guid id)
        {
            _jobDA.DeleteCustomJobData(id);
        }
        #endregion

    }
}

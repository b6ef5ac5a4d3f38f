/*
 * Registers custom jobs and recurring maintenance tasks with the background job scheduler, and
 * reports their state as loosely typed objects. RegisterCustomJobs opens a database transaction
 * only when none is active. It then either registers all pending custom jobs in one pass or
 * repeats fixed-size batches, reporting a running total through a callback. Each pass compares
 * every job with its registered background job and removes, skips or reschedules it. If anything
 * throws, the jobs scheduled in that pass are removed. Maintenance tasks go through recurring
 * schedulers from a factory keyed by MaintenanceTaskType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.DA;
using Prirenor.DataServices;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Interfaces.Scheduler.Management;
using Prirenor.Scheduler.Framework.Hangfire;
using PrireNor.Scheduler.Execution;
using PrireNor.Scheduler.JobsMetadataExecution;
using PrireNor.Scheduler.RecurringJobs;
using PrireNor.Web.Interfaces.Scheduler;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.VOs;
using Prirenor.UtilCommon.Scheduler.Interfaces;

namespace PrireNor.Scheduler.ManagementFacades
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class BackgroundJobManager :
        IBackgroundJobManager
    {
        private readonly IWrapperSchedulerExecution _schedulerExecution;

        private readonly IJobFacade _jobFacade;

        private readonly IBackgroundJobProcessorFactory _backgroundJobProcessorFactory;

        private readonly IRecurringJobScheduleFactory _recurringJobScheduleFactory;

        private readonly IBackgroundJobExecutionWrapper _backGroundJobExecutionWrapper;

        public BackgroundJobManager(
            IWrapperSchedulerExecution schedulerExecution,
            IJobFacade jobFacade,
            IBackgroundJobProcessorFactory backgroundJobProcessorFactory,
            IRecurringJobScheduleFactory recurringJobScheduleFactory,
            IBackgroundJobExecutionWrapper backGroundJobExecutionWrapper)
        {
            _schedulerExecution = schedulerExecution;
            _jobFacade = jobFacade;
            _backgroundJobProcessorFactory = backgroundJobProcessorFactory;
            _recurringJobScheduleFactory = recurringJobScheduleFactory;
            _backGroundJobExecutionWrapper = backGroundJobExecutionWrapper;
        }

        public int GetAmountOfPendingCustomJobs()
        {
            // Counts every job returned by GetAllCustomJobsForRunning, without the filtering that
            // registration applies.
            return _jobFacade.GetAllCustomJobsForRunning().Length;
        }

        public void RegisterCustomJobs(int? batchSize, Action<int> updateFunction)
        {
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            // The transaction is begun, committed and rolled back here only when the provider is
            // not already in one. Otherwise the caller's transaction keeps ownership.
            var dataTransaction = !dataProvider.InTransaction;

            try
            {
                if (dataTransaction)
                {
                    // Avoid possible double job execution due to delayed transaction
                    dataProvider.BeginTransaction();
                }

                // With a batch size, batches repeat until one registers nothing. Without one, a
                // single pass handles all pending jobs and updateFunction is never called.
                if (batchSize.HasValue)
                {
                    BatchRegisterCustomJobs(batchSize.Value, updateFunction);
                }
                else
                {
                    InternalRegisterCustomJobs();
                }

                if (dataTransaction)
                {
                    // Avoid possible double job execution due to delayed transaction
                    dataProvider.Commit();
                }
            }
            catch (Exception)
            {
                if (dataTransaction)
                {
                    // Avoid possible double job execution due to delayed transaction
                    dataProvider.Rollback(true);
                }

                // The original exception is rethrown after any rollback.
                throw;
            }
        }

        /// <summary>
        /// Loops until a batch counts zero jobs, calling updateFunction after every batch with the
        /// running total, including the final zero batch. For example, with batches counting 10,
        /// 10, 3 and 0, the callback receives 10, 20, 23 and 23. The loop ends only on a zero count
        /// or an exception.
        /// </summary>
        private void BatchRegisterCustomJobs(int batchSize, Action<int> updateFunction)
        {
            var t = 0;
            int n;

            do
            {
                n = InternalRegisterCustomJobs(batchSize);
                t += n;
                updateFunction.Invoke(t);
            }
            while (n > 0);
        }

        public void RegisterMaintenanceTasks()
        {
            var recurringJobsScheduler = _recurringJobScheduleFactory.GetAllInstances();

            // Each scheduler registers on its own. An exception from one is swallowed so the
            // remaining schedulers still register.
            foreach (var recurringScheduler in recurringJobsScheduler.Values)
            {
                try
                {
                    recurringScheduler.RegisterTasks();
                }
                catch
                {
                }
            }
        }

        public void RegisterMaintenanceTasks(MaintenanceTaskType type)
        {
            // Unlike the overload above, any failure from the factory or from RegisterTasks
            // reaches the caller.
            _recurringJobScheduleFactory.GetInstance(type).RegisterTasks();
        }

        public void UpdateMaintenanceTask(RecurringJobData jobData)
        {
            try
            {
                _recurringJobScheduleFactory.GetInstance(jobData.Type).Update(jobData);
            }
            catch (KeyNotFoundException)
            {
                throw new Exception(string.Format("Scheduler API: The job type '{0}' is not registered as a maintenance task.", (int)jobData.Type));
            }
        }

        private void RemoveBackgroundJob(List<string> jobIdList)
        {
            foreach (var jobId in jobIdList)
            {
                _schedulerExecution.RemoveJob(jobId);
            }
        }

        /// <summary>
        /// Returns how many jobs this pass handled: disabled jobs, whether or not a background job
        /// existed, plus newly scheduled jobs. Enabled jobs whose registered background job has the
        /// same ModifiedDate are skipped and not counted.
        /// </summary>
        private int InternalRegisterCustomJobs(int? batchSize = null)
        {
            var numberOfJobs = 0;
            // Capture the scheduled jobs in case of any exception to remove them on the fly
            var jobIdList = new List<string>();

            try
            {
                var customJobs = batchSize.HasValue ? _jobFacade.GetCustomJobsForRunning(batchSize.Value) : _jobFacade.GetAllCustomJobsForRunning();

                // A null result ends the pass with zero, which also ends batching.
                if (customJobs == null)
                    return 0;

                var jobProcessor = _backgroundJobProcessorFactory.GetInstance(JobContentType.Metadata);

                // Jobs whose next run time falls on the last representable day are left out
                // entirely and not counted.
                foreach (var job in customJobs.Where(el => el.NextRunTime.Date != DateTime.MaxValue.Date))
                {
                    var jobId = jobProcessor.GetBackgroundJobId(job.GuidJob);

                    // A disabled job loses any registered background job and still counts toward
                    // the total.
                    if (!job.Enabled)
                    {
                        if (jobId != null)
                        {
                            _schedulerExecution.RemoveJob(jobId);
                        }

                        numberOfJobs++;
                        continue;
                    }

                    if (jobId != null)
                    {
                        var jobVO = _schedulerExecution.GetBackgroundJob(jobId, true);

                        // When a registration id exists but no background job is returned, nothing
                        // is removed and the job is simply scheduled again below.
                        if (jobVO != null)
                        {
                            // An equal ModifiedDate means the registration already matches the
                            // stored job, so it is left alone and not counted.
                            if (job.ModifiedDate == jobVO.ModifiedDate)
                            {
                                continue;
                            }

                            // The Job was modified on the data base
                            _schedulerExecution.RemoveJob(jobId);
                        }
                    }

                    // Calculate the next run time in order to schedule it correctly
                    var nextRunTime = job.NextRunTime;
                    var jobVo = job.ConvertToJobVO();
                    
                    // Jobs with schedulings get their next run time from the processor. Jobs
                    // without any keep their stored NextRunTime.
                    if (jobVo.Schedulings != null && jobVo.Schedulings.Count > 0)
                    {
                        nextRunTime = jobProcessor.GetNextRuntime(jobVo);
                    }
                    
                    jobId = _backGroundJobExecutionWrapper.ExecuteJob(jobVo, JobContentType.Metadata, nextRunTime);
                    // Only ids scheduled in this pass are tracked. Removals made earlier in the
                    // pass are not undone by the catch below.
                    jobIdList.Add(jobId);
                    numberOfJobs++;
                }
            }
            catch (Exception)
            {
                // New registrations from this pass are removed before rethrowing, so a failed pass
                // leaves none of its scheduled jobs behind.
                if (jobIdList.Count > 0) RemoveBackgroundJob(jobIdList);

                throw;
            }

            return numberOfJobs;
        }

        public List<object> GetMaintenanceTasksData()
        {
             //Cast to Object list. This is compatible for legacy ajax support.
            var dataList = new List<object>();

            var recurringJobsScheduler = _recurringJobScheduleFactory.GetAllInstances();

            foreach (var recurringScheduler in recurringJobsScheduler.Values)
            {
                // Replication and timer start event schedulers return a sequence that is flattened
                // into the list. Every other scheduler adds its data as a single entry.
                if (recurringScheduler is ReplicationRecurringService || recurringScheduler is TimerStartEventRecurringService)
                {
                    dataList.AddRange((IEnumerable<object>)recurringScheduler.GetData());
                }
                else
                {
                    dataList.Add(recurringScheduler.GetData());
                }
            }

            return dataList;
        }

        public List<object> GetMaintenanceTasksDataByType(int type)
        {
            var dataList = new List<object>();

            // The integer is cast straight to MaintenanceTaskType. A type with no scheduler throws
            // an exception carrying the given number.
            if (_recurringJobScheduleFactory.TryGetInstance((MaintenanceTaskType)type, out var recurringJob))
            {
                if (recurringJob is ReplicationRecurringService || recurringJob is TimerStartEventRecurringService)
                {
                    dataList.AddRange((IEnumerable<object>)recurringJob.GetData());
                }
                else
                {
                    dataList.Add(recurringJob.GetData());
                }

                return dataList;
            }

            throw new Exception(string.Format("Scheduler API: The type '{0}' is not valid.", type));
        }

        public List<object> GetCustomJobsData()
        {
            var dataList = new List<object>();

            // Parse jobs enabled format
            var customJobs = _jobFacade.GetAllCustomJobsForRunning();

            foreach (var job in customJobs)
            {
                // Each job becomes an anonymous object. The next run time is converted to UTC and
                // formatted with an unpadded 24-hour hour, so 9:05:07 UTC appears as T9:05:07Z
                // after the date.
                dataList.Add(new
                {
                    jobId = job.GuidJob,
                    name = job.Name,
                    enabled = job.Enabled,
                    nextExecutionTime = job.NextRunTime.ToUniversalTime().ToString("yyyy-MM-ddTH:mm:ssZ")
                });
            }

            return dataList;
        }
    }
}

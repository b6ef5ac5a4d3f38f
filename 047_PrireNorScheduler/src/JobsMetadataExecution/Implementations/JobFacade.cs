/*
 * Picks batches of custom scheduled jobs for execution and returns them as executable CJob
 * objects, and passes rule, code and job-instance requests on to the rule manager and execution
 * factory. GetCustomJobsForRunning opens a data provider, starts a transaction and takes a table
 * lock. Inside that block it seeds job data from metadata, then reads the running-jobs queue,
 * refilling it when empty. It filters the queue against the metadata repository to keep enabled
 * jobs, deletes the rest, updates status, commits and maps the result. The batch size reaches the
 * helpers through the _numJobsToRetrieve field. GetAllCustomJobsForRunning maps every custom job
 * in metadata and sets each one's next run time from stored data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.DA;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.Scheduler.Enum;
using System.Threading;
using PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.CustomJob;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Scheduler;
using Prirenor.Metadata.Scheduler.Custom;
using Prirenor.UtilCommon.Scheduler.Interfaces;

namespace PrireNor.Scheduler.JobsMetadataExecution.Implementations
{
    using Job = Prirenor.Metadata.Scheduler.Custom.Job;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class JobFacade : IJobFacade
    {
        private readonly IJobsDataManager _jobsDataManager;
        private readonly IJobMapper _jobsMapper;
        private readonly IJobExecutionFactory _jobExecutionFactory;
        private readonly IMetadataManager _metadataManager;
        private readonly Prirenor.DA.CConfiguration _configuration;
        private readonly PrireNor.Web.Interfaces.BusinessRules.IRuleManager _ruleManager;
        /// <summary>
        /// Batch size is set by GetCustomJobsForRunning and read only by GetCustomJobsToRun.
        /// Because it lives on the instance, it holds whatever value the last call set.
        /// </summary>
        private int _numJobsToRetrieve;
        /// <summary>
        /// Milliseconds to sleep while the transaction is still open, before the commit.
        /// </summary>
        private const int TIMEFORSLEEP = 1000;

        public JobFacade(
            IJobsDataManager jobsDataManager,
            IJobMapper jobsMapper,
            IJobExecutionFactory jobExecutionFactory,
            IMetadataManager metadataManager,
            [Assisted] CConfiguration configuration,
            PrireNor.Web.Interfaces.BusinessRules.IRuleManager ruleManager
            )
        {
            _jobsDataManager = jobsDataManager;
            _jobsMapper = jobsMapper;
            _jobExecutionFactory = jobExecutionFactory;
            _metadataManager = metadataManager;
            _configuration = configuration;
            _ruleManager = ruleManager;
        }

        /// <summary>
        /// Returns null when no enabled jobs remain or when the block throws. jobsToRun is assigned
        /// only as the action's last step, and the catch in CreateTableBlockForProviderInstance
        /// does not rethrow.
        /// </summary>
        public CJob[] GetCustomJobsForRunning(int numJobsToRetrieve)
        {
            CJob[] jobsToRun = null;

            CreateTableBlockForProviderInstance(provider =>
            {
                // Seeds job data before the queue is read, using managers fetched through the
                // service locator for the two reads.
                insertIfNotExistsCustomJobData();
                _numJobsToRetrieve = numJobsToRetrieve;
                var jobsRunning = GetCustomJobsToRun();
                var enabledJobs = GetCustomJobsRepository(jobsRunning);
                // Order matters here: enabledJobs is a filtered subset of jobsRunning, and the
                // entries that are in jobsRunning but not in enabledJobs are deleted from the
                // queue.
                DeleteDisabledJobsInCustomJobRunning(jobsRunning, enabledJobs);
                UpdateJobStatus(enabledJobs);
                // The lock and transaction from CreateTableBlockForProviderInstance stay held
                // during this one-second sleep.
                Thread.Sleep(TIMEFORSLEEP);

                if (provider.InTransaction)
                {
                    provider.Commit();
                }

                // Mapping runs after the commit, so an exception from the mapper does not undo the
                // committed deletes and status updates.
                jobsToRun = ReturnCJobsToRun(enabledJobs);
            });

            return jobsToRun;
        }

        public CJob[] GetAllCustomJobsForRunning()
        {
            var jobsData = _jobsDataManager.GetCustomJobsData();
            var jobs = _metadataManager.GetJobs<Job>(JobSchedulerType.JobType.Custom);
            var customJobs = ReturnCJobsToRun(jobs);
            foreach (var job in customJobs)
            {
                // Stored data is matched to each job by GuidJob. A job with no stored row computes
                // its own next run time instead.
                var nextRunTime = jobsData.FirstOrDefault(obj => obj.Id == ((IJob)job).GuidJob);
                if (nextRunTime != null)
                    job.SetNextRunTime(nextRunTime.NextRunTime);
                else
                    job.UpdateNextRunTime();
            }

            return customJobs;
        }

        private void insertIfNotExistsCustomJobData()
        {
            var jobs = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetJobs<Job>(JobSchedulerType.JobType.Custom);
            var jobsData = ServiceLocator.GlobalLazyComponentForLegacyCode<IJobsDataManager>.Service.GetCustomJobsData();
            _jobsDataManager.InsertIfNotExistsCustomJobData(jobs, jobsData);
        }

        public bool RunRule(Guid idRule)
        {
            try
            {
                _ruleManager.ProcessRule(idRule);
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool ProcessCode(string code)
        {
            try
            {
                _ruleManager.ProcessCode(code);
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public IJobExecution GetJobInstance(JobSchedulerType.JobType jobType)
        {
            return _jobExecutionFactory.GetInstance(jobType);
        }

        private void CreateTableBlockForProviderInstance(Action<IDataProvider> action)
        {
            // The provider is disposed when the block exits, whether the action completed or
            // threw.
            using (var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_configuration))
            {
                try
                {
                    // Commands on this provider get the largest possible timeout.
                    provider.CommandTimeout = int.MaxValue;
                    provider.BeginTransaction();
                    // The lock is taken right after BeginTransaction and before the action, so the
                    // whole read, filter, delete and update sequence runs under it.
                    _jobsDataManager.GetProcessTabLock(provider);
                    action(provider);
                }
                catch
                {
                    if (provider != null && provider.InTransaction)
                        provider.Rollback(true);
                }
            }
        }

        private List<CustomJobRunning> GetCustomJobsToRun()
        {
            var jobsRunning = _jobsDataManager.GetCustomJobsRunning(_numJobsToRetrieve);

            // The queue is refilled only when the first read returns nothing. The second read uses
            // the same batch size and can still come back empty.
            if (!jobsRunning.Any())
            {
                InsertNewCustomJobsToRun();
                jobsRunning = _jobsDataManager.GetCustomJobsRunning(_numJobsToRetrieve);
            }

            return jobsRunning;
        }

        private List<CustomJobRunning> GetCustomJobsRepository(List<CustomJobRunning> jobsRunning)
        {
            if (jobsRunning.Any())
            {
                var guidJobs = jobsRunning.Select(x => x.Id).ToList();
                var customjobsRepository = _metadataManager.GetJobRepository<Job>(guidJobs);
                jobsRunning = FilterCustomJobsToExecute(jobsRunning, customjobsRepository);
            }

            return jobsRunning;
        }

        private void UpdateJobStatus(List<CustomJobRunning> jobsRunning)
        {
            if (jobsRunning.Any())
            {
                _jobsDataManager.UpdateCustomJobsStatus(jobsRunning);
            }
        }

        private void InsertNewCustomJobsToRun()
        {
            // Executed or timed-out rows are cleared before new candidates are loaded.
            _jobsDataManager.DeleteCustomJobsExecutedOrWithTimeOut();
            var customJobsForRunning = _jobsDataManager.GetCustomJobsDataForRunning();

            if (customJobsForRunning.Any())
            {
                // Candidates are filtered to enabled repository jobs before insertion, so disabled
                // jobs are not added to the queue.
                customJobsForRunning = GetCustomJobsRepository(customJobsForRunning);
                _jobsDataManager.InsertCustomJobsRunning(customJobsForRunning);
            }
        }

        /// <summary>
        /// Returns null for an empty list, whereas the List&lt;Job&gt; overload returns an empty
        /// array.
        /// </summary>
        private CJob[] ReturnCJobsToRun(List<CustomJobRunning> jobsRunning)
        {
            CJob[] jobs = null;

            if (jobsRunning.Any())
            {
                jobs = _jobsMapper.MapBusinessToExecutionObject(jobsRunning);
            }

            return jobs;
        }

        private CJob[] ReturnCJobsToRun(List<Job> jobs)
        {
            var cJobs = new CJob[0];

            if (jobs.Any())
            {
                cJobs = _jobsMapper.MapBusinessToExecutionObject(jobs);
            }

            return cJobs;
        }

        /// <summary>
        /// This is an inner join, so a queue entry whose Id has no repository job is dropped, as is
        /// one whose job is disabled. Each result carries the repository Job and the queue's
        /// NextRunTime. If two repository jobs share an Id, the entry appears twice.
        /// </summary>
        private List<CustomJobRunning> FilterCustomJobsToExecute(List<CustomJobRunning> jobsRunning, List<Job> customjobsRepository)
        {
            return (from repository in customjobsRepository
                    join running in jobsRunning
                    on repository.Id equals running.Id
                    select new
                    {
                        repository,
                        running
                    }
                    ).Where(a => a.repository.Enabled)
                    .Select(a => new CustomJobRunning
                    {
                        Id = a.running.Id,
                        Job = a.repository,
                        NextRunTime = a.running.NextRunTime
                    }).ToList();
        }

        private void DeleteDisabledJobsInCustomJobRunning(List<CustomJobRunning> jobsRunning, List<CustomJobRunning> enabledJobs)
        {
            if (jobsRunning != null && enabledJobs != null)
            {
                var enabledJobsIds = enabledJobs.Select(x => x.Id).ToList();
                // Builds a comma-separated list of quoted Ids for queue entries absent from
                // enabledJobs. For example, queue Ids A, B, C with only B enabled give "'A','C'".
                // The string is empty when every entry is enabled, and then no delete runs.
                var resultToDelete = string.Join(",", jobsRunning.Where(a => !enabledJobsIds.Contains(a.Id)).Select(b => "'" + b.Id + "'"));

                if (resultToDelete.Length > 0)
                {
                    _jobsDataManager.DeleteCustomJobRunningWithIdJobList(resultToDelete);
                }
            }
        }
    }
}

/*
 * Produces Schedule objects for start-timer jobs by pairing generic job definitions from the
 * metadata manager with stored next-run times from the start-timer data manager. The start-timer
 * mapper then expands each job into schedules. Like the replication manager, it offers three
 * paths: a delta of jobs needing a new run time, the jobs due at the current moment, and a single
 * job built on demand. Each call reads fresh data, and the class holds only its injected
 * collaborators.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Scheduler;
using Prirenor.Metadata.Scheduler.StartTimer;
using PrireNor.Scheduler.JobsMetadataExecution.StartTimer;

namespace PrireNor.Scheduler.JobsMetadataExecution.Implementations.StartTimer
{
    using Job = Prirenor.Metadata.Scheduler.Job;
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class StartTimerManager : IStartTimerManager
    {
        private readonly IStartTimerDataManager _startTimerDataManager;
        private readonly IStartTimerMapper _startTimerMapper;
        private readonly IMetadataManager _metadataManager;

        public StartTimerManager(
            IStartTimerDataManager startTimerDataManager,
            IStartTimerMapper startTimerMapper,
            IMetadataManager metadataManager)
        {
            _startTimerDataManager = startTimerDataManager;
            _startTimerMapper = startTimerMapper;
            _metadataManager = metadataManager;
        }

        public List<Schedule> GetStartTimersToUpdateNextRunTime()
        {
            // Only enabled start timers are read; StartTimerMapper's delta keeps those with no
            // stored row or with a default run time.
            var startTimers = _metadataManager.GetEnabledJobs<Job>(Prirenor.UtilCommon.Scheduler.Enum.JobSchedulerType.JobType.StartTimer); //Get Start Timers from Metadata
            var startTimerJobs = _startTimerDataManager.GetStartTimerJobData(); //Get Next Run Time Start Timer from Database
            
            var startTimersForExecution = _startTimerMapper.GetDeltaToUpdateNextRunTime(startTimers, startTimerJobs);
            return _startTimerMapper.MapBusinessToExecutionObject(startTimersForExecution);
        }

        public List<Schedule> GetStartTimersForRunning()
        {
            var fromDate = DateTime.Now;
            // Fetches rows due at or before the current local time; an empty result skips the
            // metadata lookup and yields an empty list.
            var startTimerJobs = _startTimerDataManager.GetStartTimerJobsForExecution(fromDate);
            var startTimersIds = startTimerJobs.Select(x => x.IdJob).ToList();

            var startTimersForExecution = new List<Schedule>();
            if(startTimersIds.Any())
            {
                var startTimersMetadata = _metadataManager.GetJobRepository<Job>(startTimersIds);
                // The result holds one Schedule per schedule of each matched job, not one per job.
                var startTimersForExecutionObject = BuildBusinessObject(startTimerJobs, startTimersMetadata);
                startTimersForExecution = _startTimerMapper.MapBusinessToExecutionObject(startTimersForExecutionObject);
            }

            return startTimersForExecution;
        }

        public Schedule GetBussinessObject(Guid id, Job metadata = null)
        {
            if (metadata == null)
                metadata = _metadataManager.GetJobRepository<Job>(new List<Guid> { id }).First();

            // NextRunTime is set to now instead of the stored value.
            var repBusinessObject = BuildBusinessObject(metadata, DateTime.Now);
            return _startTimerMapper.MapBusinessToExecutionObject(new[] {repBusinessObject}).First();
        }

        /// <summary>
        /// Pairs each stored run time with its job definition by id; disabled definitions are
        /// dropped, as in the replication variant.
        /// </summary>
        private List<StartTimerJob> BuildBusinessObject(List<StartTimerJob> startTimerJobs, List<Job> startTimers)
        {
            // Because this is an inner join, a stored row whose id is missing from the metadata
            // result is also dropped; the stored NextRunTime is carried over unchanged.
            return startTimerJobs.Join(startTimers, job => job.IdJob, startTimer => startTimer.Id, (job, startTimer) => new { job, startTimer })
                .Where(arg => arg.startTimer.Enabled)
                .Select(arg =>
                    new StartTimerJob
                    {
                        IdJob = arg.job.IdJob,
                        Job = arg.startTimer,
                        NextRunTime = arg.job.NextRunTime
                    }).ToList();
        }

        private StartTimerJob BuildBusinessObject(Job startTimer, DateTime nextRunTime)
        {
            // Id.Value throws InvalidOperationException when the definition has no id.
            return new StartTimerJob
            {
                IdJob = startTimer.Id.Value,
                Job = startTimer,
                NextRunTime = nextRunTime
            };
        }

    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Scheduler.AsynchExecutionJobs;
using PrireNor.Scheduler.Execution;
using Prirenor.Metadata.Scheduler;
using Prirenor.UtilCommon.Scheduler.Enum;
using Xunit;

namespace PrireNor.Scheduler.Tests
{
    using EAsynchJobType = PrireNor.Scheduler.AsynchExecutionJobs.EAsynchJobType;
    using Job = Prirenor.Metadata.Scheduler.Job;

    /// <summary>
    /// Housekeeping system jobs: the system job definitions (the metadata catalog, through
    /// the cache) give each job its hours; inside them the job's own work runs, down to the
    /// repository's DELETE statements or the offline forms service.
    /// </summary>
    public class HousekeepingTests : IDisposable
    {
        private readonly Env _env = Env.Start();
        public void Dispose() => _env.Dispose();

        private void SystemJob(string name, TimeSpan start, TimeSpan end) =>
            _env.Answers["ICacheManager.Get"] = args => new List<Job> { new Job
            {
                CatalogName = name, Enabled = true, JobType = JobSchedulerType.JobType.System,
                Schedules = new List<JobSchedule> { new JobSchedule { StartHour = start, EndHour = end, Frequency = new Frequency { Type = ScheduleType.StartEnd } } }
            } };

        [Theory]
        // Within its hours the job deletes the resources marked deleted more than 12 hours ago.
        [InlineData(-1, 1, true)]
        // Outside its hours it does nothing.
        [InlineData(1, 2, false)]
        public void DeleteCaseResourcesRunsOnlyWithinItsHours(int startFromNow, int endFromNow, bool runs)
        {
            var now = DateTime.Now.TimeOfDay;
            SystemJob("DeleteCaseResources", now.Add(TimeSpan.FromHours(startFromNow)), now.Add(TimeSpan.FromHours(endFromNow)));

            _env.Get<IRecurrentJobProcessorFactory>().GetInstance(MaintenanceTaskType.DeleteCaseResources).ExecuteJob(null);

            var deletes = _env.Statements.Where(s => s.Sql.Contains("DELETE BACASE")).ToList();
            Assert.Equal(runs ? 2 : 0, deletes.Count);
            if (runs)
            {
                var cutoff = DateTimeOffset.FromUnixTimeMilliseconds((long)deletes[0].Parameters["@dateFrom"]).UtcDateTime;
                Assert.InRange(cutoff, DateTime.UtcNow.AddHours(-12).AddMinutes(-1), DateTime.UtcNow.AddHours(-12));
            }
        }

        [Fact]
        public void CleanOperationalTablesWorksInBatchesAtAnyHour()
        {
            // The one-month operational range keeps the batches going whatever the hour, until
            // a batch finds nothing left to mark.
            var batches = 0;
            _env.Affected = sql => sql.Contains("UPDATE TOP (100) BACACHESYNC") && ++batches < 3 ? 100 : 0;

            _env.Get<IRecurrentJobProcessorFactory>().GetInstance(MaintenanceTaskType.CleanOperationalTables).ExecuteJob(null);

            Assert.Equal(3, _env.Statements.Count(s => s.Sql.Contains("UPDATE TOP (100) BACACHESYNC SET DELETED = 1 WHERE DELETED <> 1")));
            Assert.Contains(_env.Statements, s => s.Sql.Contains("BACACHESYNC") && s.Sql.Contains("DELETE"));
            Assert.Empty(_env.CallsTo("WriteErrorInEventLog"));
        }

        [Fact]
        public void UploadOfflineFormsRefreshesTheFormsOncePerDay()
        {
            // With UPDATE_FORMS_OFFLINE on (Env): the job the async job factory gives for the type.
            var job = _env.Get<IAsynchExecutionJobFactory>().GetInstance(EAsynchJobType.UploadOfflineForms);

            job.Execute(TimeSpan.Zero, TimeSpan.FromHours(24));
            job.Execute(TimeSpan.Zero, TimeSpan.FromHours(24));

            Assert.Single(_env.CallsTo("UpdateOfflineFormsMetadataCache"));
        }

        [Fact]
        public void CleanCasesDataHandsItsHoursToTheCaseDataCleanUp()
        {
            // Scheduler 2.0's CleanCasesData job: its definition's hours go to the WFE close
            // job (the factory's job for the type), whose clean-up steps reach the repository.
            _env.Answers["IMetadataManager.GetById"] = args => new Job { Enabled = true, Schedules = new List<JobSchedule>
                { new JobSchedule { StartHour = TimeSpan.Zero, EndHour = new TimeSpan(23, 59, 59), Frequency = new Frequency { Type = ScheduleType.StartEnd } } } };
            _env.Affected = sql => 0;

            _env.Get<IRecurrentJobProcessorFactory>().GetInstance(MaintenanceTaskType.CleanCasesData).ExecuteJob(null);

            Assert.Contains(_env.Statements, s => s.Sql.Contains("DELETE TOP (200) FROM BASCOPE"));
            Assert.Empty(_env.CallsTo("WriteErrorInEventLog"));
        }

        [Fact]
        public void TheOldSchedulerTaskListHasItsFiveQueueJobs()
        {
            // The metadata cache, remote command, slow workflow, file synchronisation and task
            // notification queues have their jobs: the scheduler 1.0 task list is built.
            var tasks = new SchedulableTaskFactory(_env.Get<ISchedulerConfigurationService>()).GetAllTasks();

            Assert.Equal(5, tasks.OfType<AsynchExecuteJobsAdapter>().Count());
        }

        [Fact]
        public void SlowWorkflowQueueHandsOnToTheWorkflowEngine()
        {
            // One pass of the workflow engine over its pending asynchronous executions.
            _env.Get<IAsynchExecutionJobFactory>().GetInstance(EAsynchJobType.AsynchSlowWorkflow).Execute(TimeSpan.Zero, TimeSpan.FromHours(24));

            Assert.False((bool)_env.CallsTo("DoAsynchExecutionsJob").Single().Args[1]);
            Assert.Empty(_env.CallsTo("WriteErrorInEventLog"));
        }
    }
}

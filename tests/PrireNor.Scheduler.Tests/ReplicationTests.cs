using System;
using System.Collections.Generic;
using System.Linq;
using Hangfire.Storage;
using Newtonsoft.Json;
using PrireNor.Scheduler.RecurringJobs;
using Prirenor.Metadata.Scheduler;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.VOs;
using Xunit;

namespace PrireNor.Scheduler.Tests
{
    using ReplicationJob = Prirenor.Metadata.Scheduler.Replication.Job;

    /// <summary>
    /// Entity replication, its scheduling: a replication whose schedule starts later is booked as a
    /// one-off job that, when due, starts the recurring job. The run itself (CEMReplication, 035)
    /// first reads the repository's replication tables and the external source: not run here.
    /// </summary>
    public class ReplicationTests : IDisposable
    {
        private readonly Env _env = Env.Start();
        public void Dispose() => _env.Dispose();

        [Fact]
        public void LaterStartBooksTheStartThenTheRecurringJob()
        {
            var id = Guid.NewGuid();
            var start = DateTime.Today.AddDays(2).AddHours(6);
            var job = new ReplicationJob { Id = id, CatalogName = "Sales", JobType = JobSchedulerType.JobType.Replication, Schedules = new List<JobSchedule> { null } };
            _env.Answers["IMetadataManager.GetById"] = args => job;
            var schedule = new JobSchedule
            {
                Enabled = true, Recurring = true, StartDate = start, StartHour = new TimeSpan(6, 0, 0),
                Frequency = new Frequency { Type = ScheduleType.Daily, Recurrence = 1 }
            };

            _env.Get<IRecurringJobScheduleFactory>().GetInstance(MaintenanceTaskType.Replication)
                .Update(new RecurringJobData { Id = id, Type = MaintenanceTaskType.Replication, Enabled = true, Scheduling = JsonConvert.SerializeObject(schedule) });

            // Booked for the start date; its id is stored for the replication.
            var booked = _env.Storage.GetMonitoringApi().ScheduledJobs(0, 10).Single();
            Assert.Equal(start, booked.Value.EnqueueAt.ToLocalTime());
            Assert.Contains(_env.Statements, s => s.Sql.Contains("BAREPDATA") && s.Parameters.Values.Contains(booked.Key));

            // When due, a worker runs it: the recurring job starts and its name is stored instead.
            var args = booked.Value.Job.Args;
            _env.Get<IRecurringJobHelper>().StartRecurringTask((RecurringJobData)args[0], (string)args[1], (bool)args[2]);

            using (var connection = _env.Storage.GetConnection())
            {
                var recurring = connection.GetRecurringJobs().Single();
                Assert.Equal("Replication_Sales_Sch_0", recurring.Id);
                Assert.Equal("0 6 */1 * *", recurring.Cron);
            }
            Assert.Contains(_env.Statements, s => s.Sql.Contains("BAREPDATA") && s.Parameters.Values.Contains("Replication_Sales_Sch_0"));
            Assert.Same(job, _env.CallsTo("Save").Single().Args[0]);
        }
    }
}

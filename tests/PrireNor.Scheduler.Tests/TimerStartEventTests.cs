/*
 * Checks how a start timer's schedule reaches Hangfire. The schedule from
 * IRecurringJobScheduleFactory takes the JobSchedule sent as JSON in RecurringJobData.Scheduling
 * and registers a recurring job named after the timer and the schedule index. It stores that name
 * through repository SQL and saves the job read from IMetadataManager.
 * CronExpressionBuilder.ConvertToCron is tested on its own for hourly windows, and a processor run
 * of a timer that no cron describes must book a one-off delayed Hangfire job. The asserts read the
 * in-memory Hangfire storage and the SQL the Env records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hangfire.Storage;
using Newtonsoft.Json;
using PrireNor.Scheduler.AsynchExecution;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Scheduler;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.VOs;
using Xunit;
using PrireNor.Scheduler.RecurringJobs;
using PrireNor.Scheduler.Execution;

namespace PrireNor.Scheduler.Tests
{
    using Job = Prirenor.Metadata.Scheduler.Job;

    /// <summary>Timer start events: a start timer's schedule becomes a Hangfire recurring job.</summary>
    public class TimerStartEventTests : IDisposable
    {
        private readonly Env _env = Env.Start();
        public void Dispose() => _env.Dispose();

        /// <summary>
        /// Builds an enabled, recurring weekly schedule at 08:30 that started ten days ago, on the
        /// days given.
        /// </summary>
        private static JobSchedule Weekly(params DayOfTheWeek[] days) => new JobSchedule
        {
            Enabled = true,
            Recurring = true,
            StartDate = DateTime.Today.AddDays(-10),
            StartHour = new TimeSpan(8, 30, 0),
            Frequency = new Frequency { Type = ScheduleType.Weekly, Recurrence = 1 },
            DaysOfWeek = days.ToList()
        };

        [Fact]
        public void ScheduleChangeRegistersTheRecurringJobAndStoresItsName()
        {
            var id = Guid.NewGuid();
            // The stored job has a Sunday schedule, while the update sends Wednesday and Monday.
            // The cron asserted below follows the update's days, so the posted scheduling JSON
            // decides the days, not the stored schedule.
            var job = new Job { Id = id, JobType = JobSchedulerType.JobType.StartTimer, Schedules = new List<JobSchedule> { Weekly(DayOfTheWeek.Sun) } };
            _env.Answers["IMetadataManager.GetById"] = args => job;

            var schedule = _env.Get<IRecurringJobScheduleFactory>().GetInstance(MaintenanceTaskType.StartCases);
            schedule.Update(new RecurringJobData
            {
                Id = id, Type = MaintenanceTaskType.StartCases, Enabled = true,
                Scheduling = JsonConvert.SerializeObject(Weekly(DayOfTheWeek.Wed, DayOfTheWeek.Mon))
            });

            // The id joins the task type, the timer id as 32 hex digits without hyphens ("N"
            // format) and the schedule's index, which is 0 for the only schedule.
            var name = "StartCases_" + id.ToString("N") + "_Sch_0";
            using (var connection = _env.Storage.GetConnection())
            {
                // Single also proves that exactly one recurring job exists for the one schedule.
                var recurring = connection.GetRecurringJobs().Single();
                Assert.Equal(name, recurring.Id);
                // Cron fields are minute 30, hour 8, then the weekdays in ascending order, 1 for
                // Monday and 3 for Wednesday, whatever order they were given in.
                Assert.Equal("30 8 * * 1,3", recurring.Cron);
                Assert.Equal("ExecuteRecurrentJob", recurring.Job.Method.Name);
            }
            // The repository: the stored id is read, then the new name written for the timer.
            Assert.Contains(_env.Statements, s => s.Sql.Contains("SELECT backgroundJobId FROM BASCHEDULEDATA") && (Guid)s.Parameters["@jobId"] == id);
            Assert.Contains(_env.Statements, s => s.Parameters.Values.Contains(name));
            // Assert.Same shows that the save received the very object the metadata answer
            // returned.
            Assert.Same(job, _env.CallsTo("Save").Single().Args[0]);
        }

        [Theory]
        // Every hour from 8:15 to 12:30: the 12:15 run is inside the window.
        [InlineData(8, 15, 12, 30, "15 8-12/1 */1 * *")]
        // Every hour from 8:30 to 12:15: a 12:30 run would fall after the end.
        [InlineData(8, 30, 12, 15, "30 8-11/1 */1 * *")]
        public void HourlyRunsWithinTheDayStopAtTheEndHour(int startH, int startM, int endH, int endM, string cron)
        {
            var schedule = new JobSchedule
            {
                StartHour = new TimeSpan(startH, startM, 0), EndHour = new TimeSpan(endH, endM, 0),
                Frequency = new Frequency { Type = ScheduleType.Daily, Recurrence = 1 },
                DailyExecution = new JobDailyExecution { Type = SubDayType.Hours, Recurrence = 1 }
            };

            // The selector's CronValue gives the cron text, and its State tells whether the
            // schedule could be expressed as a cron at all.
            var selector = CronExpressionBuilder.ConvertToCron(schedule);

            // The hour range ends at the last hour whose run at the start minute still falls
            // before the end time. With minute 15 and an end of 12:30 that is 12; with minute 30
            // and an end of 12:15 it is 11.
            Assert.Equal(cron, selector.CronValue());
            Assert.Equal(CronExpressionBuilder.ECronState.Valid, selector.State);
        }

        [Fact]
        public void RunOfAnEveryTwoHoursTimerBooksTheNextRunTwoHoursLater()
        {
            var id = Guid.NewGuid();
            var job = new Job
            {
                Id = id, ParentId = Guid.NewGuid(), Enabled = true, JobType = JobSchedulerType.JobType.StartTimer,
                Schedules = new List<JobSchedule> { new JobSchedule
                {
                    // Every two hours from 00:00 to 23:59, started three days ago, so the schedule
                    // is already active when the test runs.
                    Enabled = true, Recurring = true, StartDate = DateTime.Today.AddDays(-3),
                    StartHour = TimeSpan.Zero, EndHour = new TimeSpan(23, 59, 0),
                    Frequency = new Frequency { Type = ScheduleType.Daily, Recurrence = 1 },
                    DailyExecution = new JobDailyExecution { Type = SubDayType.Hours, Recurrence = 2 }
                } }
            };
            _env.Answers["IMetadataManager.GetById"] = args => job;
            // now is read before the run so that the expected time and the booked time share one
            // reference; the five-second range below absorbs the gap.
            var now = DateTime.Now;

            // The one-off run of a timer whose schedule no cron describes (calculateNextRuntime).
            _env.Get<IRecurrentJobProcessorFactory>().GetInstance(MaintenanceTaskType.StartCases).ExecuteJob(id, true);

            // The last run is now: the next is two hours on, or tomorrow's first slot past the end.
            var expected = now.TimeOfDay.Add(TimeSpan.FromHours(2)) <= new TimeSpan(23, 59, 0) ? now.AddHours(2) : now.Date.AddDays(1);
            // Exactly one delayed Hangfire job must exist. Its EnqueueAt is converted with
            // ToLocalTime before it is compared with the local expected time.
            var scheduled = _env.Storage.GetMonitoringApi().ScheduledJobs(0, 10).Single().Value;
            // When two hours on would pass 23:59, the expected run moves to midnight of the next
            // day. At 22:30 that gives 00:00 tomorrow; at 10:00 it gives 12:00.
            Assert.InRange(scheduled.EnqueueAt.ToLocalTime(), expected.AddSeconds(-5), expected.AddSeconds(5));
            Assert.Equal("ExecuteRecurrentJob", scheduled.Job.Method.Name);
            // The repository: the next run time and the booked job's id are stored for the timer.
            Assert.Contains(_env.Statements, s => s.Sql.Contains("BASCHEDULEDATA") && s.Sql.TrimStart().StartsWith("UPDATE", StringComparison.OrdinalIgnoreCase));
        }
    }
}

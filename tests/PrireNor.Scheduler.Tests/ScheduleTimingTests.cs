/*
 * Runs the scheduler through the test Env. Canned answers keyed by "Interface.Method" stand in for
 * cache and metadata lookups, and the Env records SQL statements and logged calls for the asserts.
 * The first two tests get a recurrent job processor from IRecurrentJobProcessorFactory, call
 * ExecuteJob and read back what it wrote. The replication tests build CReplicationAdapter directly
 * and check the NextRunTime that UpdateNextRunTime computes against the current clock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PrireNor.EntityManager;
using Prirenor.Metadata.Scheduler;
using Prirenor.UtilCommon.Scheduler.Enum;
using PrireNor.Scheduler.Execution;
using Xunit;

namespace PrireNor.Scheduler.Tests
{
    using Job = Prirenor.Metadata.Scheduler.Job;

    /// <summary>The scheduler's maintenance window, timer start events and replication next run times.</summary>
    public class ScheduleTimingTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test starts its own Env and Dispose
        /// ends it; recorded statements and answers never carry over to another test.
        /// </summary>
        private readonly Env _env = Env.Start();
        public void Dispose() => _env.Dispose();

        /// <summary>
        /// Packs a day into the yyyymmdd integer passed as the replication's last constructor
        /// argument; the 9th of March of year Y becomes Y*10000 + 3*100 + 9.
        /// </summary>
        private static int Date(DateTime day) => day.Year * 10000 + day.Month * 100 + day.Day;

        [Fact]
        public void ASystemJobRunsInAWindowThatCrossesMidnight()
        {
            // A window that crosses midnight and holds now: 23:00 to an hour on, or an hour ago to 01:00.
            var now = DateTime.Now.TimeOfDay;
            // The half of the day decides which end is fixed, so the window always crosses
            // midnight and holds now. At 09:30 the window is 23:00 to 10:30; at 15:00 it is 14:00
            // to 01:00.
            var morning = now.Hours < 12;
            var start = morning ? new TimeSpan(23, 0, 0) : now.Subtract(TimeSpan.FromHours(1));
            var end = morning ? now.Add(TimeSpan.FromHours(1)) : new TimeSpan(1, 0, 0);
            _env.Answers["ICacheManager.Get"] = args => new List<Job> { new Job
            {
                CatalogName = "DeleteCaseResources", Enabled = true, JobType = JobSchedulerType.JobType.System,
                Schedules = new List<JobSchedule> { new JobSchedule { StartHour = start, EndHour = end, Frequency = new Frequency { Type = ScheduleType.StartEnd } } }
            } };

            // The processor gets null and must find the system job through the cache answer alone;
            // the window check then decides whether the deletion runs.
            _env.Get<IRecurrentJobProcessorFactory>().GetInstance(MaintenanceTaskType.DeleteCaseResources).ExecuteJob(null);

            // Two DELETE BACASE statements are what one run inside the window issues, so a run
            // that judged now outside the window fails this count.
            Assert.Equal(2, _env.Statements.Count(s => s.Sql.Contains("DELETE BACASE")));
        }

        [Fact]
        public void ATimerWhoseCaseCreationFailsIsLoggedAsFailed()
        {
            var id = Guid.NewGuid();
            _env.Answers["IMetadataManager.GetById"] = args => new Job
            {
                Id = id, ParentId = Guid.NewGuid(), Enabled = true, JobType = JobSchedulerType.JobType.StartTimer,
                Schedules = new List<JobSchedule> { new JobSchedule { Enabled = true, StartDate = DateTime.Today, Frequency = new Frequency { Type = ScheduleType.Daily, Recurrence = 1 } } }
            };
            // Only the workflow class lookup gets a row (class 5, "Sales"), which lets the timer
            // get past finding its process; every other query gets null.
            _env.Query = sql => sql.Contains("INNER JOIN wfclass") ? Env.Table("idWFClass wfClsDisplayName", new object[] { 5, "Sales" }) : null;
            // Case creation then fails at the task lookup. The test passes only if ExecuteJob
            // catches that failure instead of letting it escape.
            _env.Answers["IProcessEngineManager.GetIdTask"] = args => throw new InvalidOperationException("no task");

            _env.Get<IRecurrentJobProcessorFactory>().GetInstance(MaintenanceTaskType.StartCases).ExecuteJob(id, false);

            // At least one AddToScheduleLog call must carry a ScheduleLog whose ExecutionResult is
            // false.
            Assert.Contains(_env.CallsTo("AddToScheduleLog"), c => !((PrireNor.Log.ScheduleLog)c.Args[0]).ExecutionResult);
        }

        [Fact]
        public void AReplicationWithASubDayIntervalOfZeroStillGetsANextRunTime()
        {
            // Daily, every 0 minutes from 00:00:00 to 23:59:59, started yesterday.
            var replication = new CReplicationAdapter(null, DateTime.MinValue, 4, 1, 4, 0, 0, 0, 0, 235959, Date(DateTime.Today.AddDays(-1)));

            // Runs on a worker with a ten-second limit, so a next-run search that never advances
            // on a zero interval fails the test instead of hanging it.
            Assert.True(Task.Run(() => replication.UpdateNextRunTime(false)).Wait(TimeSpan.FromSeconds(10)));
        }

        [Fact]
        public void AReplicationEvery45MinutesRunsOnItsSlots()
        {
            // Daily, every 45 minutes from 00:00:00 to 23:59:59, started yesterday.
            var replication = new CReplicationAdapter(null, DateTime.MinValue, 4, 1, 4, 45, 0, 0, 0, 235959, Date(DateTime.Today.AddDays(-1)));

            replication.UpdateNextRunTime(false);

            // Slots are whole multiples of 45 minutes from midnight. At 13:30 the cast gives 810
            // minutes, and 810 % 45 is 0.
            Assert.Equal(0, (int)replication.NextRunTime.TimeOfDay.TotalMinutes % 45);
            // The next slot is at most 45 minutes ahead. The one-second margin covers the time
            // between computing NextRunTime and reading the clock here.
            Assert.InRange(replication.NextRunTime, DateTime.Now.AddSeconds(-1), DateTime.Now.AddMinutes(45));
        }

        [Fact]
        public void AWeeklyReplicationStartingAfterItsLastDayOfTheWeekRunsOnItsDay()
        {
            // Weekly on Mondays (bit 2), once a day at 00:00, from the last Friday on or before today.
            var friday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek - (int)DayOfWeek.Friday + 7) % 7));
            // friday is the latest Friday on or before today. On a Wednesday (3) it subtracts (3 -
            // 5 + 7) % 7 = 5 days; on a Friday it subtracts 0.
            var replication = new CReplicationAdapter(null, DateTime.MinValue, 8, 2, 1, 0, 0, 1, 0, 235959, Date(friday));

            replication.UpdateNextRunTime(false);

            Assert.Equal(DayOfWeek.Monday, replication.NextRunTime.DayOfWeek);
            // Today's 00:00 slot has already passed, so even on a Monday the next run is a later
            // Monday, at most seven days on.
            Assert.InRange(replication.NextRunTime, DateTime.Today.AddDays(1), DateTime.Today.AddDays(8));
        }

        [Fact]
        public void AMonthlyReplicationOnThe31stKeepsItsDayAfterAShortMonth()
        {
            // Monthly on day 31, every month, at 00:00, from the 31st of January last year.
            var replication = new CReplicationAdapter(null, DateTime.MinValue, 16, 31, 1, 0, 0, 1, 0, 235959, (DateTime.Today.Year - 1) * 10000 + 131);

            replication.UpdateNextRunTime(false);

            var next = replication.NextRunTime;
            // Day 31 becomes the last day of shorter months, for example 30 in April, and a month
            // with 31 days gets the 31st back instead of keeping a shortened day.
            Assert.Equal(DateTime.DaysInMonth(next.Year, next.Month), next.Day);
            // The next run falls within the coming month, hence the 32-day upper bound.
            Assert.InRange(next, DateTime.Today.AddDays(1), DateTime.Today.AddDays(32));
        }
    }
}

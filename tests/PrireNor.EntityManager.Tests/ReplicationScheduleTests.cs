using System;
using Xunit;

namespace PrireNor.EntityManager.Tests
{
    /// <summary>
    /// The next run time CReplicationAdapter computes from an old-format schedule (dates as yyyymmdd,
    /// times as hhmmss; daily type 4, weekly type 8; sub-day frequency 8 is hours).
    /// </summary>
    public class ReplicationScheduleTests
    {
        private static int Date(DateTime day) => day.Year * 10000 + day.Month * 100 + day.Day;

        [Fact]
        public void AWeeklyJobStartingOnASundayScheduledOnSundaysFirstRunsOnThatSunday()
        {
            DateTime sunday = DateTime.Today.AddDays(7 + (7 - (int)DateTime.Today.DayOfWeek) % 7);
            // Weekly, Sundays only (bit 1), every day at 09:00 from that Sunday on.
            var replication = new CReplicationAdapter(null, DateTime.MinValue, 8, 1, 1, 0, 0, 1, 90000, 235959, Date(sunday));

            replication.UpdateNextRunTime(false);

            Assert.Equal(sunday.AddHours(9), replication.NextRunTime, TimeSpan.FromSeconds(1));
        }

        [Fact]
        public void ADailyJobEveryHourRunsOnTheHour()
        {
            // Daily, every day, every hour from 00:00:00 to 23:59:59, started yesterday.
            var replication = new CReplicationAdapter(null, DateTime.MinValue, 4, 1, 8, 1, 0, 0, 0, 235959, Date(DateTime.Today.AddDays(-1)));

            replication.UpdateNextRunTime(false);

            Assert.Equal(0, replication.NextRunTime.Minute);
            Assert.Equal(0, replication.NextRunTime.Second);
            Assert.True(replication.NextRunTime > DateTime.Now);
        }
    }
}

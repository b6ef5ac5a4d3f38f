/*
 * Checks the time-range solvers that DatastoreModule binds behind ITimeRangeFactory. Every test
 * gets its own container, configured in the constructor and disposed after the test, so no
 * registration outlives a test. Cases builds the input table that the month solver groups by
 * casCreationDate and averages over duration.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.DataStore.DataMartServices;
using Prirenor.DependencyInjector;
using Xunit;

namespace Prirenor.DataStore.Tests
{
    public class DataMartTests : IDisposable
    {
        private readonly SimpleInjectorImplementation _injector = new SimpleInjectorImplementation();

        public DataMartTests()
        {
            new DatastoreModule().Configure(_injector);
        }

        public void Dispose() => _injector.Dispose();

        /// <summary>
        /// Durations follow the order of the dates (10, 20, 30 and so on), so each row's duration
        /// shows its position in the input.
        /// </summary>
        private static DataTable Cases(params string[] creationDates)
        {
            var table = new DataTable("data");
            table.Columns.Add("casCreationDate", typeof(DateTime));
            table.Columns.Add("duration", typeof(int));
            var duration = 10;
            foreach (var date in creationDates)
            {
                table.Rows.Add(DateTime.Parse(date), duration);
                duration += 10;
            }
            return table;
        }

        // Simulation parameters group the history by the chosen period: the same month of two years
        // stays apart, and the average is taken per group.
        [Fact]
        public void MonthSolverGroupsCasesPerCalendarMonth()
        {
            var solver = _injector.Resolve<ITimeRangeFactory>().GetInstance(TimeRange.Month);
            // Durations are 10, 20, 30 and 40. March 2020 holds 10 and 20 (average 15), March 2021
            // holds 30 and April 2020 holds 40. The expected result keeps the 2021 row even though
            // it lies after to.
            var data = Cases("2020-03-01", "2020-03-31", "2021-03-15", "2020-04-01");
            var from = new DateTime(2020, 1, 1);
            var to = new DateTime(2020, 4, 1);

            var counts = solver.GetGroupedDataCount(data, from, to, "casCreationDate");
            var averages = solver.GetGroupedDataAverage(data, from, to, "casCreationDate", "duration");

            Assert.Equal(new[] { "2020-3:2", "2021-3:1", "2020-4:1" }, counts.Select(g => $"{g.Label.Year}-{g.Label.Month}:{g.Count}"));
            Assert.Equal(new[] { 15d, 30d, 40d }, averages.Select(g => g.Average));
            // 2020 is a leap year, so 90 days from 1 January reach 31 March, and the expected
            // count of months is 3.
            Assert.Equal(3d, solver.GetTimeRangeOcurrences(from, from.AddDays(90)));
        }

        // Only Day, Month and Year are bound; a period without a solver is refused.
        [Theory]
        [InlineData(TimeRange.Hour)]
        [InlineData(TimeRange.Week)]
        public void PeriodWithoutSolverIsRefused(TimeRange range)
        {
            var factory = _injector.Resolve<ITimeRangeFactory>();

            Assert.Throws<KeyNotFoundException>(() => factory.GetInstance(range));
        }
    }
}

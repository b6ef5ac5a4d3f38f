/*
 * Checks the SQL and JSON of transactional reports: sensor reports run without a sensor, counter
 * and activity trends dated per day, and the load analysis of an embedded process. EmbedProcess40
 * sets up the embedded case in three steps. It turns the setting on, denies every process through
 * a proxied authorization helper and answers the subprocess lookup. A test that needs more rows
 * wraps that Answer instead of replacing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Castle.DynamicProxy;
using Newtonsoft.Json.Linq;
using PrireNor.Analysis.ClientFacade.Reports;
using PrireNor.Analysis.ClientFacade.ReportsKeyFacade;
using Prirenor.Settings;
using Xunit;

namespace PrireNor.Analysis.ClientFacade.Tests
{
    /// <summary>The transactional (relational) reports and their embedded-process variants.</summary>
    public class TransactionalReportTests
    {
        private readonly FakeDatabase _db = FakeDatabase.Instance;

        public TransactionalReportTests() { _db.Reset(); }

        private IReportsService Service => (IReportsService)_db.Injector.Resolve(typeof(IReportsService));

        private static Dictionary<string, object> Row(params object[] pairs) => ReportsTests.Row(pairs);

        /// <summary>The user may see no process; the embedded process 40 runs as task 7 of the parent process 12.</summary>
        private void EmbedProcess40()
        {
            CSettingsFactory.Settings["EnableEmbeddedProcessesInReports"] = "true";
            // Registered over the default helper, so every authorization question gets a freshly
            // created default of its return type; that is how the user ends up allowed no process.
            _db.Injector.RegisterInstance(new ProxyGenerator().CreateInterfaceProxyWithoutTarget<PrireNor.Authorization.ICProcessAuthorizationManagerHelper>(new NoProcesses()));
            // Only the query reading t.idSubworkflow gets a row, mapping task 7 to embedded
            // process 40 inside parent 12; every other query gets null.
            _db.Answer = sql => sql.Contains("t.idSubworkflow")
                ? FakeDatabase.Rows(sql, Row("idTask", 7, "guidTask", Guid.NewGuid().ToString(), "idSubWorkflow", 40, "guidEmbeddedWorkflow", Guid.NewGuid().ToString(),
                    "idEmbeddedWorkflow", 40, "guidParentWorkflow", Guid.NewGuid().ToString(), "idParentWorkflow", 12, "idwfAccessType", 2))
                : null;
        }

        private sealed class NoProcesses : IInterceptor
        {
            public void Intercept(IInvocation invocation) => invocation.ReturnValue = Activator.CreateInstance(invocation.Method.ReturnType);
        }

        /// <summary>
        /// Each report runs with a process but no sensor in the filter. The one statement touching
        /// the report's table must have had every brace placeholder replaced.
        /// </summary>
        [Theory]
        [InlineData("Sensors.Process.CounterSummary", "GRCOUNTER")]
        [InlineData("Sensors.CounterTrend", "GRCOUNTER")]
        [InlineData("Sensors.Stopwatch.LevelOfService", "GRPHASEINSTANCE")]
        public void ASensorReportWithoutASensorRunsWithoutPlaceholders(string report, string table)
        {
            Service.GetData(report, new FilterParameter("{\"process\":{\"id\":12},\"time\":{\"dateFrom\":\"03/01/2026\",\"dateTo\":\"03/31/2026\"}}"), ReportsTests.User());

            var sql = _db.Statements.Single(s => s.Sql.Contains(table)).Sql;
            Assert.DoesNotContain("{", sql);
        }

        [Fact]
        public void AStopwatchHistogramWithoutAStopwatchIsEmpty()
        {
            // The database would return a bucket, yet with a stopwatch filter that has no id the
            // items list must stay empty.
            _db.Answer = sql => FakeDatabase.Rows(sql, Row("idCustomPhase", 3, "duration", 2, "instanceCount", 4));

            var json = Service.GetData("Sensors.Stopwatch.DurationHistogram", new FilterParameter("{\"sensor\":{\"type\":\"stopwatch\"},\"time\":{\"dateFrom\":\"03/01/2026\",\"dateTo\":\"03/31/2026\"}}"), ReportsTests.User());

            Assert.Empty(JObject.Parse(json)["items"]);
        }

        [Fact]
        public void ACounterTrendCountsAnActivationOnTheLastDayAfterOneWithATimeOfDay()
        {
            // One activation carries a 10:00 time of day and lies before the range. The other
            // falls at midnight on the filter's last day and must still be counted on that day.
            _db.Answer = sql => FakeDatabase.Rows(sql, Row("wiEntryDate", new DateTime(2026, 2, 27, 10, 0, 0)), Row("wiEntryDate", new DateTime(2026, 3, 31)));

            var json = Service.GetData("Sensors.CounterTrend", new FilterParameter("{\"sensor\":{\"id\":5,\"caseBased\":true},\"time\":{\"dateFrom\":\"03/01/2026\",\"dateTo\":\"03/31/2026\"}}"), ReportsTests.User());

            // Keeps only days with activations and prints them as year-month-day without zero
            // padding.
            var rows = JObject.Parse(json)["rows"].Where(r => (int)r["activations"] > 0).Select(r => $"{r["date"]["year"]}-{r["date"]["month"]}-{r["date"]["day"]}");
            Assert.Equal(new[] { "2026-2-27", "2026-3-31" }, rows);
        }

        [Fact]
        public void AnEmbeddedProcessTrendDatesEachDayInItsOwnMonth()
        {
            EmbedProcess40();
            // Keeps the embedded-process answer so the subprocess lookup still works while the
            // trend query gets its own rows.
            var embedded = _db.Answer;
            // Each trend row gives a day number with its own year and month. The range crosses a
            // month boundary, so day 30 belongs to the first month and day 2 to the second.
            _db.Answer = sql => sql.Contains("activations")
                ? FakeDatabase.Rows(sql, Row("DAY", 30, "activationYear", 2026, "activationMonth", 1, "activations", 2), Row("DAY", 2, "activationYear", 2026, "activationMonth", 2, "activations", 3))
                : embedded(sql);

            var json = Service.GetData("Analytics.Process.ActivityTrend", new FilterParameter("{\"process\":{\"id\":40},\"time\":{\"dateFrom\":\"01/20/2026\",\"dateTo\":\"02/10/2026\"}}"), ReportsTests.User());

            var rows = JObject.Parse(json)["rows"].Select(r => $"{r["date"]["year"]}-{r["date"]["month"]}-{r["date"]["day"]}:{r["activations"]}");
            Assert.Equal(new[] { "2026-1-30:2", "2026-2-2:3" }, rows);
        }

        [Fact]
        public void TheEmbeddedLoadAnalysisLimitsEveryBranchToTheAllowedProcesses()
        {
            EmbedProcess40();

            Service.GetData("BAM.Process.LoadAnalysis", new FilterParameter("{\"process\":{\"id\":40}}"), ReportsTests.User());

            // The load-analysis statement is the only one with an @idTask parameter, the task that
            // runs the embedded process.
            var sql = _db.Statements.Single(s => s.Sql.Contains("@idTask")).Sql;
            Assert.DoesNotContain("{", sql);
            // The user may see no process: on time, at risk and overdue all say so.
            Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(sql, "AND 1 = 0").Count);
        }
    }
}

/*
 * Checks the asynchronous work item counts of the health check module against the FakeDatabase
 * singleton, whose Answer picks a result table by SQL text. The Settings collection keeps these
 * tests from running at the same time as other settings-dependent tests. Each test resets the fake
 * database in the constructor, and Dispose cleans the settings factory.
 */
using System;
using System.Linq;
using PrireNor.Defs.HealthCheck.Elements;
using PrireNor.WFES.HealthCheck;
using Prirenor.Settings;
using Xunit;
using static FakeDatabase;

namespace PrireNor.WFES.Tests
{
    /// <summary>
    /// Health check: the asynchronous work item counts the engine's collector reports.
    /// </summary>
    [Collection("Settings")]
    public class AsynchHealthCheckTests : IDisposable
    {
        private readonly FakeDatabase _db = FakeDatabase.Instance;

        public AsynchHealthCheckTests()
        {
            // xUnit makes a new instance for each test, so this reset runs before every test and
            // clears the previous test's answers and recorded statements.
            _db.Reset();
        }

        public void Dispose()
        {
            CSettingsFactory.Clean();
        }

        [Fact]
        public void TheCollectorsAsynchModuleCountsPendingAndRunningWorkItems()
        {
            // The running-count query, recognised by ASYNCHWORKITEMRUNNING, gets 2. Every other
            // query gets 5, which is the pending count.
            _db.Answer = s => s.Sql.Contains("ASYNCHWORKITEMRUNNING") ? Table("n", new object[] { 2 }) : Table("n", new object[] { 5 });
            // The module is taken from the collector's registered modules, where exactly one has
            // this type, and prepared before counting.
            var module = new WeltarenWFESHealthCheckCollector().RegisterModules().OfType<HealthCheckAsynchDetailsModule>().Single();
            module.PrepareModule();

            HealthCheckResult result = module.CountAsynchWorkitemsSummary(new HealthCheckParams());

            Assert.Equal(5, result.TestResult["AsychWorkItemsPendingCount"]);
            Assert.Equal(2, result.TestResult["AsychWorkItemsRunningCount"]);
            // The first recorded statement compares against GETDATE() on the database side.
            Assert.Contains("GETDATE()", _db.Statements[0].Sql);
        }

        // A failed query (here: no row) is reported as -1 and does not stop the other count.
        [Fact]
        public void ACountWhoseQueryFailsIsReportedAsMinusOne()
        {
            _db.Answer = s => s.Sql.Contains("ASYNCHWORKITEMRUNNING") ? Table("n", new object[] { 3 }) : Table("n");
            // Here the module is made directly, without the collector or PrepareModule.
            var module = new HealthCheckAsynchDetailsModule();

            HealthCheckResult result = module.CountAsynchWorkitemsSummary(new HealthCheckParams());

            Assert.Equal(-1, result.TestResult["AsychWorkItemsPendingCount"]);
            Assert.Equal(3, result.TestResult["AsychWorkItemsRunningCount"]);
        }
    }
}

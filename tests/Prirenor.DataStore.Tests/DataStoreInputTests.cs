/*
 * Drives the data store's restore, report and simulation-parameter paths against FakeDatabase and
 * checks the SQL it records. The fake is a shared singleton, so it is reset both before and after
 * each test; that keeps Statements limited to the current test's statements. Disposal also cleans
 * the settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DataStore.DataMartServices;
using Prirenor.DataStore.Extract;
using Prirenor.DataStore.Reports;
using Prirenor.DataStore.Reports.Reports;
using Prirenor.DependencyInjector;
using Prirenor.Settings;
using Xunit;

namespace Prirenor.DataStore.Tests
{
    /// <summary>
    /// The data store's restore, reports and simulation parameters on plain input, up to the
    /// statements the database receives.
    /// </summary>
    [Collection("Settings")] // it cleans the settings the extract tests set
    public class DataStoreInputTests : IDisposable
    {
        private readonly FakeDatabase _db = FakeDatabase.Instance;
        /// <summary>
        /// The expected statements name this catalog, Mart.
        /// </summary>
        private readonly CConfiguration _mart = new CConfiguration(EProviderType.SqlServer, "Data Source=dbhost;Initial Catalog=Mart");

        public DataStoreInputTests()
        {
            _db.Reset();
        }

        public void Dispose()
        {
            _db.Reset();
            CSettingsFactory.Clean();
        }

        [Fact]
        public void ABackupPathWithAnApostropheIsRestoredFromThatFile()
        {
            new ExtractManager(null).DoRestore(_mart, "/backups/o'neil.bak");

            // The apostrophe is doubled inside the N'...' literal, so the path stays one string.
            // The restore is the second recorded statement, at index 1.
            Assert.Equal("RESTORE DATABASE [Mart] FROM DISK = N'/backups/o''neil.bak' WITH REPLACE", _db.Statements[1].Sql);
        }

        // The user reports run when the request gives only a start date, and the per-tramite one
        // is one whole statement.
        [Theory]
        [InlineData("UserActivitySummary")]
        [InlineData("UserActivityTramite")]
        public void AUserReportWithOnlyAStartDateRunsFromThatDate(string report)
        {
            var dataParams = new Dictionary<string, string> { { "dateFrom", "2024010100" }, { "tipotramiteCodigo", "T1" }, { "tramiteCodigo", "S1" }, { "userId", "7" } };

            DataStoreFactory.GetDataReport(report).GetDataTable(_mart, dataParams, ReportType.UserReport);

            // Single fails if the report issued more than one statement. Equal counts of opening
            // and closing parentheses show the statement was not cut apart.
            var sql = _db.Statements.Single().Sql;
            Assert.Contains(">= 2024010100", sql);
            Assert.Equal(sql.Count(c => c == '('), sql.Count(c => c == ')'));
        }

        [Fact]
        public void ASampleArrivalProfileOfAProcessWithoutClosedCasesHasNoBands()
        {
            using (var injector = new SimpleInjectorImplementation())
            {
                new DatastoreModule().Configure(injector);
                // A freshly generated process guid has no cases behind it, so the one-month Day
                // profile must come back with an empty data-points array.
                var filters = new ParameterFilters("{\"process\":{\"guid\":\"" + Guid.NewGuid() + "\"},\"time-lapse\":{\"from\":\"2024-01-01\",\"to\":\"2024-01-31\",\"range\":\"Day\"}}");

                var json = injector.Resolve<IDataMartSolverManager>().GetParameterData("user.distribution.sample.arrival", filters, _mart);

                Assert.Contains("\"data-points\":[]", json);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Scheduler.Migrators;
using Prirenor.Metadata.Configuration;
using Xunit;

namespace PrireNor.Scheduler.Tests
{
    /// <summary>
    /// Scheduler migration v1 -> v2: the migration service as the program reaches it (its
    /// locator) runs the factory's migrators, with the repository's answers, in one transaction.
    /// </summary>
    public class MigrationTests : IDisposable
    {
        private readonly Env _env = Env.Start();
        private readonly List<MigrationProgressUpdate> _updates = new List<MigrationProgressUpdate>();
        public void Dispose() => _env.Dispose();

        public MigrationTests()
        {
            // The providers of IDataServiceFactory share the thread's transaction, as the
            // repository's connection cache does: open from BeginTransaction to Commit/Rollback.
            _env.Answers["IDataProvider.get_InTransaction"] = args =>
                _env.Calls.LastOrDefault(c => c.Method == "BeginTransaction" || c.Method == "Commit" || c.Method == "Rollback")?.Method == "BeginTransaction";
        }

        private static ISchedulerMigrationService Service => SchedulerMigrationServiceLocator.Service;

        private IEnumerable<string> Versions => _env.CallsTo("UpdateValue")
            .Where(c => (PrirenorInfoKeys)c.Args[0] == PrirenorInfoKeys.SchedulerVersion).Select(c => (string)c.Args[1]);

        [Fact]
        public void MigrateMovesThePendingWorkAndSetsVersionTwo()
        {
            var triggerRead = false;
            _env.Query = sql =>
                sql.Contains("FROM BADATATRIGGERJOB") && !triggerRead && (triggerRead = true)
                    ? Env.Table("idJob guidEntity entitySurrogateKey eventType guidDataTrigger triggerType data",
                        new object[] { 5, Guid.NewGuid().ToString(), 8, 1, DBNull.Value, 2, "x" })
                    : null;
            // Nothing is left for the case data maintenance to clean.
            _env.Affected = sql => 0;

            Service.Migrate(_updates.Add);

            Assert.DoesNotContain(_updates, u => u.ErrorEncountered);
            Assert.Equal(7, _updates.Count(u => u.TaskCompleted));
            // The trigger is queued and its row keeps the Hangfire job's id.
            var job = _env.Storage.GetMonitoringApi().EnqueuedJobs("default", 0, 10).Single();
            Assert.Equal("ExecuteTrigger", job.Value.Job.Method.Name);
            Assert.Contains(_env.Statements, s => s.Sql.Contains("UPDATE BADATATRIGGERJOB") && s.Parameters.Values.Contains(job.Key));
            Assert.Equal(new[] { "2" }, Versions);
            // The shared transaction is committed once (the trigger migrator commits it, and the
            // service then finds it closed), never rolled back.
            Assert.Single(_env.CallsTo("Commit"));
            Assert.Empty(_env.CallsTo("Rollback"));
        }

        [Fact]
        public void AFailingMigratorIsReportedAndRolledBackWithoutTheVersion()
        {
            // The first migrator (ECM) cannot read its pending jobs.
            _env.Query = sql => sql.Contains("FROM ASYNCECMJOB") ? throw new InvalidOperationException("ECM table locked") : null;

            Service.Migrate(_updates.Add);

            var error = _updates.Single(u => u.ErrorEncountered);
            Assert.StartsWith("Scheduler migration error. ", error.ErrorMessage);
            Assert.Contains("ECM table locked", error.ErrorMessage);
            Assert.DoesNotContain(_updates, u => u.TaskCompleted);
            Assert.Contains("ECM table locked", (string)_env.CallsTo("WriteErrorInEventLog").Single().Args.Last());
            Assert.Single(_env.CallsTo("Rollback"));
            Assert.Empty(_env.CallsTo("Commit"));
            Assert.Empty(Versions);
        }

        [Fact]
        public void EstimateSumsTheSubTasksOfEveryMigrator()
        {
            _env.Scalar = sql =>
                !sql.StartsWith("SELECT COUNT(*) FROM (") ? null
                : sql.Contains("FROM ASYNCHWORKITEM A") ? 120
                : sql.Contains("FROM JOB") ? 450
                : sql.Contains("FROM BADATATRIGGERJOB") ? (object)450
                : null;

            var estimate = Service.EstimateMigrationWork();

            Assert.Equal(7, estimate.AmountOfTasksToPerform);
            // ECM 0/20+1, email 0+1, workitems 120/50+2, custom jobs 0/200+1, jobs 450/200+2,
            // triggers 450/200+2, case data 0+23.
            Assert.Equal(1 + 1 + 4 + 1 + 4 + 4 + 23, estimate.AmountOfSubTasksTotal);
        }

        [Fact]
        public void RollbackReleasesTheMigratedRowsAndSetsVersionOne()
        {
            Service.Rollback();

            foreach (var table in new[] { "JOB", "CUSTOMJOBDATA", "BADATATRIGGERJOB" })
                Assert.Contains(_env.Statements, s => s.Sql == "UPDATE " + table + " SET backgroundJobId = NULL WHERE backgroundJobId IS NOT NULL");
            Assert.Equal(new[] { "1" }, Versions);
        }
    }
}

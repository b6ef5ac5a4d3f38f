/*
 * Registers the LDAP synchronisation's recurring job and runs its processor once, both taken from
 * factories in the test container. It then reads the job back from the in-memory Hangfire storage
 * and checks which service got the Merge call.
 */
using System;
using System.Linq;
using Hangfire.Storage;
using PrireNor.Scheduler.Execution;
using PrireNor.Scheduler.RecurringJobs;
using Prirenor.Metadata.LDAP;
using Prirenor.UtilCommon.Scheduler.Enum;
using Xunit;

namespace PrireNor.Scheduler.Tests
{
    /// <summary>LDAP synchronisation: a daily recurring job at the sync hour that runs 016's merge (the directory lies beyond it).</summary>
    public class LdapSynchTests : IDisposable
    {
        private readonly Env _env = Env.Start();
        public void Dispose() => _env.Dispose();

        [Fact]
        public void DailyJobAtTheSyncHourRunsTheMerge()
        {
            // Sync hour 3 should give the cron expression "0 3 * * *", that is minute 0 of hour 3
            // every day.
            var environment = new LdapEnvironment { Enabled = true, SyncHour = 3 };
            // Both configuration getters answer the same enabled environment.
            _env.Answers["IMerger.get_Configuration"] = args => environment;
            _env.Answers["ILDAPManager.get_Configuration"] = args => environment;

            _env.Get<IRecurringJobScheduleFactory>().GetInstance(MaintenanceTaskType.LDAPSynch).RegisterTasks();
            _env.Get<IRecurrentJobProcessorFactory>().GetInstance(MaintenanceTaskType.LDAPSynch).ExecuteJob(Guid.Empty);

            using (var connection = _env.Storage.GetConnection())
            {
                // The storage is new for each test, so this is the only recurring job.
                var job = connection.GetRecurringJobs().Single();
                Assert.Equal("LDAPSynch", job.Id);
                Assert.Equal("0 3 * * *", job.Cron);
            }
            // The current merge (EnableOldLdapMerge is off).
            Assert.Single(_env.CallsTo("Merge"), c => c.Service.Name == "ILDAPManager");
        }
    }
}

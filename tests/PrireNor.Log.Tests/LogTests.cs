using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Prirenor.DependencyInjector;
using Prirenor.Settings;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Interfaces.ArchivingLog;
using Prirenor.Interfaces.AuthLog;
using Prirenor.UtilCommon.Interfaces.AssignationLog;
using PrireNor.Log.DA.Azure.Archiving;
using PrireNor.Log.DA.Azure.Assignation;
using PrireNor.Log.DA.Azure.Authentication;
using PrireNor.Log.DA.Azure.Jobs;
using PrireNor.Log.DA.Azure.RuleAudit;
using PrireNor.Log.Loggers;
using PrireNor.Log.Loggers.Assignation;
using PrireNor.Log.Migrators;
using Xunit;

namespace PrireNor.Log.Tests
{
    /// <summary>
    /// Business logs. The table-storage loggers write to TableStorageEmulator (an in-process
    /// table service on localhost) and read back through their own queries. The local-SQL loggers
    /// need SQL Server or Oracle (068 offers no in-process provider), so they are not run here.
    /// </summary>
    public class LogTests : IDisposable
    {
        private readonly TableStorageEmulator store = new TableStorageEmulator();

        public void Dispose() => store.Dispose();

        private JobLogDA JobLogger() => new JobLogDA(store.Table("BAScheduleLog"), store.Table("BARepLog"), store.Table("BADataTriggerExecutionLog"),
            store.Table("BADataTriggerJobRunningLog"), store.Table("AlarmJobRecipientLog"), store.Table("AlarmJobsLog"));

        // Archiving log. An archiving result is written and read back with its package,
        // case, outcome and message.
        [Fact]
        public void ArchivingLog_WritesEntryAndReadsItBack()
        {
            var logger = new ArchivingLogDA(store.Table("ArchivingAsc"));
            Guid package = Guid.NewGuid(), idCase = Guid.NewGuid();

            logger.AddToArchivingLog(package, false, idCase, "disk full");
            store.WaitForRows("ArchivingAsc", 1);

            var entry = Assert.Single(logger.GetArchivingLogQueryResult());
            Assert.Equal(package, entry.IdPackege);
            Assert.Equal(idCase, entry.IdCase);
            Assert.False(entry.IsSuccess);
            Assert.Equal("disk full", entry.LogMessage);
        }

        // Rule audit log. Two changes of one rule field come back newest first (row keys
        // count down from long.MaxValue).
        [Fact]
        public void RuleAuditLog_ReturnsChangesOfAFieldNewestFirst()
        {
            var logger = new RuleAuditLogDA(store.Table("RuleAuditAsc"));
            var first = new DateTime(2024, 1, 1, 8, 0, 0);

            logger.AddRuleAuditLog('U', "Formula", "a > 1", "a > 2", first, 100);
            logger.AddRuleAuditLog('U', "Formula", "a > 2", "a > 3", first.AddHours(1), 100);
            store.WaitForRows("RuleAuditAsc", 2);

            var changes = logger.GetRuleAuditLogQueryResult();
            Assert.Equal(new[] { "a > 3", "a > 2" }, changes.Select(c => c.NewValue));
            Assert.Equal(first.AddHours(1), changes[0].UpdateDate);
            Assert.All(changes, c => Assert.Equal("Formula", c.FieldName));
        }

        // Job log. Failed replication runs are logged with the exception text and read back
        // for that replication only.
        [Fact]
        public void JobLog_ReplicationFailuresAreReadBackPerReplication()
        {
            var logger = JobLogger();
            Guid replication = Guid.NewGuid(), other = Guid.NewGuid();

            logger.addToReplicationLog(replication, new InvalidOperationException("target locked"));
            logger.addToReplicationLog(other);
            store.WaitForRows("BARepLog", 2);

            var run = Assert.Single(logger.getExecutionLog(replication));
            Assert.False(run.RepExecutionResult);
            Assert.StartsWith("target locked", run.RepExecutionMessage);
            Assert.Equal(replication, run.GuidReplication);
        }

        // Assignation log as the engine writes it: CLogManager (through CLoggerDA and the
        // service locator) logs the activator of a work item; the activator query pairs it with
        // another user's assignee entry of the same work item.
        [Fact]
        public void AssignationLog_ActivatorWrittenByLogManagerIsPairedWithAssignee()
        {
            var logger = new AssignationLogDA(store.Table("AssignationDes"));
            using (var injector = new SimpleInjectorImplementation())
            {
                injector.RegisterInstance<AssignationLogService>(logger);
                ServiceLocatorInstance.Instance.Injector = injector;
                try
                {
                    CLogManager.getInstance().AddActivatorToLog(5, 10, 1, 2, 100);
                }
                finally
                {
                    ServiceLocatorInstance.Instance.Injector = null;
                }
            }
            logger.AddToAssignationLog(1, 10, 2, 100, 6, DateTime.Now, EAssignationLogType.ASSIGNEES);
            store.WaitForRows("AssignationDes", 2);

            var activator = Assert.Single(logger.GetActivatorAssigLog(EAssignationLogType.Activator, EAssignationLogType.ASSIGNEES));
            Assert.Equal(5, activator.IdUser);
            Assert.Equal(100, activator.IdWorkItem);
        }

        private class ArchivingSource : ArchivingLogService
        {
            public List<ArchivingLogInfo> Records = new List<ArchivingLogInfo>();
            public void AddToArchivingLog(Guid idPackage, bool isSuccess, Guid? idCase, string logMessage) => throw new NotSupportedException();
            public List<ArchivingLogInfo> GetArchivingLogQueryResult() => Records;
        }

        // Log migrator. Local records move to table storage in batches; records of one package
        // stamped at the same moment get one tick each, so none is lost to a key clash.
        [Fact]
        public void ArchivingLogMigrator_MovesRecordsSharingATimestamp()
        {
            var when = new DateTime(2024, 3, 1, 12, 0, 0);
            var package = Guid.NewGuid();
            var source = new ArchivingSource();
            source.Records.AddRange(Enumerable.Range(0, 3).Select(i => new ArchivingLogInfo { IdPackege = package, IsSuccess = true, LogData = when, LogMessage = "m" + i }));
            var target = new ArchivingLogDA(store.Table("ArchivingAsc"));

            var errors = new ArchivingLogMigrator().MigrateRecords(target, source);

            Assert.Empty(errors);
            var migrated = target.GetArchivingLogQueryResult();
            Assert.Equal(new[] { "m0", "m1", "m2" }, migrated.Select(r => r.LogMessage).OrderBy(m => m));
            Assert.Equal(new[] { when.Ticks, when.Ticks + 1, when.Ticks + 2 }, migrated.Select(r => r.LogData.Ticks).OrderBy(t => t));
        }

        // Rule: a user list is logged one entry per user; an empty item stops the run with a
        // FormatException after the users before it were logged.
        [Fact]
        public void AssignationLog_MultiUserStopsAtAnEmptyItem()
        {
            var logger = new AssignationLogDA(store.Table("AssignationDes"));

            Assert.Throws<FormatException>(() => logger.AddToAssignationLog_multiUser(1, 20, 2, 200, " 3,,7 ", DateTime.Now, EAssignationLogType.CANDIDATES));

            var rows = store.WaitForRows("AssignationDes", 1);
            Assert.Equal(3, (int)Assert.Single(rows)["IdUser"]);
        }

        // Rule: alarm job lookups treat a zero id as "any"; the ad-hoc lookup only searches the
        // alarm-less partition.
        [Theory]
        [InlineData(7, 0, 0, 11)]
        [InlineData(7, 3, 500, 11)]
        [InlineData(7, 3, 501, 0)]
        [InlineData(8, 0, 0, 0)]
        public void AlarmJobLog_LookupMatchesOnlyGivenIds(int alarm, int idCase, long workItem, int expectedJob)
        {
            var logger = JobLogger();
            logger.addToAlarmJobLog(11, 7, DateTime.Now, 1, 0, 3, 500);
            store.WaitForRows("AlarmJobsLog", 1);

            Assert.Equal(expectedJob, logger.getAlarmJobEntry(alarm, 0, 0, idCase, workItem));
            Assert.Equal(0, logger.getAdhocAlarmJobEntry(3, 500));
            Assert.Equal(new[] { 11 }, logger.getAdhocAlarmJobEntries(3, 500));
        }

        // Rule: authentication entries are checked before they are stored, and only failed logins
        // and account locks also go to the per-user table.
        [Theory]
        [InlineData(AuthenticationLogEventType.OnLogin, AuthenticationLogEventSubType.None, "10.0.0.1", 1)]
        [InlineData(AuthenticationLogEventType.OnFailedLogin, AuthenticationLogEventSubType.InvalidPassword, "", 2)]
        [InlineData(AuthenticationLogEventType.OnLockAccount, AuthenticationLogEventSubType.MaxLoginAttempts, null, 2)]
        [InlineData(AuthenticationLogEventType.OnLogin, AuthenticationLogEventSubType.None, "not-an-ip", -1)]
        public void AuthLog_ValidatesAndIndexesFailedLogins(AuthenticationLogEventType type, AuthenticationLogEventSubType subType, string ip, int expectedTables)
        {
            var logger = new AuthLogDA(store.Table("AuthLogDomainAsc"), store.Table("AuthLogFailedLogins"));
            var info = new AuthLogInfo { IdUser = 4, Domain = "corp", UserName = "ana", IpAddress = ip, IdAuthLogEventType = (int)type, IdAuthLogEventSubType = (int)subType, Date = DateTime.Now };

            if (expectedTables < 0)
                Assert.Throws<ArgumentException>(() => logger.ToInsertionOperations(info));
            else
                Assert.Equal(expectedTables, logger.ToInsertionOperations(info).Count());
        }

        // Rule: with no table-storage connection setting, the logger module binds every business
        // log to its local database logger.
        [Fact]
        public void LoggerModule_WithoutCloudSettingBindsLocalLoggers()
        {
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            CSettingsFactory.Initialize(new Hashtable());
            try
            {
                using (var injector = new SimpleInjectorImplementation())
                {
                    new LoggerModule().Configure(injector);

                    Assert.IsType<DA.LocalSQL.Assignation.AssignationLogDA>(injector.Resolve<AssignationLogService>());
                    Assert.IsType<DA.LocalSQL.Jobs.JobLogDA>(injector.Resolve<Loggers.Jobs.JobLogService>());
                    Assert.IsType<DA.LocalFile.PerformanceLogDA>(injector.Resolve<PerformanceLogService>());
                }
            }
            finally
            {
                CSettingsFactory.Clean();
                CSettingsFactory.DefaultSettingsType = EAppSettingsSource.None;
            }
        }
    }
}

using System;
using System.Data;
using System.Linq;
using System.Text;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Interfaces.AuthLog;
using Prirenor.Settings;
using Prirenor.UtilCommon.Interfaces.AssignationLog;
using PrireNor.Log.DA;
using PrireNor.Log.DA.Azure.Assignation;
using PrireNor.Log.DA.Azure.Authentication;
using PrireNor.Log.Loggers.Assignation;
using Xunit;

// The local-store cases below swap the process-wide data provider and service locator.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrireNor.Log.Tests
{
    /// <summary>
    /// The log readers over the local store (answered by FakeDatabase) and over table
    /// storage (TableStorageEmulator).
    /// </summary>
    public class LogReaderTests : IDisposable
    {
        private readonly TableStorageEmulator store = new TableStorageEmulator();

        public void Dispose()
        {
            store.Dispose();
            ServiceLocatorInstance.Instance.Injector = null;
            CSettingsFactory.Clean();
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.None;
        }

        private static FakeDatabase Database()
        {
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Locate();
            return db;
        }

        // A day without logins stores an encrypted empty list; the month's users are still read.
        [Fact]
        public void UserCounter_PeriodListSkipsADayWithoutLogins()
        {
            var counter = new CUserCounter();
            byte[] Day(string list) => Encoding.UTF8.GetBytes(counter.EncryptString("", list));
            Database().Answer = s => FakeDatabase.Table("entryDate UserActivity",
                new object[] { new DateTime(2024, 3, 4), Day("") }, new object[] { new DateTime(2024, 3, 5), Day("7,9.11") });

            var users = counter.GetPeriodUsersList(new DateTime(2024, 3, 1), new DateTime(2024, 3, 31));

            Assert.Equal(new[] { 7, 9, 10, 11 }, users.Cast<int>());
        }

        // The attribute log records read for migration keep their entity-log id and carry the entity id.
        [Fact]
        public void AttribLogRecords_KeepTheEntityLogIdAndCarryTheEntityId()
        {
            Database().Answer = s => FakeDatabase.Table("idEnt idWorkItem idSurrogateKey idEntityLog idAttrib alNewValue",
                new object[] { 10501, 40, 3, 77, 12, "new" });

            foreach (var record in new[] { new CLoggerDA().GetAllAttribLogRecords().Single(), new DA.LocalSQL.EntityLogDA().GetAllAttribLogRecords().Single() })
            {
                Assert.Equal(77, record.IdEntityLog);
                Assert.Equal(10501, record.IdEnt);
            }
        }

        // The assignation log table keeps a work item id above 2^24 exactly.
        [Fact]
        public void AssignationLogTable_KeepsLargeWorkItemIds()
        {
            var logger = new AssignationLogDA(store.Table("AssignationDes"));
            Database().Services[typeof(AssignationLogService)] = logger;
            logger.AddToAssignationLog(1, 10, 2, 16777217, 6, DateTime.Now, EAssignationLogType.ASSIGNEES);
            store.WaitForRows("AssignationDes", 1);

            var row = new CLoggerDA().getAssignationLog(10, 0, 0).Rows.Cast<DataRow>().Single();

            Assert.Equal(16777217L, Convert.ToInt64(row["idWorkItem"]));
        }

        // Deleting a work item's assignation log removes its entries and keeps the others.
        [Fact]
        public void AssignationLog_DeletingAWorkItemRemovesItsEntries()
        {
            var logger = new AssignationLogDA(store.Table("AssignationDes"));
            logger.AddToAssignationLog(1, 10, 2, 100, 6, DateTime.Now, EAssignationLogType.ASSIGNEES);
            logger.AddToAssignationLog(1, 10, 3, 101, 6, DateTime.Now, EAssignationLogType.ASSIGNEES);
            store.WaitForRows("AssignationDes", 2);

            logger.DeleteAssignationLogWorkItem(100);

            Assert.Equal(101L, (long)Assert.Single(store.Rows("AssignationDes"))["IdWorkItem"]);
        }

        private AuthLogDA AuthLogger()
        {
            var logger = new AuthLogDA(store.Table("AuthLogDomainAsc"), store.Table("AuthLogFailedLogins"));
            logger.AddToAuthenticationLog(4, "Corp", "ana", "10.0.0.1", AuthenticationLogEventType.OnLogin, AuthenticationLogEventSubType.None);
            store.WaitForRows("AuthLogDomainAsc", 1);
            return logger;
        }

        // A domain logged with capitals is found by searching for it.
        [Fact]
        public void AuthLog_SearchFindsTheDomainAsLogged()
        {
            var found = AuthLogger().GetAuthLogQueryResult(new AuthLogParameters { Domain = "Corp" }, new PaginationInfo { PageSize = 10, CurrentPage = 1 });

            Assert.Equal("ana", Assert.Single(found).UserName);
        }

        // A search with no domain, dates or event types returns every entry.
        [Fact]
        public void AuthLog_SearchWithoutCriteriaReturnsEveryEntry()
        {
            var found = AuthLogger().GetAuthLogQueryResult(new AuthLogParameters(), new PaginationInfo { PageSize = 10, CurrentPage = 1 });

            Assert.Equal("Corp", Assert.Single(found).Domain);
        }
    }
}

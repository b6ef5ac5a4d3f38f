using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Prirenor.Archiving.DA;
using Prirenor.Archiving.DA.PersistenceServiceImpl;
using Prirenor.Archiving.Data;
using Prirenor.Archiving.Helpers;
using Prirenor.Archiving.QueryObjects;
using Prirenor.Archiving.UserDataSource;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Xunit;

namespace Prirenor.Archiving.Tests
{
    /// <summary>
    /// Archiving solved cases and searching archived cases through 098's own services. No
    /// database runs here: the source log tables come from an in-memory source, the archive is the
    /// file persister on a temp folder, and the database paths are followed up to the provider
    /// (the Oracle stand-in, which refuses to connect).
    /// </summary>
    public class ArchivingTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "archiving-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public void Dispose()
        {
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        private ArchivingPersistenceFile Archive(bool compress, string folder) =>
            new ArchivingPersistenceFile(compress) { ArchivingFolderPath = folder, TextEncoding = Encoding.UTF8 };

        // A package is extracted to JSON, saved in the archive's date folder, then marked
        // archived and purged from every source table inside one transaction.
        [Fact]
        public void ArchivingAPackageSavesTheCaseThenMarksAndPurgesItInOneTransaction()
        {
            var solved = new CaseInfo(5, Guid.NewGuid(), new DateTime(2023, 5, 7, 10, 30, 0));
            var source = new InMemorySource();
            var marks = new RecordingMarks();
            var transaction = new RecordingTransaction();
            var log = new RecordingLog();
            var services = new CaseArchivedServices(log, source, new NoUsers(), marks,
                new PersisterFactory().GetPersister(PersisterType.File, Archive(true, _folder)));
            services.SetTransaction(transaction);

            Assert.True(services.Archive(new Package(solved)));
            Assert.Empty(log.Errors);

            var file = Path.Combine(_folder, "20230507", solved.Guid.ToString().Replace("-", "_") + ".barc");
            Assert.True(PersisterUtil.IsDataZipCompressed(File.ReadAllBytes(file)));
            Assert.True(new ArchivingSearchFacade().GetCase(Archive(true, _folder), solved.Guid, out var json));
            Assert.Equal(solved.Guid.ToString(), (string)JObject.Parse(json)["IdCase"]);
            Assert.Equal(new[] { 5 }, marks.Marked.Select(c => c.Id));
            Assert.Contains(EDataSourceTable.WorkitemStateLog, source.Deleted);
            Assert.Equal("start,commit", string.Join(",", transaction.Calls));
        }

        // A case whose JSON cannot be saved stays in the source: nothing is marked or purged.
        [Fact]
        public void ACaseThatCannotBeSavedIsNeitherMarkedNorPurged()
        {
            var source = new InMemorySource();
            var marks = new RecordingMarks();
            var transaction = new RecordingTransaction();
            var log = new RecordingLog();
            var services = new CaseArchivedServices(log, source, new NoUsers(), marks,
                new PersisterFactory().GetPersister(PersisterType.File, Archive(false, null)));
            services.SetTransaction(transaction);

            services.Archive(new Package(new CaseInfo(5, Guid.NewGuid(), DateTime.Today)));

            Assert.Contains("Not is configured Archiving Files Path", Assert.Single(log.Errors));
            Assert.Empty(marks.Marked);
            Assert.Empty(source.Deleted);
            Assert.Empty(transaction.Calls);
        }

        // Archiving as the program calls it: ArchiveCase first reads the solved case from the source
        // database; that query reaches the provider (here the Oracle stand-in refuses to connect).
        [Fact]
        public void ArchiveCaseReadsTheCaseFromTheSourceDatabaseProvider()
        {
            var sourceDb = new CConfiguration(EProviderType.Oracle, "Data Source=orcl;User ID=app;Password=pw");
            var ex = Assert.ThrowsAny<Exception>(() =>
                new ArchivingManager().ArchiveCase(5, Archive(false, _folder), sourceDb));

            Assert.IsType<ProviderException>(ex);
            Assert.False(Directory.Exists(_folder));
        }

        // An archived case is found by its guid and, through the user index the file
        // persister writes, among the cases of the user it names (uncompressed archive here).
        [Fact]
        public void ArchivedCasesAreFoundByGuidAndByUser()
        {
            var archive = Archive(false, _folder);
            var persister = new PersisterFactory().GetPersister(PersisterType.File, archive);
            var first = Guid.NewGuid();
            var second = Guid.NewGuid();
            persister.Save(CaseJson(first, 42));
            persister.Save(CaseJson(second, 42));
            persister.Save(CaseJson(Guid.NewGuid(), 7));

            var facade = new ArchivingSearchFacade();
            Assert.True(facade.GetCase(archive, second, out var json));
            Assert.Equal(second.ToString(), (string)JObject.Parse(json)["IdCase"]);
            Assert.True(facade.GetUserCases(archive, 42, out var userCases));
            Assert.Equal(new[] { first.ToString(), second.ToString() },
                userCases.Select(c => (string)JObject.Parse(c)["IdCase"]));
            Assert.False(facade.GetUserCases(archive, 99, out userCases));
        }

        // Errors: a missing archive folder makes the guid search throw; the user search
        // answers false with no list.
        [Fact]
        public void SearchingAMissingArchiveFolder()
        {
            var archive = Archive(false, _folder);
            var facade = new ArchivingSearchFacade();

            Assert.Throws<ArchivingException>(() => facade.GetCase(archive, Guid.NewGuid(), out _));
            Assert.False(facade.GetUserCases(archive, 42, out var userCases));
            Assert.Null(userCases);
        }

        private static string CaseJson(Guid id, int user) => new JObject(
            new JProperty("IdCase", id.ToString()),
            new JProperty("SolutionDate", "2023-05-07T10:30:00"),
            new JProperty("Workitems", new JArray(new JObject(
                new JProperty("IdWorkitem", 1),
                new JProperty("Logs", new JObject(new JProperty("UserInformationList", new JObject(
                    new JProperty("Details", new JArray(new JObject(
                        new JProperty("Entity", new JObject(new JProperty("Id", 1), new JProperty("Name", "User"))),
                        new JProperty("SurrogateKey", user))))))))))))
            .ToString();

        private sealed class InMemorySource : IArchivingDataSourceFactory
        {
            public readonly List<EDataSourceTable> Deleted = new List<EDataSourceTable>();

            public LogData GetData(EDataSourceTable sourceTable, CaseInfo caseId) => GetData(sourceTable, new[] { caseId });

            // Solved cases whose log tables hold no rows (the key columns the extractors sort on).
            public LogData GetData(EDataSourceTable sourceTable, IEnumerable<CaseInfo> cases)
            {
                var table = new DataTable(sourceTable.ToString());
                table.Columns.Add("idCase", typeof(int));
                table.Columns.Add("idWorkItem", typeof(long));
                table.Columns.Add("idUser", typeof(int));
                table.Columns.Add("idEntityLog", typeof(long));
                return new LogData { TableName = table.TableName, SortColumn = "idWorkItem", Data = table };
            }

            public void DeleteData(EDataSourceTable sourceTable, IEnumerable<CaseInfo> cases) => Deleted.Add(sourceTable);

            public bool IsCacheSet() => true;

            public void LoadCache(IEnumerable<CaseInfo> cachedCases) { }
        }

        private sealed class NoUsers : IUserLocator
        {
            public UserData GetUserInfo(int idUser) => null;
            public bool IsDataLoaded() => true;
            public void LoadData() { }
        }

        private sealed class RecordingMarks : IMarkArchivedCases
        {
            public readonly List<CaseInfo> Marked = new List<CaseInfo>();
            public void MarkCases(IEnumerable<CaseInfo> ids) => Marked.AddRange(ids);
        }

        private sealed class RecordingLog : IArchivingLog
        {
            public readonly List<string> Errors = new List<string>();
            public void LogSuccess(Guid packageId, Guid caseId) { }
            public void LogError(Guid packageId, Guid caseId, string errorMessage) => Errors.Add(errorMessage);
            public void LogPackageSuccess(Guid packageId) { }
            public void LogPackageError(Guid packageId, string errorMessage) { }
            public void Start() { }
            public void Stop() { }
            public bool IsLogging => true;
        }

        private sealed class RecordingTransaction : ITransactionObject
        {
            public readonly List<string> Calls = new List<string>();
            public void StartTransaction() => Calls.Add("start");
            public void CommitTransaction() => Calls.Add("commit");
            public void Rollback() => Calls.Add("rollback");
        }
    }
}

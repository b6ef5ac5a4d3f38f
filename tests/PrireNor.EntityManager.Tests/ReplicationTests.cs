/*
 * Tests that CEMReplication pulls an external source's rows through a provider and a replication
 * class from the customer's library, copies them into a generated staging table and merges them
 * into the entity's table. The constructor resets the shared database and the static state of the
 * source classes, then sets up three things. It answers queries and scalars by matching SQL text,
 * adds the job, provider, classes and library to the catalog, and puts the library into the
 * assembly manager's cache. Each test then replicates and checks the provider's call order, the
 * recorded statements and the execution log. That state is static or shared, so the constructor
 * must run its resets before each test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using PrireNor.Defs;
using PrireNor.EntityManager.Replication;
using Prirenor.DA.Defs;
using Prirenor.Metadata.Assembly;
using Prirenor.Metadata.Scheduler;
using Xunit;
using static PrireNor.EntityManager.Tests.EntityManagerTests;
using static PrireNor.EntityManager.Tests.FakeDatabase;
using MetadataEnvironment = Prirenor.Metadata.Configuration.Environment;
using ReplicationJob = Prirenor.Metadata.Scheduler.Replication.Job;

namespace PrireNor.EntityManager.Tests
{
    /// <summary>
    /// Entity replication as the scheduler runs it (CEMReplication.ReplicateAll): the job comes
    /// from the metadata catalog, its entity Country (id 2, replicated from the external table
    /// COUNTRIES, key attribute Code) from the repository database, and the external source is a
    /// provider and replication class of the customer's library (029's custom-source contract,
    /// here in this assembly, already loaded under its catalog name "ErpLib").
    /// </summary>
    public class ReplicationTests
    {
        /// <summary>
        /// A single shared instance, so statements and answers from earlier tests stay until Reset
        /// below.
        /// </summary>
        private readonly FakeDatabase _db = FakeDatabase.Instance;
        /// <summary>
        /// A new job id per test; the BAREPDATA answer, the entity row and the expected log entries
        /// all compare against it.
        /// </summary>
        private readonly Guid _job = Guid.NewGuid();
        private readonly ExecutionLog _log = new ExecutionLog();

        public ReplicationTests()
        {
            _db.Reset();
            // Calls is static, so without clearing it the call-order assertions would see earlier
            // tests' calls.
            TestSourceProvider.Calls.Clear();
            // Two source rows under the external column names that the attributes' sources map to
            // Code and Name.
            TestSourceReplication.Rows = Table("CTRY_CODE CTRY_NAME", new object[] { "UY", "Uruguay" }, new object[] { "AR", "Argentina" });

            // ExternalSource with entReplicated 1 makes the entity replicable; entExtSrc names the
            // table GetEntity is asked for, and guidReplication ties the entity to this test's
            // job.
            var entity = Values("idEnt", 2, "entName", "Country", "entDisplayName", "Country", "entType", 1, "entSrc", "Country",
                "entEKSrc", "Country", "entSrcType", (int)EntitySourceType.ExternalSource, "entReplicated", 1, "entSurrogateKey", "idCountry",
                "entDisplayAttrib", "Code", "guidEnt", Guid.NewGuid(), "entContentType", 0, "entAdministrable", 1, "entLogged", 0,
                "entExtSrc", "COUNTRIES", "guidReplication", _job);
            var attributes = new[]
            {
                Attribute(20, 2, "Code", "Code", EAttributeType.NVarChar, 3, "CTRY_CODE"),
                Attribute(21, 2, "Name", "Name", EAttributeType.NVarChar, 50, "CTRY_NAME"),
            };
            // Conditions are tried top-down and "FROM ENTITY" also matches the ENTITYKEY and
            // ENTITYBIZKEY queries, so those must come first; any other query gets null.
            _db.Answer = sql =>
                sql.Contains("FROM  BAREPDATA") ? Rows(sql, Values("guidReplication", _job.ToString())) :
                sql.Contains("WHERE guidReplication = ?") ? Rows(sql, Values("idEnt", 2, "entName", "Country")) :
                sql.Contains("FROM ENTITYKEY ") ? Rows(sql, Values("idEnt", 2, "idAttrib", 20)) :
                sql.Contains("FROM ENTITYBIZKEY") ? Rows(sql, Values("idEntityBizKey", 1, "idEnt", 2, "idAttrib", 20)) :
                sql.Contains("VWBA_ATTRIB") ? Rows(sql, attributes) :
                sql.Contains("FROM ENTITY") ? Rows(sql, entity) :
                sql.Contains("productversion") ? Rows(sql, Values("ProductVersion", 13)) :
                // The key attribute values that have no key row yet.
                sql.Contains("t1 WHERE NOT EXISTS") ? Table("Code", new object[] { "AR" }) :
                null;
            // The Environment lookup answers PRODUCTION only when the last statement's @key is
            // Environment, which selects the production environment below; the entity-name lookup
            // yields id 2.
            _db.Scalar = sql => sql.Contains("BaInfo") ? ((string)_db.Last.Parameters["@key"] == "Environment" ? "PRODUCTION" : null)
                : sql.Contains("upper(entName)") ? 2 : sql.Contains("productversion") ? 13 : sql.Contains("count(") ? (object)0 : null;
            // The key generator's identity; the new key row for AR is expected to carry 501.
            _db.Identity = 501;

            // These ids link the catalog: the job's parent is the provider, the provider's class
            // is providerClass, and both classes belong to the library.
            Guid provider = Guid.NewGuid(), providerClass = Guid.NewGuid(), replicationClass = Guid.NewGuid(), library = Guid.NewGuid();
            // Its Customs reach the provider as metadata, checked as Server erp-host.
            var production = new MetadataEnvironment.Environment
            {
                EnvironmentName = MetadataEnvironment.EnvironmentType.PRODUCTION,
                Customs = new Dictionary<string, string> { { "Server", "erp-host" }, { "Catalog", "sales" } }
            };
            _db.Catalog.Add(new ReplicationJob
            {
                Id = _job, CatalogName = "Countries", ParentId = provider, AssemblyClass = replicationClass,
                JobType = Prirenor.UtilCommon.Scheduler.Enum.JobSchedulerType.JobType.Replication,
                Schedules = new List<JobSchedule> { new JobSchedule { Frequency = new Frequency { Type = ScheduleType.Daily, Recurrence = 1 } } }
            });
            _db.Catalog.Add(new Prirenor.Metadata.Provider.Provider { Id = provider, CatalogName = "Erp", Class = providerClass, Environments = new List<MetadataEnvironment.Environment> { production } });
            // FullName points at this assembly's type, so the library (this assembly) resolves to
            // the test provider.
            _db.Catalog.Add(new AssemblyClass { Id = providerClass, ParentId = library, CatalogName = "ErpProvider", FullName = typeof(TestSourceProvider).FullName });
            _db.Catalog.Add(new AssemblyClass { Id = replicationClass, ParentId = library, CatalogName = "ErpReplication", FullName = typeof(TestSourceReplication).FullName });
            _db.Catalog.Add(new Prirenor.Metadata.Assembly.Assembly { Id = library, CatalogName = "ErpLib" });

            // The library as CEntityAssemblyManager keeps it once loaded (it writes the stored binary
            // beside the application and loads it from there the first time).
            var manager = (CEntityAssemblyManager)typeof(CEntityAssemblyManager).GetField("assemblyManager", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            // The key matches the library's catalog name, so the manager finds it already loaded
            // and writes or loads no binary.
            manager.m_htEMAssemblies["ErpLib"] = typeof(TestSourceProvider).Assembly;
        }

        [Fact]
        public void ReplicateAllPullsTheSourceRowsAndMergesThemIntoTheEntity()
        {
            new CEMReplication(_log).ReplicateAll();

            // The source: the provider gets the production environment's settings, then the
            // replication class is asked for the external table's mapped columns.
            Assert.Equal("erp-host", TestSourceProvider.Metadata["Server"]);
            // Commit comes last, after both objects are disposed; the failure test expects
            // Rollback in its place.
            Assert.Equal(new[] { "Init", "OpenConnection", "Replication.Init TestSourceProvider", "GetEntity COUNTRIES [CTRY_NAME,CTRY_CODE] ",
                "Replication.Dispose", "Dispose", "Commit" }, TestSourceProvider.Calls);

            // Each source row goes into the staging table under the entity's columns ...
            string[] sql = _db.Statements.Select(s => s.Sql).ToArray();
            // The staging table's name is generated, so it is read from the SELECT INTO statement
            // for the checks below.
            string staging = System.Text.RegularExpressions.Regex.Match(sql.Single(s => s.StartsWith("SELECT B.Name, B.Code INTO tmp")), @"INTO (tmp\w+)").Groups[1].Value;
            var rows = _db.Statements.Where(s => s.Sql == "INSERT INTO " + staging + " (Name, Code) VALUES (?, ?)").ToList();
            // @PARAMX0 holds Name and @PARAMX1 holds Code, one insert per source row in source
            // order.
            Assert.Equal(new[] { "Uruguay UY", "Argentina AR" }, rows.Select(r => r.Parameters["@PARAMX0"] + " " + r.Parameters["@PARAMX1"]));

            // ... and is merged into the entity's table by its key attribute; a new key gets its
            // surrogate key from the key generator; the staging table is dropped at the end.
            Assert.Contains("UPDATE dst SET dst.Name = src.Name, dst.Code = src.Code FROM Country AS dst INNER JOIN " + staging + " AS src ON dst.Code = src.Code; ", sql);
            Assert.Contains("INSERT INTO Country (Name, Code) SELECT Name, Code FROM " + staging + " AS src WHERE NOT EXISTS (SELECT 1 FROM Country dst WHERE dst.Code = src.Code);", sql);
            // Only AR lacks a key row, so exactly one key insert is expected; @PARAM0 is the
            // surrogate key and @PARAM3 the Code.
            var newKey = _db.Statements.Single(s => s.Sql == "INSERT INTO Country (idCountry, BAInstanceCacheDate, BAInstanceVirtualState, Code) VALUES (?, ?, ?, ?)");
            Assert.Equal(501L, Convert.ToInt64(newKey.Parameters["@PARAM0"]));
            Assert.Equal("AR", newKey.Parameters["@PARAM3"]);
            Assert.Equal("spBA_DB_DropTableIfExists", sql.Last(s => s.StartsWith("spBA")));
            // One entry per job: its outcome and id.
            Assert.Equal(new[] { "OK " + _job }, _log.Entries);
        }

        [Fact]
        public void AFailingSourceRollsBackTheProviderDropsTheStagingTableAndLogsTheFailure()
        {
            // With no source rows, retrieving the external entity fails.
            TestSourceReplication.Rows = null;

            // The failure still propagates after the provider rolls back, the staging table is
            // dropped and the failure is logged.
            var error = Assert.Throws<CEntityManagerException>(() => new CEMReplication(_log).ReplicateAll());

            Assert.Equal((int)BaseApplicationException.ENumberError.EXTERNAL_ENTITY_RETREIVE, error.codError);
            Assert.StartsWith("For Entity: 'Country'", error.Message);
            Assert.Equal("Rollback", TestSourceProvider.Calls.Last());
            Assert.DoesNotContain("Commit", TestSourceProvider.Calls);
            Assert.Equal(2, _db.Statements.Count(s => s.Sql == "spBA_DB_DropTableIfExists"));
            Assert.DoesNotContain(_db.Statements, s => s.Sql.StartsWith("INSERT INTO tmp"));
            Assert.Equal(new[] { "FAIL " + _job + " CEntityManagerException" }, _log.Entries);
        }

        [Fact]
        public void ReplicatingAnEntityOutsideEveryJobIsAConfigurationError()
        {
            // Entity 99 belongs to no job, so the call fails before any provider call or log
            // entry.
            Assert.Throws<ReplicationConfigurationNotFoundException>(() => new CEMReplication(_log).ReplicateEntity(99));

            Assert.Empty(TestSourceProvider.Calls);
            Assert.Empty(_log.Entries);
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.BusinessEntities.Forms;
using Prirenor.BusinessEntities.Processes;
using Prirenor.BusinessEntities.SmartFolders;
using Prirenor.DA;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Interfaces.Persistence;
using Prirenor.Persistence.Reflection;
using Prirenor.Settings;
using Xunit;

// FakeDatabase swaps the process-wide data provider and settings.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrireNor.DataServices.Tests
{
    /// <summary>
    /// The data services' facades over FakeDatabase, which records the SQL they send.
    /// </summary>
    public class DataServiceFacadeTests : IDisposable
    {
        private readonly FakeDatabase db = FakeDatabase.Instance;

        public DataServiceFacadeTests()
        {
            db.Reset();
            db.Locate();
        }

        public void Dispose()
        {
            ServiceLocatorInstance.Instance.Injector = null;
            CSettingsFactory.Clean();
            CConfiguration.Reset();
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.None;
        }

        /// <summary>One row of T's table with every mapped column, null unless given.</summary>
        private static DataTable Row<T>(params object[] columnsAndValues)
        {
            var table = new DataTable("T");
            foreach (var column in ReflectionUtil.Instance.GetAllColumns(typeof(T)).Split(',').Select(c => c.Trim()).Where(c => c.Length > 0))
                table.Columns.Add(column, typeof(object));
            var row = table.NewRow();
            for (int i = 0; i < columnsAndValues.Length; i += 2)
                row[(string)columnsAndValues[i]] = columnsAndValues[i + 1];
            table.Rows.Add(row);
            return table;
        }

        private IEnumerable<string> Sql(string start) =>
            db.Statements.Select(s => s.Sql).Where(s => s.StartsWith(start, StringComparison.OrdinalIgnoreCase));

        // Editing a folder prunes only that folder's filters and allowed users, and a folder left
        // without allowed users is saved instead of failing half way.
        [Fact]
        public void SmartFolderEdit_PrunesOnlyThisFoldersRows()
        {
            db.Answer = s => s.Sql.Contains("BASIMPLESMARTFOLDERFILTERS") ? Row<SimpleSmartFolderFilter>("IDSIMPLEFOLDERFILTER", 7, "IDSIMPLEFOLDER", 5) : null;
            var folder = new SmartFolderDefinition(new SimpleSmartFolder(5, "Mine", 1, 2),
                new List<SimpleSmartFolderFilter> { new SimpleSmartFolderFilter(7, 5, 1, "Request.Type", "Claim") },
                new List<SimpleSmartFolderAllowedUser>());

            new Prirenor.DataServices.CustomDataContext().SmartFolders.EditSmartFolderDefinition(folder);

            Assert.Equal(new[]
            {
                "delete from BASIMPLESMARTFOLDERFILTERS where IDSIMPLEFOLDER = 5 and IDSIMPLEFOLDERFILTER NOT IN (7)",
                "delete from BASIMPLESMARTFOLDERUSERSALLOW where IDSIMPLEFOLDER = 5",
            }, Sql("delete from BASIMPLESMARTFOLDER"));
        }

        // Importing over stored query forms cloned from a parent removes each clone's cubes and
        // shares before the clone rows themselves.
        [Fact]
        public void QueryFormsImport_DeletesTheClonesDependencesFirst()
        {
            var parent = Guid.NewGuid();
            db.Answer = s => s.Sql.StartsWith("SELECT idstoredqueryform") ? FakeDatabase.Table("idstoredqueryform", new object[] { 42 }) : null;

            new Prirenor.DataServices.CustomDataContext().QueryForms.DeleteExistentStoredQueryForms(new List<StoredQueryForm>
            {
                new StoredQueryForm { Definition = "{\"duplicatedFrom\":\"" + parent + "\"}" }
            });

            var statements = db.Statements.Select(s => s.Sql).ToList();
            int cubes = statements.IndexOf("DELETE BAGACUBE WHERE idStoredQueryForm = 42");
            Assert.InRange(cubes, 0, statements.FindIndex(s => s.StartsWith("DELETE STOREDQUERYFORM WHERE")));
            Assert.Contains("%\"duplicatedFrom\":\"" + parent + "\"%", db.Statements.SelectMany(s => s.Parameters.Values));
        }

        // The renders of a button rule are queried by the rule's guid.
        [Fact]
        public void ButtonRuleRenders_AreQueriedByTheRuleGuid()
        {
            var rule = Guid.NewGuid();

            new Prirenor.DataServices.CustomDataContext().Forms.GetButtonRuleRenders(rule);

            var query = db.Statements.Single(s => s.Sql.Contains("FROM RENDER"));
            Assert.Contains("guidButtonRule = @guidButtonRule", query.Sql);
            Assert.Equal(rule, query.Parameters["@guidButtonRule"]);
        }

        // Two forms whose renders display each other: each parent is collected once and the
        // walk ends.
        [Fact]
        public void ParentForms_EndOnACycleOfDisplayForms()
        {
            int renderQueries = 0;
            db.Answer = s => !s.Sql.Contains("FROM RENDER") ? null
                : ++renderQueries > 10 ? throw new InvalidOperationException("the walk does not end")
                : Row<Render>("idForm", 3 - Convert.ToInt32(s.Parameters.Values.Single()), "idDisplayForm", s.Parameters.Values.Single());

            var parents = new Prirenor.DataServices.CustomDataContext().Forms.GetParentForms(1);

            Assert.Equal(2, parents.Count);
        }

        // Recent processes of a user with a statistics header: with no process to start the list
        // is empty, and a startable process without statistics gets its row.
        [Fact]
        public void RecentProcesses_ReadAndStartTheUsersStatistics()
        {
            var access = WorkflowAccessType.Module;
            db.Answer = s =>
                s.Sql.Contains("FROM BAUSERSTATISTICS_CASE") ? Row<UserStatisticsCase>("idUSCase", 4, "idUser", 1, "lastDate", DateTime.Now)
                : s.Sql.Contains("FROM VWBA_WFCLASS") ? Row<WorkflowClass>("idWfClass", 3, "idwfAccessType", (int)access)
                : null;
            db.Services[typeof(IKeyGenerator)] = new Fake<IKeyGenerator>().On("GetKey", a => 11L).Object;
            var recent = new Prirenor.DataServices.CustomDataContext().RecentProcesses;

            Assert.Empty(recent.GetUserStatisticsCreatedCase(1, new ArrayList { 3 }, 90, 5));

            access = WorkflowAccessType.Process;
            recent.GetUserStatisticsCreatedCase(1, new ArrayList { 3 }, 90, 5);
            Assert.Single(Sql("INSERT INTO BAUSERSTATISTICS_CCASE"));
        }
    }
}

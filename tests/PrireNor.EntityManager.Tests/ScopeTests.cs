using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrireNor.Cache;
using PrireNor.ContextManager;
using PrireNor.Defs;
using PrireNor.EntityManager.ContextManager;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.AdhocProcesses;
using PrireNor.Web.Interfaces.ScopeMapping;
using Prirenor.Interfaces.Persistence;
using Prirenor.MD.Services.Metadata;
using Xunit;
using static PrireNor.EntityManager.Tests.EntityManagerTests;
using static PrireNor.EntityManager.Tests.FakeDatabase;

namespace PrireNor.EntityManager.Tests
{
    /// <summary>
    /// J21's start form keeps its values in a scope (031's LoadStartScopeProcessor creates it; the next
    /// request finds it by h_idstartscope), as the engine keeps a case's, a task's and an ad hoc case's.
    /// The scope manager and mapping the application registers (035's module) create scopes with keys of
    /// the key table's BASCOPE sequence, store them in BASCOPE and read them back through the deserializers
    /// the container builds. Process class 12 has workflow 30 (application Loan: a scope item Comment, a
    /// process variable Amount).
    /// </summary>
    public class ScopeTests
    {
        private readonly FakeDatabase _db = FakeDatabase.Instance;
        private readonly List<string> _sequences = new List<string>();
        private long _nextKey;

        public ScopeTests()
        {
            _db.Reset();
            _db.Injector.RegisterInstance<IKeyGenerator>(new Fake<IKeyGenerator>()
                .On("GetKey", a => { _sequences.Add((string)a[0]); return _nextKey++; })
                .On("GetHostOnlyKey", a => 99).Object);
            _db.Injector.RegisterInstance<IMetadataRelationalFacade>(new Fake<IMetadataRelationalFacade>()
                .On("GetApplicationEntityFromWfClass", a => new Prirenor.BusinessEntities.Entities.Entity { Id = 2, Name = "Loan" }).Object);
            _db.Injector.RegisterInstance<ILiveProcessDataSchemaService>(new Fake<ILiveProcessDataSchemaService>().On("FindBy", a => null).Object);
            _db.Answer = Definitions;
        }

        private IScopeManager Manager => (IScopeManager)_db.Injector.Resolve(typeof(IScopeManager));

        private static DataTable Definitions(string sql) =>
            sql.StartsWith("SELECT idWorkflow FROM WORKFLOW WHERE idWFClass") ? Table("idWorkflow:int", new object[] { 30 }) :
            sql.StartsWith("SELECT s.*, wf.* FROM BAScopeDef") ? Table("IDSCOPEDEF:int idWorkflow:int", new object[] { 8, 30 }) :
            sql.StartsWith("SELECT sid.*, e.entName FROM BAScopeItemDef") ? Table("idScopeItemDef:int IDSCOPEDEF:int IdEnt sidDataType:int sidItemType:int sidName sidDisplayName entname guidScopeItemDef",
                new object[] { 81, 8, DBNull.Value, 1, 2, "Comment", "Comment", "", Guid.NewGuid().ToString() }) :
            sql.StartsWith("select ap.appName") ? Table("appName", new object[] { "Loan" }) :
            sql.StartsWith("select a.*, en2.entName") ? Table("attribName IdEntRelated attribType:int attribAttributeType:int EntName",
                new object[] { "Amount", DBNull.Value, 1, 1, null }) :
            null;

        private T InOperation<T>(Func<T> run)
        {
            CCacheManager.RegisterOperationCache();
            try
            {
                return run();
            }
            finally
            {
                CCacheManager.UnregisterOperationCache();
            }
        }

        /// <summary>A BASCOPE row holding what an insert stored.</summary>
        private static DataTable Stored(long idScope, Statement insert)
        {
            var table = new DataTable("T");
            foreach (var column in new[] { "IDSCOPE", "speCONTENT", "SPESCOPEVER", "speSCOPETYPE" })
                table.Columns.Add(column, typeof(object));
            table.Rows.Add(idScope, insert.Parameters["@speCONTENT"], insert.Parameters["@SPESCOPEVER"], insert.Parameters["@speSCOPETYPE"]);
            return table;
        }

        private static string[] Items(IScopeable scope) => scope.Definition.getItems().Cast<ScopeItemDefinition>().Select(i => i.getName()).ToArray();

        [Fact]
        public void AStartFormScopeGetsANewKeyIsStoredOnceAndIsReadBackById()
        {
            _nextKey = 501;
            var manager = Manager;

            var scope = InOperation(() =>
            {
                var created = manager.createIntitialProcessScope(12, 0, 0);
                manager.persistScopesInUse();
                return created;
            });

            Assert.Equal(501, scope.Id);
            Assert.Equal(new[] { "BASCOPE" }, _sequences);
            Assert.Equal(EScopeType.PROCESSINIT, scope.ScopeType);
            Assert.Equal(30, scope.Definition.getIdWorkflow());
            Assert.Equal(new[] { "Comment", "Amount" }, Items(scope));
            var insert = _db.Statements.Single(s => s.Sql.StartsWith("INSERT INTO BASCOPE"));
            Assert.Equal("INSERT INTO BASCOPE (IDSCOPE, speCONTENT, SPESCOPEVER, speSCOPETYPE, idCase, DISABLED) VALUES (?, ?, ?, ?, ?, ?)", insert.Sql);
            Assert.Equal(new object[] { 501L, ScopeVersion.Version5, ScopeType.TYPE_INITIAL, 0, 1 },
                new[] { "@IDSCOPE", "@SPESCOPEVER", "@speSCOPETYPE", "@idCase", "@DISABLED" }.Select(p => insert.Parameters[p]));

            // The next request asks for the scope by its id (another one here, read from the stored row).
            _db.Statements.Clear();
            _db.Answer = sql => sql == "SELECT * FROM BASCOPE WHERE IDSCOPE = ?" ? Stored(502, insert) : Definitions(sql);
            var read = InOperation(() =>
            {
                var found = manager.getScope(502);
                manager.persistScopesInUse();
                return found;
            });

            var initial = Assert.IsType<InitialProcessScope>(read);
            Assert.Equal(502, initial.Id);
            Assert.Equal(12, initial.IdWfClass);
            Assert.Equal(new[] { "Comment", "Amount" }, Items(initial));
            Assert.Equal(502L, _db.Statements.First().Parameters["@IDSCOPE"]);
            Assert.DoesNotContain(_db.Statements, s => s.Sql.StartsWith("INSERT"));
            Assert.Equal(new[] { "BASCOPE" }, _sequences);
        }
    }
}

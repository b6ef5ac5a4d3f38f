using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrireNor.Cache;
using PrireNor.ContextManager;
using PrireNor.Defs;
using Prirenor.DA.Defs;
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
    /// The start form keeps its values in a scope (031's LoadStartScopeProcessor creates it; the next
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
        /// <summary>
        /// The engine's scopes: a new case's (017's CProcess) and the automatic scope of a task under it
        /// (CWorkItemManager), stored together; once the task is done the engine removes its scope
        /// (CWorkflowManager), which leaves BASCOPE, while the case keeps its own.
        /// </summary>
        [Fact]
        public void ATasksScopeIsStoredUnderItsCaseAndLeavesWhenRemoved()
        {
            _nextKey = 601;
            var manager = Manager;

            var (caseScope, taskScope) = InOperation(() =>
            {
                var created = manager.createCaseScope(0, 40, 30);
                var automatic = manager.createAutomaticScope(30, 9, created);
                manager.persistScopesInUse();
                return (created, automatic);
            });

            Assert.Equal(new[] { 601L, 602L }, new[] { caseScope.Id, taskScope.Id });
            Assert.Same(caseScope, taskScope.ParentScope);
            Assert.Equal(40, taskScope.IdCase);
            var inserts = _db.Statements.Where(s => s.Sql.StartsWith("INSERT INTO BASCOPE")).ToDictionary(s => s.Parameters["@IDSCOPE"]);
            Assert.Equal(new object[] { ScopeType.TYPE_CASE, 40 }, new[] { inserts[601L].Parameters["@speSCOPETYPE"], inserts[601L].Parameters["@idCase"] });
            Assert.Equal(new object[] { ScopeType.TYPE_AUTO, 40 }, new[] { inserts[602L].Parameters["@speSCOPETYPE"], inserts[602L].Parameters["@idCase"] });

            _db.Statements.Clear();
            InOperation(() =>
            {
                manager.removeScope(taskScope);
                manager.persistScopesInUse();
                return 0;
            });

            var delete = _db.Statements.Single();
            Assert.Equal("DELETE FROM BASCOPE WHERE IDSCOPE = ?", delete.Sql);
            Assert.Equal(602L, delete.Parameters["@IDSCOPE"]);
            Assert.Same(caseScope, manager.getCaseScope(40));
            Assert.False(manager.existScope(602));
        }

        [Fact]
        public void ACaseWithoutAStoredScopeHasNone()
        {
            var error = Assert.Throws<ScopeNotFoundException>(() => Manager.getCaseScope(41));

            Assert.Equal("Scope idCase = 41", error.Message);
            var query = _db.Statements.Single();
            Assert.Equal("SELECT IDSCOPE FROM BASCOPE WHERE IDCASE = ? AND SPESCOPETYPE = ?", query.Sql);
            Assert.Equal(41, query.Parameters["@IDCASE"]);
        }

        /// <summary>
        /// An ad hoc (live process) case's scope is written in the form only the version 5 readers read.
        /// </summary>
        [Fact]
        public void AnAdhocCasesScopeIsReadBackFromWhatWasStored()
        {
            _nextKey = 701;
            var manager = Manager;
            var process = Guid.NewGuid();

            InOperation(() =>
            {
                manager.CreateAdhocCaseScope(50, process, 0);
                manager.persistScopesInUse();
                return 0;
            });
            var insert = _db.Statements.Single(s => s.Sql.StartsWith("INSERT INTO BASCOPE"));
            Assert.Equal(ScopeType.TYPE_ADHOC_CASE, insert.Parameters["@speSCOPETYPE"]);
            _db.Answer = sql => sql == "SELECT * FROM BASCOPE WHERE IDSCOPE = ?" ? Stored(702, insert) : null;

            var read = Assert.IsType<AdhocCaseScope>(manager.getScope(702));

            Assert.Equal(new object[] { 702L, 50, process }, new object[] { read.Id, read.IdCase, read.GuidAdhocProcess });
        }
        private readonly List<string> _written = new List<string>();

        private IScopeable Target => new Fake<IScopeable>().On("setXPath", a => { _written.Add(a[0] + "=" + a[1]); return null; }).Object;

        private static IScopeable Source => new Fake<IScopeable>().On("getXPath", a => "value of " + a[0]).Object;

        /// <summary>The mapping the application registers, with entity Loan (2): its key idLoan, a Customer (entity 1) and an Amount.</summary>
        private IScopeMapping LoanMapping()
        {
            var entity = Values("idEnt", 2, "entName", "Loan", "entDisplayName", "Loan", "entType", 1, "entSrc", "Loan",
                "entEKSrc", "Loan", "entSrcType", 1, "entReplicated", 0, "entSurrogateKey", "idLoan", "entDisplayAttrib", "Amount",
                "guidEnt", Guid.NewGuid(), "entContentType", 0, "entAdministrable", 1, "entLogged", 0);
            var customer = Attribute(20, 2, "Customer", "idCustomer", EAttributeType.Int, 0);
            customer["idEntRelated"] = 1;
            var attributes = new[]
            {
                Values("idAttrib", -1, "attribName", "idLoan", "attribSrc", "idLoan", "idEnt", 2, "DATA_TYPE", "int", "IDENTITY_SEED", 1, "guidAttrib", Guid.NewGuid()),
                customer,
                Attribute(21, 2, "Amount", "loanAmount", EAttributeType.Int, 0),
            };
            _db.Answer = sql =>
                sql == "SELECT ATTRIB.idAttrib, ATTRIB.guidAttrib FROM ATTRIB" ? Rows(sql, attributes) :
                sql.Contains("VWBA_ATTRIB") ? Rows(sql, attributes) :
                sql.Contains("FROM ENTITYBIZKEY") ? Rows(sql, Values("idEntityBizKey", 2, "idEnt", 2, "idAttrib", 21)) :
                sql.Contains("FROM ENTITY") ? Rows(sql, entity) :
                null;
            _db.Scalar = sql => sql.Contains("upper(entName)") ? 1 : sql.Contains("COUNT(") ? (object)0 : null;
            return (IScopeMapping)_db.Injector.Resolve(typeof(IScopeMapping));
        }

        /// <summary>
        /// A form opened from a case (031's MapXPathsProcessor) takes the xpaths it lists from the case: a
        /// start form under its xpath context, an entity's form those of its entity.
        /// </summary>
        [Fact]
        public void AFormTakesTheXPathsItListsFromTheCase()
        {
            var mapping = LoanMapping();

            mapping.MapXPaths(Source, Target, "Name, Due,".Split(',').ToList(), "Order");
            mapping.MapXPaths(Source, Target, 2, new List<string> { "Amount", "customer.Name", "Order.Name" });

            Assert.Equal(new[] { "Order.Name=value of Order.Name", "Order.Due=value of Order.Due", "Amount=value of Amount",
                "customer.Name=value of customer.Name" }, _written);
        }

        /// <summary>
        /// 047's data trigger maps its record's scope into the new case's start scope (every attribute but
        /// the key); 031 maps the user's stakeholder record into the attributes that refer to its entity.
        /// </summary>
        [Fact]
        public void AScopeGivesEveryAttributeButTheKeyAndARecordTheAttributesReferringToIt()
        {
            var mapping = LoanMapping();

            mapping.MapXPaths(Source, Target, 2);
            Assert.Equal(new[] { "Amount=value of Amount", "Customer=value of Customer" }, _written.OrderBy(w => w));

            _written.Clear();
            mapping.MapXPaths(new Fake<IBaseEntity>().On("getIdEnt", a => 1).On("getId", a => 7L).Object, Target, 2);
            Assert.Equal(new[] { "Customer=7" }, _written);
        }

        /// <summary>
        /// A scope's key values (@KeyValue.All) come from its log's key-value actions: a key set twice
        /// gives its latest value.
        /// </summary>
        [Fact]
        public void KeyValuesGiveTheLatestValueOfAKeySetTwice()
        {
            var values = InOperation(() =>
            {
                var log = PrireNor.PAL.historylog.HistoryLogManager.OverrideHistoryLog(new PrireNor.PAL.historylog.HistoryLog(5, EScopeType.CASE));
                log.add(new PrireNor.PALII.PrireNor.PAL.historylog.KeyValueAction("Color", "red", null));
                log.add(new PrireNor.PALII.PrireNor.PAL.historylog.KeyValueAction("Size", "L", null));
                log.add(new PrireNor.PALII.PrireNor.PAL.historylog.KeyValueAction("Color", "blue", "red"));
                return (System.Collections.Hashtable)new PrireNor.EntityManager.Entities.KeyValueContext(log)
                    .GetPropertyValue(PrireNor.EntityManager.Entities.KeyValueContext.AllKeyValues);
            });

            Assert.Equal("blue", values["Color"]);
            Assert.Equal("L", values["Size"]);
        }
    }
}

/*
 * Tests route DependencyLoader and QueryBuilder through a fake provider that records each SQL text
 * sent to RunQuery and answers with a copy of a prepared table. SQL is checked both by exact text
 * and by parsing it with the T-SQL parser, which must report no errors; the Oracle text is
 * compared only as strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.MD.Catalog.QueryLanguage;
using Prirenor.MD.Deployment;
using Prirenor.MD.PersistenceServices.Catalog;
using Prirenor.MD.PersistenceServices.Catalog.QueryLanguage;
using Prirenor.MD.PersistenceServices.Util;
using Xunit;
using Index = Prirenor.Catalog.Entities.Index;

namespace Prirenor.MD.PersistenceServices.Tests
{
    /// <summary>
    /// The catalog-2 queries of QueryBuilder (Properties/Resources): an object's tree and the references to it, which a
    /// delete reads before it runs, and the objects selected by index.
    /// </summary>
    public class CatalogDependencyQueriesTests
    {
        /// <summary>
        /// SQL texts in the order RunQuery received them; each test instance gets a new list.
        /// </summary>
        private readonly List<string> _sent = new List<string>();

        /// <summary>
        /// Fake&lt;IDataProvider&gt;.Create dispatches on the member name, with get_ names standing
        /// for property getters, and unknown members answer null; RunQuery takes the SQL as args[0]
        /// and the table name as args[1].
        /// </summary>
        private IDataProvider Provider(EProviderType type, DataTable answer)
        {
            return Fake<IDataProvider>.Create((name, args) =>
            {
                switch (name)
                {
                    case "get_ProviderType": return type;
                    case "get_Parameters": return new List<IParameter>();
                    case "RunQuery":
                        _sent.Add((string)args[0]);
                        var data = new DataSet();
                        // A copy is returned so every call gets a fresh table carrying the name
                        // the caller asked for, and the prepared table stays as built.
                        var table = answer.Copy();
                        table.TableName = (string)args[1];
                        data.Tables.Add(table);
                        return data;
                    default: return null;
                }
            }, out _);
        }

        private DependencyLoader Loader(IDataProvider provider)
        {
            // Every provider request returns the given provider, and every builder request returns
            // a new QueryBuilder built with null dependencies.
            var factory = new Fake<Prirenor.MD.Persistence.IDataProviderFactory>().On("GetDataProvider", a => provider).Object;
            var builders = new Fake<IQueryBuilderFactory>().On("GetInstance", a => new QueryBuilder(null, null, null)).Object;
            var environment = new Fake<IEnvironmentServices>().On("IsDevelopmentEnvironment", a => true).Object;
            return new DependencyLoader(factory, builders, environment, new Fake<IResolvePersistence>().Object);
        }

        // Deleting an object deletes its tree: the object and every descendant, read from the catalog.
        [Fact]
        public void AnObjectsTreeIsReadWithItsDescendants()
        {
            Guid form = Guid.NewGuid(), child = Guid.NewGuid();
            var rows = new DataTable();
            rows.Columns.Add("guidObject", typeof(Guid));
            rows.Columns.Add("guidObjectParent", typeof(Guid));
            rows.Columns.Add("objName", typeof(string));
            rows.Columns.Add("objType", typeof(int));
            // The form row has a null parent, which makes it the root, and the child row points at
            // the form; both rows are of type Form.
            rows.Rows.Add(form, DBNull.Value, "Main", (int)Objects.Form);
            rows.Rows.Add(child, form, "Grid", (int)Objects.Form);

            var tree = Loader(Provider(EProviderType.SqlServer, rows)).LoadTree(new[] { form });

            // The query starts from the requested ids and links each child row to a parent row
            // already in TREE.
            Assert.Contains("SELECT guidObject FROM BABIZAGICATALOG WHERE guidObject IN ('" + form + "')", _sent[0]);
            Assert.Contains("INNER JOIN TREE PARENT ON CHILD.guidObjectParent = PARENT.guidObject", _sent[0]);
            // Parsing with no errors shows the whole text is valid T-SQL.
            new TSql160Parser(false).Parse(new StringReader(_sent[0]), out IList<ParseError> errors);
            Assert.Empty(errors);
            // Parent ids follow the row order of the answer: DBNull becomes a null ParentId, and
            // the child gets the form's id.
            Assert.Equal(new Guid?[] { null, form }, tree.Select(o => o.ParentId));
            Assert.Equal("Grid", tree[1].Name);
        }

        [Theory]
        [InlineData(EProviderType.SqlServer)]
        [InlineData(EProviderType.Oracle)]
        public void TheReferencesToObjectsComeFromTheirReferrersInTheCatalog(EProviderType type)
        {
            Guid target = Guid.NewGuid(), referrer = Guid.NewGuid(), pointer = Guid.NewGuid();
            var rows = new DataTable();
            // The id columns hold strings, so the loader has to turn the referrer text back into a
            // Guid.
            rows.Columns.Add("guidPointer", typeof(string));
            rows.Columns.Add("guidObjectRef", typeof(string));
            rows.Columns.Add("guidObjectTarget", typeof(string));
            rows.Rows.Add(pointer.ToString(), referrer.ToString(), target.ToString());

            var references = Loader(Provider(type, rows)).GetReferencesToObjects(new[] { target });

            // Line breaks are dropped and the pieces joined with spaces, so only the words matter;
            // the text is the same for SQL Server and Oracle.
            Assert.Equal("SELECT REF.guidPointer, REF.guidObjectRef, REF.guidObjectTarget FROM BACATALOGREFERENCE REF INNER JOIN BABIZAGICATALOG OBJ ON OBJ.guidObject = REF.guidObjectRef WHERE REF.guidObjectTarget IN ('" + target + "')",
                string.Join(" ", _sent[0].Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)));
            Assert.Equal(referrer, references.Single().Referrer);
        }

        // Selecting by index on SQL Server is one batch: the indexed objects, then their references, then their tags.
        [Fact]
        public void ASelectByIndexIsOneBatchOfObjectsReferencesAndTags()
        {
            Guid application = Guid.NewGuid();
            var select = new Select
            {
                Items = new[] { new SelectItem { Indexes = new Index { Name = "Application", Ids = new[] { application.ToString() }, Includes = new[] { new IndexInclude { ObjectType = Objects.Entity } } } } }
            };

            // Only builds the text; nothing is sent to the provider, which would answer an empty
            // table anyway.
            string sql = new QueryBuilder(null, null, null).BuildSelectIndexesSql(select, Provider(EProviderType.SqlServer, new DataTable()), null);

            var script = (TSqlScript)new TSql160Parser(false).Parse(new StringReader(sql), out IList<ParseError> errors);
            Assert.Empty(errors);
            // The Entity include becomes an objType condition in parentheses, added with AND after
            // the index name and ids.
            Assert.Contains("WHERE IDX.name = 'Application' AND IDX.sourceGuid IN ('" + application + "') AND (  ( CAT.objType = " + (int)Objects.Entity + " )  )", sql);
            // Each SELECT's text is cut out by its parse-tree offsets, so the batch must hold
            // exactly three statements, in the order objects, references, tags.
            var selects = script.Batches.SelectMany(b => b.Statements).OfType<SelectStatement>().Select(s => sql.Substring(s.StartOffset, s.FragmentLength)).ToArray();
            Assert.Equal(3, selects.Length);
            Assert.StartsWith("SELECT CAT.* FROM BABIZAGICATALOG", selects[0]);
            Assert.StartsWith("SELECT REF.* FROM BACATALOGREFERENCE", selects[1]);
            Assert.StartsWith("SELECT TAG.* FROM vwBA_Catalog_BATAGVALUE", selects[2]);
        }

        [Fact]
        public void OnOracleTheIndexedObjectsAreSelectedByEachOfTheThreeStatements()
        {
            var select = new Select
            {
                Items = new[]
                {
                    new SelectItem { Indexes = new Index { Name = "Application", Ids = new[] { "a" } } },
                    new SelectItem { Indexes = new Index { Name = "Process", Ids = new[] { "b", "c" } } }
                }
            };

            // On Oracle the builder returns separate statements rather than one batch.
            string[] sentences = new QueryBuilder(null, null, null).BuildSelectIndexesOracle(select, Provider(EProviderType.Oracle, new DataTable()), null);

            // One sub-select per SelectItem, joined by UNION; several ids are quoted and
            // comma-separated, and items without includes get no type condition.
            string indexed = "SELECT CAT.guidObject FROM BABIZAGICATALOG CAT INNER JOIN BACATALOGINDEXEDOBJECTS IDX ON IDX.targetGuid = CAT.guidObject WHERE IDX.name = 'Application' AND IDX.sourceGuid IN ('a') UNION SELECT CAT.guidObject FROM BABIZAGICATALOG CAT INNER JOIN BACATALOGINDEXEDOBJECTS IDX ON IDX.targetGuid = CAT.guidObject WHERE IDX.name = 'Process' AND IDX.sourceGuid IN ('b', 'c')";
            // The same id sub-query is repeated inside each of the three statements.
            Assert.Equal(new[]
            {
                "SELECT CAT.* FROM BABIZAGICATALOG CAT WHERE CAT.guidObject IN (" + indexed + ")",
                "SELECT REF.* FROM BACATALOGREFERENCE REF WHERE REF.guidObjectRef IN (" + indexed + ")",
                "SELECT TAG.* FROM vwBA_Catalog_BATAGVALUE TAG WHERE TAG.taggedObject IN (" + indexed + ")"
            }, sentences.Select(s => string.Join(" ", s.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))));
        }
    }
}

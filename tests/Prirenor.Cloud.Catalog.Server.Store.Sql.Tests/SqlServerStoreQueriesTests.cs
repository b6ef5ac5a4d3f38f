/*
 * Drives SqlServerCatalogPersister against a scripted adapter that records every SQL text or
 * command it is sent, in call order, in _sent. The adapter answers reads with in-memory tables,
 * one-argument commands with null and scalars with 41. The Persister helper takes a real
 * CatalogConfiguration, forces the SQL Server provider and plants the adapter in the private
 * _dataAdapter field by reflection. Each test then checks the recorded SQL fragments and parameter
 * values together with the objects the persister built from the rows. One theory instead loads
 * every query text from the internal QueryFacade, for both query sets, and parses it as T-SQL.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Configuration;
using Prirenor.Cloud.Catalog.Common.Persistence;
using Prirenor.Cloud.Catalog.Common.Util;
using Xunit;
using EnvironmentType = Prirenor.Cloud.Catalog.Common.Enum.EnvironmentType;

namespace Prirenor.Cloud.Catalog.Server.Store.Sql.Tests
{
    /// <summary>
    /// The catalog store up to the database: the SQL Server store's queries (Resources/Queries and Queries_112) as the persister
    /// sends them, over a recording adapter that answers with in-memory rows.
    /// </summary>
    public class SqlServerStoreQueriesTests
    {
        /// <summary>
        /// The root is fixed rather than random so that the expected SQL fragments and the format
        /// arguments can quote the same value.
        /// </summary>
        private static readonly Guid Root = new Guid("a1b2c3d4-0000-4000-8000-000000000001");

        /// <summary>What the persister sent: the SQL (or procedure) text and its parameters, in call order.</summary>
        private readonly List<KeyValuePair<string, DatabaseQueryParameter[]>> _sent = new List<KeyValuePair<string, DatabaseQueryParameter[]>>();

        private SqlServerCatalogPersister Persister(CatalogConfiguration configuration, params DataTable[] rows)
        {
            // This is set on every configuration a test passes in, so the tests never have to set
            // the provider themselves.
            configuration.Provider = DatabaseProvider.SqlServer;
            var persister = new SqlServerCatalogPersister(configuration, CatalogObjectBuilder.ForServer(new CatalogObjectBuilder.Options { Threshold = 1000, DefaultEncoding = ContentEncoding.UTF8 }));
            var adapter = Fake<ISQLAdapter>.Create((name, args) =>
            {
                // Dispatches on the member name: schema lookups are answered without being
                // recorded, and every other call is logged before it answers.
                switch (name)
                {
                    case "GetTableSchema":
                        // Schema requests are answered by Schema, keyed by the requested table
                        // name.
                        return Schema(((string)args[0]));
                    case "ExecuteScalar":
                        _sent.Add(new KeyValuePair<string, DatabaseQueryParameter[]>((string)args[0], (DatabaseQueryParameter[])args[1]));
                        // The save and index tests expect 42 back from the persister, so they
                        // depend on this value.
                        return 41;
                    case "ExecuteQuery":
                        // Here the parameters sit third because args[1] is the row callback.
                        _sent.Add(new KeyValuePair<string, DatabaseQueryParameter[]>((string)args[0], (DatabaseQueryParameter[])args[2]));
                        return ((Delegate)args[1]).DynamicInvoke(Reader(rows));
                    default:
                        // Any other member is taken to receive an SQLCommand first. With no second
                        // argument it returns null; otherwise args[1] is the row callback and gets
                        // a reader.
                        var command = (SQLCommand)args[0];
                        _sent.Add(new KeyValuePair<string, DatabaseQueryParameter[]>(command.Text, command.Parameters.ToArray()));
                        return args.Length == 1 ? null : ((Delegate)args[1]).DynamicInvoke(Reader(rows));
                }
            }, out _);
            typeof(SqlServerCatalogPersister).GetField("_dataAdapter", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(persister, new Lazy<ISQLAdapter>(() => adapter));
            return persister;
        }

        private static IDataReader Reader(DataTable[] rows)
        {
            var set = new DataSet();
            // With no tables given, DefaultIfEmpty supplies one empty table, so the reader still
            // has a result set to hand the callback.
            foreach (var table in rows.DefaultIfEmpty(new DataTable()))
            {
                set.Tables.Add(table);
            }
            // Each table becomes its own result set, in the order the test passed them.
            return set.CreateDataReader();
        }

        private static DataTable Schema(string table)
        {
            var schema = new DataTable();
            // These are the column lists for the tag table and the index table, and the catalog
            // columns for any other name. Every column is typed object.
            string[] columns = table == "BATAGVALUE" ? new[] { "rootObject", "tagType", "tagName", "taggedObject", "value", "deleted" }
                : table == "BACATALOGINDEXEDOBJECTS" ? new[] { "rootObject", "name", "sourceGuid", "targetGuid", "deleted" }
                : new[] { "guidObject", "guidObjectParent", "objName", "objContent", "objType", "objTypeName", "deployOnParent", "modifiedDate", "modifiedByUser", "mtdVersion", "rootObject", "changeSetId", "objContentResolved", "deleted", "contentFormat" };
            foreach (var column in columns)
            {
                schema.Columns.Add(column, typeof(object));
            }
            return schema;
        }

        /// <summary>
        /// Builds a table from a comma-separated spec of "name Type" pairs such as "tagName
        /// System.String". Each pair needs exactly one space. Type.GetType resolves these System
        /// names without an assembly name because they live in the core library.
        /// </summary>
        private static DataTable Table(string columns, params object[][] rows)
        {
            var table = new DataTable();
            foreach (var column in columns.Split(','))
            {
                var parts = column.Trim().Split(' ');
                table.Columns.Add(parts[0], Type.GetType(parts[1]));
            }
            foreach (var row in rows)
            {
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>
        /// There are twelve columns in this order. The tree test lists its row values the same way,
        /// with isOverride and IsSystem given as text.
        /// </summary>
        private static readonly string HeaderColumns = "guidObject System.Guid, guidObjectParent System.Guid, objName System.String, objType System.Int32, objTypeName System.String, rootObject System.Guid, changeSetId System.Int32, deleted System.Boolean, deployOnParent System.Boolean, isOverride System.String, IsSystem System.String, mtdState System.Int32";

        // A client's tree synchronisation reads the objects changed after its changeset, then their tags and indexes.
        [Fact]
        public void ObjectTreeReadsTheChangedObjectsWithTheirTagsAndIndexes()
        {
            Guid form = Guid.NewGuid(), entity = Guid.NewGuid();
            // Form: deployOnParent is true, isOverride is "0" and there is no state. Entity:
            // isOverride is "1" and mtdState is 2, the values behind HasOverride and
            // IsInProduction below.
            var objects = Table(HeaderColumns,
                new object[] { form, Root, "Main", 7, "Form", Root, 42, false, true, "0", DBNull.Value, DBNull.Value },
                new object[] { entity, Root, "Customer", 5, "Entity", Root, 43, false, false, "1", DBNull.Value, 2 });
            var tags = Table("taggedObject System.Guid, tagName System.String, value System.String", new object[] { entity, "Table", "CUSTOMER" });
            // One index named Forms runs from the entity to the form, so the entity shows up as
            // the form's IndexedBy source.
            var indexes = Table("name System.String, sourceGuid System.Guid, targetGuid System.Guid", new object[] { "Forms", entity, form });

            // The three tables reach the persister as three result sets in the order objects,
            // tags, indexes. The call uses changeset 41 with a window of 0.
            var tree = Persister(new CatalogConfiguration(), objects, tags, indexes).GetObjectTree(Root.ToString(), 41, 0);

            // In the first query sent, deleted rows are dropped only when the client starts from
            // changeset 0, since a positive @changeSetId satisfies the OR.
            Assert.Contains("c.changeSetId > @changeSetId AND (ISNULL(c.deleted, 0) = 0 OR @changeSetId > 0)", _sent[0].Key);
            // The parameters are the root, the last changeset and the window, in that order.
            Assert.Equal(new object[] { Root, 41, 0 }, _sent[0].Value.Select(p => p.Value));
            // The keys follow the order of the rows.
            Assert.Equal(new[] { form, entity }, tree.Keys);
            Assert.True(tree[form].DeployOnParent);
            Assert.True(tree[entity].HasOverride);
            Assert.True(tree[entity].IsInProduction);
            Assert.Equal("CUSTOMER", tree[entity].Tags.Single(t => t.Name == "Table").Value);
            Assert.Equal(entity, tree[form].IndexedBy.Single().Source);
        }

        [Fact]
        public void AWindowOfChangesetsBoundsTheTree()
        {
            // From changeset 10 with a window of 5, only changesets 11 to 15 pass the bounds:
            // greater than 10 and at most 10 + 5.
            Persister(new CatalogConfiguration(), Table(HeaderColumns)).GetObjectTree(Root.ToString(), 10, 5);

            Assert.Contains("c.changeSetId > @changeSetId AND c.changeSetId <= @changeSetId + @numOfChangesets", _sent[0].Key);
        }

        /// <summary>
        /// Feeds the parse test once for each query set, with false and true as the use112 flag.
        /// </summary>
        public static IEnumerable<object[]> Structures()
        {
            yield return new object[] { false };
            yield return new object[] { true };
        }

        /// <summary>The text the persister puts in each query's placeholders.</summary>
        private static object[] FormatArguments(string query)
        {
            switch (query)
            {
                case "GetDependencyTree":
                case "GetDependencyTreeHeader":
                    // Both dependency queries get the same deployOnParent filter in their single
                    // placeholder.
                    return new object[] { " AND depSource.deployOnParent = 1 " };
                case "GetCatalogConflicts":
                    // The conflicts query's placeholder takes a quoted guid list; one quoted root
                    // guid fills it.
                    return new object[] { "'" + Root + "'" };
                case "GetReferencesWithObjName":
                    return new object[] { "vwBA_Catalog_CATALOGTARGETS" };
                default:
                    // SaveHistory and CreateHistoryTable: target, source, filter column.
                    return new object[] { "BABIZAGICATALOGHISTORY", "vwBA_Catalog_BABIZAGICATALOG ", "guidObject" };
            }
        }

        [Theory]
        [MemberData(nameof(Structures))]
        public void EveryQueryIsThereAndParsesAsTransactSql(bool use112)
        {
            var assembly = typeof(SqlServerCatalogPersister).Assembly;
            // QueryFacade is internal, so it is found by name and built through its non-public
            // constructor with the use112 flag.
            var facadeType = assembly.GetType("Prirenor.Cloud.Catalog.Server.Store.Sql.QueryFacade");
            var facade = Activator.CreateInstance(facadeType, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { use112 }, null);
            // Every non-public instance property of the facade is read as one query text, keyed by
            // property name.
            var texts = facadeType.GetProperties(BindingFlags.NonPublic | BindingFlags.Instance)
                .ToDictionary(p => p.Name, p => (string)p.GetValue(facade));
            // UpdateCloudContentResolved is read straight from the Queries resource and added so
            // that it is parsed with the rest.
            texts["UpdateCloudContentResolved"] = new ResourceManager("Prirenor.Cloud.Catalog.Server.Store.Sql.Resources.Queries", assembly).GetString("UpdateCloudContentResolved");

            // The names whose text is null are sorted, so the comparison below does not depend on
            // property order.
            var missing = texts.Where(t => t.Value == null).Select(t => t.Key).OrderBy(n => n);
            // The transaction-log queries are run by nothing and are not written.
            Assert.Equal(new[] { "GetTransactionLog", "InsertTransationLog", "UpdateTransactionLog" }, missing);

            // With false, the parser runs with QUOTED_IDENTIFIER off, so double-quoted text is
            // read as a string literal.
            var parser = new TSql160Parser(false);
            foreach (var text in texts.Where(t => t.Value != null))
            {
                // <GUIDS> is replaced before string.Format runs, and then {0}, {1} and {2} take
                // the FormatArguments. A placeholder index beyond the supplied arguments makes
                // Format throw, which fails the test.
                string sql = string.Format(text.Value.Replace("<GUIDS>", "'" + Root + "'"), FormatArguments(text.Key));
                parser.Parse(new StringReader(sql), out IList<ParseError> errors);
                // On failure the message names the query and gives each error's line, column and
                // text.
                Assert.True(errors.Count == 0, text.Key + ": " + string.Join("; ", errors.Select(e => e.Line + ":" + e.Column + " " + e.Message)));
                // The 11.2 structure reads the catalog and tags through the vwBA_Catalog3_ views.
                string[] otherViews = use112 ? new[] { "vwBA_Catalog_BABIZAGICATALOG", "vwBA_Catalog_BATAGVALUE" } : new[] { "vwBA_Catalog3_" };
                // This check runs on the raw text, not the formatted one, so the view name passed
                // as a history format argument does not trip it.
                Assert.False(otherViews.Any(text.Value.Contains), text.Key);
            }
        }

        [Fact]
        public void ConflictsAreTheSentObjectsChangedAfterTheClientsChangeset()
        {
            Guid a = Guid.NewGuid(), b = Guid.NewGuid();
            // Only a has a row; b is sent but has none, so just one conflict comes back.
            var rows = Table("guidObject System.Guid, objContentResolved System.Byte[], objContent System.Byte[], contentFormat System.Int32",
                new object[] { a, System.Text.Encoding.UTF8.GetBytes("{\"v\":2}"), DBNull.Value, (int)CatalogObjectBuilder.ContentPersistenceFormat.UTF8Text });

            // The client's changeset is 40.
            var conflicts = Persister(new CatalogConfiguration(), rows).GetCatalogConflicts(Root.ToString(), new List<Guid> { a, b }, 40);

            // The sent guids are inlined, quoted and in list order, at the end of the query rather
            // than passed as parameters.
            Assert.EndsWith("c.guidObject IN ('" + a + "','" + b + "')", _sent[0].Key);
            Assert.Equal(new object[] { Root, 40 }, _sent[0].Value.Select(p => p.Value));
            // The resolved content is decoded from its UTF-8 bytes, while objContent is DBNull
            // here.
            Assert.Equal("{\"v\":2}", conflicts.Single().Content);
        }

        // The references of an object's content, with their targets' names: the catalog of the root in the cloud, the
        // targets view (which also holds the system objects) on premises.
        [Theory]
        [InlineData(false, "LEFT JOIN BABIZAGICATALOG c")]
        [InlineData(true, "LEFT JOIN vwBA_Catalog_CATALOGTARGETS c")]
        public void ReferencesReadTheirTargetsNames(bool onPremises, string source)
        {
            Guid pointer = Guid.NewGuid(), referring = Guid.NewGuid(), target = Guid.NewGuid(), system = Guid.NewGuid();
            // The second reference's target has no name, so it comes back with a null ObjName but
            // is still listed.
            var rows = Table("guidPointer System.Guid, guidObjectRef System.Guid, guidObjectTarget System.Guid, objName System.String",
                new object[] { pointer, referring, target, "Customer" },
                new object[] { Guid.NewGuid(), referring, system, DBNull.Value });

            var references = Persister(new CatalogConfiguration { IsOnPremises = onPremises }, rows).GetReferencesWithObjName(new[] { referring }, Root);

            // IsOnPremises decides which source the targets' names are joined from.
            Assert.Contains(source + " ON c.guidObject = r.guidObjectTarget", _sent[0].Key);
            Assert.Equal(new[] { "Customer", null }, references.Select(r => r.ObjName));
            Assert.Equal(pointer, references[0].Pointer);
            Assert.Equal(target, references[0].ObjectTarget);
        }

        // Deleting in production: the overrides of the deleted objects go, then the root's changeset is kept in BAOVERRIDE.
        [Fact]
        public void AProductionSaveDeletesTheOverridesOfDeletedObjects()
        {
            // The object is deleted and has HasOverride set, which is the case whose override the
            // production save removes.
            var deleted = new CatalogObject { Id = Guid.NewGuid(), Name = "Old", Type = "Form", Deleted = true, HasOverride = true };
            var configuration = new CatalogConfiguration { IsOnPremises = true, Environment = EnvironmentType.Production };

            // No tables are passed, so every read gets one empty result set.
            int changeSet = Persister(configuration).SaveChangeSet(new List<CatalogObject> { deleted }, Root.ToString());

            Assert.Equal(42, changeSet);
            // texts[0] is not checked; the merge procedure comes second, then the delete, then the
            // insert.
            string[] texts = _sent.Select(s => s.Key).ToArray();
            Assert.Equal(StoredProceduresOnPremises.PrirenorCatalogMerge, texts[1]);
            // The <GUIDS> placeholder is replaced by the quoted ids of the deleted objects.
            Assert.StartsWith("DELETE FROM BAOVERRIDE WHERE guidObject IN ('" + deleted.Id + "');", texts[2]);
            Assert.DoesNotContain("<GUIDS>", texts[2]);
            Assert.Contains("INSERT INTO BAOVERRIDE", texts[3]);
        }

        // Index synchronisation rewrites the workspace's content, tags and indexes: in the catalog, or in production in
        // the overrides.
        [Theory]
        [InlineData(EnvironmentType.Development, "UPDATE BABIZAGICATALOG SET", "INSERT INTO BATAGVALUE")]
        [InlineData(EnvironmentType.Production, "UPDATE BAOVERRIDE SET", "INSERT INTO BAOVERRIDETAGVALUE")]
        public void IndexSynchronisationWritesWhereTheEnvironmentKeepsItsChanges(EnvironmentType environment, string update, string tags)
        {
            // One object carries one tag, so the tag table sent below has a single row.
            var obj = new CatalogObject { Id = Guid.NewGuid(), Tags = new List<CatalogObject.Tag> { new CatalogObject.Tag { Type = Guid.NewGuid(), Name = "Table", Value = "T" } } };
            var configuration = new CatalogConfiguration { IsOnPremises = true, Environment = environment };

            // The one-byte root content and format 2 are passed through as @RootContent and
            // @Format.
            int changeSet = Persister(configuration).SyncIndexes(new List<CatalogObject> { obj }, Root.ToString(), new byte[] { 1 }, 2);

            // The synchronisation statement is the last thing sent.
            var sync = _sent.Last();
            Assert.Equal(42, changeSet);
            Assert.Contains(update + " objContentResolved = @RootContent, contentFormat = @Format, changeSetId = @ChangesetId", sync.Key);
            Assert.Contains(tags, sync.Key);
            // The parameter names must come in exactly this order, and the first one carries the
            // tags as a DataTable.
            Assert.Equal(new[] { "@ObjectTags", "@ObjectIndexes", "@RootObject", "@ChangesetId", "@RootContent", "@Format" }, sync.Value.Select(p => p.Name));
            Assert.Single(((DataTable)sync.Value[0].Value).Rows);
        }

        [Fact]
        public void MetadataStateGivesEachObjectsStateAndChangesets()
        {
            var id = Guid.NewGuid();
            // The row gives mtdState 2, devChangesetId 43 and prodChangesetId 40, which are read
            // back in that order below.
            var rows = Table("guidObject System.Guid, mtdState System.Int32, devChangesetId System.Int32, prodChangesetId System.Int32", new object[] { id, 2, 43, 40 });

            var state = Persister(new CatalogConfiguration(), rows).GetMetadataState(Root, new List<Guid> { id });

            // The state query left-joins BAOVERRIDE to the catalog on the object id, so catalog
            // rows without an override are kept.
            Assert.Contains("LEFT JOIN BAOVERRIDE o ON o.guidObject = c.guidObject", _sent.Last().Key);
            Assert.Equal(new[] { 2, 43, 40 }, new[] { state[0].MetadataState, state[0].DevChangeSetId, state[0].ProdChangeSetId });
        }
    }
}

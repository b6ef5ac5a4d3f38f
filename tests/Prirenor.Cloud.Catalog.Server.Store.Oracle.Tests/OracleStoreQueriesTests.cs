/*
 * Runs the Oracle store's queries against a recording adapter instead of a database. Persister()
 * builds a persister with the chosen settings and puts a fake IOracleAdapter into its private lazy
 * field. Every command or SQL text sent through that adapter lands in _sent, and each reader is
 * fed from _answers or else an empty table. The tests check the texts sent and their order, the
 * parameter values and the mapped results. They also check that every query in the resource set
 * runs with its placeholders filled and its parameters in bind order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Configuration;
using Xunit;
using EnvironmentType = Prirenor.Cloud.Catalog.Common.Enum.EnvironmentType;

namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.Tests
{
    /// <summary>
    /// The catalog store up to the database: the Oracle store's queries (Resources/Queries and Queries_112) as the persister sends
    /// them, over a recording adapter. The adapter binds by position (BindByName is not set): a SQL statement takes
    /// one parameter per placeholder in the order they appear, a PL/SQL block one per distinct name.
    /// </summary>
    public class OracleStoreQueriesTests
    {
        private static readonly Guid Root = new Guid("a1b2c3d4-0000-4000-8000-000000000002");
        /// <summary>
        /// Two ids passed to every call that takes a list; the conflicts test expects both in the
        /// IN list.
        /// </summary>
        private static readonly List<Guid> Ids = new List<Guid> { Guid.NewGuid(), Guid.NewGuid() };

        /// <summary>
        /// xUnit creates a new instance for each test, so this list and the answer queue start
        /// empty in every test.
        /// </summary>
        private readonly List<OracleCommand> _sent = new List<OracleCommand>();
        /// <summary>
        /// Consumed in order, one table for each reader the persister asks for.
        /// </summary>
        private readonly Queue<DataTable> _answers = new Queue<DataTable>();

        private OracleCatalogPersister Persister(bool use112 = false, bool onPremises = false, EnvironmentType environment = EnvironmentType.Production)
        {
            var configuration = new CatalogConfiguration("Data Source=catalogdb;User Id=catalog;Password=secret")
            {
                Provider = DatabaseProvider.Oracle, UseTypesFromVersion_11_2 = use112, IsOnPremises = onPremises, Environment = environment
            };
            var persister = new OracleCatalogPersister(configuration, new CatalogObjectBuilder(new CatalogObjectBuilder.Options()));
            // The fake accepts two call shapes. If the first argument is an OracleCommand, it is
            // recorded as it is, and any second argument is a callback given the next reader.
            // Otherwise the first argument is SQL text, recorded as a Text command with the last
            // argument's parameters.
            var adapter = Fake<IOracleAdapter>.Create((name, args) =>
            {
                if (args[0] is OracleCommand command)
                {
                    _sent.Add(command);
                    // A command sent on its own, with no callback, returns null.
                    return args.Length == 1 ? null : ((Delegate)args[1]).DynamicInvoke(Answer());
                }
                _sent.Add(new OracleCommand { Type = CommandType.Text, Text = (string)args[0], Parameters = ((OracleQueryParameter[])args[args.Length - 1]).ToList() });
                // ExecuteQuery passes the next reader to its callback together with its own third
                // argument.
                if (name == "ExecuteQuery")
                {
                    ((Delegate)args[1]).DynamicInvoke(Answer(), args[2]);
                }
                // ExecuteScalar always returns 41m; every other call returns null.
                return name == "ExecuteScalar" ? (object)41m : null;
            }, out _);
            // Set before any query runs; the lazy just returns the fake.
            typeof(OracleCatalogPersister).GetField("_dataAdapter", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(persister, new Lazy<IOracleAdapter>(() => adapter));
            return persister;
        }

        /// <summary>The next queued rows, or no rows under every column the persister's readers look up.</summary>
        private IDataReader Answer()
        {
            // Queued tables are used first, in the order they were queued.
            if (_answers.Count > 0)
            {
                return _answers.Dequeue().CreateDataReader();
            }
            var empty = new DataTable();
            // String columns for every name the persister's readers look up, so any lookup finds
            // its column but no rows.
            foreach (var column in "guidObject guidParent hasReference tagType taggedObject tagName value name sourceGuid targetGuid mtdState devChangesetId prodChangesetId".Split(' '))
            {
                empty.Columns.Add(column, typeof(string));
            }
            return empty.CreateDataReader();
        }

        /// <summary>
        /// Columns come as comma-separated "name Type" pairs with full type names, for example
        /// "objType System.Int64"; rows are added as given.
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

        // A client's tree synchronisation: the changed objects' headers, then the tags and indexes of those objects.
        [Fact]
        public void ObjectTreeReadsHeadersThenTheirTagsAndIndexes()
        {
            Guid form = Guid.NewGuid(), entity = Guid.NewGuid();
            // The form has deployOnParent 1; the entity has isOverride "1", changeSetId 43 and an
            // mtdState.
            _answers.Enqueue(Table("guidObject System.String, guidObjectParent System.String, objName System.String, objType System.Int64, objTypeName System.String, rootObject System.String, changeSetId System.Int64, deleted System.Int16, deployOnParent System.Int16, isOverride System.String, IsSystem System.String, mtdState System.Decimal",
                new object[] { form.ToString(), Root.ToString(), "Main", 7L, "Form", Root.ToString(), 42L, (short)0, (short)1, "0", DBNull.Value, DBNull.Value },
                new object[] { entity.ToString(), Root.ToString(), "Customer", 5L, "Entity", Root.ToString(), 43L, (short)0, (short)0, "1", DBNull.Value, 2m }));
            _answers.Enqueue(Table("taggedObject System.String, tagName System.String, value System.String", new object[] { entity.ToString(), "Table", "CUSTOMER" }));
            _answers.Enqueue(Table("name System.String, sourceGuid System.String, targetGuid System.String", new object[] { "Forms", entity.ToString(), form.ToString() }));

            // Three commands are expected, and they use the three queued tables in order.
            var tree = Persister().GetObjectTree(Root.ToString(), 41, 0);

            Assert.Equal(3, _sent.Count);
            // The header query opens with a DUAL row carrying root and changeSetId as binds.
            Assert.StartsWith("WITH p AS (SELECT :rootObject AS root, :changeSetId AS cs FROM DUAL)", _sent[0].Text);
            Assert.Contains("FROM vwBA_Catalog_BATAGVALUE tg", _sent[1].Text);
            Assert.Contains("FROM BACATALOGINDEXEDOBJECTS i", _sent[2].Text);
            // The tags query receives the header ids as its second parameter: GuidSet items whose
            // GuidObject strings follow the header order.
            Assert.Equal(new[] { form.ToString(), entity.ToString() }, ((IEnumerable)_sent[1].Parameters[1].Value).Cast<UDTtypes.GuidSet>().Select(g => g.GuidObject));
            // The tree is keyed in the order the headers arrived.
            Assert.Equal(new[] { form, entity }, tree.Keys);
            // A short 1 in deployOnParent reads as true, and "1" in isOverride gives HasOverride.
            Assert.True(tree[form].DeployOnParent);
            Assert.True(tree[entity].HasOverride);
            Assert.Equal(43, tree[entity].ChangeSetId);
            Assert.Equal("CUSTOMER", tree[entity].Tags.Single().Value);
            // The index row points from the entity to the form, so it is recorded on the form as
            // IndexedBy.
            Assert.Equal(entity, tree[form].IndexedBy.Single().Source);
        }

        /// <summary>Every call of the persister that runs a query of the resources.</summary>
        private static readonly Dictionary<string, Action<OracleCatalogPersister>> Calls = new Dictionary<string, Action<OracleCatalogPersister>>
        {
            ["tree"] = p => p.GetObjectTree(Root.ToString(), 3, 0),
            ["split tree"] = p => p.GetObjectTree(Root.ToString(), 3, 5),
            ["tree by root"] = p => p.GetTreeByRoot(Root),
            ["content"] = p => p.GetObjectContent(Root.ToString(), Ids),
            ["expanded content"] = p => p.GetObjectContent(Root.ToString(), Ids, true),
            ["objects by ids"] = p => p.GetObjectsByIds(Root, Ids),
            ["objects by types"] = p => p.GetObjectsByTypes(new[] { "Form" }, Root),
            ["children"] = p => p.GetChildren(Ids, Root, true),
            ["children headers"] = p => p.GetChildrenHeaders(Ids, Root, false),
            ["direct children"] = p => p.GetDirectChildrenByType(Root, Ids[0], new List<string> { "Form" }),
            ["parents"] = p => p.GetParentsList(Ids, Root, ""),
            ["conflicts"] = p => p.GetCatalogConflicts(Root.ToString(), Ids, 1),
            ["metadata state"] = p => p.GetMetadataState(Root, Ids),
            ["content resolved"] = p => p.SaveContentResolved(new List<CatalogObject> { new CatalogObject { Id = Ids[0], Content = "{}" } }, Root.ToString()),
            ["references with names"] = p => p.GetReferencesWithObjName(Ids, Root),
            ["external references"] = p => p.GetExternalReferences(Ids, Root),
            ["external object references"] = p => p.GetExternalObjectReferences(Ids, Root),
            ["object references"] = p => p.GetObjectReferences(Ids, Root),
            ["can be deleted"] = p => p.CanBeDeleted(Ids, Root),
            ["validate references"] = p => p.ValidateReferences(new Dictionary<Guid, List<Guid>> { [Ids[0]] = Ids }, Root),
            ["dependencies"] = p => p.LoadCatalogDependencies(new[] { new CatalogObject { Id = Ids[0] } }, Root),
            ["history"] = p => p.SaveHistory(Ids, "guidObject", "vwBA_Catalog_BABIZAGICATALOG ", "BABIZAGICATALOGHISTORY", Root),
            ["index sync"] = p => p.SyncIndexes(new List<CatalogObject>(), Root.ToString(), new byte[] { 1 }, 2),
        };

        /// <summary>
        /// Theory data: false uses the Queries resource set, and true uses Queries_112.
        /// </summary>
        public static IEnumerable<object[]> Structures()
        {
            yield return new object[] { false };
            yield return new object[] { true };
        }

        [Theory]
        [MemberData(nameof(Structures))]
        public void EveryQueryBindsItsParametersInOrder(bool use112)
        {
            foreach (var call in Calls.Values)
            {
                // Each call gets a fresh persister, but all of them record into this test's _sent.
                call(Persister(use112));
            }
            // On premises the other index synchronisation and, with deleted overrides, their deletion run.
            var onPremises = Persister(use112, true, EnvironmentType.Development);
            onPremises.SyncIndexes(new List<CatalogObject>(), Root.ToString(), new byte[] { 1 }, 2);
            onPremises.SaveChangeSet(new List<CatalogObject> { new CatalogObject { Id = Ids[0], Deleted = true, HasOverride = true } }, Root.ToString());

            // Reads the resource set straight from the persister's assembly under the same base
            // name the persister uses, with the invariant culture.
            var resources = new ResourceManager("Prirenor.Cloud.Catalog.Server.Store.Oracle.Resources." + (use112 ? "Queries_112" : "Queries"), typeof(OracleCatalogPersister).Assembly)
                .GetResourceSet(CultureInfo.InvariantCulture, true, true).Cast<DictionaryEntry>().ToDictionary(e => (string)e.Key, e => (string)e.Value);
            // Each set is expected to hold 31 queries; a query added or removed changes this count
            // and must also be run by one of the calls above.
            Assert.Equal(31, resources.Count);
            foreach (var query in resources)
            {
                // The text before the first placeholder the persister fills in identifies the query.
                string start = query.Value.Split('{', '<')[0];
                var sent = _sent.Where(c => c.Text.StartsWith(start, StringComparison.Ordinal)).ToList();
                // On failure, the message names the resource key that no call ran.
                Assert.True(sent.Count > 0, query.Key + " was not run");
                foreach (var command in sent)
                {
                    // No format placeholder or <GUIDS> marker may be left in a text that was sent.
                    Assert.DoesNotContain("{", command.Text);
                    Assert.DoesNotContain("<GUIDS>", command.Text);
                    // Binding is by position, so the parameter names, without a leading '@', must
                    // equal the bind names in order.
                    Assert.Equal(command.Parameters.Select(p => p.Name.TrimStart('@')), Placeholders(command.Text));
                }
                // Queries_112 must not name either view in the first array, and Queries must not
                // name any view starting "vwBA_Catalog3_"; the key is reported on failure.
                Assert.False((use112 ? new[] { "vwBA_Catalog_BABIZAGICATALOG", "vwBA_Catalog_BATAGVALUE" } : new[] { "vwBA_Catalog3_" }).Any(query.Value.Contains), query.Key);
            }
        }

        /// <summary>The names the provider binds, in order: each placeholder of a statement, each distinct one of a block.</summary>
        private static IEnumerable<string> Placeholders(string sql)
        {
            // Quoted literals are emptied first so a ':name' inside a string is not counted; for
            // example "a = :id AND c = ':x'" gives ["id"].
            var names = Regex.Matches(Regex.Replace(sql, "'[^']*'", "''"), @":([A-Za-z][A-Za-z0-9_]*)").Cast<Match>().Select(m => m.Groups[1].Value);
            // A text starting with BEGIN or DECLARE, after any whitespace, is a PL/SQL block;
            // "BEGIN x := :a; y := :a; END;" gives ["a"].
            bool block = Regex.IsMatch(sql, @"^\s*(BEGIN|DECLARE)\b");
            return block ? names.Distinct().ToList() : names.ToList();
        }

        [Fact]
        public void ConflictsPutTheQuotedIdsInTheInList()
        {
            Persister().GetCatalogConflicts(Root.ToString(), Ids, 40);

            // The ids are written into the text as a quoted IN list, not bound; the only
            // parameters are the root and 40.
            Assert.EndsWith("c.guidObject IN ('" + Ids[0] + "','" + Ids[1] + "')", _sent[0].Text);
            Assert.Equal(new object[] { Root, 40 }, _sent[0].Parameters.Select(p => p.Value));
        }

        // On premises in the environment the persister writes overrides for, the index synchronisation writes the
        // workspace and its tags to the override tables.
        [Fact]
        public void IndexSynchronisationOfOverridesWritesTheOverrideTables()
        {
            // On premises in Development, the index synchronisation writes to the override tables.
            Persister(false, true, EnvironmentType.Development).SyncIndexes(new List<CatalogObject>(), Root.ToString(), new byte[] { 1 }, 2);

            // The synchronisation block is the last command sent.
            var sync = _sent.Last().Text;
            // Carriage returns are removed, so the check holds whichever line endings the resource
            // text has.
            Assert.StartsWith("BEGIN\nUPDATE BAOVERRIDE SET", sync.Replace("\r", ""));
            Assert.Contains("INSERT INTO BAOVERRIDETAGVALUE", sync);
        }
    }
}

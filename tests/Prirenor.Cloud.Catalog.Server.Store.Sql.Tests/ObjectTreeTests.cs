/*
 * Feeds SqlServerCatalogPersister.GetObjectTree an in-memory result of two objects, one of them
 * without a type name, plus a tag on each. It then checks that the tree keeps only the typed root
 * and the root's own tag. The configuration fake answers just three property getters and throws
 * for any other member. The adapter is planted in the private _dataAdapter field by reflection. A
 * renamed field or a new configuration read therefore makes this test fail before it reaches its
 * assertions.
 */
using System;
using System.Data;
using System.Reflection;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Configuration;
using Prirenor.Cloud.Catalog.Common.Configuration.Interface;
using Prirenor.Cloud.Catalog.Common.Persistence;
using Prirenor.Cloud.Catalog.Common.Util;
using Prirenor.Cloud.Catalog.Server.Store.Sql;
using Xunit;
using EnvironmentType = Prirenor.Cloud.Catalog.Common.Enum.EnvironmentType;

namespace Prirenor.Cloud.Catalog.Server.Store.Sql.Tests
{
    public class ObjectTreeTests
    {
        // An object whose type cannot be resolved is left out of the tree; its tags no longer abort the load.
        [Fact]
        public void ObjectTreeSkipsTagsOfObjectsWithoutType()
        {
            var root = Guid.NewGuid(); var untyped = Guid.NewGuid();
            var objects = new DataTable();
            foreach (var column in new[] { "guidObject", "guidObjectParent", "rootObject" }) objects.Columns.Add(column, typeof(Guid));
            foreach (var column in new[] { "objName", "objTypeName", "isOverride", "IsSystem" }) objects.Columns.Add(column, typeof(string));
            foreach (var column in new[] { "objType", "changeSetId", "mtdState" }) objects.Columns.Add(column, typeof(int));
            foreach (var column in new[] { "deleted", "deployOnParent" }) objects.Columns.Add(column, typeof(bool));
            // Rows.Add takes values in column order: the three guids, the four strings, the three
            // ints and the two bools. The root is its own rootObject and has no parent.
            objects.Rows.Add(root, DBNull.Value, root, "Root", "Workspace", "0", "0", 1, 7, 0, false, false);
            // The DBNull objTypeName is what leaves this object without a type, while it still
            // hangs under the root with objType 99.
            objects.Rows.Add(untyped, root, root, "Unknown", DBNull.Value, "0", "0", 99, 7, 0, false, false);
            var tags = new DataTable();
            tags.Columns.Add("taggedObject", typeof(Guid));
            tags.Columns.Add("tagName", typeof(string));
            tags.Columns.Add("value", typeof(string));
            tags.Rows.Add(root, "kind", "main");
            tags.Rows.Add(untyped, "kind", "other");
            // The reader made from this set returns the tables as consecutive result sets in the
            // order they were added, objects before tags.
            var rows = new DataSet();
            rows.Tables.Add(objects);
            rows.Tables.Add(tags);

            var configuration = Fake<ICatalogConfiguration>.Create((name, args) =>
            {
                switch (name)
                {
                    case "get_Provider": return DatabaseProvider.SqlServer;
                    case "get_UseTypesFromVersion_11_2": return false;
                    case "get_Environment": return EnvironmentType.Development;
                    default: throw new NotSupportedException(name);
                }
            }, out _);
            var persister = new SqlServerCatalogPersister(configuration, CatalogObjectBuilder.ForServer(new CatalogObjectBuilder.Options { Threshold = 1000, DefaultEncoding = ContentEncoding.UTF8 }));
            // Whatever member is called, the fake treats args[1] as the persister's row callback
            // and hands it a fresh reader over both tables.
            var adapter = Fake<ISQLAdapter>.Create((name, args) => ((Delegate)args[1]).DynamicInvoke(rows.CreateDataReader()), out _);
            typeof(SqlServerCatalogPersister).GetField("_dataAdapter", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(persister, new Lazy<ISQLAdapter>(() => adapter));

            var tree = persister.GetObjectTree(root.ToString(), 0, 0);

            Assert.Equal(new[] { root }, tree.Keys);
            Assert.Equal("main", Assert.Single(tree[root].Tags).Value);
        }
    }
}

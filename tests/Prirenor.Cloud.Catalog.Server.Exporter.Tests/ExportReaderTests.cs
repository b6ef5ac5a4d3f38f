/*
 * Tests the exporter's SQL round trip without a database. The first test puts a recording
 * ISQLAdapter into the Exporter's private lazy _dataAdapter field by reflection. That adapter
 * keeps each SQL text, checks the parameter names and passes an empty reader to the callback. The
 * other tests build DataTables with the column names the ExportReader methods read, then check how
 * the values are mapped. The checks include how a DBNull becomes either null or false.
 */
using System;
using System.Data;
using System.Text;
using Prirenor.Cloud.Catalog.Server.Exporter;
using Xunit;

namespace Prirenor.Cloud.Catalog.Server.Exporter.Tests
{
    /// <summary>
    /// Exporter.Export reads its query texts from ExporterResources and runs them on SQL Server; the
    /// first test keeps the statements it sends, the others run the readers it hands each result to.
    /// </summary>
    public class ExportReaderTests
    {
        // Export: objects and tags come from the given change set on, index entries and
        // references by root only; each statement takes the root and the change set as parameters.
        [Fact]
        public void Export_QueriesTheRootsObjectsTagsIndexesAndReferences()
        {
            var sent = new System.Collections.Generic.List<string>();
            // The fake gets the SQL text as its first argument, the per-result callback as the
            // second and the parameter array as the third. It calls the callback with an empty
            // reader, so Export finishes with no rows.
            var adapter = Fake<Prirenor.Cloud.Catalog.Server.Store.Sql.ISQLAdapter>.Create((name, args) =>
            {
                sent.Add((string)args[0]);
                Assert.Equal(new[] { "rootObject", "changeSetId" }, System.Array.ConvertAll((Prirenor.Cloud.Catalog.Common.Persistence.DatabaseQueryParameter[])args[2], p => p.Name));
                return ((Delegate)args[1]).DynamicInvoke(new DataTable().CreateDataReader());
            }, out _);
            // Built with null; the adapter is put into the private field afterwards, so nothing
            // ever connects.
            var exporter = new Exporter(null);
            // The field holds a Lazy of the adapter interface; the lazy's factory just returns the
            // fake.
            typeof(Exporter).GetField("_dataAdapter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(exporter, new Lazy<Prirenor.Cloud.Catalog.Server.Store.Sql.ISQLAdapter>(() => adapter));

            exporter.Export(Guid.NewGuid(), 5);

            // Four statements, in this order: objects, tags, then two statements filtered by root
            // (index entries and references).
            Assert.Equal(4, sent.Count);
            Assert.Contains("rdos.changeSetId >= (SELECT changeSetId FROM params)", sent[0]);
            Assert.Contains("gt.changeset >= (SELECT changeSetId FROM params)", sent[1]);
            // The last two statements filter on the target root only, with no change set condition
            // in the text.
            Assert.All(sent.GetRange(2, 2), sql => Assert.Contains("where oi.targetGuid = @rootObject", sql));
        }

        [Fact]
        public void GetObjectList_ReadsRowsAndDecodesStoredContent()
        {
            var table = new DataTable();
            // Each entry is "column:type", resolved as "System." plus the type; for example
            // "objContent:Byte[]" becomes System.Byte[].
            foreach (var c in new[] { "guidObject:Guid", "objName:String", "objContent:Byte[]", "objContentResolved:Byte[]", "objType:Int32",
                "guidObjectParent:Guid", "objTypeName:String", "deployOnParent:Boolean", "modifiedDate:DateTime", "modifiedByUser:String",
                "mtdVersion:Int32", "changeSetId:Int32", "rootObject:Guid", "deleted:Boolean", "contentFormat:Byte" })
            {
                // Splitting at the colon gives the name in p[0] and the type suffix in p[1].
                var p = c.Split(':');
                table.Columns.Add(p[0], Type.GetType("System." + p[1]));
            }
            var id = Guid.NewGuid();
            var root = Guid.NewGuid();
            // contentFormat 0: plain text; the reader decodes with default builder options (UTF-16).
            table.Rows.Add(id, "Customer", Encoding.Unicode.GetBytes("{\"a\":1}"), DBNull.Value, 5, DBNull.Value, "Entity", DBNull.Value,
                new DateTime(2020, 1, 2), DBNull.Value, DBNull.Value, 7, root, DBNull.Value, (byte)0);

            var list = ExportReader.GetObjectList(table.CreateDataReader());

            var o = Assert.Single(list);
            Assert.Equal(id, o.Id);
            Assert.Equal("{\"a\":1}", o.Content);
            Assert.Null(o.ContentResolved);
            Assert.Null(o.ParentId);
            Assert.Null(o.DeployOnParent);
            Assert.Equal(7, o.ChangesetId);
            // A DBNull in deleted reads as false, while ParentId and DeployOnParent stay null.
            Assert.Equal(false, o.Deleted);
        }

        [Fact]
        public void GetTagList_NullDeletedReadsAsFalse_IndexListKeepsNull()
        {
            var tags = new DataTable();
            tags.Columns.Add("deleted", typeof(bool)); tags.Columns.Add("tagType", typeof(Guid)); tags.Columns.Add("taggedObject", typeof(Guid));
            tags.Columns.Add("value", typeof(string)); tags.Columns.Add("rootObject", typeof(Guid)); tags.Columns.Add("tagName", typeof(string));
            tags.Rows.Add(DBNull.Value, Guid.NewGuid(), Guid.NewGuid(), "v", Guid.NewGuid(), "t");
            var indexes = new DataTable();
            indexes.Columns.Add("deleted", typeof(bool)); indexes.Columns.Add("name", typeof(string)); indexes.Columns.Add("sourceGuid", typeof(Guid));
            indexes.Columns.Add("targetGuid", typeof(Guid)); indexes.Columns.Add("rootObject", typeof(Guid));
            indexes.Rows.Add(DBNull.Value, "n", Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());

            // The same DBNull in the deleted column becomes false through the tag reader.
            Assert.Equal(false, Assert.Single(ExportReader.GetTagList(tags.CreateDataReader())).Deleted);
            // Through the index reader, that same DBNull stays null.
            Assert.Null(Assert.Single(ExportReader.GetIndexList(indexes.CreateDataReader())).Deleted);
        }
    }
}

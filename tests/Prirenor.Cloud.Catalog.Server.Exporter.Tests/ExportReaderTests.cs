using System;
using System.Data;
using System.Text;
using Prirenor.Cloud.Catalog.Server.Exporter;
using Xunit;

namespace Prirenor.Cloud.Catalog.Server.Exporter.Tests
{
    /// <summary>
    /// Exporter.Export itself needs SQL Server and its query texts from ExporterResources.resx,
    /// which is not in the tree; these tests run the readers Export hands each result set to.
    /// </summary>
    public class ExportReaderTests
    {
        [Fact]
        public void GetObjectList_ReadsRowsAndDecodesStoredContent()
        {
            var table = new DataTable();
            foreach (var c in new[] { "guidObject:Guid", "objName:String", "objContent:Byte[]", "objContentResolved:Byte[]", "objType:Int32",
                "guidObjectParent:Guid", "objTypeName:String", "deployOnParent:Boolean", "modifiedDate:DateTime", "modifiedByUser:String",
                "mtdVersion:Int32", "changeSetId:Int32", "rootObject:Guid", "deleted:Boolean", "contentFormat:Byte" })
            {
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

            Assert.Equal(false, Assert.Single(ExportReader.GetTagList(tags.CreateDataReader())).Deleted);
            Assert.Null(Assert.Single(ExportReader.GetIndexList(indexes.CreateDataReader())).Deleted);
        }
    }
}

/*
 * Turns catalog objects into two DataTables shaped for the system catalog and tag value tables,
 * for bulk loading into an Oracle database. GetCatalogDataTable adds one row per object, with its
 * content as UTF-16 big-endian bytes and fixed audit values. GetTagsDataTable adds one row per tag
 * across all objects. Both stamp every row with the root object Guid passed in.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;
using Prirenor.Catalog;

namespace Prirenor.MD.PersistenceServices.Catalog.SystemMetadata.ConverterCatalogObjects
{
    internal class OracleConverterCatalogObjectsToDataTable : IConverterCatalogObjectsToDataTable
    {
        public DataTable GetCatalogDataTable(List<CatalogObject> catalogObjects, System.Guid rootObject)
        {
            DataTable catalogDataTable = CreateCatalogDatabaseStructure();
            foreach (var catalogObject in catalogObjects)
            {
                // BigEndianUnicode writes two bytes per UTF-16 unit, high byte first, so "{}"
                // becomes 00 7B 00 7D; a null Content makes GetBytes throw ArgumentNullException.
                byte[] content = System.Text.Encoding.BigEndianUnicode.GetBytes(catalogObject.Content);
                // Values are positional and must match the column order in
                // CreateCatalogDatabaseStructure. Type fills both objType and objTypeName, the
                // date is local time, and the modifying user is always "Upgrader".
                catalogDataTable.Rows.Add(
                    catalogObject.Id,
                    catalogObject.ParentId,
                    catalogObject.Name,
                    content,
                    catalogObject.Type,
                    catalogObject.Type,
                    catalogObject.DeployOnParent,
                    System.DateTime.Now,
                    "Upgrader",
                    catalogObject.Version,
                    rootObject,
                    -1,
                    null,
                    0,
                    false);
            }
            return catalogDataTable;
        }

        public DataTable GetTagsDataTable(List<CatalogObject> catalogObjects, System.Guid rootObject)
        {
            DataTable tagsDataTable = CreateTagValueDatabaseStructure();
            catalogObjects.ForEach(catalogObject =>
            {
                // The root Guid is written lower-case as text, and an object with no tags adds no
                // rows, so an input with no tags at all gives an empty table.
                catalogObject.Tags.ForEach(index => tagsDataTable.Rows.Add(rootObject.ToString().ToLower(), index.TagType, index.IndexName, index.ObjectId, index.Value, 0));
            });
            return tagsDataTable;
        }

        /// <summary>
        /// Fifteen columns whose order GetCatalogDataTable relies on; adding, removing or
        /// reordering one needs the same change to the row values there.
        /// </summary>
        private DataTable CreateCatalogDatabaseStructure()
        {
            return new DataTable()
            {
                Columns = {
                                {"guidObject"      , typeof(string)},
                                new DataColumn() { AllowDBNull = true, ColumnName = "guidObjectParent", DataType = typeof(string) },
                                {"objName"         , typeof(string)},
                                new DataColumn() { AllowDBNull = true, ColumnName = "objContent"      , DataType = typeof(byte[]) },
                                {"objType"         , typeof(int)   },
                                {"objTypeName"     , typeof(string)},
                                {"deployOnParent"  , typeof(bool)  },
                                new DataColumn() { AllowDBNull = true, ColumnName = "modifiedDate"    , DataType = typeof(System.DateTime) },
                                new DataColumn() { AllowDBNull = true, ColumnName = "modifiedByUser"  , DataType = typeof(string) },
                                {"mtdVersion"      , typeof(int)   },
                                {"rootObject"      , typeof(string) },
                                new DataColumn() { AllowDBNull = true, ColumnName = "changeSetId"    , DataType = typeof(int) },
                                new DataColumn() { AllowDBNull = true, ColumnName = "objContentResolved" , DataType = typeof(byte[]) },
                                {"deleted"      , typeof(bool)   },
                                {"contentFormat"      , typeof(short)   }
                           }
            };
        }

        /// <summary>
        /// Six columns matched by position to the values GetTagsDataTable adds.
        /// </summary>
        private DataTable CreateTagValueDatabaseStructure()
        {
            return new DataTable()
            {
                Columns = {
                                {"rootObject"      , typeof(string)},
                                {"tagType"         , typeof(string)},
                                {"tagName"         , typeof(string)},
                                {"taggedObject"    , typeof(string)},
                                new DataColumn() { AllowDBNull = true, ColumnName = "value"           , DataType = typeof(string) },
                                {"deleted"         , typeof(bool)  }
                           }
            };
        }
    }
}

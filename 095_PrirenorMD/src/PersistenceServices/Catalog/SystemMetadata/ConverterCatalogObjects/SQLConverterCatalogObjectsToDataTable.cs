/*
 * Turns catalog records into two DataTables for bulk loading: one row per object for the catalog
 * table, and one row per tag entry for the tags table. Both public methods delegate to private
 * builders. Each builder first creates the column layout and then adds rows by position, stamping
 * the given root object id on every row.
 */
namespace Prirenor.MD.PersistenceServices.Catalog.SystemMetadata.ConverterCatalogObjects
{
    #region Usings

    using Prirenor.Catalog;
    using Prirenor.Catalog.Entities;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;
#endregion

/// <summary>
/// Used to build the Datatable with the correct structure to be integrated in the new Metadata database.
/// </summary>
internal class SQLConverterCatalogObjectsToDataTable : IConverterCatalogObjectsToDataTable
{
    private Lazy<string> _rootObject;
        /// <summary>
        /// rootObject is written unchanged into every row. An empty list yields a table with
        /// columns and no rows.
        /// </summary>
        public DataTable GetCatalogDataTable(List<CatalogObject> catalogObjects, Guid rootObject)
        {
            return GetCatalog3DataTable(catalogObjects, rootObject);
        }

        public DataTable GetTagsDataTable(List<CatalogObject> catalogObjects, Guid rootObject)
        {
            return GetCatalog3TagsDataTable(catalogObjects, rootObject);
        }
        private DataTable CreateCatalog3DatabaseStructure()
        {
            // Rows.Add maps values by position, so this column order must match the argument order
            // in GetCatalog3DataTable.
            DataTable table = new DataTable
            {
                Columns =
                    {
                        { "guidObject", typeof (Guid) },
                        new DataColumn { AllowDBNull = true, ColumnName = "guidObjectParent", DataType = typeof(Guid) },
                        { "objName", typeof (string) },
                        new DataColumn { AllowDBNull = true, ColumnName = "objContent", DataType = typeof(byte[]) },
                        { "objType", typeof (int) },
                        { "objTypeName", typeof (string) },
                        { "deployOnParent", typeof (bool) },
                        new DataColumn { AllowDBNull = true, ColumnName = "modifiedDate", DataType = typeof(DateTime) },
                        new DataColumn { AllowDBNull = true, ColumnName = "modifiedByUser", DataType = typeof(String) },
                        { "mtdVersion", typeof(int) },
                        { "rootObject", typeof(Guid) },
                        { "changeSetId", typeof(int) },
                        new DataColumn { AllowDBNull = true, ColumnName = "objectContentResolved", DataType = typeof(byte[]) },
                        { "deleted", typeof(bool) },
                        { "contentFormat", typeof(short) }
                    }
            };

            return table;
        }
        private DataTable GetCatalog3DataTable(List<CatalogObject> catalogObjects, Guid rootObject)
        {
            DataTable result = CreateCatalog3DatabaseStructure();

            foreach (var row in catalogObjects)
            {
                // Content is stored as UTF-16 bytes through Encoding.Unicode, so "ab" becomes four
                // bytes, and a null Content makes GetBytes throw ArgumentNullException. Type fills
                // both objType and objTypeName, and modifiedDate takes the current local time. The
                // change set, resolved content, deleted and format columns get fixed values.
                result.Rows.Add(
                    row.Id,
                    row.ParentId,
                    row.Name,
                    Encoding.Unicode.GetBytes(row.Content),
                    row.Type,
                    row.Type,
                    row.DeployOnParent,
                    DateTime.Now,
                    row.ModifiedByUser,
                    row.Version,
                    rootObject,
                    -1,
                    DBNull.Value,
                    false,
                    0);
            }

            return result;
        }


        private DataTable GetCatalog3TagsDataTable(List<CatalogObject> catalogObjects, Guid rootObject)
        {
            // Each entry in every object's Tags list becomes one row, in object order and then tag
            // order. Objects with no tags add nothing.
            var tagsDataTable = CreateCatalog3TagsDatabaseStructure();

            catalogObjects.ForEach(catalogObject =>
            {
                catalogObject.Tags.ForEach(index =>
                {
                    // The row uses the tag entry's own ObjectId rather than the owning record's
                    // Id, and the deleted column receives 0.
                    tagsDataTable.Rows.Add(rootObject, index.TagType, index.IndexName, index.ObjectId, index.Value, 0);
                });
            });

            return tagsDataTable;
        }

        private DataTable CreateCatalog3TagsDatabaseStructure()
        {
            // This column order matches the positional values added in GetCatalog3TagsDataTable.
            DataTable tagsDataTable = new DataTable
            {
                Columns =
                    {
                        { "rootObject", typeof (Guid) },
                        { "tagType", typeof (Guid) },
                        { "tagName", typeof (string) },
                        { "taggedObject", typeof (Guid) },
                        new DataColumn { AllowDBNull = true, ColumnName = "value", DataType = typeof(string) },
                        { "deleted", typeof(bool) }
                    }
            };

            return tagsDataTable;
        }
    }
}

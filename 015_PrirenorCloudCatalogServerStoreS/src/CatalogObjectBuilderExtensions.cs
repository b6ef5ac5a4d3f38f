/*
 * Turns the rows of a data reader into CatalogObject instances keyed by id. Column ordinals are
 * looked up once, on the first row. The five core columns are required; the others are optional
 * and found through Ordinal. Each optional field falls back to null, false or DateTime.MinValue
 * when its column is absent. Content bytes are decoded by the builder's GetContentFromBytes, using
 * the row's contentFormat, and the serializer argument decides whether the text goes to Content or
 * is parsed into ContentAsJson.
 */
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Configuration;
using Prirenor.Cloud.Catalog.Common.Util;
using ServiceStack.Text;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Prirenor.Cloud.Catalog.Server.Store.Sql
{
    /// <summary>
    /// SQL Server readers of the catalog object builder that the persister needs beyond the common ones.
    /// </summary>
    internal static class CatalogObjectBuilderExtensions
    {
        /// <summary>
        /// Reads the rows like FromDataReaderToDictionary and, in addition, marks each object as in
        /// production when isInProduction is true or when the row's mtdState says so. Rows whose type
        /// cannot be resolved are skipped; a duplicate id makes Dictionary.Add throw.
        /// </summary>
        internal static Dictionary<Guid, CatalogObject> FromDataReaderToDictionaryAsLocal(this CatalogObjectBuilder catalogObjectBuilder, IDataReader reader, CatalogObjectBuilder.ContentTypeSerializer serializer, DatabaseProvider provider, bool isInProduction)
        {
            var result = new Dictionary<Guid, CatalogObject>();
            // The ordinals stay null until the first row is read, and optional ones stay null when
            // their column is absent; idColumn also marks whether the lookup has run.
            int? idColumn = null, typeColumn = null, typeNameColumn = null, parentColumn = null, nameColumn = null;
            int? contentColumn = null, contentExpandedColumn = null, contentFormatColumn = null, tagColumn = null;
            int? isOverrideColumn = null, deployOnParentColumn = null, modifiedDateColumn = null, modifiedByUserColumn = null, mtdStateColumn = null;

            while (reader.Read())
            {
                // An empty reader never reaches this block and yields an empty dictionary.
                if (idColumn == null)
                {
                    // GetOrdinal throws when one of these required columns is missing.
                    idColumn = reader.GetOrdinal("guidObject");
                    typeColumn = reader.GetOrdinal("objType");
                    typeNameColumn = reader.GetOrdinal("objTypeName");
                    parentColumn = reader.GetOrdinal("guidObjectParent");
                    nameColumn = reader.GetOrdinal("objName");
                    contentColumn = Ordinal(reader, "objContentResolved");
                    contentExpandedColumn = Ordinal(reader, "objContent");
                    // contentFormat is required only when a content column exists, so
                    // contentFormatColumn.Value is read only in that case.
                    contentFormatColumn = contentColumn != null || contentExpandedColumn != null ? reader.GetOrdinal("contentFormat") : (int?)null;
                    tagColumn = Ordinal(reader, "taggedObject");
                    isOverrideColumn = Ordinal(reader, "isOverride");
                    deployOnParentColumn = Ordinal(reader, "deployOnParent");
                    modifiedDateColumn = Ordinal(reader, "modifiedDate");
                    modifiedByUserColumn = Ordinal(reader, "modifiedByUser");
                    mtdStateColumn = Ordinal(reader, "mtdState");
                }

                // The type name stored in the row wins. Otherwise the numeric objType is resolved
                // through objectDefinitionManager, when one is set.
                var type = reader.IsDBNull(typeNameColumn.Value) ? null : reader.GetString(typeNameColumn.Value);
                if (type == null && catalogObjectBuilder.objectDefinitionManager != null)
                {
                    type = catalogObjectBuilder.objectDefinitionManager.GetDefinitionName(reader.GetInt32(typeColumn.Value));
                }

                // Rows with no resolvable type produce no entry at all.
                if (type == null)
                {
                    continue;
                }

                var id = reader.GetGuid(idColumn.Value);
                // Null when objContentResolved is absent or holds DB null, which is what lets the
                // tag columns below be read.
                var content = contentColumn != null ? ReadContent(catalogObjectBuilder, reader, provider, contentColumn.Value, contentFormatColumn.Value) : null;
                var tags = new List<CatalogObject.Tag>();
                // As in the common readers, the columns after taggedObject are tags only when no content was read.
                if (tagColumn != null && content == null)
                {
                    // Every column after taggedObject, up to the last, becomes a tag named after
                    // that column. With columns taggedObject, Owner and Area, a row gives tags
                    // Owner and Area, and a DB null value becomes "" through DBNull's ToString.
                    for (int col = tagColumn.Value + 1; col < reader.FieldCount; col++)
                    {
                        tags.Add(new CatalogObject.Tag { Name = reader.GetName(col), Value = reader.GetValue(col).ToString(), ObjectId = id });
                    }
                }

                // Format is always Text, whatever contentFormat holds, and Tags is null when none
                // were read. HasOverride compares the value's string form with "1", so a numeric 1
                // counts but a boolean true, whose string is "True", does not. When isInProduction
                // is true, mtdState is not read at all.
                result.Add(id, new CatalogObject
                {
                    Id = id,
                    ParentId = reader.IsDBNull(parentColumn.Value) ? (Guid?)null : reader.GetGuid(parentColumn.Value),
                    Name = reader.GetString(nameColumn.Value),
                    Type = type,
                    TypeId = reader.GetInt32(typeColumn.Value),
                    Content = serializer == CatalogObjectBuilder.ContentTypeSerializer.Text ? content : null,
                    ContentAsJson = serializer == CatalogObjectBuilder.ContentTypeSerializer.Json ? JsonSerializer.DeserializeFromString<JsonObject>(content) : null,
                    ContentWithReferences = contentExpandedColumn != null ? ReadContent(catalogObjectBuilder, reader, provider, contentExpandedColumn.Value, contentFormatColumn.Value) : null,
                    Format = CatalogObject.ContentFormat.Text,
                    Tags = tags.Any() ? tags : null,
                    HasOverride = isOverrideColumn != null && !reader.IsDBNull(isOverrideColumn.Value) && Convert.ToString(reader.GetValue(isOverrideColumn.Value)) == "1",
                    DeployOnParent = deployOnParentColumn != null && !reader.IsDBNull(deployOnParentColumn.Value) && reader.GetBoolean(deployOnParentColumn.Value),
                    ModifiedDate = modifiedDateColumn != null ? reader.GetDateTime(modifiedDateColumn.Value) : DateTime.MinValue,
                    ModifiedByUser = modifiedByUserColumn != null && !reader.IsDBNull(modifiedByUserColumn.Value) ? reader.GetString(modifiedByUserColumn.Value) : null,
                    IsInProduction = isInProduction || (mtdStateColumn != null && !reader.IsDBNull(mtdStateColumn.Value) && DeploymentServices.CalculatePropertyIsInProduction(Convert.ToInt32(reader.GetValue(mtdStateColumn.Value))))
                });
            }

            return result;
        }

        private static int? Ordinal(IDataReader reader, string column)
        {
            // Returns null instead of throwing when the column is absent.
            return reader.ColumnExists(column) ? reader.GetOrdinal(column) : (int?)null;
        }

        private static string ReadContent(CatalogObjectBuilder catalogObjectBuilder, IDataReader reader, DatabaseProvider provider, int contentColumn, int contentFormatColumn)
        {
            // DB null content gives null, and contentFormat is then not read.
            if (reader.IsDBNull(contentColumn))
            {
                return null;
            }

            // The stored contentFormat integer is cast to ContentPersistenceFormat and passed,
            // with the raw bytes, to GetContentFromBytes.
            var format = (CatalogObjectBuilder.ContentPersistenceFormat)Convert.ToInt32(reader[contentFormatColumn]);
            return catalogObjectBuilder.GetContentFromBytes((byte[])reader[contentColumn], format, provider, true);
        }
    }
}

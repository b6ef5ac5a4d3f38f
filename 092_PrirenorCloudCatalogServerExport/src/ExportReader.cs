/*
 * Turns the rows of four export queries into lists of catalog objects, index entries, references
 * and tags, one list item per row. Each public method moves its data reader forward until Read
 * returns false and looks every column up by name. Column order in the result set therefore does
 * not matter, but the column names must match. Object rows also carry stored content bytes, which
 * are decoded into text through the catalog object builder before they go into the list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Configuration;

namespace Prirenor.Cloud.Catalog.Server.Exporter
{
    public class ExportReader
    {
        /// <summary>
        /// Consumes every remaining row of the reader, and a result with no rows yields an empty
        /// list rather than null. The reader is not closed here.
        /// </summary>
        public static List<ExportImportObject> GetObjectList(IDataReader dataReader)
        {
            var list  = new List<ExportImportObject>();

            while (dataReader.Read())
            {
                // Some columns are read without an IsDBNull check and must hold a value on every
                // row: guidObject, objName, objTypeName, modifiedDate, rootObject and
                // contentFormat. The other columns map a database null to null, except deleted,
                // which becomes false. Both content columns are decoded with the same
                // contentFormat byte of the row, so raw and resolved content are read as one
                // format.
                list.Add(new ExportImportObject
                {
                    Id = dataReader.GetGuid(dataReader.GetOrdinal("guidObject")),
                    Name = dataReader.GetString(dataReader.GetOrdinal("objName")),
                    Content = dataReader.IsDBNull(dataReader.GetOrdinal("objContent"))
                        ? null
                        : GetContentFromBytes((byte[]) dataReader.GetValue(dataReader.GetOrdinal("objContent")), dataReader.GetByte(dataReader.GetOrdinal("contentFormat")), dontUseBase64: false),

                    ContentResolved = dataReader.IsDBNull(dataReader.GetOrdinal("objContentResolved"))
                        ? null
                        : GetContentFromBytes((byte[])dataReader.GetValue(dataReader.GetOrdinal("objContentResolved")), dataReader.GetByte(dataReader.GetOrdinal("contentFormat")), dontUseBase64: false ),
                    ObjectType = dataReader.IsDBNull(dataReader.GetOrdinal("objType"))
                        ? (int?) null
                        : dataReader.GetInt32(dataReader.GetOrdinal("objType")),
                    ParentId = dataReader.IsDBNull(dataReader.GetOrdinal("guidObjectParent"))
                        ? (Guid?)null
                        : dataReader.GetGuid(dataReader.GetOrdinal("guidObjectParent")),
                    ObjectTypeName = dataReader.GetString(dataReader.GetOrdinal("objTypeName")),
                    DeployOnParent = dataReader.IsDBNull(dataReader.GetOrdinal("deployOnParent"))
                        ? (bool?)null
                        : dataReader.GetBoolean(dataReader.GetOrdinal("deployOnParent")),
                    ModifiedDate = dataReader.GetDateTime(dataReader.GetOrdinal("modifiedDate")),
                    ModifiedByUser = dataReader.IsDBNull(dataReader.GetOrdinal("modifiedByUser"))
                        ? null
                        : dataReader.GetString(dataReader.GetOrdinal("modifiedByUser")),
                    MetadataVersion = dataReader.IsDBNull(dataReader.GetOrdinal("mtdVersion"))
                        ? (int?)null
                        : dataReader.GetInt32(dataReader.GetOrdinal("mtdVersion")),
                    ChangesetId = dataReader.IsDBNull(dataReader.GetOrdinal("changeSetId"))
                        ? (int?)null
                        : dataReader.GetInt32(dataReader.GetOrdinal("changeSetId")),
                    RootObject = dataReader.GetGuid(dataReader.GetOrdinal("rootObject")),
                    Deleted = !dataReader.IsDBNull(dataReader.GetOrdinal("deleted"))
                        ? dataReader.GetBoolean(dataReader.GetOrdinal("deleted"))
                        : false,
                    ContentFormat = dataReader.GetByte(dataReader.GetOrdinal("contentFormat"))
                });
            }

            return list;
        }

        public static List<ExportImportIndex> GetIndexList(IDataReader dataReader)
        {
            var list = new List<ExportImportIndex>();

            while (dataReader.Read())
            {
                // Unlike object and tag rows, a null deleted column stays null here, so consumers
                // see three states: true, false or unknown. The name and the three GUID columns
                // are read without a null check.
                list.Add(new ExportImportIndex
                {
                    Deleted = dataReader.IsDBNull(dataReader.GetOrdinal("deleted"))
                        ? (bool?)null
                        : dataReader.GetBoolean(dataReader.GetOrdinal("deleted")),
                    Name = dataReader.GetString(dataReader.GetOrdinal("name")),
                    Source = dataReader.GetGuid(dataReader.GetOrdinal("sourceGuid")),
                    Target = dataReader.GetGuid(dataReader.GetOrdinal("targetGuid")),
                    RootObject = dataReader.GetGuid(dataReader.GetOrdinal("rootObject"))
                });
            }

            return list;
        }

        public static List<ExportImportReference> GetReferenceList(IDataReader dataReader)
        {
            var list = new List<ExportImportReference>();

            while (dataReader.Read())
            {
                // Every GUID column is read without a null check. Only deleted may be null, and it
                // is kept as null rather than given a default.
                list.Add(new ExportImportReference
                {
                    RootObject = dataReader.GetGuid(dataReader.GetOrdinal("rootObject")),
                    Pointer = dataReader.GetGuid(dataReader.GetOrdinal("guidPointer")),
                    ObjectRef = dataReader.GetGuid(dataReader.GetOrdinal("guidObjectRef")),
                    ObjectTarget = dataReader.GetGuid(dataReader.GetOrdinal("guidObjectTarget")),
                    Deleted = dataReader.IsDBNull(dataReader.GetOrdinal("deleted"))
                        ? (bool?)null
                        : dataReader.GetBoolean(dataReader.GetOrdinal("deleted"))
                });
            }

            return list;
        }

        public static List<ExportImportTag> GetTagList(IDataReader dataReader)
        {
            var list = new List<ExportImportTag>();

            while (dataReader.Read())
            {
                // As with objects, a null deleted column becomes false. The value and tagName
                // columns are read as strings without a null check, so they must be non-null on
                // every row.
                list.Add(new ExportImportTag
                {
                    Deleted = !dataReader.IsDBNull(dataReader.GetOrdinal("deleted"))
                        ? dataReader.GetBoolean(dataReader.GetOrdinal("deleted"))
                        : false,
                    TagType = dataReader.GetGuid(dataReader.GetOrdinal("tagType")),
                    TaggedObject = dataReader.GetGuid(dataReader.GetOrdinal("taggedObject")),
                    Value = dataReader.GetString(dataReader.GetOrdinal("value")),
                    RootObject = dataReader.GetGuid(dataReader.GetOrdinal("rootObject")),
                    TagName = dataReader.GetString(dataReader.GetOrdinal("tagName"))
                });
            }

            return list;
        }

        /// <summary>
        /// Decodes the stored content of one column. The format byte is cast straight to
        /// ContentPersistenceFormat, and C# does no range check on such casts, so an unknown byte
        /// reaches the builder as an unnamed enum value. A new builder is created for each call,
        /// with default options and SQL Server as the provider. The dontUseBase64 argument is
        /// passed through, and every caller here passes false.
        /// </summary>
        private static string GetContentFromBytes(byte[] bytes, byte formatByte, bool dontUseBase64 = false)
        {
            var format = (CatalogObjectBuilder.ContentPersistenceFormat) formatByte;

            return CatalogObjectBuilder.ForServer(new CatalogObjectBuilder.Options()).GetContentFromBytes(bytes, format, DatabaseProvider.SqlServer, dontUseBase64);
        }
    }
}

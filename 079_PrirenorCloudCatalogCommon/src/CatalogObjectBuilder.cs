/*
 * Maps catalog objects between storage rows, JSON and CatalogObject instances, and converts their
 * content between strings and stored bytes. Rows arrive as DataRow or IDataReader; the reader
 * methods look up column ordinals from the first row and reuse them for every later row, and
 * optional columns fall back to false, null or defaults. Stored content uses one of four
 * ContentPersistenceFormat values, plain text or LZ4 in UTF-8 or Unicode, and the row's
 * contentFormat value decides how it is decoded; compressed bytes can instead be handed back as
 * Base64 with a matching ContentFormat label, which GetContentFromJson later reverses. Options fix
 * the environment, encoding, compression threshold and Base64 behaviour, and an
 * ObjectDefinitionManager, when present, fills in type names, type ids and tag ids missing from
 * the input.
 */
namespace Prirenor.Cloud.Catalog.Common
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Prirenor.Cloud.Catalog.Common.Compression;
    using Prirenor.Cloud.Catalog.Common.Configuration;
    using Prirenor.Cloud.Catalog.Common.ObjectDefinition;
    using Prirenor.Cloud.Catalog.Common.Util;

    using ServiceStack.Text;

    /// <summary>
    /// Instances hold no state beyond their options and optional ObjectDefinitionManager, so one
    /// instance serves every call made with the same settings.
    /// </summary>
    public class CatalogObjectBuilder
    {
        /// <summary>
        /// Chooses which CatalogObject property receives row content: Text fills Content with the
        /// decoded string, and Json parses that same string into ContentAsJson.
        /// </summary>
        public enum ContentTypeSerializer
        {
            Text,
            Json,
            /// <summary>
            /// The content stays in its resolved-references form only: neither Content nor ContentAsJson is filled.
            /// </summary>
            ByteArray,
        }

        /// <summary>
        /// Chooses how FromJsonObject reads the content field: Text takes it through
        /// Get&lt;string&gt;, and Json takes it through GetUnescaped.
        /// </summary>
        public enum ContentTypeDeserializer
        {
            Text,
            Json,
        }

        /// <summary>
        /// Environment decides between LOCAL, where content is a string column, and SERVER, where
        /// content is a byte column decoded with a per-row format.
        /// </summary>
        internal Options options;
        /// <summary>
        /// Null for the server builder and for the public constructor; every lookup checks for null
        /// first, so type names, type ids and tag ids then come only from the input.
        /// </summary>
        internal ObjectDefinitionManager objectDefinitionManager;
        /// <summary>
        /// Hold the first instances built by ForClient and ForServer; later calls return these
        /// unchanged.
        /// </summary>
        private static CatalogObjectBuilder _clientInstance;
        private static CatalogObjectBuilder serverInstance;

        /// <summary>
        /// LOCAL_CONTENT_COLUMN and SERVER_EXPANDED_CONTENT_COLUMN hold the same column name.
        /// Locally it is a string column with the content; on the server it is a byte column read
        /// as ContentWithReferences.
        /// </summary>
        internal const string LOCAL_CONTENT_COLUMN = "objContent";
        /// <summary>
        /// Server byte column with resolved content; on SERVER, FromDataRow reads it as the main
        /// content.
        /// </summary>
        internal const string SERVER_RESOLVED_CONTENT_COLUMN = "objContentResolved";
        internal const string SERVER_EXPANDED_CONTENT_COLUMN = "objContent";
        private const string SELECT_TAG_VALUE_COLUMN = "tagValue";
        
        /// <summary>
        /// Column names read from DataRows and readers. Reader methods call GetOrdinal on their
        /// required names when the first row arrives, so each of those names must exist in the
        /// result.
        /// </summary>
        internal const string ID_COLUMN = "guidObject";
        internal const string PARENTID_COLUMN = "guidObjectParent";
        internal const string NAME_COLUMN = "objName";
        internal const string TYPE_COLUMN = "objType";
        internal const string TYPE_NAME_COLUMN = "objTypeName";
        internal const string ROOT_COLUMN = "rootObject";
        internal const string CHANGESET_COLUMN = "changeSetId";
        internal const string MODIFIED_DATE_COLUMN = "modifiedDate";
        internal const string MODIFIED_BY_USER_COLUMN = "modifiedByUser";
        internal const string DEPLOY_ON_PARENT_COLUMN = "deployOnParent";
        internal const string CONTENT_FORMAT_COLUMN = "contentFormat";
        internal const string SYNCHRONIZED_COLUMN = "synchronized";
        internal const string DELETED_COLUMN = "deleted";
        internal const string IS_OVERRIDE_COLUMN = "isOverride";
        internal const string IS_SYSTEM_COLUMN = "IsSystem";
        internal const string MTD_STATE_COLUMN = "mtdState";
        internal const string IS_IN_PRODUCTION = "isInProduction";
        
        /// <summary>
        /// Tag and index result columns. In a combined object row, every column after taggedObject
        /// is read as a pivoted tag named after its column.
        /// </summary>
        internal const string TAGGED_OBJECT_COLUMN = "taggedObject";
        internal const string TAG_NAME_COLUMN = "tagName";
        internal const string TAG_VALUE_COLUMN = "value";
        
        /// <summary>
        /// The same "name" key is also used as the JSON key for object, tag and index names in
        /// FromJsonObject and in the list deserializers.
        /// </summary>
        internal const string INDEX_NAME_COLUMN = "name";
        internal const string INDEX_SOURCE_COLUMN = "sourceGuid";
        internal const string INDEX_TARGET_COLUMN = "targetGuid";
        
        /// <summary>
        /// Used only by the factories, and the only constructor that stores an
        /// ObjectDefinitionManager.
        /// </summary>
        private CatalogObjectBuilder(Options _options, ObjectDefinitionManager objectDefinitionManager)
        {
            this.options = _options;
            this.objectDefinitionManager = objectDefinitionManager;
        }
        
        /// <summary>
        /// Leaves objectDefinitionManager null and does not touch Environment in the given options.
        /// </summary>
        public CatalogObjectBuilder(Options _options)
        {
            this.options = _options;
        }

        /// <summary>
        /// The first call builds the client builder with LOCAL options, other options left at their
        /// field defaults. Later calls return that builder and ignore the manager they pass.
        /// </summary>
        internal static CatalogObjectBuilder ForClient(ObjectDefinitionManager objectDefinitionManager)
        {
            return _clientInstance ?? (_clientInstance = new CatalogObjectBuilder(new Options { Environment = Environment.LOCAL }, objectDefinitionManager));
        }
        
        /// <summary>
        /// The first call sets the caller's own options object to SERVER and keeps a builder made
        /// without an ObjectDefinitionManager. Later calls return that builder and leave their
        /// options argument untouched.
        /// </summary>
        public static CatalogObjectBuilder ForServer(Options options)
        {
            if (serverInstance != null)
            {
                return serverInstance;
            }

            options.Environment = Environment.SERVER;
            serverInstance = new CatalogObjectBuilder(options, null);
            return serverInstance;
        }
        
        /// <summary>
        /// Builds a full object from a DataRow. On LOCAL, objContent is read as a plain string and
        /// Format is Text. On SERVER, objContentResolved is decoded with the row's contentFormat,
        /// and objContent is decoded into ContentWithReferences.
        /// </summary>
        internal CatalogObject FromDataRow(DataRow r, ContentTypeSerializer serializerType)
        {
            var objectId = r.Field<Guid>(ID_COLUMN);
            var contentColumn = this.options.Environment == Environment.LOCAL ? LOCAL_CONTENT_COLUMN : SERVER_RESOLVED_CONTENT_COLUMN;

            // contentFormat is read only on SERVER; elsewhere format stays null, and
            // GetContentFromDataRow returns before using it on LOCAL.
            var format = this.options.Environment != Environment.SERVER ? (ContentPersistenceFormat?)null : (ContentPersistenceFormat)Convert.ToInt32(r[CONTENT_FORMAT_COLUMN]);
            bool existsContentColumn = this.ExistsColumn(r, contentColumn);
            string content = existsContentColumn ? this.GetContentFromDataRow(r, contentColumn, format) : null;
            string expandedContent = this.options.Environment == Environment.SERVER && this.ExistsColumn(r, SERVER_EXPANDED_CONTENT_COLUMN) ? this.GetContentFromDataRow(r, SERVER_EXPANDED_CONTENT_COLUMN, format) : null;

            var tags = new List<CatalogObject.Tag>();

            // Pivoted tag columns are read only when the row has no content column, so a row
            // supplies either content or tags.
            if (!existsContentColumn && this.ExistsColumn(r, TAGGED_OBJECT_COLUMN))
            {
                tags = ReadDataTagFromDataRow(r, objectId);
            }

            // A stored type name wins. When it is null or empty and a manager is present, the name
            // is looked up from the numeric type id; without a manager the type stays as read.
            var type = r[TYPE_NAME_COLUMN] != DBNull.Value ? r.Field<string>(TYPE_NAME_COLUMN) : null;
            if (string.IsNullOrEmpty(type) && this.objectDefinitionManager != null)
            {
                type = r[TYPE_COLUMN] != DBNull.Value ? this.objectDefinitionManager.GetDefinitionName(r.Field<int>(TYPE_COLUMN)) : null;
            }

            // ChangeSetId is 0 when the result has no changeSetId column, and 1 when the column
            // exists but holds null.
            var changeSetId = 0;
            if (this.ExistsColumn(r, CHANGESET_COLUMN))
            {
                changeSetId = r[CHANGESET_COLUMN] != DBNull.Value ? r.Field<int>(CHANGESET_COLUMN) : 1;
            }

            // On SERVER, Format comes from GetContentFormat using the row's stored format. Null
            // boolean columns read as false, and Tags is null rather than empty when no pivoted
            // tag columns were found.
            return new CatalogObject
            {
                Id = objectId,
                ParentId = r.Field<Guid?>(PARENTID_COLUMN),
                Name = r.Table.Columns.Contains(NAME_COLUMN) ? r.Field<string>(NAME_COLUMN) : null,
                Content = serializerType == ContentTypeSerializer.Text ? content : null,
                ContentAsJson = serializerType == ContentTypeSerializer.Json ? JsonSerializer.DeserializeFromString<JsonObject>(content) : null,
                ContentWithReferences = expandedContent,
                Format = this.options.Environment == Environment.LOCAL ? CatalogObject.ContentFormat.Text : this.GetContentFormat((ContentPersistenceFormat)format, serializerType),
                Type = type,
                TypeId = r[TYPE_COLUMN] == DBNull.Value ? null : (int?)r.Field<int>(TYPE_COLUMN),
                DeployOnParent = r[DEPLOY_ON_PARENT_COLUMN] != DBNull.Value ? r.Field<bool>(DEPLOY_ON_PARENT_COLUMN) : false,
                ModifiedDate = !r.Table.Columns.Contains(MODIFIED_DATE_COLUMN) ? null : r.Field<DateTime?>(MODIFIED_DATE_COLUMN),
                ModifiedByUser = r.Table.Columns.Contains(MODIFIED_BY_USER_COLUMN) ? r.Field<string>(MODIFIED_BY_USER_COLUMN) : null,
                Synchronized = r[SYNCHRONIZED_COLUMN] != DBNull.Value ? r.Field<bool>(SYNCHRONIZED_COLUMN) : false,
                Deleted = r[DELETED_COLUMN] != DBNull.Value ? r.Field<bool>(DELETED_COLUMN) : false,
                HasOverride = r[IS_OVERRIDE_COLUMN] != DBNull.Value ? r.Field<bool>(IS_OVERRIDE_COLUMN) : false,
                IsSystem = r[IS_SYSTEM_COLUMN] != DBNull.Value ? r.Field<bool>(IS_SYSTEM_COLUMN) : false,
                IsInProduction = r[IS_IN_PRODUCTION] != DBNull.Value ? r.Field<bool>(IS_IN_PRODUCTION) : false,
                ChangeSetId = changeSetId,
                Tags = tags.Any() ? tags : null,
            };
        }

        /// <summary>
        /// Builds one tag from a row of the tag result, reading only the three tag columns.
        /// </summary>
        internal CatalogObject.Tag TagFromDataRow(DataRow r, ContentTypeSerializer serializerType)
        {
            return new CatalogObject.Tag
            {
                Name = r.Field<string>(TAG_NAME_COLUMN),
                Value = r.Field<string>(TAG_VALUE_COLUMN), 
                ObjectId = r.Field<Guid>(TAGGED_OBJECT_COLUMN)
            };
        }
        
        /// <summary>
        /// ObjectId is the index target and Source its source. This is the same mapping
        /// BuilIndexFromDataReader uses, so an index attaches to the object it points at.
        /// </summary>
        internal CatalogObject.Index IndexFromDataRow(DataRow r, ContentTypeSerializer serializerType)
        {
            return new CatalogObject.Index
            {
                ObjectId = r.Field<Guid>(INDEX_TARGET_COLUMN),
                Name = r.Field<string>(INDEX_NAME_COLUMN),
                Source = r.Field<Guid>(INDEX_SOURCE_COLUMN)
            };
        }
        
        /// <summary>
        /// Header-only counterpart of FromDataRow: no content, tags or changeset are read, and
        /// RootObject is filled instead. The type name follows the same name-then-id rule.
        /// </summary>
        internal CatalogObject FromDataRowJustHeader(DataRow r)
        {
            var type = r[TYPE_NAME_COLUMN] != DBNull.Value ? r.Field<string>(TYPE_NAME_COLUMN) : null;
            if (string.IsNullOrEmpty(type) && this.objectDefinitionManager != null)
            {
                type = r[TYPE_COLUMN] != DBNull.Value ? this.objectDefinitionManager.GetDefinitionName(r.Field<int>(TYPE_COLUMN)) : null;
            }

            return new CatalogObject
            {
                Id = r.Field<Guid>(ID_COLUMN),
                ParentId = r.Field<Guid?>(PARENTID_COLUMN),
                Name = r.Table.Columns.Contains(NAME_COLUMN) ? r.Field<string>(NAME_COLUMN) : null,
                Type = type,
                TypeId = r[TYPE_COLUMN] == DBNull.Value ? null : (int?)r.Field<int>(TYPE_COLUMN),
                RootObject = r.Field<Guid?>(ROOT_COLUMN),
                DeployOnParent = r[DEPLOY_ON_PARENT_COLUMN] != DBNull.Value ? r.Field<bool>(DEPLOY_ON_PARENT_COLUMN) : false,
                ModifiedDate = !r.Table.Columns.Contains(MODIFIED_DATE_COLUMN) ? null : r.Field<DateTime?>(MODIFIED_DATE_COLUMN),
                ModifiedByUser = r.Table.Columns.Contains(MODIFIED_BY_USER_COLUMN) ? r.Field<string>(MODIFIED_BY_USER_COLUMN) : null,
                Synchronized = r[SYNCHRONIZED_COLUMN] != DBNull.Value ? r.Field<bool>(SYNCHRONIZED_COLUMN) : false,
                Deleted = r[DELETED_COLUMN] != DBNull.Value ? r.Field<bool>(DELETED_COLUMN) : false,
                HasOverride = r[IS_OVERRIDE_COLUMN] != DBNull.Value ? r.Field<bool>(IS_OVERRIDE_COLUMN) : false,
                IsSystem = r[IS_SYSTEM_COLUMN] != DBNull.Value ? r.Field<bool>(IS_SYSTEM_COLUMN) : false,
                IsInProduction = r[IS_IN_PRODUCTION] != DBNull.Value ? r.Field<bool>(IS_IN_PRODUCTION) : false,
            };
        }
        
        /// <summary>
        /// As FromJsonObject; with validateObjType the object's type must be one of the object
        /// definitions (GetDefinitionId throws for an unknown name).
        /// </summary>
        internal CatalogObject FromJsonObject(JsonObject o, ContentTypeSerializer serializerType, bool deserializingClientChangeset, ContentTypeDeserializer contentType, bool validateObjType)
        {
            var catalogObject = FromJsonObject(o, serializerType, deserializingClientChangeset, contentType);
            if (validateObjType && this.objectDefinitionManager != null)
            {
                // The returned id is discarded; the call is made only so that an unknown type name
                // raises.
                this.objectDefinitionManager.GetDefinitionId(catalogObject.Type);
            }
            return catalogObject;
        }

        /// <summary>
        /// Reads one object from JSON. A client changeset carries text in "content", and any other
        /// source carries it in "contentAsString"; ContentAsJson always reads "content". Absent
        /// boolean keys give false, and present ones go through bool.Parse, which throws on
        /// anything but true or false.
        /// </summary>
        internal CatalogObject FromJsonObject(JsonObject o, ContentTypeSerializer serializerType, bool deserializingClientChangeset = false, ContentTypeDeserializer contentType = ContentTypeDeserializer.Text)
        {
            var jsonContentField = deserializingClientChangeset ? "content" : "contentAsString";
            
            // The JSON contentFormat label becomes Format, except for client changesets, which are
            // labelled Text. GetContentFromJson still reads the label itself to decide whether to
            // decompress.
            var format = o.Get<CatalogObject.ContentFormat>(CONTENT_FORMAT_COLUMN);
            var typeName = o.Get<string>("type");
            // A typeId reading as 0, together with a type name and a manager, is replaced by the
            // manager's id for that name. Otherwise a null or absent typeId gives null and any
            // other value is kept. Example: {type:"T", typeId:0} with a manager gives
            // GetDefinitionId("T"); without a manager it keeps 0.
            var typeId = o.Get<int>("typeId") == 0 && typeName != null && this.objectDefinitionManager != null ? this.objectDefinitionManager.GetDefinitionId(typeName) : (o["typeId"] == null ? (int?)null : o.Get<int>("typeId"));
            
            // An explicit deleted or updateContent key wins. Without one, the action key decides:
            // "delete" sets Deleted, and "updateContent" sets UpdateContent.
            return new CatalogObject
            {
                Id = o.Get<Guid>("id"),
                ParentId = o["parentId"] == null ? (Guid?)null : o.Get<Guid>("parentId"),
                Name = o.Get(INDEX_NAME_COLUMN),
                Type = typeName,
                TypeId = typeId,
                Content = serializerType == ContentTypeSerializer.Text ? this.GetContentFromJson(o, jsonContentField, contentType) : null,
                ContentAsJson = serializerType == ContentTypeSerializer.Json ? o.Get<JsonObject>("content") : null,
                ContentWithReferences = o["contentExpanded"] != null ? o.Get<string>("contentExpanded") : null,
                Format = deserializingClientChangeset ? CatalogObject.ContentFormat.Text : format,
                DeployOnParent = o.Get(DEPLOY_ON_PARENT_COLUMN) != null && bool.Parse(o.Get(DEPLOY_ON_PARENT_COLUMN)),
                ModifiedByUser = o.Get(MODIFIED_BY_USER_COLUMN),
                Deleted = o.Get(DELETED_COLUMN) != null ? bool.Parse(o.Get(DELETED_COLUMN)) : o.Get("action") == "delete",
                RootObject = o[ROOT_COLUMN] == null ? (Guid?)null : o.Get<Guid>(ROOT_COLUMN),
                ChangeSetId = o.Get<int>(CHANGESET_COLUMN),
                Tags = DeserializeTagList(typeName, o.ArrayObjects("tags")),
                IndexedBy = DeserializeIndexList(o.ArrayObjects("indexedBy")),
                UpdateContent = o.Get("updateContent") != null ? bool.Parse(o.Get("updateContent")) : o.Get("action") == "updateContent",
                HasOverride = o.Get("hasOverride") != null && bool.Parse(o.Get("hasOverride")),
                IsSystem = o.Get("isSystem") != null && bool.Parse(o.Get("isSystem")),
                IsInProduction = o.Get(IS_IN_PRODUCTION) != null && bool.Parse(o.Get(IS_IN_PRODUCTION)),
            };
        }
        
        /// <summary>
        /// Reads only the id and content of every row. Resolved content fills Content, decoded with
        /// the row format, and may come back as Base64 of the compressed bytes. When resolved
        /// content is null, objContent fills ContentWithReferences and Format stays Text.
        /// </summary>
        internal List<CatalogObject> FromDataReaderJustContent(IDataReader reader, DatabaseProvider provider)
        {
            var list = new List<CatalogObject>();
            int? objectIdOrdinal = null;

            int? serverResolvedContentOrdinal = null;
            int? objContentOrdinal = null;
            int? formatOrdinal = null;

            while (reader.Read())
            {
                // Ordinals are looked up on the first row and reused; an empty result skips the
                // lookup and returns an empty list. All four columns must exist.
                if (objectIdOrdinal == null)
                {
                    objectIdOrdinal = reader.GetOrdinal(ID_COLUMN);
                    serverResolvedContentOrdinal = reader.GetOrdinal(SERVER_RESOLVED_CONTENT_COLUMN);
                    objContentOrdinal = reader.GetOrdinal(LOCAL_CONTENT_COLUMN);
                    formatOrdinal = reader.GetOrdinal(CONTENT_FORMAT_COLUMN);
                }

                string content = null;
                string expandedContent = null;
                var contentFormat = CatalogObject.ContentFormat.Text;
                
                // Resolved content takes priority; objContent is read only when objContentResolved
                // is null in this row.
                if (!reader.IsDBNull(serverResolvedContentOrdinal.Value))
                {
                    var bytes = (byte[])reader[serverResolvedContentOrdinal.Value];
                    var format = (ContentPersistenceFormat)(Convert.ToInt32(reader[formatOrdinal.Value]));
                    content = this.GetContentFromBytes(bytes, format, provider);
                    // The label is set together with the content, so a Base64 string is marked as
                    // Base64 LZ4 for GetContentFromJson to reverse.
                    contentFormat = this.ResolveContentformat(format);
                }
                else if (!reader.IsDBNull(objContentOrdinal.Value))
                {
                    var bytes = (byte[]) reader[objContentOrdinal.Value];
                    var format = (ContentPersistenceFormat) (Convert.ToInt32(reader[formatOrdinal.Value]));
                    expandedContent = this.GetContentFromBytes(bytes, format, provider);
                }

                list.Add(new CatalogObject
                {
                    Id = reader.GetGuid(objectIdOrdinal.Value),
                    Content = content,
                    ContentWithReferences = expandedContent,
                    Format = contentFormat,
                });
            }

            return list;
        }
        
        /// <summary>
        /// Builds one header object per row. isInProduction true marks every object as in
        /// production.
        /// </summary>
        internal List<CatalogObject> BuildHeaderFromDataReader(IDataReader reader, bool isInProduction)
        {
            var list = new List<CatalogObject>();

            int? idColumn = null;
            int? typeColumn = null;
            int? typeNameColumn = null;
            int? parentColumn = null;
            int? nameColumn = null;
            int? rootColumn = null;
            int? changesetIdColumn = null;
            int? deletedColumn = null;
            int? deployOnParentColumn = null;
            int? isOverrideColumn = null;
            int? isSystemColumn = null;
            int? mtdStateColumn = null;
            
            while (reader.Read())
            {
                // All twelve header columns are looked up once, from the first row, and each must
                // exist in the result.
                if (idColumn == null)
                {
                    idColumn = reader.GetOrdinal(ID_COLUMN);
                    typeColumn = reader.GetOrdinal(TYPE_COLUMN);
                    typeNameColumn = reader.GetOrdinal(TYPE_NAME_COLUMN);
                    parentColumn = reader.GetOrdinal(PARENTID_COLUMN);
                    nameColumn = reader.GetOrdinal(NAME_COLUMN);
                    rootColumn = reader.GetOrdinal(ROOT_COLUMN);
                    changesetIdColumn = reader.GetOrdinal(CHANGESET_COLUMN);
                    deletedColumn = reader.GetOrdinal(DELETED_COLUMN);
                    deployOnParentColumn = reader.GetOrdinal(DEPLOY_ON_PARENT_COLUMN);
                    isOverrideColumn = reader.GetOrdinal(IS_OVERRIDE_COLUMN);
                    isSystemColumn = reader.GetOrdinal(IS_SYSTEM_COLUMN);
                    mtdStateColumn = reader.GetOrdinal(MTD_STATE_COLUMN);
                }

                // Nulls from rows whose type name cannot be resolved are added as they are, so the
                // list can hold null entries; BuildObjectTreeFromDataReader leaves them out.
                list.Add(this.GetCatalogObjectsFromReaderJustHeader(reader, isInProduction, typeNameColumn.Value, typeColumn.Value, idColumn.Value, parentColumn.Value, nameColumn.Value, rootColumn.Value, changesetIdColumn.Value, deletedColumn.Value, deployOnParentColumn.Value, isOverrideColumn.Value, isSystemColumn.Value, mtdStateColumn.Value));
            }
            
            return list;
        }

        /// <summary>
        /// Reads consecutive result sets: the first holds objects, the second holds tags, and every
        /// later one holds indexes. Tags and indexes are attached by ObjectId, and those whose
        /// object was not added from the first set are skipped.
        /// </summary>
        internal Dictionary<Guid, CatalogObject> BuildObjectTreeFromDataReader(IDataReader reader, bool isInProduction)
        {
            int? idColumn = null;
            int? typeColumn = null;
            int? typeNameColumn = null;
            int? parentColumn = null;
            int? nameColumn = null;
            int? rootColumn = null;
            int? changesetIdColumn = null;
            int? deletedColumn = null;
            int? deployOnParentColumn = null;
            int? isOverrideColumn = null;
            int? isSystemColumn = null;
            int? mtdStateColumn = null;

            int? taggedObjectColumn = null;
            int? tagNameColumn = null;
            int? tagValueColumn = null;

            int? indexNameColumn = null;
            int? indexSourceColumn = null;
            int? indexTargetColumn = null;

            var result = new Dictionary<Guid, CatalogObject>();

            // section counts completed result sets. It advances even for an empty set, so an empty
            // object set still leaves the tag set at section 1.
            var nextResult = true;
            var section = 0;

            while (nextResult)
            {
                while (reader.Read())
                {
                    if (section == 0)
                    {
                        // Object ordinals come from the first object row and serve the rest of
                        // that set.
                        if (idColumn == null)
                        {
                            idColumn = reader.GetOrdinal(ID_COLUMN);
                            typeColumn = reader.GetOrdinal(TYPE_COLUMN);
                            typeNameColumn = reader.GetOrdinal(TYPE_NAME_COLUMN);
                            parentColumn = reader.GetOrdinal(PARENTID_COLUMN);
                            nameColumn = reader.GetOrdinal(NAME_COLUMN);
                            rootColumn = reader.GetOrdinal(ROOT_COLUMN);
                            changesetIdColumn = reader.GetOrdinal(CHANGESET_COLUMN);
                            deletedColumn = reader.GetOrdinal(DELETED_COLUMN);
                            deployOnParentColumn = reader.GetOrdinal(DEPLOY_ON_PARENT_COLUMN);
                            isOverrideColumn = reader.GetOrdinal(IS_OVERRIDE_COLUMN);
                            isSystemColumn = reader.GetOrdinal(IS_SYSTEM_COLUMN);
                            mtdStateColumn = reader.GetOrdinal(MTD_STATE_COLUMN);
                        }

                        var catalogObject = this.GetCatalogObjectsFromReaderJustHeader(reader, isInProduction, typeNameColumn.Value, typeColumn.Value, idColumn.Value, parentColumn.Value, nameColumn.Value, rootColumn.Value, changesetIdColumn.Value, deletedColumn.Value, deployOnParentColumn.Value, isOverrideColumn.Value, isSystemColumn.Value, mtdStateColumn.Value);
                        // Rows whose type name cannot be resolved come back null and are not
                        // added.
                        if (catalogObject != null)
                        {
                            // Add throws on a duplicate id. The error is logged and the object
                            // read first for that id is kept.
                            try
                            {
                                result.Add(catalogObject.Id, catalogObject);
                            }
                            catch
                            {
                                Logger.WriteError(string.Format("The {0} item has already been added", catalogObject.Id));
                            }
                        }
                    }
                    else if (section == 1)
                    {
                        if (taggedObjectColumn == null)
                        {
                            taggedObjectColumn = reader.GetOrdinal(TAGGED_OBJECT_COLUMN);
                            tagNameColumn = reader.GetOrdinal(TAG_NAME_COLUMN);
                            tagValueColumn = reader.GetOrdinal(TAG_VALUE_COLUMN);
                        }

                        var tag = this.BuildTagFromDataReader(reader, taggedObjectColumn.Value, tagNameColumn.Value, tagValueColumn.Value);

                        // Tags whose object is not in the dictionary are skipped.
                        CatalogObject taggedObject;
                        if (result.TryGetValue(tag.ObjectId, out taggedObject))
                        {
                            taggedObject.AddTag(tag);
                        }
                    }
                    else
                    {
                        // Index ordinals come from the first index row and also serve every later
                        // index set, so those sets need the same column order.
                        if (indexNameColumn == null)
                        {
                            indexNameColumn = reader.GetOrdinal(INDEX_NAME_COLUMN);
                            indexSourceColumn = reader.GetOrdinal(INDEX_SOURCE_COLUMN);
                            indexTargetColumn = reader.GetOrdinal(INDEX_TARGET_COLUMN);
                        }

                        var index = this.BuilIndexFromDataReader(reader, indexNameColumn.Value, indexSourceColumn.Value, indexTargetColumn.Value);

                        // Indexes are keyed by target guid. Indexes whose target is not among the
                        // loaded objects are skipped.
                        CatalogObject indexedObject;
                        if (result.TryGetValue(index.ObjectId, out indexedObject))
                        {
                            indexedObject.AddIndex(index);
                        }
                    }
                }
                
                section++;
                // The loop ends once NextResult reports no further result set.
                nextResult = reader.NextResult();
            }

            return result;
        }
        
        /// <summary>
        /// Reads full objects and returns one list entry per row, null where the type name cannot
        /// be resolved. Optional columns are detected on the first row; absent ones leave their
        /// ordinal null and give a default value.
        /// </summary>
        internal List<CatalogObject> FromDataReader(IDataReader reader, ContentTypeSerializer serializer, DatabaseProvider provider)
        {
            var list = new List<CatalogObject>();

            int? idColumn = null;
            int? typeColumn = null;
            int? typeNameColumn = null;
            int? parentColumn = null;
            int? nameColumn = null;

            int? objContentColumn = null;
            int? tagColumn = null;
            int? contentExpandedColumn = null;
            int? contentFormatColumn = null;
            int? isOverrideColumn = null;
            int? deployOnParent = null;
            int? modifiedDate = null;
            int? modifiedByUser = null;

            bool hasContent = false;
            bool hasTagColumn = false;
            bool hasExpanded = false;

            while (reader.Read())
            {
                if (idColumn == null)
                {
                    idColumn = reader.GetOrdinal(ID_COLUMN);
                    typeColumn = reader.GetOrdinal(TYPE_COLUMN);
                    typeNameColumn = reader.GetOrdinal(TYPE_NAME_COLUMN);
                    parentColumn = reader.GetOrdinal(PARENTID_COLUMN);
                    nameColumn = reader.GetOrdinal(NAME_COLUMN);

                    // Resolved content and expanded content share the one contentFormat ordinal,
                    // so both are decoded with the same per-row format.
                    hasContent = reader.ColumnExists(SERVER_RESOLVED_CONTENT_COLUMN);
                    if (hasContent)
                    {
                        objContentColumn = reader.GetOrdinal(SERVER_RESOLVED_CONTENT_COLUMN);
                        contentFormatColumn = reader.GetOrdinal(CONTENT_FORMAT_COLUMN);
                    }

                    // With a taggedObject column, every column after it is a pivoted tag, read
                    // only for rows whose resolved content is null.
                    hasTagColumn = reader.ColumnExists(TAGGED_OBJECT_COLUMN);
                    if (hasTagColumn)
                    {
                        tagColumn = reader.GetOrdinal(TAGGED_OBJECT_COLUMN);
                    }

                    hasExpanded = reader.ColumnExists(LOCAL_CONTENT_COLUMN);
                    
                    if (hasExpanded)
                    {
                        contentExpandedColumn = reader.GetOrdinal(LOCAL_CONTENT_COLUMN);
                        contentFormatColumn = reader.GetOrdinal(CONTENT_FORMAT_COLUMN);
                    }
                    
                    if (reader.ColumnExists(IS_OVERRIDE_COLUMN))
                    {
                        isOverrideColumn = reader.GetOrdinal(IS_OVERRIDE_COLUMN);
                    }

                    if (reader.ColumnExists(DEPLOY_ON_PARENT_COLUMN))
                    {
                        deployOnParent = reader.GetOrdinal(DEPLOY_ON_PARENT_COLUMN);
                    }
                    
                    if (reader.ColumnExists(MODIFIED_DATE_COLUMN))
                    {
                        modifiedDate = reader.GetOrdinal(MODIFIED_DATE_COLUMN);
                    }
                    
                    if (reader.ColumnExists(MODIFIED_BY_USER_COLUMN))
                    {
                        modifiedByUser = reader.GetOrdinal(MODIFIED_BY_USER_COLUMN);
                    }
                }

                // Column presence and ordinals found on the first row are passed unchanged for
                // every row.
                var catalogObject = this.GetCatalogObjectFromReader(reader, serializer, provider, idColumn.Value, typeNameColumn.Value, typeColumn.Value, hasContent, hasTagColumn, tagColumn, hasExpanded, parentColumn.Value, nameColumn.Value, objContentColumn, contentFormatColumn, contentExpandedColumn, isOverrideColumn, deployOnParent, modifiedDate, modifiedByUser);

                list.Add(catalogObject);
            }

            return list;
        }
        
        /// <summary>
        /// Uses the same column discovery and per-row reading as FromDataReader, but keyed by id.
        /// Null entries are skipped, and a second row with an id already present makes
        /// Dictionary.Add throw, which ends the read.
        /// </summary>
        internal Dictionary<Guid, CatalogObject> FromDataReaderToDictionary(IDataReader reader, ContentTypeSerializer serializer, DatabaseProvider provider)
        {
            var list = new Dictionary<Guid, CatalogObject>();

            int? idColumn = null;
            int? typeColumn = null;
            int? typeNameColumn = null;
            int? parentColumn = null;
            int? nameColumn = null;

            int? objContentColumn = null;
            int? tagColumn = null;
            int? contentExpandedColumn = null;
            int? contentFormatColumn = null;
            int? isOverrideColumn = null;
            int? deployOnParent = null;
            int? modifiedDate = null;
            int? modifiedByUser = null;

            bool hasContent = false;
            bool hasTagColumn = false;
            bool hasExpanded = false;

            while (reader.Read())
            {
                if (idColumn == null)
                {
                    idColumn = reader.GetOrdinal(ID_COLUMN);
                    typeColumn = reader.GetOrdinal(TYPE_COLUMN);
                    typeNameColumn = reader.GetOrdinal(TYPE_NAME_COLUMN);
                    parentColumn = reader.GetOrdinal(PARENTID_COLUMN);
                    nameColumn = reader.GetOrdinal(NAME_COLUMN);

                    hasContent = reader.ColumnExists(SERVER_RESOLVED_CONTENT_COLUMN);
                    if (hasContent)
                    {
                        objContentColumn = reader.GetOrdinal(SERVER_RESOLVED_CONTENT_COLUMN);
                        contentFormatColumn = reader.GetOrdinal(CONTENT_FORMAT_COLUMN);
                    }

                    hasTagColumn = reader.ColumnExists(TAGGED_OBJECT_COLUMN);
                    if (hasTagColumn)
                    {
                        tagColumn = reader.GetOrdinal(TAGGED_OBJECT_COLUMN);
                    }

                    hasExpanded = reader.ColumnExists(LOCAL_CONTENT_COLUMN);
                    
                    if (hasExpanded)
                    {
                        contentExpandedColumn = reader.GetOrdinal(LOCAL_CONTENT_COLUMN);
                        contentFormatColumn = reader.GetOrdinal(CONTENT_FORMAT_COLUMN);
                    }
                    
                    if (reader.ColumnExists(IS_OVERRIDE_COLUMN))
                    {
                        isOverrideColumn = reader.GetOrdinal(IS_OVERRIDE_COLUMN);
                    }

                    if (reader.ColumnExists(DEPLOY_ON_PARENT_COLUMN))
                    {
                        deployOnParent = reader.GetOrdinal(DEPLOY_ON_PARENT_COLUMN);
                    }
                    
                    if (reader.ColumnExists(MODIFIED_DATE_COLUMN))
                    {
                        modifiedDate = reader.GetOrdinal(MODIFIED_DATE_COLUMN);
                    }
                    
                    if (reader.ColumnExists(MODIFIED_BY_USER_COLUMN))
                    {
                        modifiedByUser = reader.GetOrdinal(MODIFIED_BY_USER_COLUMN);
                    }
                }

                var catalogObject = this.GetCatalogObjectFromReader(reader, serializer, provider, idColumn.Value, typeNameColumn.Value, typeColumn.Value, hasContent, hasTagColumn, tagColumn, hasExpanded, parentColumn.Value, nameColumn.Value, objContentColumn, contentFormatColumn, contentExpandedColumn, isOverrideColumn, deployOnParent, modifiedDate, modifiedByUser);

                if (catalogObject != null)
                {
                    list.Add(catalogObject.Id, catalogObject);
                }
            }

            return list;
        }

        /// <summary>
        /// The tag name may be null; the value and the object id are read without a null check.
        /// </summary>
        internal CatalogObject.Tag BuildTagFromDataReader(IDataReader reader, int taggedObjectColumn, int tagNameColumn, int tagValueColumn)
        {
            return new CatalogObject.Tag
            {
                ObjectId = reader.GetGuid(taggedObjectColumn),
                Name = reader.IsDBNull(tagNameColumn) ? null : reader.GetString(tagNameColumn),
                Value = reader.GetString(tagValueColumn)
            };
        }
        
        /// <summary>
        /// ObjectId is the index target and Source its source, matching IndexFromDataRow.
        /// </summary>
        internal CatalogObject.Index BuilIndexFromDataReader(IDataReader reader, int indexNameColumn, int indexSourceColumn, int indexTargetColumn)
        {
            return new CatalogObject.Index
            {
                ObjectId = reader.GetGuid(indexTargetColumn),
                Name = reader.GetString(indexNameColumn),
                Source = reader.GetGuid(indexSourceColumn)
            };
        }
        
        /// <summary>
        /// Picks the format to record for content. Strings shorter than Threshold drop LZ4 and stay
        /// plain text in the same encoding; empty or longer content gets the configured format.
        /// Example: UseCompression with UTF8 and Threshold 1000 gives UTF8Text for a 300-character
        /// string and UTF8Lz4 for a 1500-character one.
        /// </summary>
        public ContentPersistenceFormat GetContentPersistenceFormatForContent(string content)
        {
            var format = this.GetCurrentPersistenceFormat();
            // Empty content skips the downgrade, and GetBytesFromContent stores nothing for it.
            if (!string.IsNullOrEmpty(content) && content.Length < this.options.Threshold)
            {
                if (format == ContentPersistenceFormat.UnicodeLz4)
                {
                    return ContentPersistenceFormat.UnicodeText;
                }

                if (format == ContentPersistenceFormat.UTF8Lz4)
                {
                    return ContentPersistenceFormat.UTF8Text;
                }
            }

            return format;
        }
        
        /// <summary>
        /// Encodes content for storage, compressing only when the configured format is LZ4 and the
        /// string is at least Threshold characters long. This is the same split
        /// GetContentPersistenceFormatForContent makes, so the format stored beside the bytes tells
        /// GetContentFromBytes whether to decompress. Null or empty content gives null.
        /// </summary>
        internal byte[] GetBytesFromContent(string content, DatabaseProvider provider)
        {
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }

            var format = this.GetCurrentPersistenceFormat();

            // Text formats or short content get plain encoding with the configured format's
            // encoding and no compression.
            if (this.IsTextPersistenceFormat(format) || content.Length < this.options.Threshold)
            {
                // Oracle uses big-endian UTF-16 whatever the configured encoding, matching the
                // Oracle branch of GetContentFromBytes.
                if (provider == DatabaseProvider.Oracle)
                {
                    return System.Text.Encoding.BigEndianUnicode.GetBytes(content);
                }

                return ContentEncoder.Encode(content, this.GetContentEncodingFromPersistenceFormat(format));
            }

            byte[] aux;
            
            if (provider == DatabaseProvider.Oracle)
            {
                aux = System.Text.Encoding.BigEndianUnicode.GetBytes(content);
            }
            else
            {
                aux = ContentEncoder.Encode(content, this.GetContentEncodingFromPersistenceFormat(format));
            }
            
            return Compressor.Compress(aux);
        }

        /// <summary>
        /// Measuring overload: it encodes and compresses with the configured format but makes no
        /// Threshold or Oracle check. size is the encoded length and compressedSize the compressed
        /// length; both stay 0, as do the timers, for text formats and for null or empty content.
        /// </summary>
        internal byte[] GetBytesFromContent(string content, out int size, out int compressedSize, out TimeSpan timerConvertToBytes, out TimeSpan timerCompressBytes)
        {
            var format = this.GetCurrentPersistenceFormat();

            timerConvertToBytes = new TimeSpan(0);
            timerCompressBytes = new TimeSpan(0);
            size = 0;
            compressedSize = 0;
            
            // Text formats skip compression and timing.
            if (this.IsTextPersistenceFormat(format))
            {
                if (string.IsNullOrEmpty(content))
                {
                    return null;
                }

                return ContentEncoder.Encode(content, this.GetContentEncodingFromPersistenceFormat(format));
            }

            if (string.IsNullOrEmpty(content))
            {
                return null;
            }

            // Timings are wall-clock DateTime.Now differences: the first covers encoding, the
            // second compression.
            var time1 = DateTime.Now;
            
            var bytes = ContentEncoder.Encode(content, this.GetContentEncodingFromPersistenceFormat(format));
            
            var time2 = DateTime.Now;
            
            var result = Compressor.Compress(bytes);

            timerConvertToBytes = time2 - time1;
            timerCompressBytes = DateTime.Now - time2;
            
            size = bytes.Length;
            compressedSize = result.Length;
            
            return result;
        }

        /// <summary>
        /// UseCompression chooses LZ4 over plain text, and DefaultEncoding UTF8 chooses UTF-8; any
        /// other encoding value maps to Unicode. Example: UseCompression false with UTF8 gives
        /// UTF8Text.
        /// </summary>
        internal ContentPersistenceFormat GetCurrentPersistenceFormat()
        {
            if (this.options.UseCompression)
            {
                if (this.options.DefaultEncoding == ContentEncoding.UTF8)
                {
                    return ContentPersistenceFormat.UTF8Lz4;
                }
                
                return ContentPersistenceFormat.UnicodeLz4;
            }

            if (this.options.DefaultEncoding == ContentEncoding.UTF8)
            {
                return ContentPersistenceFormat.UTF8Text;
            }
            
            return ContentPersistenceFormat.UnicodeText;
        }
        
        /// <summary>
        /// Builds one full object from the current reader row, or returns null when no type name
        /// resolves, before any content is read. Resolved content is decoded with dontUseBase64
        /// set, so Content is plain text, which is why Format is set to Text.
        /// </summary>
        private CatalogObject GetCatalogObjectFromReader(IDataReader reader, ContentTypeSerializer serializer, DatabaseProvider provider, int idColumn, int typeNameColumn, int typeColumn, bool hasContent, bool hasDataTag, int? tagColumn, bool hascontentExpanded, int parentIdColumn, int nameColumn, int? contentColumn, int? contentFormatColumn, int? contentColumnExpanded, int? isOverrideColumn, int? deployOnParent, int? modifiedDate, int? modifiedByUser)
        {
            var id = reader.GetGuid(idColumn);
            var name = reader.IsDBNull(typeNameColumn) ? null : reader.GetString(typeNameColumn);

            if (name == null && this.objectDefinitionManager != null)
            {
                // The type id is read without a null check whenever the stored name is null and a
                // manager exists.
                name = this.objectDefinitionManager.GetDefinitionName(reader.GetInt32(typeColumn));
            }

            if (name == null)
            {
                return null;
            }

            string content = null;
            var tags = new List<CatalogObject.Tag>();
            
            if (hasContent)
            {
                content = this.ReadContentFromDataReader(reader, provider, contentColumn.Value, contentFormatColumn.Value);
            }

            // Pivoted tags are read only when resolved content is null, either because the column
            // is absent or because the row value is null.
            if (hasDataTag && content == null)
            {
                tags = ReadDataTagFromDataReader(reader, id, tagColumn.Value);
            }

            string expandedContent = null;

            if (hascontentExpanded)
            {
                // Expanded content is decoded with the same format value as resolved content.
                expandedContent = this.ReadContentFromDataReader(reader, provider, contentColumnExpanded.Value, contentFormatColumn.Value);
            }

            // HasOverride is true only for the string "1". ModifiedDate becomes DateTime.MinValue
            // when the column is absent, and is read without a null check when present.
            return new CatalogObject
            {
                Id = id,
                ParentId = reader.IsDBNull(parentIdColumn) ? (Guid?)null : reader.GetGuid(parentIdColumn),
                Name = reader.GetString(nameColumn),
                Type = name,
                TypeId = reader.GetInt32(typeColumn),
                Content = serializer == ContentTypeSerializer.Text ? content : null,
                ContentAsJson = serializer == ContentTypeSerializer.Json ? JsonSerializer.DeserializeFromString<JsonObject>(content) : null,
                ContentWithReferences = expandedContent,
                Format = CatalogObject.ContentFormat.Text,
                Tags = tags.Any() ? tags : null,
                HasOverride = isOverrideColumn != null && isOverrideColumn != null && !reader.IsDBNull(isOverrideColumn.Value) ? reader.GetString(isOverrideColumn.Value).Equals("1") : false ,
                DeployOnParent = deployOnParent != null && !reader.IsDBNull(deployOnParent.Value) ? reader.GetBoolean(deployOnParent.Value) : false ,
                ModifiedDate = modifiedDate != null ? reader.GetDateTime(modifiedDate.Value) : DateTime.MinValue ,
                ModifiedByUser = modifiedByUser != null && !reader.IsDBNull(modifiedByUser.Value) ? reader.GetString(modifiedByUser.Value) : null ,
            };
        }

        /// <summary>
        /// Turns every column after the tag column into a tag named after that column; a null value
        /// becomes an empty string through DBNull.ToString. Example: columns taggedObject, color,
        /// size give two tags, color and size.
        /// </summary>
        private static List<CatalogObject.Tag> ReadDataTagFromDataReader(IDataReader reader, Guid objectId, int tagColumnIdex)
        {
            var tags = new List<CatalogObject.Tag>();
            for (int col = tagColumnIdex + 1; col < reader.FieldCount; col++)
            {
                tags.Add(new CatalogObject.Tag { Name = reader.GetName(col), Value = reader.GetValue(col).ToString(), ObjectId = objectId });
            }

            return tags;
        }

        /// <summary>
        /// DataRow version of the pivot: columns after taggedObject become tags whose values are
        /// read as strings, so each such column must hold strings or null.
        /// </summary>
        private static List<CatalogObject.Tag> ReadDataTagFromDataRow(DataRow row, Guid objectId)
        {
            var tags = new List<CatalogObject.Tag>();
            for (int col = row.Table.Columns.IndexOf(TAGGED_OBJECT_COLUMN) + 1; col < row.Table.Columns.Count; col++)
            {
                tags.Add(new CatalogObject.Tag { Name = row.Table.Columns[col].ColumnName, Value = row.Field<string>(col), ObjectId = objectId });
            }

            return tags;
        }

        /// <summary>
        /// A null column value gives null. Base64 output is turned off here, so LZ4 content is
        /// decompressed and decoded.
        /// </summary>
        private string ReadContentFromDataReader(IDataReader reader, DatabaseProvider provider, int contentColumn, int contentFormatColumn)
        {
            if (!reader.IsDBNull(contentColumn))
            {
                var bytes = (byte[])reader[contentColumn];
                var format = (ContentPersistenceFormat)(Convert.ToInt32(reader[contentFormatColumn]));

                return this.GetContentFromBytes(bytes, format, provider, true);
            }

            return null;
        }
        
        /// <summary>
        /// Reverses the Base64 LZ4 form. When the JSON label is Base64UTF8Lz4 or Base64UnicodeLz4,
        /// the string is Base64-decoded, decompressed and decoded with the label's encoding; any
        /// other label returns the field as read.
        /// </summary>
        private string GetContentFromJson(JsonObject o, string stringContentField, ContentTypeDeserializer contentType)
        {
            var format = o.Get<CatalogObject.ContentFormat>(CONTENT_FORMAT_COLUMN);
            // Json mode reads the field unescaped and Text mode as a regular string; either result
            // can then be Base64-decoded below.
            var content = contentType == ContentTypeDeserializer.Text ? o.Get<string>(stringContentField) : o.GetUnescaped(stringContentField);

            if (this.IsLz4ContentFormat(format))
            {
                content = ContentEncoder.Decode(Compressor.Decompress(Convert.FromBase64String(content)), this.GetContentEncodingFromContentFormat(format));
            }

            return content;
        }

        /// <summary>
        /// Decodes stored bytes according to format. For LZ4 formats with UseBase64ForDecoding on
        /// and dontUseBase64 false, the compressed bytes are returned as Base64 without
        /// decompressing. Oracle decodes as big-endian UTF-16 in both the text and LZ4 branches.
        /// </summary>
        public string GetContentFromBytes(byte[] bytes, ContentPersistenceFormat format, DatabaseProvider provider, bool dontUseBase64 = false)
        {
            if (format == ContentPersistenceFormat.UTF8Text || format == ContentPersistenceFormat.UnicodeText)
            {
                // Text formats give null for null or empty bytes.
                if (bytes == null || bytes.Length == 0)
                {
                    return null;
                }

                if (provider == DatabaseProvider.Oracle)
                {
                    return System.Text.Encoding.BigEndianUnicode.GetString(bytes);
                }

                // UTF8Text decodes as UTF-8, and UnicodeText as Unicode.
                return ContentEncoder.Decode(bytes, format == ContentPersistenceFormat.UTF8Text ? ContentEncoding.UTF8 : ContentEncoding.Unicode);
            }
            
            if (this.options.UseBase64ForDecoding && !dontUseBase64)
            {
                return Convert.ToBase64String(bytes);
            }

            // Reached only for LZ4 formats: the bytes are decompressed, then decoded with UTF-8
            // for UTF8Lz4 and Unicode otherwise.
            var result = Compressor.Decompress(bytes);

            if (provider == DatabaseProvider.Oracle)
            {
                return System.Text.Encoding.BigEndianUnicode.GetString(result);
            }
            
            return ContentEncoder.Decode(result, format == ContentPersistenceFormat.UTF8Lz4 ? ContentEncoding.UTF8 : ContentEncoding.Unicode);
        }
        
        /// <summary>
        /// Labels content the way GetContentFromBytes returns it. Base64 LZ4 labels apply only when
        /// UseBase64ForDecoding is on and the format is LZ4, since only then is the string Base64
        /// of compressed bytes; everything else is Text.
        /// </summary>
        internal CatalogObject.ContentFormat ResolveContentformat(ContentPersistenceFormat format)
        {
            var useBase64 = this.options.UseBase64ForDecoding && (format == ContentPersistenceFormat.UnicodeLz4 || format == ContentPersistenceFormat.UTF8Lz4);
            var contentFormat = CatalogObject.ContentFormat.Text;
            
            if (useBase64)
            {
                if (format == ContentPersistenceFormat.UnicodeLz4)
                {
                    contentFormat = CatalogObject.ContentFormat.Base64UnicodeLz4;
                }

                if (format == ContentPersistenceFormat.UTF8Lz4)
                {
                    contentFormat = CatalogObject.ContentFormat.Base64UTF8Lz4;
                }
            }

            return contentFormat;
        }
        
        private bool IsTextPersistenceFormat(ContentPersistenceFormat format)
        {
            return format == ContentPersistenceFormat.UTF8Text || format == ContentPersistenceFormat.UnicodeText;
        }

        private bool IsLz4ContentFormat(CatalogObject.ContentFormat format)
        {
            return format == CatalogObject.ContentFormat.Base64UTF8Lz4 || format == CatalogObject.ContentFormat.Base64UnicodeLz4;
        }

        /// <summary>
        /// Only the two UTF8 formats give UTF8; both Unicode formats give Unicode.
        /// </summary>
        public ContentEncoding GetContentEncodingFromPersistenceFormat(ContentPersistenceFormat format)
        {
            if (format == ContentPersistenceFormat.UTF8Text || format == ContentPersistenceFormat.UTF8Lz4)
            {
                return ContentEncoding.UTF8;
            }
            
            return ContentEncoding.Unicode;
        }

        /// <summary>
        /// Only Base64UTF8Lz4 gives UTF8; every other label, Json and Text included, gives Unicode.
        /// GetContentFromJson calls it only after IsLz4ContentFormat passes.
        /// </summary>
        private ContentEncoding GetContentEncodingFromContentFormat(CatalogObject.ContentFormat format)
        {
            if (format == CatalogObject.ContentFormat.Base64UTF8Lz4)
            {
                return ContentEncoding.UTF8;
            }
            
            return ContentEncoding.Unicode;
        }

        private bool ExistsColumn(DataRow r, string contentColumn)
        {
            return r.Table.Columns.Contains(contentColumn);
        }

        /// <summary>
        /// On the server, decoding uses the row's contentFormat value, read once by the caller and
        /// passed in as rowFormat, so rows stored under other settings, or left uncompressed
        /// because they were under Threshold, are read in the format they were stored in.
        /// </summary>
        private string GetContentFromDataRow(DataRow r, string column, ContentPersistenceFormat? rowFormat)
        {
            if (!this.ExistsColumn(r, column))
            {
                return null;
            }
            
            if (this.options.Environment == Environment.LOCAL)
            {
                return r.Field<string>(column);
            }

            var format = rowFormat.Value;
            
            if (r[column] == DBNull.Value)
            {
                return null;
            }

            var bytes = (byte[])r[column];

            // In Base64 mode compressed bytes are returned as stored.
            if (this.options.UseBase64ForDecoding && !this.IsTextPersistenceFormat(format))
            {
                return Convert.ToBase64String(bytes);
            }
            
            if (this.IsTextPersistenceFormat(format))
            {
                return ContentEncoder.Decode(bytes, this.GetContentEncodingFromPersistenceFormat(format));
            }
            
            // LZ4 formats without Base64 mode are decompressed first, then decoded with the
            // format's encoding.
            return ContentEncoder.Decode(Compressor.Decompress(bytes), this.GetContentEncodingFromPersistenceFormat(format));
        }

        /// <summary>
        /// Json always wins. Otherwise, text content is labelled as ResolveContentformat labels it
        /// (Text, or the Base64 LZ4 label when LZ4 content is kept as Base64), and any other
        /// serializer gets the Base64 LZ4 label for its encoding.
        /// </summary>
        private CatalogObject.ContentFormat GetContentFormat(ContentPersistenceFormat format, ContentTypeSerializer serializerType)
        {
            if (serializerType == ContentTypeSerializer.Json)
            {
                return CatalogObject.ContentFormat.Json;
            }
            
            if (serializerType == ContentTypeSerializer.Text)
            {
                return this.ResolveContentformat(format);
            }

            // Of the three declared serializers, only ByteArray gets here. Any format other than
            // UTF8Lz4, the text ones included, is labelled Base64UnicodeLz4.
            if (format == ContentPersistenceFormat.UTF8Lz4)
            {
                return CatalogObject.ContentFormat.Base64UTF8Lz4;
            }

            return CatalogObject.ContentFormat.Base64UnicodeLz4;
        }

        /// <summary>
        /// A null tag array gives null. A tag without tagId gets its id from the manager, looked up
        /// by the object's type name and the tag's name, or null when there is no manager.
        /// </summary>
        private List<CatalogObject.Tag> DeserializeTagList(string typeName, List<JsonObject> list)
        {
            return list?.ConvertAll(x => new CatalogObject.Tag
            {
                Name = x.Get(INDEX_NAME_COLUMN),
                Type = x["tagId"] == null ? (this.objectDefinitionManager == null ? (Guid?)null : this.objectDefinitionManager.GetTagIdByName(typeName, x.Get(INDEX_NAME_COLUMN))) : x.Get<Guid>("tagId"),
                Value = x.Get(TAG_VALUE_COLUMN)
            });
        }

        /// <summary>
        /// A null index array gives null. Only name and source are read from JSON; ObjectId is left
        /// unset.
        /// </summary>
        private List<CatalogObject.Index> DeserializeIndexList(List<JsonObject> list)
        {
            return list?.ConvertAll(x => new CatalogObject.Index
            {
                Name = x.Get(INDEX_NAME_COLUMN),
                Source = x.Get<Guid>("source")
            });
        }

        /// <summary>
        /// Reads header fields from a reader row, or returns null when no type name resolves.
        /// HasOverride and IsSystem are read as strings and are true only for "1", while Deleted
        /// and DeployOnParent are read as booleans; null flags are false. RootObject and
        /// ChangeSetId are read without a null check.
        /// </summary>
        private CatalogObject GetCatalogObjectsFromReaderJustHeader(IDataReader reader, bool isInProduction, int typeNameColumn, int typeColumn, int idColumn, int parentIdColumn, int nameColumn, int rootColumn, int changesetIdColumn, int deletedColumn, int deployOnParent, int isOverrideColumn, int isSystemColumn, int mtdStateColumn)
        {
            var typeName = reader.IsDBNull(typeNameColumn) ? null : reader.GetString(typeNameColumn);

            if (typeName == null && this.objectDefinitionManager != null)
            {
                typeName = this.objectDefinitionManager.GetDefinitionName(reader.GetInt32(typeColumn));
            }

            if (typeName == null)
            {
                return null;
            }

            return new CatalogObject
            {
                Id = reader.GetGuid(idColumn),
                ParentId = reader.IsDBNull(parentIdColumn) ? (Guid?)null : reader.GetGuid(parentIdColumn),
                Name = reader.GetString(nameColumn),
                Type = typeName,
                TypeId = reader.GetInt32(typeColumn),
                RootObject = (Guid?)reader.GetGuid(rootColumn),
                ChangeSetId = reader.GetInt32(changesetIdColumn),
                Deleted = !reader.IsDBNull(deletedColumn) && reader.GetBoolean(deletedColumn),
                DeployOnParent = !reader.IsDBNull(deployOnParent) && reader.GetBoolean(deployOnParent),
                HasOverride = !reader.IsDBNull(isOverrideColumn) && reader.GetString(isOverrideColumn).Equals("1"),
                IsSystem = !reader.IsDBNull(isSystemColumn) && reader.GetString(isSystemColumn).Equals("1"),
                IsInProduction = isInProduction || (!reader.IsDBNull(mtdStateColumn) && DeploymentServices.CalculatePropertyIsInProduction(reader.GetInt32(mtdStateColumn))),
            };
        }

        /// <summary>
        /// Builder settings. Environment is internal to the assembly and is set by ForServer and
        /// ForClient.
        /// </summary>
        public class Options
        {
            public bool UseCompression;
            /// <summary>
            /// When on, LZ4 content read through GetContentFromBytes or GetContentFromDataRow comes
            /// back as Base64 of the compressed bytes instead of decoded text.
            /// </summary>
            public bool UseBase64ForDecoding;
            /// <summary>
            /// A character count: content strictly shorter than it is stored uncompressed even with
            /// UseCompression. At 0 no content qualifies, so LZ4 applies to every non-empty string.
            /// </summary>
            public int Threshold;
            /// <summary>
            /// UTF8 selects the UTF-8 formats; any other value selects the Unicode ones.
            /// </summary>
            public ContentEncoding DefaultEncoding;
            internal Environment Environment;
        }

        /// <summary>
        /// These numeric values are what the contentFormat column holds, and readers cast the
        /// stored integer straight back, so the numbers must stay as they are.
        /// </summary>
        public enum ContentPersistenceFormat
        {
            UnicodeText = 0,
            UnicodeLz4 = 1,
            UTF8Text = 2,
            UTF8Lz4 = 3,
        }
    }
}

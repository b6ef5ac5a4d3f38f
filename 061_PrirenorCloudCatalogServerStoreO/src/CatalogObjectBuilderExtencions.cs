/*
 * Maps rows from data readers over the Oracle catalog store into CatalogObject instances and
 * collects them into a caller-supplied list or a dictionary keyed by object Guid. Each public
 * method looks up its column ordinals once, on the first row, and hands them to private helpers
 * that map a single row. The full loaders end in one GetCatalogObjectFromReader overload that
 * decodes content, data tags and optional audit columns; the header loaders use
 * GetCatalogObjectsFromReaderJustHeader and never read content. The tag and index loaders create
 * no objects: they find each row's object in a dictionary, so a dictionary loader must fill it
 * first.
 */
using Oracle.DataAccess.Client;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Configuration;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Prirenor.Cloud.Catalog.Server.Store.Oracle
{
    /// <summary>
    /// Holds no fields, so every call works only on its own locals and on the list or dictionary
    /// the caller passes in.
    /// </summary>
    public static class CatalogObjectBuilderExtencions
    {
        /// <summary>
        /// Builds the catalogs objects from the data reader.
        /// </summary>
        /// <param name="catalogObjectBuilder">The catalog object builder.</param>
        /// <param name="reader"></param>
        /// <param name="objectList">The object list.</param>
        /// <param name="serializer">The serializer.</param>
        /// <param name="provider"></param>
        public static void FromOracleDataReader(this CatalogObjectBuilder catalogObjectBuilder, IDataReader reader, List<CatalogObject> objectList, CatalogObjectBuilder.ContentTypeSerializer serializer, DatabaseProvider provider)
        {
            // A null ordinal means either "not looked up yet" or "column absent from this result
            // set"; the row helper treats a null optional ordinal as absent and substitutes a
            // default value.
            int? idColumnIdx = null,
                       typeColumnIdx = null,
                       typenameColumnIdx = null,
                       parentIdColumnIdx = null,
                       nameColumnIdx = null,
                       tagColumnIdx = null,
                       contentColumnExpandedIdx = null,
                       contentColumnIdx = null,
                       contentFormatColumnIdx = null,
                       isOverrideColumnIdx = null,
                       deployOnParentProductionColumnIdx = null,
                       modifiedDateColumnIdx = null,
                       modifiedByUserColumnIdx = null,
                       changesetIdColumnIdx = null;

            // These flags are set on the first row. If the reader returns no rows they stay null,
            // but their Value is never read because the loop body never runs.
            bool? hasContentExpanded = null;
            bool? hasDatatag = null;
            bool? hasContent = null;
            // With an empty result set the list is left unchanged.
            while (reader.Read())
            {
                // The schema of a reader is the same for every row, so ordinals are resolved once;
                // idColumnIdx doubles as the "already resolved" marker.
                if (!idColumnIdx.HasValue)
                {
                    // These five columns have no ColumnExists guard, so the query must return
                    // them.
                    idColumnIdx = reader.GetOrdinal("guidObject");
                    typeColumnIdx = reader.GetOrdinal("objType");
                    typenameColumnIdx = reader.GetOrdinal("objTypeName");
                    parentIdColumnIdx = reader.GetOrdinal("guidObjectParent");
                    nameColumnIdx = reader.GetOrdinal("objName");
                    // The resolved content column is optional. Both content columns share one
                    // contentFormat column, so it is looked up if either is present.
                    hasContentExpanded = reader.ColumnExists("objContentResolved");
                    if (hasContentExpanded.Value)
                    {
                        contentColumnExpandedIdx = reader.GetOrdinal("objContentResolved");
                        contentFormatColumnIdx = reader.GetOrdinal("contentFormat");
                    }
                    // Data tags are read from the columns that follow taggedObject, not from
                    // taggedObject itself (see ReadDataTagFromDataReader).
                    hasDatatag = reader.ColumnExists("taggedObject");
                    hasContent = reader.ColumnExists("objContent");
                    if (hasContent.Value)
                    {
                        contentColumnIdx = reader.GetOrdinal("objContent");
                        contentFormatColumnIdx = reader.GetOrdinal("contentFormat");
                    }
                    if (hasDatatag.Value)
                    {
                        tagColumnIdx = reader.GetOrdinal("taggedObject");
                    }
                    // The remaining columns are optional; when absent their ordinal stays null and
                    // the object gets a default (false, DateTime.MinValue, null or 0).
                    if (reader.ColumnExists("isOverride"))
                    {
                        isOverrideColumnIdx = reader.GetOrdinal("isOverride");
                    }
                    if (reader.ColumnExists("deployOnParent"))
                    {
                        deployOnParentProductionColumnIdx = reader.GetOrdinal("deployOnParent");
                    }
                    if (reader.ColumnExists("modifiedDate"))
                    {
                        modifiedDateColumnIdx = reader.GetOrdinal("modifiedDate");
                    }
                    if (reader.ColumnExists("modifiedByUser"))
                    {
                        modifiedByUserColumnIdx = reader.GetOrdinal("modifiedByUser");
                    }
                    if (reader.ColumnExists("changeSetId"))
                    {
                        changesetIdColumnIdx = reader.GetOrdinal("changeSetId");
                    }
                }
                // Twenty-one arguments select the overload that passes a null IsInProduction. The
                // callee's parameters are positional: its hasContent and contentColumn receive the
                // objContentResolved flag and ordinal, and its hascontentExpanded and
                // contentColumnExpanded receive objContent. So Content comes from
                // objContentResolved and ContentWithReferences from objContent.
                var catalogObject = GetCatalogObjectFromReader(catalogObjectBuilder, reader, serializer, provider, idColumnIdx.Value, typenameColumnIdx.Value, typeColumnIdx.Value, hasContentExpanded.Value, hasDatatag.Value, tagColumnIdx, hasContent.Value, parentIdColumnIdx.Value, nameColumnIdx.Value, contentColumnExpandedIdx, contentFormatColumnIdx, contentColumnIdx, isOverrideColumnIdx, deployOnParentProductionColumnIdx, modifiedDateColumnIdx, modifiedByUserColumnIdx, changesetIdColumnIdx);
                // The helper returns null when no type name can be resolved; this list variant
                // adds that null as is, unlike the dictionary variants.
                objectList.Add(catalogObject);
            }
        }

        /// <summary>
        /// Builds the catalogs objects from the data reader and returns a dictionary
        /// </summary>
        /// <param name="catalogObjectBuilder">The catalog object builder.</param>
        /// <param name="catalogObjectsDictionary"> to store the objects</param>
        /// <param name="reader"></param>
        /// <param name="provider"></param>
        /// <param name="serializer">The serializer.</param>
        public static void FromOracleDataReaderToDictionary(this CatalogObjectBuilder catalogObjectBuilder, Dictionary<Guid, CatalogObject> catalogObjectsDictionary, IDataReader reader, CatalogObjectBuilder.ContentTypeSerializer serializer, DatabaseProvider provider)
        {
            // Same column handling as FromOracleDataReader, but results are keyed by Id in the
            // caller's dictionary.
            int? idColumnIdx = null,
                       typeColumnIdx = null,
                       typenameColumnIdx = null,
                       parentIdColumnIdx = null,
                       nameColumnIdx = null,
                       tagColumnIdx = null,
                       contentColumnExpandedIdx = null,
                       contentColumnIdx = null,
                       contentFormatColumnIdx = null,
                       isOverrideColumnIdx = null,
                       deployOnParentProductionColumnIdx = null,
                       modifiedDateColumnIdx = null,
                       modifiedByUserColumnIdx = null,
                       changesetIdColumnIdx = null;

            bool? hasContentExpanded = null;
            bool? hasDatatag = null;
            bool? hasContent = null;
            // Rows are appended to whatever the dictionary already holds, so it can be filled from
            // several readers in turn.
            while (reader.Read())
            {
                if (!idColumnIdx.HasValue)
                {
                    idColumnIdx = reader.GetOrdinal("guidObject");
                    typeColumnIdx = reader.GetOrdinal("objType");
                    typenameColumnIdx = reader.GetOrdinal("objTypeName");
                    parentIdColumnIdx = reader.GetOrdinal("guidObjectParent");
                    nameColumnIdx = reader.GetOrdinal("objName");
                    // Checking taggedObject before objContent, unlike the list variant, does not
                    // matter: each ordinal is stored in its own variable.
                    hasContentExpanded = reader.ColumnExists("objContentResolved");
                    if (hasContentExpanded.Value)
                    {
                        contentColumnExpandedIdx = reader.GetOrdinal("objContentResolved");
                        contentFormatColumnIdx = reader.GetOrdinal("contentFormat");
                    }
                    hasDatatag = reader.ColumnExists("taggedObject");
                    if (hasDatatag.Value)
                    {
                        tagColumnIdx = reader.GetOrdinal("taggedObject");
                    }
                    hasContent = reader.ColumnExists("objContent");
                    if (hasContent.Value)
                    {
                        contentColumnIdx = reader.GetOrdinal("objContent");
                        contentFormatColumnIdx = reader.GetOrdinal("contentFormat");
                    }
                    if (reader.ColumnExists("isOverride"))
                    {
                        isOverrideColumnIdx = reader.GetOrdinal("isOverride");
                    }
                    if (reader.ColumnExists("deployOnParent"))
                    {
                        deployOnParentProductionColumnIdx = reader.GetOrdinal("deployOnParent");
                    }
                    if (reader.ColumnExists("modifiedDate"))
                    {
                        modifiedDateColumnIdx = reader.GetOrdinal("modifiedDate");
                    }
                    if (reader.ColumnExists("modifiedByUser"))
                    {
                        modifiedByUserColumnIdx = reader.GetOrdinal("modifiedByUser");
                    }
                    if (reader.ColumnExists("changeSetId"))
                    {
                        changesetIdColumnIdx = reader.GetOrdinal("changeSetId");
                    }
                }
                // Positional mapping is the same as in the list variant, so Content again comes
                // from objContentResolved and IsInProduction is null.
                var catalogObject = GetCatalogObjectFromReader(catalogObjectBuilder, reader, serializer, provider, idColumnIdx.Value, typenameColumnIdx.Value, typeColumnIdx.Value, hasContentExpanded.Value, hasDatatag.Value, tagColumnIdx, hasContent.Value, parentIdColumnIdx.Value, nameColumnIdx.Value, contentColumnExpandedIdx, contentFormatColumnIdx, contentColumnIdx, isOverrideColumnIdx, deployOnParentProductionColumnIdx, modifiedDateColumnIdx, modifiedByUserColumnIdx, changesetIdColumnIdx);
                // Rows whose type cannot be resolved yield null and are dropped here, so the
                // dictionary can hold fewer entries than the reader has rows.
                if (catalogObject != null)
                {
                    // Dictionary.Add throws ArgumentException on a Guid that is already present.
                    // That ends the load midway, and entries added before it stay in the
                    // dictionary.
                    catalogObjectsDictionary.Add(catalogObject.Id, catalogObject);
                }
            }
        }



        /// <summary>
        /// Loads like FromOracleDataReaderToDictionary, except that it reads mtdState instead of
        /// changeSetId, so ChangeSetId ends up 0 and IsInProduction is computed for each row.
        /// </summary>
        public static void FromOracleDataReaderToDictionaryAsLocal(this CatalogObjectBuilder catalogObjectBuilder, Dictionary<Guid, CatalogObject> catalogObjectsDictionary, IDataReader reader, CatalogObjectBuilder.ContentTypeSerializer serializer, DatabaseProvider provider, bool isInProduction)
        {
            int? idColumnIdx = null,
                       typeColumnIdx = null,
                       typenameColumnIdx = null,
                       parentIdColumnIdx = null,
                       nameColumnIdx = null,
                       tagColumnIdx = null,
                       contentColumnExpandedIdx = null,
                       contentColumnIdx = null,
                       contentFormatColumnIdx = null,
                       isOverrideColumnIdx = null,
                       deployOnParentProductionColumnIdx = null,
                       modifiedDateColumnIdx = null,
                       modifiedByUserColumnIdx = null,
                       propertyMTDStateColumnIdx = null;

            bool? hasContentExpanded = null;
            bool? hasDatatag = null;
            bool? hasContent = null;
            while (reader.Read())
            {
                if (!idColumnIdx.HasValue)
                {
                    idColumnIdx = reader.GetOrdinal("guidObject");
                    typeColumnIdx = reader.GetOrdinal("objType");
                    typenameColumnIdx = reader.GetOrdinal("objTypeName");
                    parentIdColumnIdx = reader.GetOrdinal("guidObjectParent");
                    nameColumnIdx = reader.GetOrdinal("objName");
                    hasContentExpanded = reader.ColumnExists("objContentResolved");
                    if (hasContentExpanded.Value)
                    {
                        contentColumnExpandedIdx = reader.GetOrdinal("objContentResolved");
                        contentFormatColumnIdx = reader.GetOrdinal("contentFormat");
                    }
                    hasDatatag = reader.ColumnExists("taggedObject");
                    if (hasDatatag.Value)
                    {
                        tagColumnIdx = reader.GetOrdinal("taggedObject");
                    }
                    hasContent = reader.ColumnExists("objContent");
                    if (hasContent.Value)
                    {
                        contentColumnIdx = reader.GetOrdinal("objContent");
                        contentFormatColumnIdx = reader.GetOrdinal("contentFormat");
                    }
                    if (reader.ColumnExists("isOverride"))
                    {
                        isOverrideColumnIdx = reader.GetOrdinal("isOverride");
                    }
                    if (reader.ColumnExists("deployOnParent"))
                    {
                        deployOnParentProductionColumnIdx = reader.GetOrdinal("deployOnParent");
                    }
                    if (reader.ColumnExists("modifiedDate"))
                    {
                        modifiedDateColumnIdx = reader.GetOrdinal("modifiedDate");
                    }
                    if (reader.ColumnExists("modifiedByUser"))
                    {
                        modifiedByUserColumnIdx = reader.GetOrdinal("modifiedByUser");
                    }
                    // When mtdState is absent the ordinal stays null and each object's
                    // IsInProduction equals the isInProduction argument.
                    if (reader.ColumnExists("mtdState"))
                    {
                        propertyMTDStateColumnIdx = reader.GetOrdinal("mtdState");
                    }
                }
                // The trailing int? and bool select the overload that folds mtdState into
                // IsInProduction. For example, with isInProduction false and a DBNull mtdState the
                // object gets false; with isInProduction true it gets true whatever mtdState
                // holds.
                var catalogObject = GetCatalogObjectFromReader(catalogObjectBuilder, reader, serializer, provider, idColumnIdx.Value, typenameColumnIdx.Value, typeColumnIdx.Value, hasContentExpanded.Value, hasDatatag.Value, tagColumnIdx, hasContent.Value, parentIdColumnIdx.Value, nameColumnIdx.Value, contentColumnExpandedIdx, contentFormatColumnIdx, contentColumnIdx, isOverrideColumnIdx, deployOnParentProductionColumnIdx, modifiedDateColumnIdx, modifiedByUserColumnIdx, propertyMTDStateColumnIdx, isInProduction);
                if (catalogObject != null)
                {
                    // A duplicate Guid throws here; unlike the header loader, this method does not
                    // catch it.
                    catalogObjectsDictionary.Add(catalogObject.Id, catalogObject);
                }
            }
        }

        /// <summary>
        /// This method Builds the catalogs objects from the data reader to List 
        /// This method was createg due to a reported issue about huge memory when using a dictionary to store catalog objects with content property filled
        /// </summary>
        /// <param name="catalogObjectBuilder">The catalog object builder.</param>
        /// <param name="objectList"> to store the catalog objects only with the content</param>
        /// <param name="reader"></param>
        /// <param name="provider"></param>
        public static void FromOracleDataReaderJustContent(this CatalogObjectBuilder catalogObjectBuilder, List<CatalogObject> objectList, IDataReader reader, DatabaseProvider provider)
        {
            // No ColumnExists checks here: guidObject, objContentResolved, objContent and
            // contentFormat must all be in the result set.
            int? idColumnIdx = null,
                       contentExpandedColumnIdx = null,
                       contentColumnIdx = null,
                       contentFormatColumnIdx = null;

            // Only Id, the two content strings and Format are filled; the type, name, parent and
            // tags are left at their defaults.
            while (reader.Read())
            {
                if (!idColumnIdx.HasValue)
                {
                    idColumnIdx = reader.GetOrdinal("guidObject");
                    contentExpandedColumnIdx = reader.GetOrdinal("objContentResolved");
                    contentColumnIdx = reader.GetOrdinal("objContent");
                    contentFormatColumnIdx = reader.GetOrdinal("contentFormat");
                }
                // Defaults are reset on each row. A row with both content columns DBNull still
                // yields an object with both strings null and Format Json.
                string content = null;
                string contentWithReferences = null;
                CatalogObject.ContentFormat catalogObjectFormat = CatalogObject.ContentFormat.Json;
                // Resolved content takes precedence. If both columns are non-null, only Content is
                // set and objContent is never read, so ContentWithReferences stays null.
                if (!reader.IsDBNull(contentExpandedColumnIdx.Value))
                {
                    var contentColumnValue = (byte[])reader[contentExpandedColumnIdx.Value];
                    // The persistence format is stored as a number and cast straight to
                    // ContentPersistenceFormat; a value without a named member still casts.
                    CatalogObjectBuilder.ContentPersistenceFormat contentColumnFormat = (CatalogObjectBuilder.ContentPersistenceFormat)Convert.ToInt32(reader[contentFormatColumnIdx.Value]);
                    // Passes false as the last GetContentFromBytes argument, whereas
                    // ReadContentFromDataReader passes true.
                    content = catalogObjectBuilder.GetContentFromBytes(contentColumnValue, contentColumnFormat, provider, false);
                    // Only this branch changes Format; in the objContent branch it stays Json.
                    catalogObjectFormat = catalogObjectBuilder.ResolveContentformat(contentColumnFormat);
                }
                else if (!reader.IsDBNull(contentColumnIdx.Value))
                {
                    // Reached only when the resolved column is DBNull. The raw content goes into
                    // ContentWithReferences and Content stays null.
                    var contentColumnValue = (byte[])reader[contentColumnIdx.Value];
                    CatalogObjectBuilder.ContentPersistenceFormat contentColumnFormat = (CatalogObjectBuilder.ContentPersistenceFormat)Convert.ToInt32(reader[contentFormatColumnIdx.Value]);
                    contentWithReferences = catalogObjectBuilder.GetContentFromBytes(contentColumnValue, contentColumnFormat, provider, false);
                }
                // The Guid is stored as text and parsed here; a malformed value makes Guid.Parse
                // throw and stops the loop.
                objectList.Add(new CatalogObject { Id = Guid.Parse(reader.GetString(idColumnIdx.Value)), Content = content, ContentWithReferences = contentWithReferences, Format = catalogObjectFormat });
            }
        }


        /// <summary>
        /// Builds the catalogs objects from the data reader but don't fill the content properties. Also fill the environment and isInProduction properties.
        /// </summary>
        /// <param name="catalogObjectBuilder">The catalog object builder.</param>
        /// <param name="reader"></param>
        /// <param name="isInProduction"></param>
        public static List<CatalogObject> BuildHeaderFromDataReader(this CatalogObjectBuilder catalogObjectBuilder, IDataReader reader, bool isInProduction)
        {
            // The header loaders need twelve columns, all without ColumnExists guards, and they
            // never read content or tag columns.
            int? idColumnIdx = null,
                       typeColumnIdx = null,
                       typenameColumnIdx = null,
                       parentIdColumnIdx = null,
                       nameColumnIdx = null,
                       rootColumnIdx = null,
                       changesetIdColumnIdx = null,
                       deletedColumnIdx = null,
                       deployOnParentProductionColumnIdx = null,
                       isOverrideColumnIdx = null,
                       isSystemColumnIdx = null,
                       mtdState = null;
            // The list is created here and returned even when the reader has no rows, so callers
            // get an empty list rather than null.
            var catalogObjectList = new List<CatalogObject>();
            while (reader.Read())
            {
                if (!idColumnIdx.HasValue)
                {
                    // Unlike the full loaders, these columns are all mandatory; the query must
                    // select rootObject, deleted, IsSystem and mtdState as well.
                    idColumnIdx = reader.GetOrdinal("guidObject");
                    typeColumnIdx = reader.GetOrdinal("objType");
                    typenameColumnIdx = reader.GetOrdinal("objTypeName");
                    parentIdColumnIdx = reader.GetOrdinal("guidObjectParent");
                    nameColumnIdx = reader.GetOrdinal("objName");
                    rootColumnIdx = reader.GetOrdinal("rootObject");
                    changesetIdColumnIdx = reader.GetOrdinal("changeSetId");
                    deployOnParentProductionColumnIdx = reader.GetOrdinal("deployOnParent");
                    deletedColumnIdx = reader.GetOrdinal("deleted");
                    isOverrideColumnIdx = reader.GetOrdinal("isOverride");
                    isSystemColumnIdx = reader.GetOrdinal("IsSystem");
                    mtdState = reader.GetOrdinal("mtdState");
                }
                // A row whose type cannot be resolved adds a null element to the returned list.
                catalogObjectList.Add(GetCatalogObjectsFromReaderJustHeader(catalogObjectBuilder, reader, isInProduction, typenameColumnIdx.Value, typeColumnIdx.Value, idColumnIdx.Value, parentIdColumnIdx.Value, nameColumnIdx.Value, rootColumnIdx.Value, changesetIdColumnIdx.Value, deletedColumnIdx.Value, deployOnParentProductionColumnIdx.Value, isOverrideColumnIdx.Value, isSystemColumnIdx.Value, mtdState.Value));
            }
            return catalogObjectList;
        }

        /// <summary>
        /// Builds the catalogs objects from the data reader but don't fill the content properties. Also fill the environment and isInProduction properties.
        /// </summary>
        /// <param name="catalogObjectBuilder">The catalog object builder.</param>
        /// <param name="reader"></param>
        /// <param name="isInProduction"></param>
        /// <param name="catalogObjectsDictionary"></param>
        public static void BuildHeaderFromDataReaderToDictionary(this CatalogObjectBuilder catalogObjectBuilder, IDataReader reader, Dictionary<Guid, CatalogObject> catalogObjectsDictionary, bool isInProduction)
        {
            // Same column set as BuildHeaderFromDataReader, but results are keyed by Id in the
            // caller's dictionary.
            int? idColumnIdx = null,
                       typeColumnIdx = null,
                       typenameColumnIdx = null,
                       parentIdColumnIdx = null,
                       nameColumnIdx = null,
                       rootColumnIdx = null,
                       changesetIdColumnIdx = null,
                       deletedColumnIdx = null,
                       deployOnParentProductionColumnIdx = null,
                       isOverrideColumnIdx = null,
                       isSystemColumnIdx = null,
                       mtdState = null;

            // Objects are added to the entries already in the dictionary, so the tag and index
            // loaders can be run against it afterwards.
            while (reader.Read())
            {
                if (!idColumnIdx.HasValue)
                {
                    idColumnIdx = reader.GetOrdinal("guidObject");
                    typeColumnIdx = reader.GetOrdinal("objType");
                    typenameColumnIdx = reader.GetOrdinal("objTypeName");
                    parentIdColumnIdx = reader.GetOrdinal("guidObjectParent");
                    nameColumnIdx = reader.GetOrdinal("objName");
                    rootColumnIdx = reader.GetOrdinal("rootObject");
                    changesetIdColumnIdx = reader.GetOrdinal("changeSetId");
                    deployOnParentProductionColumnIdx = reader.GetOrdinal("deployOnParent");
                    deletedColumnIdx = reader.GetOrdinal("deleted");
                    isOverrideColumnIdx = reader.GetOrdinal("isOverride");
                    isSystemColumnIdx = reader.GetOrdinal("IsSystem");
                    mtdState = reader.GetOrdinal("mtdState");
                }
                // Returns null when neither the type name column nor the definition manager yields
                // a type name; such rows are skipped.
                var catalogObject = GetCatalogObjectsFromReaderJustHeader(catalogObjectBuilder, reader, isInProduction, typenameColumnIdx.Value, typeColumnIdx.Value, idColumnIdx.Value, parentIdColumnIdx.Value, nameColumnIdx.Value, rootColumnIdx.Value, changesetIdColumnIdx.Value, deletedColumnIdx.Value, deployOnParentProductionColumnIdx.Value, isOverrideColumnIdx.Value, isSystemColumnIdx.Value, mtdState.Value);
                if (catalogObject != null)
                {
                    // Duplicates are tolerated here: the first object with a given Id stays in the
                    // dictionary, the later one is discarded and loading continues.
                    try
                    {
                        catalogObjectsDictionary.Add(catalogObject.Id, catalogObject);
                    }
                    catch
                    {
                        // The catch is untyped, so any exception from Add is logged with this
                        // message and swallowed.
                        Logger.WriteError($"The {catalogObject.Id} item has already been added");
                    }
                }
            }
        }

        /// <summary>
        /// Builds the tags for an item from the data reader.
        /// </summary>
        /// <param name="catalogObjectBuilder">The catalog object builder.</param>
        /// <param name="reader"></param>
        public static void BuildTagFromOracleDataReader(this CatalogObjectBuilder catalogObjectBuilder, IDataReader reader, Dictionary<Guid, CatalogObject> catalogObjectsDictionary)
        {
            // Each row yields one tag: the tagged object's Guid, an optional name and a value.
            int? idColumnIdx = null,
                       tagNameIdx = null,
                       tagValueIdx = null;
            while (reader.Read())
            {
                if (!idColumnIdx.HasValue)
                {
                    // taggedObject holds the owning object's Guid as text, which is parsed for
                    // every row.
                    idColumnIdx = reader.GetOrdinal("taggedObject");
                    tagNameIdx = reader.GetOrdinal("tagName");
                    tagValueIdx = reader.GetOrdinal("value");
                }
                // A DBNull tag name becomes null; the value column is read with GetString without
                // a DBNull check.
                var tag = new CatalogObject.Tag { ObjectId = Guid.Parse(reader.GetString(idColumnIdx.Value)), Name = reader.IsDBNull(tagNameIdx.Value) ? null : reader.GetString(tagNameIdx.Value), Value = reader.GetString(tagValueIdx.Value) };
                // The indexer throws KeyNotFoundException when the tagged object is not in the
                // dictionary, so the objects must be loaded before their tags.
                catalogObjectsDictionary[tag.ObjectId].AddTag(tag);
            }
        }

        /// <summary>
        /// Builds the indexes for an item from the data reader.
        /// </summary>
        /// <param name="catalogObjectBuilder">The catalog object builder.</param>
        /// <param name="reader"></param>
        public static void BuilIndexFromOracleDataReader(this CatalogObjectBuilder catalogObjectBuilder, IDataReader reader, Dictionary<Guid, CatalogObject> catalogObjectsDictionary)
        {
            // Each row links a source object to a target object under a name.
            int? nameIdIdx = null,
                       sourceGuidIdx = null,
                       targetGuidIdx = null;
            while (reader.Read())
            {
                if (!nameIdIdx.HasValue)
                {
                    // Ordinals are resolved once on the first row; nameIdIdx is the "already
                    // resolved" marker.
                    nameIdIdx = reader.GetOrdinal("name");
                    sourceGuidIdx = reader.GetOrdinal("sourceGuid");
                    targetGuidIdx = reader.GetOrdinal("targetGuid");
                }
                // The index belongs to the target object (targetGuid becomes ObjectId) and records
                // sourceGuid as Source.
                var tag = new CatalogObject.Index { ObjectId = Guid.Parse(reader.GetString(targetGuidIdx.Value)), Name = reader.GetString(nameIdIdx.Value), Source = Guid.Parse(reader.GetString(sourceGuidIdx.Value)) };
                // The target must already be in the dictionary; otherwise the indexer throws
                // KeyNotFoundException and the remaining rows are not read.
                catalogObjectsDictionary[tag.ObjectId].AddIndex(tag);
            }
        }
        #region Helper Methods

        /// <summary>
        /// Returns null for a DBNull content cell, so callers cannot tell a missing column from an
        /// empty value; otherwise it decodes the bytes in the format named by the shared
        /// contentFormat column.
        /// </summary>
        private static string ReadContentFromDataReader(CatalogObjectBuilder catalogObjectBuilder, IDataReader reader, DatabaseProvider provider,
            int contentColumn, int contentFormatColumn)
        {
            if (!reader.IsDBNull(contentColumn))
            {
                // The cast needs the provider to return binary columns as byte[]; any other type
                // throws InvalidCastException.
                var contentColumnValue = (byte[])reader[contentColumn];
                CatalogObjectBuilder.ContentPersistenceFormat contentColumnFormat = (CatalogObjectBuilder.ContentPersistenceFormat)Convert.ToInt32(reader[contentFormatColumn]);
                // Passes true as the last argument, unlike the false used by
                // FromOracleDataReaderJustContent.
                return catalogObjectBuilder.GetContentFromBytes(contentColumnValue, contentColumnFormat, provider, true);
            }
            return null;
        }

        /// <summary>
        /// Turns every column to the right of the taggedObject column into a tag named after the
        /// column. For example, with taggedObject at ordinal 10 and FieldCount 13, columns 11 and
        /// 12 become two tags.
        /// </summary>
        private static List<CatalogObject.Tag> ReadDataTagFromDataReader(IDataReader reader, Guid objectId, int tagColumnIdex)
        {
            var tags = new List<CatalogObject.Tag>();
            // Starts one past the tag column, so the query must put the tag columns last; any
            // other column placed after them is read as a tag too.
            for (int i = tagColumnIdex + 1; i < reader.FieldCount; i++)
            {
                // GetValue returns DBNull for a null cell, and its ToString gives an empty string,
                // so null tag values become "".
                tags.Add(new CatalogObject.Tag { Name = reader.GetName(i), Value = reader.GetValue(i).ToString(), ObjectId = objectId });
            }
            return tags;
        }
        /// <summary>
        /// Combines the isInProduction argument with the row's mtdState and forwards the result to
        /// the full mapping overload with a null changeset ordinal.
        /// </summary>
        private static CatalogObject GetCatalogObjectFromReader(CatalogObjectBuilder catalogObjectBuilder, IDataReader reader, CatalogObjectBuilder.ContentTypeSerializer serializer, DatabaseProvider provider,
                                                        int idColumn,
                                                        int typeNameColumn,
                                                        int typeColumn,
                                                        bool hasContent,
                                                        bool hasDataTag,
                                                        int? tagColumn,
                                                        bool hascontentExpanded,
                                                        int parentIdColumn,
                                                        int nameColumn,
                                                        int? contentColumn,
                                                        int? contentFormatColumn,
                                                        int? contentColumnExpanded,
                                                        int? isOverrideColumn,
                                                        int? deployOnParent,
                                                        int? modifiedDate,
                                                        int? modifiedByUser,
                                                        int? mtdState, bool isInProduction)
        {
            bool isInProd = isInProduction;
            if (mtdState.HasValue)
            {
                // The short-circuit avoids reading mtdState when isInProduction is already true; a
                // DBNull mtdState counts as not in production. The decimal is truncated to int
                // before it is decoded.
                isInProd = (isInProduction || (!reader.IsDBNull(mtdState.Value) && DeploymentServices.CalculatePropertyIsInProduction((int)reader.GetDecimal(mtdState.Value))));
            }
            // Passing null as changesetId makes ChangeSetId 0 for every object loaded this way.
            return GetCatalogObjectFromReader(catalogObjectBuilder, reader, serializer, provider, idColumn, typeNameColumn, typeColumn, hasContent, hasDataTag, tagColumn, hascontentExpanded, parentIdColumn, nameColumn, contentColumn, contentFormatColumn, contentColumnExpanded, isOverrideColumn, deployOnParent, modifiedDate, modifiedByUser, isInProd, null);
        }


        /// <summary>
        /// Used by the loaders that read changeSetId: forwards to the full overload with a null
        /// isInProduction, so IsInProduction is left null.
        /// </summary>
        private static CatalogObject GetCatalogObjectFromReader(CatalogObjectBuilder catalogObjectBuilder, IDataReader reader, CatalogObjectBuilder.ContentTypeSerializer serializer, DatabaseProvider provider,
                                                        int idColumn,
                                                        int typeNameColumn,
                                                        int typeColumn,
                                                        bool hasContent,
                                                        bool hasDataTag,
                                                        int? tagColumn,
                                                        bool hascontentExpanded,
                                                        int parentIdColumn,
                                                        int nameColumn,
                                                        int? contentColumn,
                                                        int? contentFormatColumn,
                                                        int? contentColumnExpanded,
                                                        int? isOverrideColumn,
                                                        int? deployOnParent,
                                                        int? modifiedDate,
                                                        int? modifiedByUser,
                                                        int? changesetId)
        {
            return GetCatalogObjectFromReader(catalogObjectBuilder, reader, serializer, provider, idColumn, typeNameColumn, typeColumn, hasContent, hasDataTag, tagColumn, hascontentExpanded, parentIdColumn, nameColumn, contentColumn, contentFormatColumn, contentColumnExpanded, isOverrideColumn, deployOnParent, modifiedDate, modifiedByUser, null, changesetId);
        }

        /// <summary>
        /// Maps one row to a CatalogObject, or returns null when no type name can be found. The
        /// flags and nullable ordinals say which optional columns exist.
        /// </summary>
        private static CatalogObject GetCatalogObjectFromReader(CatalogObjectBuilder catalogObjectBuilder, IDataReader reader,CatalogObjectBuilder.ContentTypeSerializer serializer, DatabaseProvider provider,
                                                        int idColumn,
                                                        int typeNameColumn,
                                                        int typeColumn,
                                                        bool hasContent,
                                                        bool hasDataTag,
                                                        int? tagColumn,
                                                        bool hascontentExpanded,
                                                        int parentIdColumn,
                                                        int nameColumn,
                                                        int? contentColumn,
                                                        int? contentFormatColumn,
                                                        int? contentColumnExpanded,
                                                        int? isOverrideColumn,
                                                        int? deployOnParent,
                                                        int? modifiedDate,
                                                        int? modifiedByUser,
                                                        bool? isInProduction,
                                                        int? changesetId)
        {
            // The id column holds the Guid as text; Guid.Parse throws on a malformed value.
            var id = Guid.Parse(reader.GetString(idColumn));
            // Type
            string types = reader.IsDBNull(typeNameColumn) ? null : reader.GetString(typeNameColumn);
            // When the type name is DBNull, the numeric type column is read as a double, converted
            // to int and looked up in the definition manager.
            if (types == null && catalogObjectBuilder.objectDefinitionManager != null)
            {
                types = catalogObjectBuilder.objectDefinitionManager.GetDefinitionName(Convert.ToInt32(reader.GetDouble(typeColumn)));
            }

            // Without a type name the row is discarded: list callers get a null element and
            // dictionary callers skip it.
            if (types == null)
            {
                return null;
            }

            string content = null;
            // Starts empty so that a row with no data tags ends with Tags set to null rather than
            // to an empty list.
            var tags = new List<CatalogObject.Tag>();
            // All callers fill this flag and contentColumn from the objContentResolved column, so
            // this reads the resolved content.
            if (hasContent)
            {
                content = ReadContentFromDataReader(catalogObjectBuilder,reader, provider, contentColumn.Value, contentFormatColumn.Value);
            }
            // Data tags are read only when no content was decoded, whether the content column is
            // absent or DBNull. A row with both content and tag columns gets content and no tags.
            if (hasDataTag && content == null)
            {
                tags = ReadDataTagFromDataReader(reader, id, tagColumn.Value);
            }

            // Expand the content if required
            string contentWithReferences = null;
            // All callers fill this flag and contentColumnExpanded from the objContent column; the
            // same contentFormat ordinal is used for both content reads.
            if (hascontentExpanded)
            {
              contentWithReferences = ReadContentFromDataReader(catalogObjectBuilder,reader, provider, contentColumnExpanded.Value, contentFormatColumn.Value);
            }
            // The serializer decides where content goes: Text fills Content, Json parses it into
            // ContentAsJson with ServiceStack, and any other value leaves both null. Format is
            // always Json. ModifiedDate is read without a DBNull check and is DateTime.MinValue
            // when the column is absent; a DBNull ChangeSetId becomes 0.
            return new CatalogObject
            {
                Id = id,
                ParentId = reader.IsDBNull(parentIdColumn) ? new Guid?() : Guid.Parse(reader.GetString(parentIdColumn)),
                Name = reader.GetString(nameColumn),
                Type = types,
                TypeId = Convert.ToInt32(reader.GetDecimal(typeColumn)),
                Content = serializer == CatalogObjectBuilder.ContentTypeSerializer.Text ? content : null,
                ContentAsJson = serializer == CatalogObjectBuilder.ContentTypeSerializer.Json ? ServiceStack.Text.JsonSerializer.DeserializeFromString<ServiceStack.Text.JsonObject>(content) : null,
                ContentWithReferences = contentWithReferences,
                Format = CatalogObject.ContentFormat.Json,
                Tags = tags.Any() ? tags : null,
                HasOverride = isOverrideColumn != null && !reader.IsDBNull(isOverrideColumn.Value) && reader.GetString(isOverrideColumn.Value).Equals("1"),
                DeployOnParent = deployOnParent != null && !reader.IsDBNull(deployOnParent.Value) && Convert.ToBoolean(reader.GetDecimal(deployOnParent.Value)),
                ModifiedDate = modifiedDate != null ? reader.GetDateTime(modifiedDate.Value) : DateTime.MinValue,
                ModifiedByUser = modifiedByUser != null && !reader.IsDBNull(modifiedByUser.Value) ? reader.GetString(modifiedByUser.Value) : null,
                IsInProduction = isInProduction,
                ChangeSetId = changesetId != null && !reader.IsDBNull(changesetId.Value) ? Convert.ToInt32(reader.GetDecimal(changesetId.Value)) : 0
            };
        }

        /// <summary>
        /// Gets the catalog objects with out the relation tables.
        /// </summary>
        /// <param name="catalogObjectBuilder">The catalog object builder.</param>
        /// <param name="reader"></param>
        /// <param name="isInProduction"></param>
        /// <param name="typeNameColumn">The type name column.</param>
        /// <param name="typeColumn">The type column.</param>
        /// <param name="idColumn">The identifier column.</param>
        /// <param name="parentIdColumn">The parent identifier column.</param>
        /// <param name="nameColumn">The name column.</param>
        /// <param name="rootColumn">The root column.</param>
        /// <param name="changesetIdColumn">The changeset identifier column.</param>
        /// <param name="deletedColumn">The deleted column.</param>
        /// <param name="deployOnParent"></param>
        /// <param name="isOverrideColumn"></param>
        /// <param name="isSystemColumn"></param>
        /// <returns></returns>
        private static CatalogObject GetCatalogObjectsFromReaderJustHeader(CatalogObjectBuilder catalogObjectBuilder, IDataReader reader, bool isInProduction,
            int typeNameColumn, int typeColumn, int idColumn, int parentIdColumn, int nameColumn, int rootColumn, int changesetIdColumn, int deletedColumn, int deployOnParent, int isOverrideColumn, int isSystemColumn, int mtdStateColumn)
        {
            // Type
            string types = reader.IsDBNull(typeNameColumn) ? null : reader.GetString(typeNameColumn);
            // The definition manager is optional; when it is null and the type name is DBNull, the
            // row yields null.
            if (types == null && catalogObjectBuilder.objectDefinitionManager != null)
            {
                // The type column is read with GetInt32 here, while TypeId below reads the same
                // column with GetInt64 and casts to int.
                types = catalogObjectBuilder.objectDefinitionManager.GetDefinitionName(reader.GetInt32(typeColumn));
            }
            if (types == null)
            {
                // Otherwise the object is built from header columns only. RootObject is parsed
                // without a DBNull check; Deleted and DeployOnParent are true for any nonzero
                // Int16; HasOverride and IsSystem are true only for the text "1"; and
                // IsInProduction is the argument OR-ed with the decoded mtdState.
                return null;
            }
            // Map header
            return new CatalogObject
            {
                Id = Guid.Parse(reader.GetString(idColumn)),
                ParentId = reader.IsDBNull(parentIdColumn) ? new Guid?() : Guid.Parse(reader.GetString(parentIdColumn)),
                Name = reader.GetString(nameColumn),
                Type = types,
                TypeId = (int)reader.GetInt64(typeColumn),
                RootObject = Guid.Parse(reader.GetString(rootColumn)),
                ChangeSetId = (int)reader.GetInt64(changesetIdColumn),
                Deleted = !reader.IsDBNull(deletedColumn) && Convert.ToBoolean(reader.GetInt16(deletedColumn)),
                DeployOnParent = !reader.IsDBNull(deployOnParent) && Convert.ToBoolean(reader.GetInt16(deployOnParent)),
                HasOverride = !reader.IsDBNull(isOverrideColumn) && reader.GetString(isOverrideColumn).Equals("1"),
                IsSystem = !reader.IsDBNull(isSystemColumn) && reader.GetString(isSystemColumn).Equals("1"),
                IsInProduction = isInProduction || (!reader.IsDBNull(mtdStateColumn) && DeploymentServices.CalculatePropertyIsInProduction((int)reader.GetDecimal(mtdStateColumn)))
            };
        }

        #endregion

    }
}

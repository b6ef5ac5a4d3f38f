/*
 * Reads and writes catalog objects stored as rows of BABIZAGICATALOG, together with their
 * references (BACATALOGREFERENCE) and tag values (BATAGVALUE, read through the
 * vwBA_Catalog_BATAGVALUE view). Each public operation gets a new IDataProvider from the factory,
 * binds named parameters, runs its SQL and disposes the provider in a finally block. The only
 * state shared between calls is the repository and the factory. Writes join a caller's open
 * transaction if there is one, and otherwise open, commit or roll back their own. Object content
 * is stored as UTF-16 bytes: little-endian through a binary parameter on most providers, and
 * big-endian through a separate blob update on Oracle.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Catalog;
using Prirenor.MD.Persistence;
using Prirenor.MD.PersistenceServices.Properties;
using Operator = Prirenor.MD.Catalog.Operator;

namespace Prirenor.MD.PersistenceServices.Catalog
{
    /// <summary>
    /// The attribute asks the injection container for one shared instance, so every caller uses the
    /// same two collaborators while each call works on its own data provider.
    /// </summary>
    [DefaultLifetimeScopeAttribute(LifetimeScopeType.Singleton)]
    public class CatalogPersister : ICatalogPersister
    {
        /// <summary>
        /// Used to look up tag definitions and schemas when tag values are read and when queries
        /// are built from a tag definition name.
        /// </summary>
        private IRepository _repository;
        /// <summary>
        /// Called once at the start of every operation, and again by BuildCatalogInstance to read
        /// the provider type for content decoding.
        /// </summary>
        private IDataProviderFactory _dataProviderFactory;

        public CatalogPersister(IRepository repository, IDataProviderFactory dataProviderFactory)
        {
            _repository = repository;
            _dataProviderFactory = dataProviderFactory;
        }

        /// <summary>
        /// Saves a <code>CatalogObject</code>
        /// </summary>
        /// <param name="catalogObject"><code>CatalogObject</code> you want to save.</param>
        public void Save(CatalogObject catalogObject)
        {
            // The check comes first because every later step reads catalogObject, through the
            // workspace parameter, the content and the references.
            if (catalogObject == null)
            {
                throw new ArgumentNullException("catalogObject");
            }

            // This provider is used for every statement below, including the reference and tag
            // inserts, so they all share its transaction and parameter list.
            IDataProvider dataProvider = GetDataProvider();
            // The workspace id is read before the transaction starts and is stored as rootObject
            // on the catalog row, on each reference row and on each tag row.
            var idWorkspaceAsString = dataProvider.RunQueryScalar(Resources.ScriptGetGuidWorkSpace).ToString();
            var idWorkspace = new Guid(idWorkspaceAsString);

            // The transaction state is captured before anything runs. If a caller already has a
            // transaction open, this method only joins it, and leaves commit or rollback to that
            // caller.
            bool inTransaction = dataProvider.InTransaction;
            try
            {
                //Write Sql for oracle
                //Built Sql Script
                string sqlScript;
                // On Oracle the INSERT leaves out objContent. The content is written afterwards by
                // the blob update, which follows the row insert.
                if (dataProvider.ProviderType == EProviderType.Oracle)
                {
                    // changeSetId is always inserted as 1 and objContentResolved as NULL; the
                    // caller cannot set either of them.
                    sqlScript = "INSERT INTO BABIZAGICATALOG(guidObject, guidObjectParent, objName, objType, objTypeName, deployOnParent, modifiedByUser, mtdVersion,objContentResolved,rootObject, changeSetId) VALUES (@guidObject, @guidObjectParent, @objName, @objType, @objTypeName, @deployOnParent, @modifiedByUser, @mtdVersion, NULL, @rootObject, 1)";
                }
                else
                {
                    // This variant binds @objContent directly, and AddProviderParameters adds that
                    // parameter only when the provider is not Oracle.
                    sqlScript = "INSERT INTO BABIZAGICATALOG(guidObject, guidObjectParent, objName, objContent, objType, objTypeName, deployOnParent, modifiedByUser, mtdVersion,objContentResolved,rootObject, changeSetId) VALUES (@guidObject, @guidObjectParent, @objName, @objContent, @objType, @objTypeName, @deployOnParent, @modifiedByUser, @mtdVersion, NULL, @rootObject, 1)";
                }

                // Add parameters to query
                AddProviderParameters(catalogObject, dataProvider, idWorkspace);

                //Execute with transaction
                if (!inTransaction)
                {
                    // Parameters were bound before the transaction began. They stay pending on the
                    // provider and are consumed by the RunQueryScalar call that follows.
                    dataProvider.BeginTransaction();
                }

                // RunQueryScalar is used to execute a statement that returns no result set; the
                // return value is ignored.
                dataProvider.RunQueryScalar(sqlScript);
                // Parameters accumulate on the provider. Without this clear, the blob update and
                // the reference and tag inserts would still carry the catalog row's parameters.
                dataProvider.ClearParameters();

                // The big-endian encoding here matches the Oracle decoding in
                // BuildCatalogInstance; if either side changes, content read back from Oracle will
                // not round-trip.
                if (dataProvider.ProviderType == EProviderType.Oracle)
                {
                    // The key is passed as a quoted, lower-cased GUID literal. For example, an Id
                    // of 3F2504E0-4F89-11D3-9A0C-0305E82C3301 becomes
                    // '3f2504e0-4f89-11d3-9a0c-0305e82c3301'.
                    dataProvider.ExecuteBlobUpdateQuery("BABIZAGICATALOG", "GUIDOBJECT", "OBJCONTENT", "'" + catalogObject.Id.ToString().ToLower() + "'", new System.IO.MemoryStream(Encoding.BigEndianUnicode.GetBytes(catalogObject.Content)));
                }

                // References and tags are inserted after the catalog row and on the same provider,
                // so a failure in any insert reaches the catch block and undoes the whole object
                // when this method owns the transaction.
                SaveReferences(catalogObject.References, dataProvider, idWorkspace);
                SaveIndexes(catalogObject.Tags, dataProvider, idWorkspace);

                // A commit happens only when this method opened the transaction; a joined
                // transaction stays open for its owner.
                if (!inTransaction)
                {
                    dataProvider.Commit();
                }
            }
            catch (Exception)
            {
                // Rollback
                if (!inTransaction)
                {
                    // The rollback happens only when this method owns the transaction, and the
                    // exception is rethrown either way so callers see the failure.
                    dataProvider.Rollback(true);
                }
                throw;
            }
            finally
            {
                // The provider is disposed on every path, including a joined transaction.
                dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Deletes a <code>CatalogObject</code>.
        /// </summary>
        /// <param name="guid"><code>CatalogObject</code> to delete.</param>
        public void Delete(Guid guid)
        {
            // Deletion removes the dependent rows first, then the catalog row, all inside one
            // transaction.
            IDataProvider dataProvider = GetDataProvider();
            bool inTransaction = dataProvider.InTransaction;
            try
            {
                // The transaction is opened before any statement runs, so that a failure in any of
                // the three DELETEs undoes them all.
                if (!inTransaction) 
                {
                    dataProvider.BeginTransaction();
                }

                //Built Sql Scripts
                DeleteIndexes(guid, dataProvider);
                // This removes only the references where this object is the referrer
                // (guidObjectRef). Rows in which other objects point at it as target are left in
                // place.
                DeleteReferences(guid, dataProvider);

                // DeleteIndexes and DeleteReferences clear their own parameters, so this parameter
                // list starts empty.
                string sqlScript = "DELETE FROM BABIZAGICATALOG WHERE guidObject = @guidObject";
                dataProvider.AddParameter("@guidObject", EDataType.Guid, 0, guid);

                //Execute with transaction
                dataProvider.RunQueryScalar(sqlScript);
                dataProvider.ClearParameters();

                if (!inTransaction) 
                {
                    dataProvider.Commit();
                } 
            }
            catch (Exception)
            {
                if (!inTransaction) 
                {
                    dataProvider.Rollback(true);
                }
                throw;
            }
            finally
            {
                dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Deletes a <code>CatalogObject</code>.
        /// </summary>
        /// <param name="type">Object type.</param>
        /// <param name="guid"><code>CatalogObject</code> to delete.</param>
        public void Delete(Objects type, Guid guid)
        {
            // Unlike Delete(Guid), this overload matches on both the id and the type.
            IDataProvider dataProvider = GetDataProvider();
            bool inTransaction = dataProvider.InTransaction;
            try
            {
                // ExistsById gets and disposes its own provider, so the check runs outside this
                // provider's transaction. When no row matches both id and type, nothing is deleted
                // and no transaction is opened.
                if (ExistsById(type, guid))
                {
                    if (!inTransaction)
                    {
                        dataProvider.BeginTransaction();
                    }

                    //Built Sql Scripts
                    DeleteIndexes(guid, dataProvider);
                    DeleteReferences(guid, dataProvider);

                    // The objType condition stops a row of a different type with the same id from
                    // being removed; the tag and reference deletes above are still keyed only by
                    // id.
                    string sqlScript = "DELETE FROM BABIZAGICATALOG WHERE guidObject = @guidObject and objType = @objType";
                    dataProvider.AddParameter("@guidObject", EDataType.Guid, 0, guid);
                    dataProvider.AddParameter("@objType", EDataType.Int, 4, Convert.ToInt32(type));

                    // Execute with transaction
                    dataProvider.RunQueryScalar(sqlScript);
                    dataProvider.ClearParameters();

                    if (!inTransaction)
                    {
                        dataProvider.Commit();
                    }
                }
            }
            catch (Exception)
            {
                if (!inTransaction)
                {
                    dataProvider.Rollback(true);
                }
                throw;
            }
            finally
            {
                dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Updates a <code>CatalogObject</code>.
        /// </summary>
        /// <param name="catalogObject"><code>CatalogObject</code> to update.</param>
        public void Update(CatalogObject catalogObject)
        {
            // This mirrors Save: the same workspace lookup, the same transaction handling and the
            // same Oracle content path, with UPDATE in place of INSERT.
            IDataProvider dataProvider = GetDataProvider();
            var idWorkspaceAsString = dataProvider.RunQueryScalar(Resources.ScriptGetGuidWorkSpace).ToString();
            var idWorkspace = new Guid(idWorkspaceAsString);

            bool inTransaction = dataProvider.InTransaction;
            try
            {
                string sqlScript;

                //Built Sql Script
                if (dataProvider.ProviderType == EProviderType.Oracle)
                {
                    // The WHERE clause matches on guidObject only, so the update changes the type
                    // columns of whatever row has this id. changeSetId is not touched.
                    sqlScript = "UPDATE BABIZAGICATALOG SET guidObjectParent = @guidObjectParent, objName = @objName, objType = @objType, objTypeName = @objTypeName, deployOnParent = @deployOnParent, modifiedByUser = @modifiedByUser, mtdVersion = @mtdVersion, rootObject = @rootObject WHERE guidObject = @guidObject";
                }
                else
                {
                    sqlScript = "UPDATE BABIZAGICATALOG SET guidObjectParent = @guidObjectParent, objName = @objName, objContent = @objContent, objType = @objType, objTypeName = @objTypeName, deployOnParent = @deployOnParent, modifiedByUser = @modifiedByUser, mtdVersion = @mtdVersion, rootObject = @rootObject WHERE guidObject = @guidObject";
                }
                //Add params to query
                AddProviderParameters(catalogObject, dataProvider, idWorkspace);

                //Execute with transaction
                if (!inTransaction)
                {
                    // As in Save, parameters are bound first and the transaction opens just before
                    // the first statement.
                    dataProvider.BeginTransaction();
                }

                dataProvider.RunQueryScalar(sqlScript);
                dataProvider.ClearParameters();

                if (dataProvider.ProviderType == EProviderType.Oracle)
                {
                    dataProvider.ExecuteBlobUpdateQuery("BABIZAGICATALOG", "GUIDOBJECT", "OBJCONTENT", "'" + catalogObject.Id.ToString().ToLower() + "'", new System.IO.MemoryStream(Encoding.BigEndianUnicode.GetBytes(catalogObject.Content)));
                }

                // References are replaced rather than merged: every row where this object is the
                // referrer is deleted, then the current list is inserted. Inserting without the
                // delete would duplicate unchanged references.
                DeleteReferences(catalogObject.Id, dataProvider);
                SaveReferences(catalogObject.References, dataProvider, idWorkspace);

                // Tag values are replaced the same way; the DELETE has to run before SaveIndexes,
                // or old and new values for the same tag would both remain.
                DeleteIndexes(catalogObject.Id, dataProvider);
                SaveIndexes(catalogObject.Tags, dataProvider, idWorkspace);

                if (!inTransaction)
                {
                    dataProvider.Commit();
                }
            }
            catch (Exception)
            {
                // Rollback
                if (!inTransaction)
                {
                    dataProvider.Rollback(true);
                }
                throw;
            }
            finally
            {
                dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Loads a <code>CatalogObject</code> including references, indexes and content.
        /// </summary>
        /// <param name="guid"><code>CatalogObject</code> identifier.</param>
        /// <param name="catalogItem">Flags to know what items should be loaded.</param>
        /// <returns><code>CatalogObject</code> instance that contains information required.</returns>
        public CatalogObject Load(Guid guid, EMetadataItem catalogItem)
        {
            // Content is always loaded here; of the flags in catalogItem, only the Indexes bit is
            // consulted.
            var catalogObject = LoadCatalogObject(guid, true);
            if (catalogObject != null)
            {
                LoadReferences(catalogObject);
                // References are always attached, while tag values are attached only when the
                // Indexes bit is set. For example, passing EMetadataItem.Content alone returns the
                // object without tags.
                if (DoLoadIndexes(catalogItem))
                {
                    LoadIndexes(catalogObject);
                }
            }
            return catalogObject;
        }

        /// <summary>
        /// Loads a <code>CatalogObject</code> including references, indexes and content.
        /// </summary>
        /// <param name="type">Object type.</param>
        /// <param name="guid"><code>CatalogObject</code> identifier.</param>
        /// <returns><code>CatalogObject</code> instance that contains information required.</returns>
        public CatalogObject Load(Objects type, Guid guid)
        {
            // The type narrows the lookup unless it equals default(Objects), which
            // LoadCatalogObject treats as "no type filter".
            var catalogObject = LoadCatalogObject(guid, true, type);
            if (catalogObject != null)
            {
                LoadReferences(catalogObject);
                LoadIndexes(catalogObject);
            }
            return catalogObject;
        }

        /// <summary>
        /// Loads every object of one type; the default flags ask for tags.
        /// </summary>
        public List<CatalogObject> Load(Objects type, EMetadataItem catalogItem = EMetadataItem.Content | EMetadataItem.Indexes)
        {
            // ShallowLoad does not select objContent, so the objects returned here carry no
            // content whatever the flags say.
            List<CatalogObject> catalogObjects = ShallowLoad(type, catalogItem);
            foreach (CatalogObject catalogObject in catalogObjects)
            {
                // Each object costs one extra reference query, so loading N objects runs N+1
                // queries plus the tag queries.
                LoadReferences(catalogObject);
                if (DoLoadIndexes(catalogItem))
                {
                    LoadIndexes(catalogObject);
                }
            }
            return catalogObjects;
        }

        /// <summary>
        /// Like Load(Objects, EMetadataItem), but the main query also selects objContent, so each
        /// object comes back with decoded content.
        /// </summary>
        public List<CatalogObject> LoadFull(Objects objects, EMetadataItem catalogItem)
        {
            IDataProvider dataProvider = GetDataProvider();

            // The parameter size 0 is passed for an Int here, while other methods pass 4 for the
            // same column.
            string sqlScript = "SELECT guidObject, guidObjectParent, objName, objType, objContent, deployOnParent, modifiedDate, modifiedByUser, mtdVersion FROM BABIZAGICATALOG WHERE objType = @objType";
            dataProvider.AddParameter("@objType", EDataType.Int, 0, Convert.ToInt32(objects));

            var catalogObjects = new List<CatalogObject>();
            var dataSet = new DataSet();

            Dictionary<Guid, List<IndexValue>> indexesDictionary = null;
            // All tag values for the type are fetched with one query before the main query and
            // matched to objects by id below, instead of one tag query per object.
            if (DoLoadIndexes(catalogItem))
            {
                indexesDictionary = LoadIndexesByObjectType(objects);
            }

            try
            {
                // The table name passed to RunQuery is the name used to read the table back out of
                // the DataSet.
                DataTable dataTable = dataProvider.RunQuery(sqlScript, "BABIZAGICATALOG", false, dataSet).Tables["BABIZAGICATALOG"];
                if (dataTable != null)
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        CatalogObject catalogObject = BuildCatalogInstance(row);
                        LoadReferences(catalogObject);

                        catalogObjects.Add(catalogObject);

                        List<IndexValue> indexValues;
                        // Objects with no tag rows find no dictionary entry and keep their Tags
                        // list unchanged.
                        if (indexesDictionary != null && indexesDictionary.TryGetValue(catalogObject.Id, out indexValues))
                        {
                            catalogObject.Tags.AddRange(indexValues);
                        }
                    }
                }

                return catalogObjects;
            }
            finally
            {
                dataProvider.Dispose();
                dataSet.Dispose();
            }
        }

        /// <summary>
        /// Loads every <code>CatalogObject</code>'s identifier.
        /// </summary>
        /// <returns><code>CatalogObject</code>'s identifro list.</returns>
        public List<Guid> LoadAll() 
        {
            // Ids are collected type by type in the order Enum.GetValues returns them, which is
            // ascending value order.
            var loadList = new List<Guid>();
            foreach (Objects type in Enum.GetValues(typeof(Objects))) 
            {
                // Load(type) uses its default flags, so references and tags are fetched for every
                // object even though only the Id is kept.
                List<CatalogObject> objectsByType = Load(type);
                if (objectsByType != null) 
                {
                    foreach (CatalogObject catalogObject in objectsByType) 
                    {
                        loadList.Add(catalogObject.Id);
                    }
                }
            }
            return loadList;
        }

        /// <summary>
        /// Loads every <code>CatalogObject</code>.
        /// </summary>
        /// <returns><code>CatalogObject</code> list.</returns>
        public List<CatalogObject> LoadAllCatalogObjects()
        {
            // The same per-type loop as LoadAll, but the whole objects are kept: references and
            // tags are included and content is not.
            var loadList = new List<CatalogObject>();
            foreach (Objects type in Enum.GetValues(typeof(Objects)))
            {
                List<CatalogObject> objectsByType = Load(type);
                if (objectsByType != null)
                {
                    loadList.AddRange(objectsByType);
                }
            }
            return loadList;
        }

        /// <summary>
        /// This method loads Catalog Objects with following information: references and indexes.
        /// Other than load all the catalog objects, it only loads the ones within the given parent. 
        /// </summary>
        /// <param name="type">Object type.</param>
        /// <param name="parentId">Catalog object's parent.</param>
        /// <returns>A list of <code>CatalogObject</code></returns>
        public List<CatalogObject> LoadByParentId(Objects type, Guid? parentId)
        {
            // ShallowLoadByParentId already attaches tag values to each row; this loop adds
            // references with one query per object.
            List<CatalogObject> catalogObjects = ShallowLoadByParentId(type, parentId);
            if (catalogObjects != null)
            {
                foreach (CatalogObject catalogObject in catalogObjects)
                {
                    LoadReferences(catalogObject);
                    LoadIndexes(catalogObject);
                }
            }
            return catalogObjects;
        }

        /// <summary>
        /// Returns content and tag values for children of one type, but no references.
        /// </summary>
        public List<CatalogObject> LoadByParentIdFull(Objects objects, Guid? parentId)
        {
            IDataProvider dataProvider = GetDataProvider();

            string sqlScript = "SELECT guidObject, guidObjectParent, objName, objType, objContent, deployOnParent, modifiedDate, modifiedByUser, mtdVersion FROM BABIZAGICATALOG WHERE guidObjectParent = @guidObjectParent AND objType = @objType";

            // The parent is always bound as a parameter, including when parentId is null, and
            // compared with "=".
            dataProvider.AddParameter("@guidObjectParent", EDataType.Guid, 0, parentId);
            dataProvider.AddParameter("@objType", EDataType.Int, 0, Convert.ToInt32(objects));

            var catalogObjects = new List<CatalogObject>();
            var dataSet = new DataSet();

            try
            {
                DataTable dataTable = dataProvider.RunQuery(sqlScript, "BABIZAGICATALOG", false, dataSet).Tables["BABIZAGICATALOG"];
                if (dataTable != null)
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        // Each row reaches LoadIndexes, which opens a new provider per object
                        // while the outer provider is still undisposed.
                        CatalogObject catalogObject = BuildCatalogInstance(row);
                        catalogObjects.Add(catalogObject);
                        LoadIndexes(catalogObject);
                    }
                }

                return catalogObjects;
            }
            finally
            {
                dataProvider.Dispose();
                dataSet.Dispose();
            }
        }

        /// <summary>
        /// Loads a <code>CatalogObject</code> including references, indexes and content.
        /// </summary>
        /// <param name="type">Object type.</param>
        /// <param name="name">Catalog object's name.</param>
        /// <returns><code>CatalogObject</code> instance that contains information required.</returns>
        public CatalogObject LoadByName(Objects type, string name)
        {
            // Content is loaded. When several rows share the name and type, the first row the
            // database returns is used.
            var catalogObject = LoadCatalogObjectByName(type, name, true);
            if (catalogObject != null)
            {
                LoadReferences(catalogObject);
                LoadIndexes(catalogObject);
            }
            return catalogObject;
        }

        /// <summary>
        /// Loads a <code>CatalogObject</code> including references, indexes and content. It takes into account the object's parent.
        /// </summary>
        /// <param name="type">Object type.</param>
        /// <param name="name">Catalog object's name.</param>
        /// <param name="parentId">Catalog object's parent.</param>
        /// <returns><code>CatalogObject</code> instance that contains information required.</returns>
        public CatalogObject LoadByName(Objects type, string name, Guid? parentId)
        {
            // The parent takes part in the match, and a null parentId matches only objects whose
            // guidObjectParent IS NULL.
            var catalogObject = LoadCatalogObjectByName(type, name, parentId, true);
            if (catalogObject != null)
            {
                LoadReferences(catalogObject);
                LoadIndexes(catalogObject);
            }
            return catalogObject;
        }

        /// <summary>
        /// Loads a <code>CatalogObject</code> (only general properties).
        /// </summary>
        /// <param name="guid"><code>CatalogObject</code> identifier.</param>
        /// <returns><code>CatalogObject</code> instance that contains information required.</returns>
        public CatalogObject ShallowLoad(Guid guid)
        {
            // No type filter, no content, no references and no tags; only the catalog row's own
            // columns.
            return LoadCatalogObject(guid, false);
        }

        /// <summary>
        /// Loads every <code>CatalogObject</code> whose type is given.
        /// </summary>
        /// <param name="objects">Object type.</param>
        /// <param name="catalogItem">Flags to know what items should be loaded.</param>
        public List<CatalogObject> ShallowLoad(Objects objects, EMetadataItem catalogItem)
        {
            // Used by Load(Objects, ...) and by LoadAll, so every bulk load by type passes through
            // here.
            IDataProvider dataProvider = GetDataProvider();

            // objContent is left out of the column list, so BuildCatalogInstance skips content
            // decoding for these rows.
            string sqlScript = "SELECT guidObject, guidObjectParent, objName, objType, deployOnParent, modifiedDate, modifiedByUser, mtdVersion FROM BABIZAGICATALOG WHERE objType = @objType";
            dataProvider.AddParameter("@objType", EDataType.Int, 0, Convert.ToInt32(objects));

            var catalogObjects = new List<CatalogObject>();
            var dataSet = new DataSet();

            // Null stands for "tags not requested", and the match below checks for it before using
            // the dictionary.
            Dictionary<Guid, List<IndexValue>> indexesDictionary = null;
            if (DoLoadIndexes(catalogItem))
            {
                indexesDictionary = LoadIndexesByObjectType(objects);
            }

            try
            {
                DataTable dataTable = dataProvider.RunQuery(sqlScript, "BABIZAGICATALOG", false, dataSet).Tables["BABIZAGICATALOG"];
                if (dataTable != null)
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        CatalogObject catalogObject = BuildCatalogInstance(row);
                        catalogObjects.Add(catalogObject);

                        List<IndexValue> indexValues;
                        // A lookup that fails leaves the object with no tags; it is not an error.
                        if (indexesDictionary != null && indexesDictionary.TryGetValue(catalogObject.Id, out indexValues))
                        {
                            catalogObject.Tags.AddRange(indexValues);
                        }
                    }
                }

                return catalogObjects;
            }
            finally
            {
                dataProvider.Dispose();
                dataSet.Dispose();
            }
        }

        /// <summary>
        /// Groups every tag value of one object type by the id of the tagged object. For example,
        /// three rows for object A and one for object B yield {A: [3 values], B: [1 value]}, each
        /// list in row order.
        /// </summary>
        private Dictionary<Guid, List<IndexValue>> LoadIndexesByObjectType(Objects objectType)
        {
            IDataProvider dataProvider = GetDataProvider();

            // The subquery limits the view to tag values of objects of this type, so one round
            // trip covers the whole type.
            string sqlScript = "SELECT tagType, taggedObject, value FROM vwBA_Catalog_BATAGVALUE WHERE taggedObject IN (SELECT guidObject FROM BABIZAGICATALOG WHERE objType = @objType)";
            dataProvider.AddParameter("@objType", EDataType.Int, 0, Convert.ToInt32(objectType));

            var indexes = new Dictionary<Guid, List<IndexValue>>();
            var dataSet = new DataSet();

            try
            {
                DataTable dataTable = dataProvider.RunQuery(sqlScript, "BATAGVALUE", false, dataSet).Tables["BATAGVALUE"];
                if (dataTable != null)
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        // BuildIndexValue loads the schema again for every row.
                        IndexValue indexValue = BuildIndexValue(row, objectType);

                        List<IndexValue> value;
                        // The first row seen for an object creates its list; later rows for the
                        // same object are appended to that list.
                        if (!indexes.TryGetValue(indexValue.ObjectId, out value))
                        {
                            value = new List<IndexValue>();
                            indexes.Add(indexValue.ObjectId, value);
                        }
                        value.Add(indexValue);
                    }
                }
                return indexes;
            }
            finally
            {
                dataProvider.Dispose();
                dataSet.Dispose();
            }
        }

        /// <summary>
        /// Loads a <code>CatalogObject</code> (only general properties).
        /// </summary>
        /// <param name="type">Object type.</param>
        /// <param name="guid"><code>CatalogObject</code> identifier.</param>
        /// <returns><code>CatalogObject</code> instance that contains information required.</returns>
        public CatalogObject ShallowLoad(Objects type, Guid guid)
        {
            // As with Load(Objects, Guid), passing default(Objects) disables the type filter.
            return LoadCatalogObject(guid, false, type);
        }

        /// <summary>
        /// Loads a <code>CatalogObject</code> (only general properties).
        /// </summary>
        /// <param name="type">Object type.</param>
        /// <param name="name">Catalog object's name.</param>
        /// <returns><code>CatalogObject</code> instance that contains information required.</returns>
        public CatalogObject ShallowLoadByName(Objects type, string name)
        {
            // Without content; the first matching row is returned, or null if none matches.
            return LoadCatalogObjectByName(type, name, false);
        }

        /// <summary>
        /// Loads a <code>CatalogObject</code> (only general properties). It takes into account the object's parent.
        /// </summary>
        /// <param name="type">Object type.</param>
        /// <param name="name">Catalog object's name.</param>
        /// <param name="parentId">Catalog object's parent.</param>
        /// <returns><code>CatalogObject</code> instance that contains information required.</returns>
        public CatalogObject ShallowLoadByName(Objects type, string name, Guid? parentId)
        {
            // A null parentId restricts the match to objects without a parent.
            return LoadCatalogObjectByName(type, name, parentId, false);
        }

        /// <summary>
        /// Loads the direct children of one parent for one type, with tag values but no content or
        /// references.
        /// </summary>
        public List<CatalogObject> ShallowLoadByParentId(Objects objects, Guid? parentId)
        {
            IDataProvider dataProvider = GetDataProvider();

            string sqlScript = "SELECT guidObject, guidObjectParent, objName, objType, deployOnParent, modifiedDate, modifiedByUser, mtdVersion FROM BABIZAGICATALOG WHERE guidObjectParent = @guidObjectParent AND objType = @objType";

            // A null parent switches to an IS NULL condition, because in SQL "= NULL" matches no
            // row; in that case no parent parameter is bound.
            if (parentId.HasValue)
            {
                dataProvider.AddParameter("@guidObjectParent", EDataType.Guid, 0, parentId);
            }
            else
            {
                // This query selects objects of the type that have no parent, that is, top-level
                // objects.
                sqlScript = "SELECT guidObject, guidObjectParent, objName, objType, deployOnParent, modifiedDate, modifiedByUser, mtdVersion FROM BABIZAGICATALOG WHERE guidObjectParent IS NULL AND objType = @objType";
            }
            dataProvider.AddParameter("@objType", EDataType.Int, 0, Convert.ToInt32(objects));

            var catalogObjects = new List<CatalogObject>();
            var dataSet = new DataSet();

            try
            {
                DataTable dataTable = dataProvider.RunQuery(sqlScript, "BABIZAGICATALOG", false, dataSet).Tables["BABIZAGICATALOG"];
                if (dataTable != null)
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        CatalogObject catalogObject = BuildCatalogInstance(row);
                        catalogObjects.Add(catalogObject);
                        // Tag values are attached per row, so N children cost N tag queries after
                        // the main query.
                        LoadIndexes(catalogObject);
                    }
                }

                return catalogObjects;
            }
            finally
            {
                dataProvider.Dispose();
                dataSet.Dispose();
            }
        }

        /// <summary>
        /// No parent filter: objects of the type match whatever their parent is.
        /// </summary>
        public List<CatalogObject> Query(Objects type, string definitionName, Operator ope, object value)
        {
            return Query(type, definitionName, ope, value, default(Guid?), false);
        }

        /// <summary>
        /// When withNullParent is true, only objects without a parent can match.
        /// </summary>
        public List<CatalogObject> Query(Objects type, string definitionName, Operator ope, object value, bool withNullParent)
        {
            return Query(type, definitionName, ope, value, default(Guid?), withNullParent);
        }

        /// <summary>
        /// Finds objects whose value for the named tag satisfies the operator. A parent, when
        /// given, takes precedence over withNullParent.
        /// </summary>
        public List<CatalogObject> Query(Objects type, string definitionName, Operator ope, object value, Guid? parent, bool withNullParent)
        {
            IDataProvider dataProvider = GetDataProvider();
            // The name is resolved to a TagDefinition so that the SQL can filter by the tag's id,
            // and so that the value can be compared as text or as a number depending on its
            // DataType.
            TagDefinition definition = _repository.LoadTagDefinitionByName(type, definitionName);
            if (definition == null)
            {
                throw new NullReferenceException("Error loading definition from repository");
            }

            // GetQuery writes the value, the tag id and the parent into the SQL text itself;
            // nothing is bound as a parameter.
            var query = GetQuery(ope, definition, value, dataProvider, parent, withNullParent);
            var catalogObjects = new List<CatalogObject>();
            var dataSet = new DataSet();

            try
            {
                var indexes = dataProvider.RunQuery(query, "INDEXES", false, dataSet).Tables["INDEXES"];
                foreach (DataRow row in indexes.Rows)
                {
                    // The query does not select objContent, so the results carry tag values but no
                    // content or references.
                    CatalogObject catalogObject = BuildCatalogInstance(row);
                    catalogObjects.Add(catalogObject);
                    LoadIndexes(catalogObject);
                }
                return catalogObjects;
            }
            finally
            {
                dataProvider.Dispose();
                dataSet.Dispose();
            }
        }

        /// <summary>
        /// COUNT is converted with Convert.ToBoolean, which gives true for any nonzero count. For
        /// example, 0 gives false, and 1 or 2 give true.
        /// </summary>
        public bool ExistsById(Guid id)
        {
            const string sqlScript = "SELECT COUNT(guidObject) FROM BABIZAGICATALOG WHERE guidObject = @guidObject";
            IDataProvider dataProvider = GetDataProvider();
            dataProvider.AddParameter("@guidObject", EDataType.Guid, 0, id);
            try
            {
                // The provider is disposed in the finally block, after the scalar has been read
                // and converted.
                return Convert.ToBoolean(dataProvider.RunQueryScalar(sqlScript));
            }
            finally
            {
                dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Both the id and the type must match; a row with the same id but another type counts as
        /// absent.
        /// </summary>
        public bool ExistsById(Objects type, Guid id)
        {
            const string sqlScript = "SELECT COUNT(guidObject) FROM BABIZAGICATALOG WHERE guidObject = @guidObject and objType = @objType";
            IDataProvider dataProvider = GetDataProvider();
            dataProvider.AddParameter("@guidObject", EDataType.Guid, 0, id);
            dataProvider.AddParameter("@objType", EDataType.Int, 4, Convert.ToInt32(type));
            try
            {
                return Convert.ToBoolean(dataProvider.RunQueryScalar(sqlScript));
            }
            finally
            {
                dataProvider.Dispose();
            }
        }

        /// <summary>
        /// The name must not be null, because its Length sets the parameter size. Matching ignores
        /// the parent, so a name under any parent counts.
        /// </summary>
        public bool ExistsByName(Objects type, string name)
        {
            const string sqlScript = "SELECT COUNT(guidObject) FROM BABIZAGICATALOG WHERE objName = @objName AND objType = @objType";
            IDataProvider dataProvider = GetDataProvider();
            // The parameter size is the exact length of the name. For example, "Invoice" is bound
            // with size 7.
            dataProvider.AddParameter("@objName", EDataType.Text, name.Length, name);
            dataProvider.AddParameter("@objType", EDataType.Int, 4, Convert.ToInt32(type));
            try
            {
                return Convert.ToBoolean(dataProvider.RunQueryScalar(sqlScript));
            }
            finally
            {
                dataProvider.Dispose();
            }
        }

        /// <summary>
        /// A null parentId checks for the name among objects without a parent only.
        /// </summary>
        public bool ExistsByName(Objects type, string name, Guid? parentId)
        {
            string sqlScript = "SELECT COUNT(guidObject) FROM BABIZAGICATALOG WHERE objName = @objName AND objType = @objType AND guidObjectParent = @guidObjectParent";
            // As in ShallowLoadByParentId, a null parent needs IS NULL rather than "=", and then
            // no parent parameter is bound below.
            if (!parentId.HasValue)
            {
                sqlScript = "SELECT COUNT(guidObject) FROM BABIZAGICATALOG WHERE objName = @objName AND objType = @objType AND guidObjectParent IS NULL";
            }

            IDataProvider dataProvider = GetDataProvider();
            dataProvider.AddParameter("@objName", EDataType.Text, name.Length, name);
            dataProvider.AddParameter("@objType", EDataType.Int, 4, Convert.ToInt32(type));
            if (parentId.HasValue)
            {
                dataProvider.AddParameter("@guidObjectParent", EDataType.Guid, 0, parentId);
            }

            try
            {
                return Convert.ToBoolean(dataProvider.RunQueryScalar(sqlScript));
            }
            finally
            {
                dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Only direct references are counted: rows whose guidObjectTarget is this id. Objects that
        /// reach it through other objects are not followed.
        /// </summary>
        public bool ExistsTargetReferencesFirstLevel(Guid guid)
        {
            const string sqlScript = "SELECT COUNT(guidPointer) FROM BACATALOGREFERENCE WHERE guidObjectTarget = @guidObjectTarget";
            IDataProvider dataProvider = GetDataProvider();

            dataProvider.AddParameter("@guidObjectTarget", EDataType.Guid, 0, guid);
            try
            {
                return Convert.ToBoolean(dataProvider.RunQueryScalar(sqlScript));
            }
            finally
            {
                dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Like the typed overload, but children of every type are returned.
        /// </summary>
        public List<CatalogObject> ShallowLoadByParentId(Guid? parentId)
        {
            IDataProvider dataProvider = GetDataProvider();

            string sqlScript = "SELECT guidObject, guidObjectParent, objName, objType, deployOnParent, modifiedDate, modifiedByUser, mtdVersion FROM BABIZAGICATALOG WHERE guidObjectParent = @guidObjectParent";
            if (parentId.HasValue)
            {
                dataProvider.AddParameter("@guidObjectParent", EDataType.Guid, 0, parentId);
            }
            else
            {
                // The query returns every parentless object of any type, with one tag query for
                // each.
                sqlScript = "SELECT guidObject, guidObjectParent, objName, objType, deployOnParent, modifiedDate, modifiedByUser, mtdVersion FROM BABIZAGICATALOG WHERE guidObjectParent IS NULL";
            }

            var catalogObjects = new List<CatalogObject>();
            var dataSet = new DataSet();

            try
            {
                DataTable dataTable = dataProvider.RunQuery(sqlScript, "BABIZAGICATALOG", false, dataSet).Tables["BABIZAGICATALOG"];
                if (dataTable != null)
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        CatalogObject catalogObject = BuildCatalogInstance(row);
                        catalogObjects.Add(catalogObject);
                        LoadIndexes(catalogObject);
                    }
                }

                return catalogObjects;
            }
            finally
            {
                dataProvider.Dispose();
                dataSet.Dispose();
            }
        }

        /// <summary>
        /// Returns the raw objContent scalar converted with ToString, without the UTF-16 decoding
        /// that BuildCatalogInstance applies.
        /// </summary>
        public string LoadContent(Guid id)
        {
            const string sqlScript = "SELECT objContent FROM BABIZAGICATALOG WHERE guidObject = @guidObject";
            IDataProvider dataProvider = GetDataProvider();
            dataProvider.AddParameter("@guidObject", EDataType.Guid, 0, id);
            try
            {
                // The scalar is the first column of the first matching row.
                string loadedObjectData = dataProvider.RunQueryScalar(sqlScript).ToString();
                return loadedObjectData;
            }
            finally
            {
                dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Builds a DataSet with three tables for bulk use. The DataSet is returned undisposed, so
        /// the caller owns it.
        /// </summary>
        public DataSet GetCatalogAsDataset()
        {
            IDataProvider dataProvider = GetDataProvider();
            var dataset = new DataSet();

            try
            {
                dataProvider.RunQuery("SELECT guidObject, guidObjectParent, objName, objType, deployOnParent, modifiedDate, modifiedByUser, mtdVersion FROM BABIZAGICATALOG", "BABIZAGICATALOG", false, dataset);
                // A primary key on guidObject lets callers look up catalog rows with Rows.Find. It
                // also makes the fill fail if guidObject values repeat.
                dataset.Tables["BABIZAGICATALOG"].PrimaryKey = new[] { dataset.Tables["BABIZAGICATALOG"].Columns["guidObject"] };
                // References and tag values are loaded whole, with every column and no filter; the
                // catalog table is loaded without objContent.
                dataProvider.RunQuery("SELECT * FROM BACATALOGREFERENCE", "BACATALOGREFERENCE", false, dataset);
                dataProvider.RunQuery("SELECT * FROM BATAGVALUE", "BATAGVALUE", false, dataset);

                return dataset;
            }
            finally
            {
                dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Returns both tables unfiltered in one DataSet, which the caller then owns and must
        /// dispose.
        /// </summary>
        public DataSet GetCatalogData()
        {
            IDataProvider dataProvider = GetDataProvider();
            var dataset = new DataSet();

            try
            {
                dataProvider.RunQuery("SELECT * FROM BAMETADATASTATE", "BAMETADATASTATE", false, dataset);
                dataProvider.RunQuery("SELECT * FROM BAMETADATAVERSION", "BAMETADATAVERSION", false, dataset);

                return dataset;
            }
            finally
            {
                dataProvider.Dispose();
            }
        }

        /// <summary>
        /// Binds every column shared by the INSERT in Save and the UPDATE in Update. It must run
        /// before the statement and after any earlier ClearParameters.
        /// </summary>
        private static void AddProviderParameters(CatalogObject catalogObject, IDataProvider dataProvider, Guid idWorkspace)
        {
            // Null, empty or whitespace-only content is rejected. For example, "  " throws the
            // same DataException as null.
            if (String.IsNullOrWhiteSpace(catalogObject.Content))
            {
                throw new DataException("Content of catalog object cannot be null");
            }
            // Oracle gets its content through the blob update after the statement, so no
            // @objContent is bound for it.
            if (dataProvider.ProviderType != EProviderType.Oracle)
            {
                // Encoding.Unicode is UTF-16 little-endian, two bytes per character. For example,
                // "ab" becomes 4 bytes, so the parameter size is 4.
                byte[] content = Encoding.Unicode.GetBytes(catalogObject.Content);
                dataProvider.AddParameter("@objContent", EDataType.Binary, content.Length, content);
            }

            // A missing parent is stored as DBNull.Value, which the parent lookups find through
            // their IS NULL conditions.
            dataProvider.AddParameter("@guidObjectParent", EDataType.Guid, 0, catalogObject.ParentId != null ? (object)catalogObject.ParentId : (Object)DBNull.Value);
            dataProvider.AddParameter("@objName", EDataType.Text, 256, catalogObject.Name);
            // The same Type value fills both objType, declared as Int, and objTypeName, declared
            // as Text of size 50; the provider converts it to each column.
            dataProvider.AddParameter("@objType", EDataType.Int, 4, catalogObject.Type);
            dataProvider.AddParameter("@objTypeName", EDataType.Text, 50, catalogObject.Type);
            dataProvider.AddParameter("@deployOnParent", EDataType.Boolean, 0, catalogObject.DeployOnParent);
            // The user recorded is the account running this process, taken from
            // Environment.UserName, not a value carried by the catalog object.
            dataProvider.AddParameter("@modifiedByUser", EDataType.Text, 100, Environment.UserName);
            dataProvider.AddParameter("@guidObject", EDataType.Guid, 0, catalogObject.Id);
            dataProvider.AddParameter("@mtdVersion", EDataType.Int, 4, catalogObject.Version);
            // Every row written in one Save or Update shares this workspace id as its rootObject.
            dataProvider.AddParameter("@rootObject", EDataType.Guid, 0, idWorkspace);
        }

        /// <summary>
        /// Builds a Reference from one BACATALOGREFERENCE row. Each of the three columns must hold
        /// a GUID.
        /// </summary>
        private static Reference BuildReference(DataRow referenceItem)
        {
            // Convert.ToString followed by a parse accepts the column whether it arrives as a Guid
            // or as text. A DBNull becomes an empty string, and new Guid then throws
            // FormatException.
            string pointerValue = Convert.ToString(referenceItem["guidPointer"]);
            var pointer = new Guid(pointerValue);

            string referrerValue = Convert.ToString(referenceItem["guidObjectRef"]);
            var referrer = new Guid(referrerValue);

            String targetValue = Convert.ToString(referenceItem["guidObjectTarget"]);
            var target = new Guid(targetValue);

            return new Reference(pointer, referrer, target);
        }

        /// <summary>
        /// Builds a tag value from one row of the tag view. The tag's display name comes from the
        /// type's schema, not from the stored tagName column.
        /// </summary>
        private IndexValue BuildIndexValue(DataRow indexValueItem, Objects objectType)
        {
            // The schema is loaded for every row, so a type with many tag rows triggers one
            // LoadSchema call per row.
            Schema schema = _repository.LoadSchema(objectType);

            string tagTypeValue = Convert.ToString(indexValueItem["tagType"]);
            var tagType = new Guid(tagTypeValue);

            string objectIdValue = Convert.ToString(indexValueItem["taggedObject"]);
            var objectId = new Guid(objectIdValue);

            string value = Convert.ToString(indexValueItem["value"]);
            // Each tagType must be defined in the schema's Tags. Otherwise Find returns null and
            // reading tag.Name throws NullReferenceException.
            var tag = schema.Tags.Find(t => t.Id == tagType);

            return new IndexValue(objectId, tagType, tag.Name, value);
        }

        /// <summary>
        /// Turns one catalog row into a CatalogObject. Every load path that reads BABIZAGICATALOG
        /// uses it, whichever columns it selected.
        /// </summary>
        private CatalogObject BuildCatalogInstance(DataRow catalogRow)
        {
            // Getting catalogObject ID and parentID
            var id = new Guid(Convert.ToString(catalogRow["guidObject"]));

            Guid? parentId = null;
            // Both null and DBNull are treated as "no parent", so the object's ParentId stays
            // null.
            if (catalogRow["guidObjectParent"] != null && catalogRow["guidObjectParent"] != DBNull.Value)
            {
                parentId = new Guid(Convert.ToString(catalogRow["guidObjectParent"]));
            }

            // Getting catalogObject name, type and deployOnParent
            var name = Convert.ToString(catalogRow["objName"]);
            // The stored integer is cast to Objects without a range check, so an unknown value
            // becomes an unnamed enum value rather than an error.
            var type = (Objects)Convert.ToInt32(catalogRow["objType"]);
            var deployOnParent = Convert.ToBoolean(catalogRow["deployOnParent"]);

            // Getting mtd Version
            object tmpVersion = catalogRow["mtdVersion"];
            // A missing version becomes 0. For example, a DBNull mtdVersion gives version 0, and 7
            // gives 7.
            var version = tmpVersion is DBNull || tmpVersion == null ? 0 : Convert.ToInt32(tmpVersion);

            var catalogObject = new CatalogObject(id, parentId, name, type, deployOnParent, version);

            // Getting content from DataRow
            if (catalogRow.Table.Columns.Contains("objContent"))
            {
                // The decoding must mirror the writing side: big-endian for Oracle, little-endian
                // for the others. A provider is requested from the factory only to read its type.
                if (_dataProviderFactory.GetDataProvider().ProviderType == EProviderType.Oracle)
                {
                    // Oracle content was written by the blob update as BigEndianUnicode bytes.
                    catalogObject.Content = Encoding.BigEndianUnicode.GetString((byte[])catalogRow["objContent"]);
                }
                else
                {
                    // This decodes the bytes written through the @objContent binary parameter in
                    // AddProviderParameters.
                    catalogObject.Content = Encoding.Unicode.GetString((byte[])catalogRow["objContent"]);
                }
            }
            // Returning successfully built catalogObject
            return catalogObject;
        }

        /// <summary>
        /// Runs on the caller's provider so that it takes part in the caller's transaction. The
        /// caller must have no pending parameters, and none remain afterwards.
        /// </summary>
        private void DeleteReferences(Guid guid, IDataProvider dataProvider)
        {
            // Only rows where this object is the referrer are removed; rows where it is the target
            // survive.
            const string deleteReferencesScript = "DELETE FROM BACATALOGREFERENCE WHERE guidObjectRef = @guidObjectRef";
            dataProvider.AddParameter("@guidObjectRef", EDataType.Guid, 0, guid);
            dataProvider.RunQueryScalar(deleteReferencesScript);
            dataProvider.ClearParameters();
        }

        /// <summary>
        /// Removes all tag values of one object on the caller's provider, and clears parameters
        /// afterwards.
        /// </summary>
        private void DeleteIndexes(Guid guid, IDataProvider dataProvider)
        {
            const string deleteIndexesScript = "DELETE FROM BATAGVALUE WHERE taggedObject = @taggedObject";
            dataProvider.AddParameter("@taggedObject", EDataType.Guid, 0, guid);
            dataProvider.RunQueryScalar(deleteIndexesScript);
            dataProvider.ClearParameters();
        }

        /// <summary>
        /// Builds the SQL text for Query. {0} in the template becomes the tag definition id and {1}
        /// the value condition. String tags are matched with LIKE, and double tags are compared
        /// numerically.
        /// </summary>
        private string GetQuery(Operator operatorType, TagDefinition definition, object value, IDataProvider dataProvider, Guid? parent, bool withNullParent)
        {
            // This template is used only for string tags; the double branch builds its own query
            // and discards it.
            string sqlScript = "SELECT guidObject, guidObjectParent, objName, objType, deployOnParent, mtdVersion FROM BATAGVALUE BT INNER JOIN BABIZAGICATALOG BC ON BT.taggedObject = BC.guidObject WHERE {1} and tagType = '{0}'";
            if (parent.HasValue)
            {
                // The parent GUID goes into the text in its default hyphenated form inside quotes.
                sqlScript += string.Format(" AND guidObjectParent = '{0}'", parent);
            }
            else if (withNullParent)
            {
                sqlScript += " AND guidObjectParent IS NULL";
            }

            // The empty string is passed into GetOperatorWithValue, which returns it unchanged for
            // operators other than Contains and Equals.
            string operatorWithValue = string.Empty;
            string definitionName = definition.Id.ToString();
            // Only string and double tag definitions produce a filled-in query.
            if (definition.DataType == typeof(string))
            {
                operatorWithValue = GetOperatorWithValue(operatorType, value, operatorWithValue, dataProvider.ProviderType);
                sqlScript = string.Format(sqlScript, definitionName, operatorWithValue);
            }
            else if (definition.DataType == typeof(double))
            {
                string operatorString = string.Empty;
                // The value is converted and printed with the invariant culture so the decimal
                // separator is always a dot. For example, 1234.5 stays "1234.5" even in a culture
                // that writes "1234,5".
                operatorWithValue = string.Format("#operator# {0}", Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));

                switch (operatorType)
                {
                    case Operator.Equals:
                        operatorString = "=";
                        break;
                    case Operator.GreaterThan:
                        operatorString = ">";
                        break;
                    case Operator.LessThan:
                        operatorString = "<";
                        break;
                    case Operator.GreaterThanOrEqualTo:
                        operatorString = ">=";
                        break;
                    case Operator.LessThanOrEqualTo:
                        operatorString = "<=";
                        break;
                    case Operator.NotEqualTo:
                        operatorString = "<>";
                        break;
                }

                // The placeholder is swapped for the symbol. For example, "#operator# 3.5" with
                // GreaterThan becomes "> 3.5".
                operatorWithValue = operatorWithValue.Replace("#operator#", operatorString);

                // The stored value is text, so it is converted before comparing; the conversion
                // syntax differs between Oracle and other providers.
                string valueCastType = dataProvider.ProviderType == EProviderType.Oracle ? "TO_NUMBER(value)" : "CAST(value AS NUMERIC(18,4))";
                // The inner SELECT keeps only rows of this tag type before the outer condition
                // converts value to a number. For example, SQL Server with GreaterThan and 3.5
                // gives "... RES WHERE CAST(value AS NUMERIC(18,4)) > 3.5".
                string innerQuery = string.Format("SELECT guidObject, guidObjectParent, objName, objType, deployOnParent, mtdVersion FROM (SELECT value, guidObject, guidObjectParent, objName, objType, deployOnParent, mtdVersion FROM BATAGVALUE BT INNER JOIN BABIZAGICATALOG BC ON BT.taggedObject = BC.guidObject WHERE tagType = '{0}') RES WHERE {1} {2}", definitionName, valueCastType, operatorWithValue);

                // The parent filter is applied again to the new query, because the template that
                // held it was replaced.
                if (parent.HasValue)
                {
                    innerQuery += string.Format(" AND guidObjectParent = '{0}'", parent);
                }
                else if (withNullParent)
                {
                    innerQuery += " AND guidObjectParent IS NULL";
                }

                sqlScript = innerQuery;
            }

            return sqlScript;
        }

        /// <summary>
        /// Builds the text condition for a string tag. Contains wraps the value in % wildcards, and
        /// Equals uses LIKE with no added wildcards.
        /// </summary>
        private string GetOperatorWithValue(Operator operatorType, object value, string operatorWithValue, EProviderType providerType)
        {
            var sqlScriptEqual = "value LIKE '{0}'";
            var sqlScriptLike = "value LIKE '%{0}%'";

            // On Oracle, both sides are upper-cased so the match ignores case. Other providers
            // compare as the database collation decides.
            if (providerType == EProviderType.Oracle)
            {
                sqlScriptEqual = " UPPER(value) LIKE UPPER('{0}') ";
                sqlScriptLike = " UPPER(value) LIKE UPPER('%{0}%') ";
            }

            // Single quotes are doubled so that the value stays inside the quoted SQL literal. For
            // example, O'Brien becomes O''Brien.
            string escapedValue = Convert.ToString(value).Replace("'", "''");

            // Operators other than Contains and Equals leave the passed-in operatorWithValue
            // unchanged.
            switch (operatorType)
            {
                case Operator.Contains:
                    operatorWithValue = string.Format(sqlScriptLike, escapedValue);
                    break;
                case Operator.Equals:
                    operatorWithValue = string.Format(sqlScriptEqual, escapedValue);
                    break;
            }

            return operatorWithValue;
        }

        /// <summary>
        /// Each call returns a provider that the calling method owns and must dispose.
        /// </summary>
        private IDataProvider GetDataProvider()
        {
            return _dataProviderFactory.GetDataProvider();
        }

        /// <summary>
        /// default(Objects) tells the three-argument overload not to filter by type.
        /// </summary>
        private CatalogObject LoadCatalogObject(Guid guid, bool loadContent)
        {
            return LoadCatalogObject(guid, loadContent, default(Objects));
        }

        /// <summary>
        /// Reads one catalog row by id, with an optional type filter and optional content. It
        /// returns null when no row matches.
        /// </summary>
        private CatalogObject LoadCatalogObject(Guid guid, bool loadContent, Objects type)
        {
            // Guid.Empty is rejected before any database work.
            if (guid.Equals(Guid.Empty))
            {
                throw new ArgumentException("Invalid guid", "guid");
            }

            IDataProvider dataProvider = GetDataProvider();

            string sqlScript = "SELECT guidObject, guidObjectParent, objName, objContent, objType, deployOnParent, modifiedDate, modifiedByUser, mtdVersion FROM BABIZAGICATALOG WHERE guidObject = @guidObject ";
            if (!loadContent)
            {
                sqlScript = "SELECT guidObject, guidObjectParent, objName, objType, deployOnParent, modifiedDate, modifiedByUser, mtdVersion FROM BABIZAGICATALOG WHERE guidObject = @guidObject";
            }
            dataProvider.AddParameter("@guidObject", EDataType.Guid, 0, guid);
            // An enum value equal to default(Objects) cannot act as a filter, because it is what
            // disables the filter.
            if (type != default(Objects))
            {
                sqlScript = (sqlScript + " and objType = @objType");
                dataProvider.AddParameter("@objType", EDataType.Int, 4, Convert.ToInt32(type));
            }
            DataSet dataSet = new DataSet();
            CatalogObject catalogObject = null;
            try
            {
                DataTable dataTable = dataProvider.RunQuery(sqlScript, "BABIZAGICATALOG", false, dataSet).Tables["BABIZAGICATALOG"];
                // Only the first row is used. guidObject is the key in GetCatalogAsDataset, so at
                // most one row is expected.
                if (((dataTable != null) && (dataTable.Rows.Count > 0)))
                {
                    DataRow catalogitem = dataTable.Rows[0];
                    catalogObject = BuildCatalogInstance(catalogitem);
                }
                return catalogObject;
            }
            finally
            {
                dataProvider.Dispose();
                dataSet.Dispose();
            }
        }

        /// <summary>
        /// Looks up by name and type regardless of parent. With several matches, the first row
        /// returned is used; there is no ORDER BY, so which row that is depends on the database.
        /// </summary>
        private CatalogObject LoadCatalogObjectByName(Objects type, string name, bool loadContent)
        {
            IDataProvider dataProvider = GetDataProvider();

            string sqlScript = "SELECT guidObject, guidObjectParent, objName, objContent, objType, deployOnParent, modifiedDate, modifiedByUser, mtdVersion FROM BABIZAGICATALOG WHERE objName = @objName and objType = @objType";
            if (!loadContent)
            {
                sqlScript = "SELECT guidObject, guidObjectParent, objName, objType, deployOnParent, modifiedDate, modifiedByUser, mtdVersion FROM BABIZAGICATALOG WHERE objName = @objName and objType = @objType";
            }
            // A null name throws here, because its Length is read to size the parameter.
            dataProvider.AddParameter("@objName", EDataType.Text, name.Length, name);
            dataProvider.AddParameter("@objType", EDataType.Int, 4, type);
            var dataSet = new DataSet();
            CatalogObject catalogObject = null;
            try
            {
                DataTable dataTable = dataProvider.RunQuery(sqlScript, "BABIZAGICATALOG", false, dataSet).Tables["BABIZAGICATALOG"];
                if (((dataTable != null) && (dataTable.Rows.Count > 0)))
                {
                    DataRow catalogitem = dataTable.Rows[0];
                    catalogObject = BuildCatalogInstance(catalogitem);
                }

                return catalogObject;
            }
            finally
            {
                dataProvider.Dispose();
                dataSet.Dispose();
            }
        }

        /// <summary>
        /// Like the other overload, but the parent clause is inserted into {0}, so parent takes
        /// part in the match.
        /// </summary>
        private CatalogObject LoadCatalogObjectByName(Objects type, string name, Guid? parentId, bool loadContent)
        {
            IDataProvider dataProvider = GetDataProvider();

            string sqlScript = "SELECT guidObject, guidObjectParent, objName, objContent, objType, deployOnParent, modifiedDate, modifiedByUser, mtdVersion FROM BABIZAGICATALOG WHERE objName = @objName and objType = @objType {0}";
            if (!loadContent)
            {
                sqlScript = "SELECT guidObject, guidObjectParent, objName, objType, deployOnParent, modifiedDate, modifiedByUser, mtdVersion FROM BABIZAGICATALOG WHERE objName = @objName and objType = @objType {0}";
            }

            // A null parent becomes IS NULL and is not bound, since "= NULL" would match nothing.
            sqlScript = parentId.HasValue
                        ? string.Format(sqlScript, "and guidObjectParent = @guidObjectParent")
                        : string.Format(sqlScript, "and guidObjectParent IS NULL");

            dataProvider.AddParameter("@objName", EDataType.Text, name.Length, name);
            dataProvider.AddParameter("@objType", EDataType.Int, 4, type);
            if (parentId.HasValue)
            {
                dataProvider.AddParameter("@guidObjectParent", EDataType.Guid, 0, parentId);
            }

            var dataSet = new DataSet();
            CatalogObject catalogObject = null;
            try
            {
                DataTable dataTable = dataProvider.RunQuery(sqlScript, "BABIZAGICATALOG", false, dataSet).Tables["BABIZAGICATALOG"];
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    DataRow catalogitem = dataTable.Rows[0];
                    catalogObject = BuildCatalogInstance(catalogitem);
                }

                return catalogObject;
            }
            finally
            {
                dataProvider.Dispose();
                dataSet.Dispose();
            }
        }

        /// <summary>
        /// Appends to the object's existing References rather than replacing them, so calling it
        /// twice on one object doubles the list.
        /// </summary>
        private void LoadReferences(CatalogObject catalogObject)
        {
            List<Reference> references = LoadReferences(catalogObject.Id);
            catalogObject.References.AddRange(references);
        }

        /// <summary>
        /// Loads the references in which the given object is the referrer, one query per call.
        /// </summary>
        private List<Reference> LoadReferences(Guid guid)
        {
            IDataProvider dataProvider = GetDataProvider();

            // The filter is guidObjectRef, the same column DeleteReferences clears, so save,
            // delete and load all see the same set of rows.
            const string sqlScript = "SELECT guidPointer, guidObjectRef, guidObjectTarget FROM BACATALOGREFERENCE WHERE guidObjectRef = @guidObjectRef";
            dataProvider.AddParameter("@guidObjectRef", EDataType.Guid, 0, guid);

            var references = new List<Reference>();
            var dataSet = new DataSet();

            try
            {
                DataTable dataTable = dataProvider.RunQuery(sqlScript, "BACATALOGREFERENCE", false, dataSet).Tables["BACATALOGREFERENCE"];
                if (dataTable != null)
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        Reference reference = BuildReference(row);
                        references.Add(reference);
                    }
                }

                return references;
            }
            finally
            {
                dataProvider.Dispose();
                dataSet.Dispose();
            }
        }

        /// <summary>
        /// Loads one object's tag values. objectType picks the schema used to name each tag.
        /// </summary>
        private List<IndexValue> LoadIndexValues(Guid guid, Objects objectType)
        {
            IDataProvider dataProvider = GetDataProvider();

            // Reads from the view, while SaveIndexes and DeleteIndexes write the BATAGVALUE table.
            const string sqlScript = "SELECT tagType, taggedObject, value FROM vwBA_Catalog_BATAGVALUE WHERE taggedObject = @taggedObject";
            dataProvider.AddParameter("@taggedObject", EDataType.Guid, 0, guid);

            var indexes = new List<IndexValue>();
            var dataSet = new DataSet();

            try
            {
                DataTable dataTable = dataProvider.RunQuery(sqlScript, "BATAGVALUE", false, dataSet).Tables["BATAGVALUE"];
                if (dataTable != null)
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        IndexValue index = BuildIndexValue(row, objectType);
                        indexes.Add(index);
                    }
                }

                return indexes;
            }
            finally
            {
                dataProvider.Dispose();
                dataSet.Dispose();
            }
        }

        /// <summary>
        /// Inserts one BATAGVALUE row per tag value on the caller's provider, inside the caller's
        /// transaction. An empty list inserts nothing.
        /// </summary>
        private void SaveIndexes(List<IndexValue> indexes, IDataProvider dataProvider, Guid idWorkspace)
        {
            if (indexes == null)
            {
                throw new ArgumentNullException("indexes");
            }

            if (dataProvider == null)
            {
                throw new ArgumentNullException("dataProvider");
            }

            // Each insert binds fresh parameters and clears them afterwards, so one value's
            // parameters never carry over into the next INSERT.
            foreach (var index in indexes)
            {
                var sqlScript = "INSERT INTO BATAGVALUE(tagType, tagName, taggedObject, value, rootObject) VALUES (@tagType, @tagName, @taggedObject, @value, @rootObject)";

                dataProvider.AddParameter("@tagName", EDataType.Text, index.IndexName.Length, index.IndexName);
                dataProvider.AddParameter("@tagType", EDataType.Guid, 0, index.TagType);
                dataProvider.AddParameter("@taggedObject", EDataType.Guid, 0, index.ObjectId);
                dataProvider.AddParameter("@rootObject", EDataType.Guid, 0, idWorkspace);
                // The size of the value parameter is at least 1. For example, "" gets size 1, "x"
                // gets 1 and "abc" gets 3. A null Value throws when its Length is read.
                int valueLenght = 1;
                if (index.Value.Length > 1)
                {
                    valueLenght = index.Value.Length;
                }
                // The value is bound as Char with its own length, and the tag name is taken from
                // IndexName as stored on the IndexValue.
                dataProvider.AddParameter("@value", EDataType.Char, valueLenght, index.Value);

                // Do execute an operation
                dataProvider.RunQueryScalar(sqlScript);
                // Clearing here leaves the provider empty for the next loop pass and for the
                // statement that follows this method.
                dataProvider.ClearParameters();
            }
        }

        /// <summary>
        /// Inserts one BACATALOGREFERENCE row per reference on the caller's provider. An empty list
        /// inserts nothing.
        /// </summary>
        private void SaveReferences(List<Reference> references, IDataProvider dataProvider, Guid idWorkspace)
        {
            if (references == null)
            {
                throw new ArgumentNullException("references");
            }

            if (dataProvider == null)
            {
                throw new ArgumentNullException("dataProvider");
            }

            // Each reference's own Referrer is stored, so only references whose Referrer equals
            // the object id are removed by DeleteReferences on the next Update.
            foreach (Reference reference in references)
            {
                string sqlScript = "INSERT INTO BACATALOGREFERENCE(guidPointer, guidObjectRef, guidObjectTarget, rootObject) VALUES (@guidPointer, @guidObjectRef, @guidObjectTarget, @rootObject)";
                dataProvider.AddParameter("@guidPointer", EDataType.Guid, 0, reference.Pointer);
                // Referrer goes to guidObjectRef and Target to guidObjectTarget, the same mapping
                // that BuildReference reads back.
                dataProvider.AddParameter("@guidObjectRef", EDataType.Guid, 0, reference.Referrer);
                dataProvider.AddParameter("@guidObjectTarget", EDataType.Guid, 0, reference.Target);
                dataProvider.AddParameter("@rootObject", EDataType.Guid, 0, idWorkspace);

                // Do execute an operation
                dataProvider.RunQueryScalar(sqlScript);
                dataProvider.ClearParameters();
            }
        }

        /// <summary>
        /// Appends the object's tag values from the view to its Tags list, using its own Type to
        /// resolve tag names.
        /// </summary>
        private void LoadIndexes(CatalogObject catalogObject)
        {
            List<IndexValue> indexes = LoadIndexValues(catalogObject.Id, catalogObject.Type);
            catalogObject.Tags.AddRange(indexes);
        }

        /// <summary>
        /// Tests a single flag bit. For example, Content | Indexes gives true and Content alone
        /// gives false.
        /// </summary>
        private static bool DoLoadIndexes(EMetadataItem catalogItem)
        {
            return (catalogItem & EMetadataItem.Indexes) != 0;
        }
    }
}

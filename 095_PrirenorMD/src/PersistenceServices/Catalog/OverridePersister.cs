/*
 * Stores override catalog objects in the BAOVERRIDE table, with their references in
 * BAOVERRIDEREFERENCE and their tag values in BAOVERRIDETAGVALUE, and reads them back as
 * CatalogObject instances. Public calls get a new data provider from GetDataProvider, build SQL,
 * bind named parameters, run the statement and dispose the provider at the end of a using block.
 * Save, Delete and InternalUpdate write the object row and its child rows in one transaction,
 * which is rolled back and rethrown on any exception. Content is stored as UTF-16 bytes:
 * little-endian in an inline parameter for most providers, and big-endian through a separate blob
 * update on Oracle. Reads turn rows into objects through BuildCatalogInstance, then add references
 * and tag values with further queries, depending on the method.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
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

namespace Prirenor.MD.PersistenceServices.Catalog
{
    /// <summary>
    /// Marked with a single-instance lifetime scope; it keeps no per-call state in fields, because
    /// public operations get a fresh data provider rather than holding one.
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.SingleInstance)]
    internal class OverridePersister : ICatalogPersister
    {
        /// <summary>
        /// Supplies tag definitions and schemas: BuildIndexValue gets tag names from it, and Query
        /// gets the definition's id and data type from it.
        /// </summary>
        private IRepository _repository;

        /// <summary>
        /// Gives the database configuration that GetDataProvider passes to the factory;
        /// BuildCatalogInstance reads the provider type from it to choose how to decode stored
        /// content bytes.
        /// </summary>
        private readonly IDataBaseConfigurationProvider _dataBaseConfigurationProvider;

        public OverridePersister(IRepository repository, IDataBaseConfigurationProvider dataBaseConfigurationProvider)
        {
            _repository = repository;
            _dataBaseConfigurationProvider = dataBaseConfigurationProvider;
        }

        /// <summary>
        /// Inserts a new override row, its references and its tag values in one transaction, so any
        /// failure undoes the whole set before the exception is rethrown.
        /// </summary>
        public void Save(CatalogObject catalogObject)
        {
            if (catalogObject == null)
            {
                throw new ArgumentNullException(nameof(catalogObject));
            }

            // The using block disposes the provider both after Commit and after the rollback in
            // the catch.
            using (IDataProvider dataProvider = GetDataProvider())
            {
                try
                {
                    // Insert data
                    string insertQuery;

                    // On Oracle the insert leaves out objContent; the content is written later by
                    // a blob update against this row, so the row has to be inserted first.
                    if (dataProvider.ProviderType == EProviderType.Oracle)
                    {
                        insertQuery = "insert into BAOVERRIDE(guidObject, guidObjectParent, objName, objType, deployOnParent, modifiedByUser, mtdVersion) " +
                                      "VALUES (@guidObject, @guidObjectParent, @objName, @objType, @deployOnParent, @modifiedByUser, @mtdVersion)";
                    }
                    else
                    {
                        insertQuery = "insert into BAOVERRIDE(guidObject, guidObjectParent, objName, objContent, objType, deployOnParent, modifiedByUser, mtdVersion) " +
                                      "VALUES (@guidObject, @guidObjectParent, @objName, @objContent, @objType, @deployOnParent, @modifiedByUser, @mtdVersion)";
                    }

                    // Parameters are bound before BeginTransaction; blank content makes
                    // AddProviderParameters throw a DataException, which reaches the catch below.
                    AddProviderParameters(catalogObject, dataProvider);

                    dataProvider.BeginTransaction();
                    dataProvider.RunQueryScalar(insertQuery);
                    // Clears the parameters so the helpers below start from an empty set when they
                    // bind @guidObjectRef, @tagType and the other names on the same provider.
                    dataProvider.ClearParameters();

                    // Record content if is oracle 
                    if (dataProvider.ProviderType == EProviderType.Oracle)
                    {
                        // Finds the row by guidObject, given as a quoted lowercase literal, and
                        // writes the content as UTF-16 big-endian, which BuildCatalogInstance
                        // decodes the same way for Oracle.
                        dataProvider.ExecuteBlobUpdateQuery("BAOVERRIDE", "GUIDOBJECT", "OBJCONTENT", "'" + catalogObject.Id.ToString().ToLower() + "'", new MemoryStream(Encoding.BigEndianUnicode.GetBytes(catalogObject.Content)));
                    }

                    // References are inserted before tag values; both helpers throw
                    // ArgumentNullException for a null list, which also rolls back the object row.
                    SaveReferences(catalogObject.References, dataProvider);
                    SaveIndexes(catalogObject.Tags, dataProvider);

                    dataProvider.Commit();
                }
                catch (Exception)
                {
                    // Undoes the writes made in this transaction; the bare throw keeps the
                    // original exception and its stack trace.
                    dataProvider.Rollback(true);

                    throw;
                }
            }
        }

        /// <summary>
        /// Removes the object's tag values, then the references it holds, then its own row, in one
        /// transaction. References where this object is only the target stay, because
        /// DeleteReferences filters on guidObjectRef; an unknown guid deletes nothing and still
        /// commits.
        /// </summary>
        public void Delete(Guid guid)
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                try
                {
                    dataProvider.BeginTransaction();

                    // Child rows are removed before the object row, so the row is never gone while
                    // its tags or references remain inside the transaction.
                    DeleteIndexes(guid, dataProvider);
                    DeleteReferences(guid, dataProvider);

                    // Remove object
                    string deleteQuery = "DELETE FROM BAOVERRIDE WHERE guidObject = @guidObject";

                    // The guid is bound as VarChar, the same type Save uses for guidObject.
                    dataProvider.AddParameter("@guidObject", EDataType.VarChar, 0, guid);

                    dataProvider.RunQueryScalar(deleteQuery);
                    dataProvider.ClearParameters();

                    dataProvider.Commit();
                }
                catch (Exception)
                {
                    dataProvider.Rollback(true);

                    throw;
                }
            }
        }

        /// <summary>
        /// Acts as an upsert: an existing id is rewritten by InternalUpdate, and any other id is
        /// inserted by Save. The existence check and the write use separate providers, so the
        /// branch is chosen before the write transaction starts. A null argument fails on
        /// catalogObject.Id here, before Save's null check.
        /// </summary>
        public void Update(CatalogObject catalogObject)
        {
            if (Exists(catalogObject.Id))
            {
                InternalUpdate(catalogObject);
            }
            else
            {
                Save(catalogObject);
            }
        }

        /// <summary>
        /// Loads one object in full: the row with its content, then its references, then its tag
        /// values when catalogItem has the Indexes flag. Returns null when no row matches;
        /// Guid.Empty makes LoadCatalogObject throw ArgumentException.
        /// </summary>
        public CatalogObject Load(Guid guid, EMetadataItem catalogItem)
        {
            CatalogObject catalogObject = LoadCatalogObject(guid, true);

            if (catalogObject != null)
            {
                LoadReferences(catalogObject);

                if (DoLoadIndexes(catalogItem))
                {
                    LoadIndexes(catalogObject);
                }
            }

            return catalogObject;
        }

        /// <summary>
        /// Reads the row without objContent, references or tag values; returns null when the id is
        /// absent.
        /// </summary>
        public CatalogObject ShallowLoad(Guid guid)
        {
            return LoadCatalogObject(guid, false);
        }

        /// <summary>
        /// Loads the objects of one type without content, then adds references and tag values
        /// through at least two more queries per object, so the cost grows with the number of rows.
        /// </summary>
        public List<CatalogObject> Load(Objects type, EMetadataItem catalogItem)
        {
            List<CatalogObject> catalogObjects = ShallowLoad(type, catalogItem);

            foreach (CatalogObject catalogObject in catalogObjects)
            {
                LoadReferences(catalogObject);
                LoadIndexes(catalogObject);
            }

            return catalogObjects;
        }

        /// <summary>
        /// Loads the objects of one type with content and references. Tag values for the whole type
        /// come from one query, grouped by object id, instead of one query per object. Objects with
        /// no tag rows get no tags added.
        /// </summary>
        public List<CatalogObject> LoadFull(Objects objects, EMetadataItem catalogItem)
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                string query = "SELECT guidObject, guidObjectParent, objName, objType, objContent, deployOnParent, modifiedDate, modifiedByUser, mtdVersion FROM BAOVERRIDE WHERE objType = @objType";

                // The enum is converted to its underlying int before binding, because objType is
                // compared as an integer.
                dataProvider.AddParameter("@objType", EDataType.Int, 0, Convert.ToInt32(objects));

                var catalogObjectList = new List<CatalogObject>();

                using (DataSet dataSet = new DataSet())
                {
                    Dictionary<Guid, List<IndexValue>> indexesByObject = null;

                    // Tag values are fetched before the object query, on the separate provider
                    // that LoadIndexesByObjectType opens.
                    if (DoLoadIndexes(catalogItem))
                    {
                        indexesByObject = LoadIndexesByObjectType(objects);
                    }

                    DataTable dataTable = dataProvider.RunQuery(query, "BAOVERRIDE", false, dataSet).Tables["BAOVERRIDE"];

                    // A missing result table gives an empty list rather than an exception.
                    if (dataTable != null)
                    {
                        foreach (DataRow dataRow in dataTable.Rows)
                        {
                            var catalogObject = BuildCatalogInstance(dataRow);
                            LoadReferences(catalogObject);

                            catalogObjectList.Add(catalogObject);

                            // indexesByObject is null when Indexes was not requested, and an
                            // object with no tag rows has no key; in both cases Tags is left as
                            // BuildCatalogInstance created it.
                            if (indexesByObject != null && indexesByObject.TryGetValue(catalogObject.Id, out List<IndexValue> loadedIndexes))
                            {
                                catalogObject.Tags.AddRange(loadedIndexes);
                            }
                        }
                    }

                    return catalogObjectList;
                }
            }
        }

        /// <summary>
        /// Lists the objects of one type without content or references; when catalogItem includes
        /// Indexes, tag values are added with one query per object.
        /// </summary>
        public List<CatalogObject> ShallowLoad(Objects objects, EMetadataItem catalogItem)
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                string query =
                    "SELECT guidObject, guidObjectParent, objName, objType, deployOnParent, modifiedDate, modifiedByUser, mtdVersion FROM BAOVERRIDE WHERE objType = @objType";

                dataProvider.AddParameter("@objType", EDataType.Int, 0, Convert.ToInt32(objects));

                var catalogObjectList = new List<CatalogObject>();

                using (DataSet dataSet = new DataSet())
                {
                    DataTable dataTable = dataProvider.RunQuery(query, "BAOVERRIDE", false, dataSet).Tables["BAOVERRIDE"];

                    if (dataTable != null)
                    {
                        foreach (DataRow dataRow in dataTable.Rows)
                        {
                            var catalogObject = BuildCatalogInstance(dataRow);

                            catalogObjectList.Add(catalogObject);

                            if (DoLoadIndexes(catalogItem))
                            {
                                LoadIndexes(catalogObject);
                            }
                        }
                    }

                    return catalogObjectList;
                }
            }
        }

        /// <summary>
        /// Works like ShallowLoad(guid), but the row must also have the given type, so a matching
        /// id of another type returns null.
        /// </summary>
        public CatalogObject ShallowLoad(Objects type, Guid guid)
        {
            return LoadCatalogObject(guid, false, type);
        }

        /// <summary>
        /// Reads the tag values of all objects of one type through a subquery and groups them by
        /// tagged object id; for example, rows (A,t1), (B,t1), (A,t2) give A→[t1,t2] and B→[t1].
        /// Each row gets its tag name through BuildIndexValue, which loads the type's schema again
        /// for every row.
        /// </summary>
        private Dictionary<Guid, List<IndexValue>> LoadIndexesByObjectType(Objects objectType)
        {
            using (var dataProvider = GetDataProvider())
            {
                string query = "SELECT tagType, taggedObject, value FROM BAOVERRIDETAGVALUE "
                                + "WHERE taggedObject IN (SELECT guidObject FROM BAOVERRIDE WHERE objType = @objType)";

                dataProvider.AddParameter("@objType", EDataType.Int, 0, Convert.ToInt32(objectType));

                var indexes = new Dictionary<Guid, List<IndexValue>>();

                using (DataSet dataSet = new DataSet())
                {
                    DataTable dataTable = dataProvider.RunQuery(query, "BAOVERRIDETAGVALUE", false, dataSet).Tables["BAOVERRIDETAGVALUE"];

                    if (dataTable != null)
                    {
                        foreach (DataRow row in dataTable.Rows)
                        {
                            IndexValue indexValue = BuildIndexValue(row, objectType);

                            // The first row for an object creates its list, and later rows append
                            // to it in the order the database returned them.
                            if (!indexes.TryGetValue(indexValue.ObjectId, out List<IndexValue> objectIndexes))
                            {
                                objectIndexes = new List<IndexValue>();
                                indexes.Add(indexValue.ObjectId, objectIndexes);
                            }

                            objectIndexes.Add(indexValue);
                        }
                    }

                    return indexes;
                }
            }
        }

        /// <summary>
        /// Loads the objects of one type under parentId, or the top-level ones when parentId is
        /// null, without content, and then adds references one query per object.
        /// </summary>
        public List<CatalogObject> LoadByParentId(Objects type, Guid? parentId)
        {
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
        /// Loads the objects of one type under parentId with content and tag values; references are
        /// not loaded here. Content is decoded because objContent is selected.
        /// </summary>
        public List<CatalogObject> LoadByParentIdFull(Objects objects, Guid? parentId)
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                string query = String.Empty;

                query = "SELECT guidObject, guidObjectParent, objName, objType, objContent, deployOnParent, modifiedDate, modifiedByUser, mtdVersion " +
                            "FROM BAOVERRIDE WHERE guidObjectParent = @guidObjectParent AND objType = @objType";

                dataProvider.AddParameter("@guidObjectParent", EDataType.VarChar, 0, parentId);
                dataProvider.AddParameter("@objType", EDataType.Int, 0, Convert.ToInt32(objects));

                var catalogObjectList = new List<CatalogObject>();

                using (DataSet dataSet = new DataSet())
                {
                    DataTable dataTable = dataProvider.RunQuery(query, "BAOVERRIDE", false, dataSet).Tables["BAOVERRIDE"];

                    if (dataTable != null)
                    {
                        foreach (DataRow dataRow in dataTable.Rows)
                        {
                            var catalogObject = BuildCatalogInstance(dataRow);

                            catalogObjectList.Add(catalogObject);
                            LoadIndexes(catalogObject);
                        }
                    }

                    return catalogObjectList;
                }
            }
        }

        public List<CatalogObject> ShallowLoadByParentId(Objects objects, Guid? parentId)
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                string query = "SELECT guidObject, guidObjectParent, objName, objType, deployOnParent, modifiedDate, modifiedByUser, mtdVersion "
                    + "FROM BAOVERRIDE WHERE guidObjectParent = @guidObjectParent AND objType = @objType";

                if (parentId.HasValue)
                {
                    dataProvider.AddParameter("@guidObjectParent", EDataType.VarChar, 0, parentId);
                }
                else
                {
                    query = "SELECT guidObject, guidObjectParent, objName, objType, deployOnParent, modifiedDate, modifiedByUser, mtdVersion "
                        + "FROM BAOVERRIDE WHERE guidObjectParent IS NULL AND objType = @objType";
                }

                // @objType is bound after the branch because both query texts filter on it.
                dataProvider.AddParameter("@objType", EDataType.Int, 0, Convert.ToInt32(objects));

                var catalogObjectList = new List<Prirenor.Catalog.CatalogObject>();

                using (DataSet dataSet = new DataSet())
                {
                    DataTable dataTable = dataProvider.RunQuery(query, "BAOVERRIDE", false, dataSet).Tables["BAOVERRIDE"];

                    if (dataTable != null)
                    {
                        foreach (DataRow dataRow in dataTable.Rows)
                        {
                            var catalogObject = BuildCatalogInstance(dataRow);

                            catalogObjectList.Add(catalogObject);
                            LoadIndexes(catalogObject);
                        }
                    }

                    return catalogObjectList;
                }
            }
        }

        /// <summary>
        /// Overload with no parent and withNullParent false, so matches are not limited by parent.
        /// </summary>
        public List<CatalogObject> Query(Objects type, string definitionName, Operator ope, object value)
        {
            return Query(type, definitionName, ope, value, null, false);
        }

        /// <summary>
        /// Passes a null parent; withNullParent true limits the results to top-level objects, and
        /// false puts no parent limit on them.
        /// </summary>
        public List<CatalogObject> Query(Objects type, string definitionName, Operator ope, object value, bool withNullParent)
        {
            return Query(type, definitionName, ope, value, null, withNullParent);
        }

        /// <summary>
        /// Finds objects of a type whose tag named definitionName meets ope against value. The
        /// definition comes from the repository, and GetQuery builds SQL shaped by its data type,
        /// binding any parameter on this same provider. Each matching row becomes an object without
        /// content, with its tag values loaded.
        /// </summary>
        public List<CatalogObject> Query(Objects type, string definitionName, Operator ope, object value, Guid? parent, bool withNullParent)
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                var definition = _repository.LoadTagDefinitionByName(type, definitionName);

                // An unknown definition name is reported as a NullReferenceException with a
                // message, not as an empty result.
                if (definition == null)
                {
                    throw new NullReferenceException("Error loading definition from repository");
                }

                string query = GetQuery(ope, definition, value, dataProvider, parent, withNullParent);

                var catalogObjectList = new List<Prirenor.Catalog.CatalogObject>();

                using (DataSet dataSet = new DataSet())
                {
                    DataTable dataTable = dataProvider.RunQuery(query, "INDEXES", false, dataSet).Tables["INDEXES"];

                    foreach (DataRow dataRow in dataTable.Rows)
                    {
                        var catalogObject = BuildCatalogInstance(dataRow);

                        catalogObjectList.Add(catalogObject);
                        LoadIndexes(catalogObject);
                    }

                    return catalogObjectList;
                }
            }
        }

        /// <summary>
        /// Loads an object in full by name and type: content, references and tag values. If several
        /// rows share the name, the first row returned is used; returns null when none match.
        /// </summary>
        public CatalogObject LoadByName(Objects type, string name)
        {
            CatalogObject catalogObject = LoadCatalogObjectByName(type, name, true);

            if (catalogObject != null)
            {
                LoadReferences(catalogObject);
                LoadIndexes(catalogObject);
            }

            return catalogObject;
        }

        /// <summary>
        /// Same as the overload above, but limited to parentId, or to top-level objects when
        /// parentId is null.
        /// </summary>
        public CatalogObject LoadByName(Objects type, string name, Guid? parentId)
        {
            var catalogObject = LoadCatalogObjectByName(type, name, parentId, true);

            if (catalogObject != null)
            {
                LoadReferences(catalogObject);
                LoadIndexes(catalogObject);
            }

            return catalogObject;
        }

        /// <summary>
        /// Convert.ToBoolean turns a count of 0 into false and any other count into true; for
        /// example, two rows with the same id still give true.
        /// </summary>
        public bool ExistsById(Objects type, Guid id)
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                string query = "SELECT COUNT(guidObject) FROM BAOVERRIDE WHERE guidObject = @guidObject and objType = @objType";

                dataProvider.AddParameter("@guidObject", EDataType.VarChar, 0, id);
                dataProvider.AddParameter("@objType", EDataType.Int, sizeof(int), Convert.ToInt32(type));

                return Convert.ToBoolean(dataProvider.RunQueryScalar(query));
            }
        }

        /// <summary>
        /// Counts rows with this id across all types.
        /// </summary>
        public bool ExistsById(Guid id)
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                string query = "SELECT COUNT(guidObject) FROM BAOVERRIDE WHERE guidObject = @guidObject";

                dataProvider.AddParameter("@guidObject", EDataType.VarChar, 0, id);

                return Convert.ToBoolean(dataProvider.RunQueryScalar(query));
            }
        }

        /// <summary>
        /// Counts rows with this name and type at any parent level; a null name throws at
        /// name.Length before any query runs, and an empty name binds with size 0.
        /// </summary>
        public bool ExistsByName(Objects type, string name)
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                string query = "SELECT COUNT(guidObject) FROM BAOVERRIDE WHERE objName = @objName AND objType = @objType";

                dataProvider.AddParameter("@objName", EDataType.NText, name.Length, name);
                dataProvider.AddParameter("@objType", EDataType.Int, sizeof(int), Convert.ToInt32(type));

                return Convert.ToBoolean(dataProvider.RunQueryScalar(query));
            }
        }

        public bool ExistsByName(Objects type, string name, Guid? parentId)
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                string query = "SELECT COUNT(guidObject) FROM BAOVERRIDE WHERE objName = @objName AND objType = @objType AND guidObjectParent = @guidObjectParent";

                if (!parentId.HasValue)
                {
                    query = "SELECT COUNT(guidObject) FROM BAOVERRIDE WHERE objName = @objName AND objType = @objType AND guidObjectParent IS NULL";
                }

                dataProvider.AddParameter("@objName", EDataType.NText, name.Length, name);
                dataProvider.AddParameter("@objType", EDataType.Int, sizeof(int), Convert.ToInt32(type));

                if (parentId.HasValue)
                {
                    dataProvider.AddParameter("@guidObjectParent", EDataType.VarChar, 0, parentId);
                }

                return Convert.ToBoolean(dataProvider.RunQueryScalar(query));
            }
        }

        /// <summary>
        /// Lists objects of any type under parentId, or all top-level objects when parentId is
        /// null, without content or references; tag values are loaded with one query per object.
        /// </summary>
        public List<CatalogObject> ShallowLoadByParentId(Guid? parentId)
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                string query = "SELECT guidObject, guidObjectParent, objName, objType, deployOnParent, modifiedDate, modifiedByUser, mtdVersion "
                    + "FROM BAOVERRIDE WHERE guidObjectParent = @guidObjectParent";

                if (parentId.HasValue)
                {
                    dataProvider.AddParameter("@guidObjectParent", EDataType.VarChar, 0, parentId);
                }
                else
                {
                    query = "SELECT guidObject, guidObjectParent, objName, objType, deployOnParent, modifiedDate, modifiedByUser, mtdVersion "
                        + "FROM BAOVERRIDE WHERE guidObjectParent IS NULL";
                }

                var catalogObjectList = new List<Prirenor.Catalog.CatalogObject>();

                using (DataSet dataSet = new DataSet())
                {
                    DataTable dataTable = dataProvider.RunQuery(query, "BAOVERRIDE", false, dataSet).Tables["BAOVERRIDE"];

                    if (dataTable != null)
                    {
                        foreach (DataRow dataRow in dataTable.Rows)
                        {
                            var catalogObject = BuildCatalogInstance(dataRow);

                            catalogObjectList.Add(catalogObject);
                            LoadIndexes(catalogObject);
                        }
                    }

                    return catalogObjectList;
                }
            }
        }

        /// <summary>
        /// Returns a snapshot of three tables in one new DataSet: the objects without content, all
        /// reference rows and all tag value rows. The provider is disposed here, but the DataSet
        /// belongs to the caller.
        /// </summary>
        public DataSet GetCatalogAsDataset()
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                DataSet contentDataset = new DataSet();
                string objectsQuery = "SELECT guidObject, guidObjectParent, objName, objType, deployOnParent, modifiedDate, modifiedByUser, mtdVersion FROM BACATALOGOVERRIDE";
                string referencesQuery = "SELECT * FROM BAOVERRIDEREFERENCE";
                string indexValuesQuery = "SELECT * FROM BAOVERRIDETAGVALUE";

                dataProvider.RunQuery(objectsQuery, "BACATALOGOVERRIDE", false, contentDataset);
                // The primary key on guidObject lets callers use Rows.Find by guid; setting it
                // throws if the loaded rows contain duplicate guidObject values.
                contentDataset.Tables["BACATALOGOVERRIDE"].PrimaryKey = new DataColumn[] { contentDataset.Tables["BACATALOGOVERRIDE"].Columns["guidObject"] };

                dataProvider.RunQuery(referencesQuery, "BAOVERRIDEREFERENCE", false, contentDataset);

                dataProvider.RunQuery(indexValuesQuery, "BAOVERRIDETAGVALUE", false, contentDataset);

                return contentDataset;
            }
        }

        /// <summary>
        /// True when any stored reference names guid as its target, that is, some object refers to
        /// it directly; chains of references are not followed.
        /// </summary>
        public bool ExistsTargetReferencesFirstLevel(Guid guid)
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                string query = "SELECT COUNT(guidPointer) FROM BAOVERRIDEREFERENCE WHERE guidObjectTarget = @guidObjectTarget";

                dataProvider.AddParameter("@guidObjectTarget", EDataType.Guid, 0, guid);

                return Convert.ToBoolean(dataProvider.RunQueryScalar(query));
            }
        }

        /// <summary>
        /// Copies the whole BAMETADATASTATE and BAMETADATAVERSION tables into a new DataSet that
        /// the caller owns.
        /// </summary>
        public DataSet GetCatalogData()
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                DataSet dataset = new DataSet();

                dataProvider.RunQuery("SELECT * FROM BAMETADATASTATE", "BAMETADATASTATE", false, dataset);
                dataProvider.RunQuery("SELECT * FROM BAMETADATAVERSION", "BAMETADATAVERSION", false, dataset);

                return dataset;
            }
        }

        /// <summary>
        /// Reads objContent for one id and returns the scalar result's ToString form.
        /// </summary>
        public string LoadContent(Guid id)
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                var query = "SELECT objContent FROM BACATALOGOVERRIDE WHERE guidObject = @guidObject";

                dataProvider.AddParameter("@guidObject", EDataType.VarChar, 0, id);

                return dataProvider.RunQueryScalar(query).ToString();
            }
        }

        /// <summary>
        /// Turns one result row into a CatalogObject. The row must contain guidObject,
        /// guidObjectParent, objName, objType, deployOnParent and mtdVersion; objContent is decoded
        /// only when the query selected it, and modifiedDate and modifiedByUser are not read.
        /// </summary>
        private CatalogObject BuildCatalogInstance(DataRow catalogRow)
        {
            // Guids are stored as text and parsed from the column's string form; a badly formed
            // value throws FormatException.
            Guid guid = new Guid(Convert.ToString(catalogRow["guidObject"]));

            Guid? parentId = null;

            // DBNull marks a top-level object, so parentId stays null.
            if (catalogRow["guidObjectParent"] != null && catalogRow["guidObjectParent"] != DBNull.Value)
            {
                parentId = new Guid(Convert.ToString(catalogRow["guidObjectParent"]));
            }

            string catalogName = Convert.ToString(catalogRow["objName"]);
            Objects type = (Objects)Convert.ToInt32(catalogRow["objType"]);
            // Convert.ToBoolean accepts a boolean or a numeric column, for example 0 → false and 1
            // → true.
            bool deployOnParent = Convert.ToBoolean(catalogRow["deployOnParent"]);
            int mtdVersion = Convert.ToInt32(catalogRow["mtdVersion"]);

            var catalogObject = new CatalogObject(guid, parentId, catalogName, type, deployOnParent, mtdVersion);

            // Shallow queries leave out objContent, so Content is not set for their objects.
            if (catalogRow.Table.Columns.Contains("objContent"))
            {
                // Check provider type
                if (_dataBaseConfigurationProvider.GetDatabaseConfiguration().ProviderType == EProviderType.Oracle)
                {
                    // Oracle content was written as UTF-16 big-endian by the blob update in Save
                    // and InternalUpdate, so it is decoded the same way; the cast needs a byte
                    // array and throws InvalidCastException on DBNull.
                    catalogObject.Content = Encoding.BigEndianUnicode.GetString((byte[])catalogRow["objContent"]);
                }
                else
                {
                    // Other providers get little-endian UTF-16 bytes from AddProviderParameters;
                    // for example, "AB" is stored as 41 00 42 00 and decodes back to "AB".
                    catalogObject.Content = Encoding.Unicode.GetString((byte[])catalogRow["objContent"]);
                }
            }

            return catalogObject;
        }

        /// <summary>
        /// Builds an IndexValue from a tag value row, taking the tag name from the schema
        /// definition whose Id equals the row's tagType. The schema for objectType is loaded from
        /// the repository again on every call.
        /// </summary>
        private IndexValue BuildIndexValue(DataRow indexValueItem, Objects objectType)
        {
            var de = _repository.LoadSchema(objectType);

            string stringTagType = Convert.ToString(indexValueItem["tagType"]);
            Guid tagType = new Guid(stringTagType);

            string newObjectId = Convert.ToString(indexValueItem["taggedObject"]);
            Guid objectId = new Guid(newObjectId);

            string value = Convert.ToString(indexValueItem["value"]);

            // The tagName column written by SaveIndexes is not read; the name comes from the
            // current schema definition instead.
            TagDefinition definition = de.Tags.Find(tag => tag.Id == tagType);

            return new IndexValue(objectId, tagType, definition.Name, value);
        }

        /// <summary>
        /// Returns the references the object holds, meaning rows where it is guidObjectRef, each
        /// parsed into pointer, referrer and target guids; returns an empty list when there are
        /// none.
        /// </summary>
        private List<Reference> LoadReferences(Guid guid)
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                string query = "SELECT guidPointer, guidObjectRef, guidObjectTarget FROM BAOVERRIDEREFERENCE WHERE guidObjectRef = @guidObjectRef";

                dataProvider.AddParameter("@guidObjectRef", EDataType.VarChar, 0, guid);

                var referenceList = new List<Reference>();

                using (DataSet dataSet = new DataSet())
                {
                    DataTable dataTable = dataProvider.RunQuery(query, "BAOVERRIDEREFERENCE", false, dataSet).Tables["BAOVERRIDEREFERENCE"];

                    if (dataTable != null)
                    {
                        foreach (DataRow dataRow in dataTable.Rows)
                        {
                            string pointerId = Convert.ToString(dataRow["guidPointer"]);
                            Guid newPointerId = new Guid(pointerId);

                            string referrerId = Convert.ToString(dataRow["guidObjectRef"]);
                            Guid newReferrerId = new Guid(referrerId);

                            string targetId = Convert.ToString(dataRow["guidObjectTarget"]);
                            Guid newTargetId = new Guid(targetId);

                            var reference = new Reference(newPointerId, newReferrerId, newTargetId);

                            referenceList.Add(reference);
                        }
                    }

                    return referenceList;
                }
            }
        }

        private string GetQuery(Operator operatorType, TagDefinition definition, object value, IDataProvider dataProvider, Guid? parent, bool withNullParent)
        {
            // {1} receives the value condition and {0} the tag definition id; this template is
            // formatted in the string branch.
            string definitionQuery = "SELECT guidObject, guidObjectParent, objName, objType, deployOnParent, mtdVersion "
                                     + "FROM BAOVERRIDETAGVALUE BT "
                                     + "INNER JOIN BAOVERRIDE BC ON BT.taggedObject = BC.guidObject WHERE {1} and tagType = '{0}'";

            // The parent filter is added before formatting; the default Guid text has no braces,
            // so the later String.Format leaves it unchanged.
            if (parent.HasValue)
            {
                definitionQuery += String.Format(" AND guidObjectParent = '{0}'", parent);
            }
            else if (withNullParent)
            {
                definitionQuery += " AND guidObjectParent IS NULL";
            }

            string operatorCondition = String.Empty;

            string definitionId = definition.Id.ToString();

            if (definition.DataType == typeof(string))
            {
                if (operatorType == Operator.Contains)
                {
                    // Contains puts % wildcards around the value; for example, "abc" becomes
                    // "%abc%" with parameter size 5.
                    string pattern = "%" + Convert.ToString(value) + "%";

                    operatorCondition = "value LIKE @value";
                    dataProvider.AddParameter("@value", EDataType.Text, pattern.Length, pattern);
                }
                else if (operatorType == Operator.Equals)
                {
                    string pattern = Convert.ToString(value);

                    operatorCondition = " value LIKE @value";
                    // Equals uses LIKE without added wildcards, so the value must match as a
                    // whole; the size is at least 1, so an empty string still binds with a
                    // positive size.
                    dataProvider.AddParameter("@value", EDataType.Text, Math.Max(pattern.Length, 1), pattern);
                }

                definitionQuery = String.Format(definitionQuery, definitionId, operatorCondition);
            }

            else if (definition.DataType == typeof(double))
            {
                string numberOperator = String.Empty;

                // The number is formatted with the invariant culture so the decimal separator is a
                // point; for example, 3.5 gives "#operator# 3.5" whatever the thread culture is.
                operatorCondition = String.Format("#operator# {0}", Convert.ToDouble(value).ToString(CultureInfo.InvariantCulture));

                // Any operator outside these six leaves numberOperator empty.
                switch (operatorType)
                {
                    case Operator.Equals:
                        numberOperator = "=";
                        break;

                    case Operator.GreaterThan:
                        numberOperator = ">";
                        break;

                    case Operator.LessThan:
                        numberOperator = "<";
                        break;

                    case Operator.GreaterThanOrEqualTo:
                        numberOperator = ">=";
                        break;

                    case Operator.LessThanOrEqualTo:
                        numberOperator = "<=";
                        break;

                    case Operator.NotEqualTo:
                        numberOperator = "<>";
                        break;
                }

                // For example, GreaterThan with 10 gives "> 10".
                operatorCondition = operatorCondition.Replace("#operator#", numberOperator);

                string columnCast = String.Empty;

                // Tag values are stored as text, so the column is converted before comparing:
                // Oracle uses TO_NUMBER, and other providers CAST to NUMERIC(18,4).
                if (dataProvider.ProviderType == EProviderType.Oracle)
                {
                    columnCast = "TO_NUMBER(value)";
                }
                else
                {
                    columnCast = "CAST(value AS NUMERIC(18,4))";
                }

                // The inner query keeps only rows of this tag type, and the numeric condition is
                // applied to its result RES; for example, on Oracle with tag id T and GreaterThan
                // 10 it ends "WHERE tagType = 'T') RES WHERE TO_NUMBER(value) > 10".
                string wrappedQuery = String.Format(
                    "SELECT guidObject, guidObjectParent, objName, objType, deployOnParent, mtdVersion " +
                    "FROM (SELECT value, guidObject, guidObjectParent, objName, objType, deployOnParent, mtdVersion FROM BAOVERRIDETAGVALUE BT " +
                    "INNER JOIN BAOVERRIDE BC ON BT.taggedObject = BC.guidObject WHERE tagType = '{0}') RES WHERE {1} {2}",
                    definitionId,
                    columnCast,
                    operatorCondition);

                // The parent filter goes after the outer condition, so it is applied to the RES
                // rows.
                if (parent.HasValue)
                {
                    wrappedQuery += String.Format(" AND guidObjectParent = '{0}'", parent);
                }
                else if (withNullParent)
                {
                    wrappedQuery += " AND guidObjectParent IS NULL";
                }

                definitionQuery = wrappedQuery;
            }

            return definitionQuery;
        }

        /// <summary>
        /// Creates a new provider from the global factory and the current database configuration on
        /// every call; callers dispose it through using. A missing factory or provider shows up as
        /// a NullReferenceException with a message.
        /// </summary>
        private IDataProvider GetDataProvider()
        {
            IDataServiceFactory databaseFactory = CDataServiceFactory.getDatabaseFactory();

            if (databaseFactory == null)
            {
                throw new NullReferenceException("Error getting data service factory");
            }

            var dataProvider = databaseFactory.createDataProvider(_dataBaseConfigurationProvider.GetDatabaseConfiguration());

            if (dataProvider == null)
            {
                throw new NullReferenceException("Error creating dataProvider");
            }

            return dataProvider;
        }

        /// <summary>
        /// Update uses this to choose between updating and inserting; it counts rows with this id
        /// across all types.
        /// </summary>
        private bool Exists(Guid id)
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                dataProvider.BeginTransaction();

                dataProvider.AddParameter("@guidObject", EDataType.VarChar, 0, id);

                return Convert.ToBoolean(dataProvider.RunQueryScalar("select count(*) from BAOVERRIDE where guidObject = @guidObject"));
            }
        }

        private static void AddProviderParameters(CatalogObject catalogObject, IDataProvider dataProvider)
        {
            if (String.IsNullOrWhiteSpace(catalogObject.Content))
            {
                throw new DataException("Content of catalog object cannot be null");
            }

            if (dataProvider.ProviderType != EProviderType.Oracle)
            {
                // Encoding.Unicode is UTF-16 little-endian; for example, a 10-character string of
                // common characters gives a 20-byte Image parameter.
                byte[] bytes = Encoding.Unicode.GetBytes(catalogObject.Content);

                dataProvider.AddParameter("@objContent", EDataType.Image, bytes.Length, bytes);
            }

            dataProvider.AddParameter("@guidObject", EDataType.VarChar, 0, catalogObject.Id);
            // A null parent is sent as DBNull so the column is stored as NULL, which the IS NULL
            // queries depend on.
            dataProvider.AddParameter("@guidObjectParent", EDataType.VarChar, 0, catalogObject.ParentId.HasValue ? (object)catalogObject.ParentId : DBNull.Value);
            dataProvider.AddParameter("@objName", EDataType.NText, 256, catalogObject.Name);
            dataProvider.AddParameter("@objType", EDataType.Int, sizeof(int), catalogObject.Type);
            dataProvider.AddParameter("@deployOnParent", EDataType.Boolean, 0, catalogObject.DeployOnParent);
            // modifiedByUser is set from the running process's user name, not from any value on
            // the catalog object.
            dataProvider.AddParameter("@modifiedByUser", EDataType.NText, 100, Environment.UserName);
            dataProvider.AddParameter("@mtdVersion", EDataType.Int, sizeof(int), catalogObject.Version);
        }

        /// <summary>
        /// Inserts one BAOVERRIDETAGVALUE row per tag value on the caller's provider, and so inside
        /// the caller's transaction. Parameters are cleared after each insert so the next pass can
        /// bind the same names again; an empty list inserts nothing.
        /// </summary>
        private static void SaveIndexes(List<IndexValue> indexes, IDataProvider dataProvider)
        {
            if (indexes == null)
            {
                throw new ArgumentNullException(nameof(indexes));
            }

            if (dataProvider == null)
            {
                throw new ArgumentNullException(nameof(dataProvider));
            }

            string indexesQuery = "INSERT INTO BAOVERRIDETAGVALUE(tagType, taggedObject, value, tagName) "
                                                + "VALUES (@tagType, @taggedObject, @value, @tagName)";

            foreach (IndexValue indexValue in indexes)
            {
                dataProvider.AddParameter("@tagType", EDataType.VarChar, 0, indexValue.TagType);
                dataProvider.AddParameter("@taggedObject", EDataType.VarChar, 0, indexValue.ObjectId);

                // The size is the value's length but at least 1; for example, "" and "x" both give
                // 1 and "abc" gives 3. A null Value throws at Length.
                int valueSize = 1;
                if (indexValue.Value.Length > 1)
                {
                    valueSize = indexValue.Value.Length;
                }

                dataProvider.AddParameter("@value", EDataType.Text, valueSize, indexValue.Value);
                dataProvider.AddParameter("@tagName", EDataType.NText, 50, indexValue.IndexName);

                dataProvider.RunQueryScalar(indexesQuery);
                dataProvider.ClearParameters();
            }
        }

        /// <summary>
        /// Rewrites an existing row and replaces its references and tag values as a whole, deleting
        /// the old child rows and inserting the current lists in one transaction. The UPDATE
        /// matches on guidObject; Update sends objects here only when Exists found the row.
        /// </summary>
        private void InternalUpdate(CatalogObject catalogObject)
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                try
                {
                    // Update data
                    string insertQuery;

                    // As in Save, the Oracle statement leaves out objContent, which is written
                    // afterwards by a blob update.
                    if (dataProvider.ProviderType == EProviderType.Oracle)
                    {
                        insertQuery = "UPDATE BAOVERRIDE SET guidObjectParent = @guidObjectParent, objName = @objName, objType = @objType, deployOnParent = @deployOnParent, modifiedByUser = @modifiedByUser, mtdVersion = @mtdVersion WHERE guidObject = @guidObject";
                    }
                    else
                    {
                        insertQuery = "UPDATE BAOVERRIDE SET guidObjectParent = @guidObjectParent, objName = @objName, objContent = @objContent, objType = @objType, deployOnParent = @deployOnParent, modifiedByUser = @modifiedByUser, mtdVersion = @mtdVersion WHERE guidObject = @guidObject";
                    }

                    AddProviderParameters(catalogObject, dataProvider);

                    dataProvider.BeginTransaction();
                    dataProvider.RunQueryScalar(insertQuery);
                    dataProvider.ClearParameters();

                    // Update content if oracle
                    if (dataProvider.ProviderType == EProviderType.Oracle)
                    {
                        dataProvider.ExecuteBlobUpdateQuery("BAOVERRIDE", "GUIDOBJECT", "OBJCONTENT", "'" + catalogObject.Id.ToString().ToLower() + "'", new MemoryStream(Encoding.BigEndianUnicode.GetBytes(catalogObject.Content)));
                    }

                    // Deleting before inserting stops removed references and tags from staying
                    // behind and stops the ones saved again from being doubled.
                    DeleteReferences(catalogObject.Id, dataProvider);
                    SaveReferences(catalogObject.References, dataProvider);

                    DeleteIndexes(catalogObject.Id, dataProvider);
                    SaveIndexes(catalogObject.Tags, dataProvider);

                    dataProvider.Commit();
                }
                catch (Exception)
                {
                    dataProvider.Rollback(true);

                    throw;
                }
            }
        }

        /// <summary>
        /// Inserts one BAOVERRIDEREFERENCE row per reference on the caller's provider, so the rows
        /// join the caller's transaction; an empty list inserts nothing.
        /// </summary>
        private static void SaveReferences(List<Reference> references, IDataProvider dataProvider)
        {
            if (references == null)
            {
                throw new ArgumentNullException(nameof(references));
            }

            if (dataProvider == null)
            {
                throw new ArgumentNullException(nameof(dataProvider));
            }

            string insertReferenceQuery = "INSERT INTO BAOVERRIDEREFERENCE(guidPointer, guidObjectRef, guidObjectTarget) "
                                            + "VALUES (@guidPointer, @guidObjectRef, @guidObjectTarget)";

            foreach (Reference reference in references)
            {
                dataProvider.AddParameter("@guidPointer", EDataType.VarChar, 0, reference.Pointer);
                dataProvider.AddParameter("@guidObjectRef", EDataType.VarChar, 0, reference.Referrer);
                dataProvider.AddParameter("@guidObjectTarget", EDataType.VarChar, 0, reference.Target);

                dataProvider.RunQueryScalar(insertReferenceQuery);
                dataProvider.ClearParameters();
            }
        }

        /// <summary>
        /// Removes the references the object holds (guidObjectRef); rows where it is only the
        /// target stay. Runs on the caller's provider and transaction.
        /// </summary>
        private static void DeleteReferences(Guid guid, IDataProvider dataProvider)
        {
            string deleteReferencesQuery = "DELETE FROM BAOVERRIDEREFERENCE WHERE guidObjectRef = @guidObjectRef";

            dataProvider.AddParameter("@guidObjectRef", EDataType.VarChar, 0, guid);

            dataProvider.RunQueryScalar(deleteReferencesQuery);
            dataProvider.ClearParameters();
        }

        /// <summary>
        /// Removes every tag value row tagged with guid, inside the caller's transaction.
        /// </summary>
        private static void DeleteIndexes(Guid guid, IDataProvider dataProvider)
        {
            string deleteIndexesQuery = String.Format(@"DELETE FROM BAOVERRIDETAGVALUE WHERE taggedObject = @taggedObject");

            dataProvider.AddParameter("@taggedObject", EDataType.VarChar, 0, guid);

            dataProvider.RunQueryScalar(deleteIndexesQuery);
            dataProvider.ClearParameters();
        }

        /// <summary>
        /// Appends the loaded references to the object's existing list without clearing it first.
        /// </summary>
        private void LoadReferences(CatalogObject catalogObject)
        {
            List<Reference> references = LoadReferences(catalogObject.Id);

            catalogObject.References.AddRange(references);
        }

        /// <summary>
        /// Lookup without a type, used by Load(guid, catalogItem) and ShallowLoad(guid).
        /// </summary>
        private CatalogObject LoadCatalogObject(Guid guid, bool loadContent)
        {
            // Objects.All means no type filter is added to the query.
            return LoadCatalogObject(guid, loadContent, Objects.All);
        }

        /// <summary>
        /// Returns the first row for guid, optionally limited to type, or null when there is none;
        /// Guid.Empty is rejected at the start with ArgumentException. loadContent chooses the
        /// column list, which decides whether BuildCatalogInstance decodes objContent.
        /// </summary>
        private CatalogObject LoadCatalogObject(Guid guid, bool loadContent, Objects type)
        {
            if (guid.Equals(Guid.Empty))
            {
                throw new ArgumentException("Invalid guid", "guid");
            }

            using (IDataProvider dataProvider = GetDataProvider())
            {
                string query = "SELECT guidObject, guidObjectParent, objName, objContent, objType, deployOnParent, modifiedDate, modifiedByUser, mtdVersion "
                                + "FROM BAOVERRIDE WHERE guidObject = @guidObject";

                if (!loadContent)
                {
                    query = "SELECT guidObject, guidObjectParent, objName, objType, deployOnParent, modifiedDate, modifiedByUser, mtdVersion "
                            + "FROM BAOVERRIDE WHERE guidObject = @guidObject";
                }

                dataProvider.AddParameter("@guidObject", EDataType.VarChar, 0, guid);

                if (type != Objects.All)
                {
                    // The type filter is added after the base text is chosen, so it applies to
                    // both column lists.
                    query += " and objType = @objType";
                    dataProvider.AddParameter("@objType", EDataType.Int, sizeof(int), Convert.ToInt32(type));
                }

                using (var dataSet = new DataSet())
                {
                    CatalogObject catalogObject = null;

                    DataTable dataTable = dataProvider.RunQuery(query, "BAOVERRIDE", false, dataSet).Tables["BAOVERRIDE"];

                    // Only the first row is used, so one object is returned even if several rows
                    // match.
                    if (dataTable != null && dataTable.Rows.Count > 0)
                    {
                        DataRow dataRow = dataTable.Rows[0];

                        catalogObject = BuildCatalogInstance(dataRow);
                    }

                    return catalogObject;
                }
            }
        }

        /// <summary>
        /// Appends to Tags without clearing it first, as LoadReferences does for References.
        /// </summary>
        private void LoadIndexes(CatalogObject catalogObject)
        {
            List<IndexValue> indexesResult = LoadIndexValues(catalogObject.Id, catalogObject.Type);

            catalogObject.Tags.AddRange(indexesResult);
        }

        /// <summary>
        /// Runs one query for the object's tag rows, then calls BuildIndexValue for each row; each
        /// of those calls loads the schema for objectType again.
        /// </summary>
        private List<IndexValue> LoadIndexValues(Guid guid, Objects objectType)
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                string indexValueQuery = "SELECT tagType, taggedObject, value FROM BAOVERRIDETAGVALUE WHERE taggedObject = @taggedObject";

                dataProvider.AddParameter("@taggedObject", EDataType.VarChar, 0, guid);

                var indexValueList = new List<IndexValue>();

                using (DataSet dataSet = new DataSet())
                {
                    DataTable dataTable = dataProvider.RunQuery(indexValueQuery, "BAOVERRIDETAGVALUE", false, dataSet).Tables["BAOVERRIDETAGVALUE"];

                    if (dataTable != null)
                    {
                        foreach (DataRow dataRow in dataTable.Rows)
                        {
                            IndexValue indexValueItem = BuildIndexValue(dataRow, objectType);

                            indexValueList.Add(indexValueItem);
                        }
                    }

                    return indexValueList;
                }
            }
        }

        /// <summary>
        /// Looks up by name and type across all parents; when names repeat, the first row returned
        /// is used.
        /// </summary>
        private CatalogObject LoadCatalogObjectByName(Objects type, string name, bool loadContent)
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                string query = "SELECT guidObject, guidObjectParent, objName, objContent, objType, deployOnParent, modifiedDate, modifiedByUser, mtdVersion "
                                + "FROM BAOVERRIDE WHERE objName = @objName and objType = @objType";

                if (!loadContent)
                {
                    query = "SELECT guidObject, guidObjectParent, objName, objType, deployOnParent, modifiedDate, modifiedByUser, mtdVersion "
                            + "FROM BAOVERRIDE WHERE objName = @objName and objType = @objType";
                }

                dataProvider.AddParameter("@objName", EDataType.NText, name.Length, name);
                dataProvider.AddParameter("@objType", EDataType.Int, sizeof(int), type);

                using (var dataSet = new DataSet())
                {
                    CatalogObject catalogObject = null;

                    DataTable dataTable = dataProvider.RunQuery(query, "BAOVERRIDE", false, dataSet).Tables["BAOVERRIDE"];

                    if (dataTable != null && dataTable.Rows.Count > 0)
                    {
                        DataRow dataRow = dataTable.Rows[0];

                        catalogObject = BuildCatalogInstance(dataRow);
                    }

                    return catalogObject;
                }
            }
        }

        private CatalogObject LoadCatalogObjectByName(Objects type, string name, Guid? parentId, bool loadContent)
        {
            using (IDataProvider dataProvider = GetDataProvider())
            {
                string query = "SELECT guidObject, guidObjectParent, objName, objContent, objType, deployOnParent, modifiedDate, modifiedByUser, mtdVersion "
                                + "FROM BAOVERRIDE WHERE objName = @objName and objType = @objType {0}";

                if (!loadContent)
                {
                    query = "SELECT guidObject, guidObjectParent, objName, objType, deployOnParent, modifiedDate, modifiedByUser, mtdVersion "
                            + "FROM BAOVERRIDE WHERE objName = @objName and objType = @objType {0}";
                }

                query = parentId.HasValue ? string.Format(query, "and guidObjectParent = @guidObjectParent") : string.Format(query, "and guidObjectParent IS NULL");

                dataProvider.AddParameter("@objName", EDataType.NText, name.Length, name);
                dataProvider.AddParameter("@objType", EDataType.Int, sizeof(int), type);

                if (parentId.HasValue)
                {
                    dataProvider.AddParameter("@guidObjectParent", EDataType.VarChar, 0, parentId);
                }

                using (var dataSet = new DataSet())
                {
                    CatalogObject catalogObject = null;

                    DataTable dataTable = dataProvider.RunQuery(query, "BAOVERRIDE", false, dataSet).Tables["BAOVERRIDE"];

                    if (dataTable != null && dataTable.Rows.Count > 0)
                    {
                        DataRow dataRow = dataTable.Rows[0];

                        catalogObject = BuildCatalogInstance(dataRow);
                    }

                    return catalogObject;
                }
            }
        }

        /// <summary>
        /// Tests one flag bit: a catalogItem that combines Indexes with other flags gives true, and
        /// one without the Indexes bit gives false.
        /// </summary>
        private static bool DoLoadIndexes(EMetadataItem catalogItem)
        {
            return (catalogItem & EMetadataItem.Indexes) == EMetadataItem.Indexes;
        }
    }
}

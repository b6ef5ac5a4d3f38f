/*
 * Writes and reads the system catalog, its tag values and the config file catalog through a single
 * data provider. The provider is created on first use and reused for every later call, so a
 * transaction begun here covers the queries that follow until Commit or Rollback. Object rows go
 * in by bulk copy, using a converter picked by provider type. On Oracle, tags go in as one PL/SQL
 * block, and the config file table is locked from BeginTransaction until Commit or Rollback. It
 * also finds or creates the workspace catalog object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Catalog.Server.SystemMetadata.Entities.Relacional;
using Prirenor.Catalog.Server.SystemMetadata.Persister;
using Prirenor.Injection.Attributes;
using Prirenor.MD.PersistenceServices.Catalog.SystemMetadata.ConverterCatalogObjects;
using Prirenor.MD.PersistenceServices.Properties;
using Prirenor.DA.Defs;
using Prirenor.MD.Persistence;
using Prirenor.DA;
using PrireNor.Commons.Converter;
using System.Text;

namespace Prirenor.MD.PersistenceServices.Catalog.SystemMetadata
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class SystemMetadataPersister : ISystemMetadataPersister
    {
        private readonly IDataProviderFactory _dataProviderFactory;
        private IConverterCatalogObjectsToDataTableFactory _catalogObjectsToDataTableFactory;
        /// <summary>
        /// Null until DataProvider is first read; after that, every method uses this same instance.
        /// </summary>
        private IDataProvider _dataProvider;
        /// <summary>
        /// Handle returned by the Oracle lock procedure; ReleaseConfigFileTable treats an empty or
        /// null value as no lock held.
        /// </summary>
        private string _lockHandle;
        private const string ARBITRARY_CHAR = "1";

        private Lazy<string> _rootObject;

        private IDataProvider DataProvider =>
            _dataProvider ?? (_dataProvider = GetDataProvider());

        public SystemMetadataPersister(IDataProviderFactory dataProviderFactory, IConverterCatalogObjectsToDataTableFactory converterCatalogObjectsToDataTableFactory)
        {
            _dataProviderFactory = dataProviderFactory;
            _catalogObjectsToDataTableFactory = converterCatalogObjectsToDataTableFactory;
            // The root object query runs once, at the first read of Value, and its text is reused
            // by every later save.
            _rootObject = new Lazy<string>(() => DataProvider.RunQueryScalar(Resources.scriptSelectRootObject).ToString());
        }

        public void DeleteSystemCatalogByObjectType(string[] objectTypes)
        {
            var deleteByObjectTypeQuery = string.Format(Resources.StringDeleteByObjectType, FormatObjectTypesToQuery(objectTypes));
            var deleteByTagsTypeQuery = string.Format(Resources.StringDeleteTagsByObjectType, FormatObjectTypesToQuery(objectTypes));
            // Tag rows are deleted before the object rows of the same types.
            DataProvider.RunQuery(deleteByTagsTypeQuery);
            DataProvider.RunQuery(deleteByObjectTypeQuery);
        }

        public void DeleteAllSystemCatalogExceptTheseTypes(string[] objectTypes)
        {
            var deleteAllSystemCatalogExceptTheseTypesQuery = string.Format(Resources.StringDeleteAllSystemCatalogExceptTheseTypes, FormatObjectTypesToQuery(objectTypes));
            var deleteByTagsTypeQuery = string.Format(Resources.StringDeleteAllValuesSystemCatalogExceptTheseTypes, FormatObjectTypesToQuery(objectTypes));
            DataProvider.RunQuery(deleteByTagsTypeQuery);
            DataProvider.RunQuery(deleteAllSystemCatalogExceptTheseTypesQuery);
        }

        public void UpdateConfigFileCatalogs(List<CatalogConfigFile> catalogConfigFiles)
        {
            // Clears the whole config file catalog, then inserts one row per entry with quotes
            // escaped by EscapeLiteral; an empty list leaves the table empty.
            DataProvider.RunQuery(Resources.StringDeleteAllCatalogConfigFiles);
            foreach (CatalogConfigFile catalogConfigFileRow in catalogConfigFiles)
            {
                var insertCatalogQuery = string.Format(Resources.StringInsertCatalogConfigFile, EscapeLiteral(catalogConfigFileRow.fileHash), EscapeLiteral(catalogConfigFileRow.fileObject));
                DataProvider.RunQuery(insertCatalogQuery);
            }
        }

        public void SaveSystemCatalogs(List<CatalogObject> catalogObjects)
        {
            // On Oracle, triggers on BASYSTEMCATALOG are off only around the bulk copy of object
            // rows; if SaveCatalogObjects throws, the enable statement is not reached.
            if (DataProvider.ProviderType == EProviderType.Oracle)
            {
                DataProvider.ExecuteQuery("ALTER TABLE BASYSTEMCATALOG DISABLE ALL TRIGGERS");
                SaveCatalogObjects(catalogObjects);
                DataProvider.ExecuteQuery("ALTER TABLE BASYSTEMCATALOG ENABLE ALL TRIGGERS");
                SaveTagsOracle(catalogObjects);
                return;
            }

            SaveCatalogObjects(catalogObjects);
            SaveTags(catalogObjects);
        }

        public List<CatalogConfigFile> GetCatalogConfigFiles()
        {
            DataSet data = null;
            if (DataProvider.ProviderType == EProviderType.Oracle)
            {
                // Both queries load into a table named BACONFIGFILESCATALOG, which
                // ConvertDataSetToCatalogConfigFile reads by that name.
                data = DataProvider.RunQuery(Resources.StringGetConfigFilesCatalogOracle, "BACONFIGFILESCATALOG");
            }
            else
            {
                data = DataProvider.RunQuery(Resources.StringGetConfigFilesCatalogSqlServer, "BACONFIGFILESCATALOG");
            }

            return ConvertDataSetToCatalogConfigFile(data);
        }

        public void BeginTransaction()
        {
            // The transaction starts before the lock is requested, so on Oracle the lock call runs
            // inside it.
            DataProvider.BeginTransaction();
            if (IsOracleDataBase())
            {
                LockConfigFileTable();
            }
        }

        public void Commit()
        {
            // The lock is released before the commit is sent, and only if a handle was obtained.
            if (IsOracleDataBase())
            {
                ReleaseConfigFileTable();
            }
            DataProvider.Commit();
        }

        public void Rollback()
        {
            if (IsOracleDataBase())
            {
                ReleaseConfigFileTable();
            }
            DataProvider.Rollback(true);
        }

        public bool IsInTransaction()
        {
            return DataProvider.InTransaction;
        }

        public Guid GetWorkSpaceGuid()
        {
            Guid? idWorkSpace;
            // A null result means no workspace object exists yet, so one is created with a Guid
            // from GetGuidWorkSpace; otherwise the stored text is parsed as a Guid.
            var idCatalog = DataProvider.RunQueryScalar(Resources.ScriptGetGuidWorkSpace);

            if (idCatalog == null)
            {
                idWorkSpace = GetGuidWorkSpace();
                CreateWorkSpaceObject(idWorkSpace.Value);
            }
            else
            {
                idWorkSpace = new Guid(idCatalog.ToString());
            }

            return idWorkSpace.Value;
        }

        public Guid? GetWorkSpaceForCatalogConfig()
        {
            // Any exception from the query or from parsing its result is swallowed and reported as
            // null, the same as when no workspace exists.
            try
            {
                var idCatalog = DataProvider.RunQueryScalar(Resources.ScriptGetGuidWorkSpace);
                return idCatalog != null
                    ? new Guid(idCatalog.ToString())
                    : (Guid?)null;
            }
            catch
            {
                return null;
            }
        }

        #region Private methods

        private Guid GetGuidWorkSpace()
        {
            // With a deployment config Guid, ARBITRARY_CHAR is appended to its text and the result
            // is converted by ConvertType.To<Guid>; without one, a new random Guid is used.
            var ido = GetGuidDplyConfig();
            return ido != null
                ? (Guid)ConvertType.To<Guid>(ido + ARBITRARY_CHAR)
                : Guid.NewGuid();
        }

        private void CreateWorkSpaceObject(Guid idCatalog)
        {
            DataProvider.AddParameter("@guidObject", EDataType.Guid, 15, idCatalog);
            // The workspace object is its own root object and is named Workspace_ followed by its
            // Guid.
            DataProvider.AddParameter("@objName", EDataType.Text, 50, "Workspace_" + idCatalog.ToString());
            DataProvider.AddParameter("@objType", EDataType.Int, 5, (int)Objects.Workspace);
            DataProvider.AddParameter("@objTypeName", EDataType.Text, 50, Objects.Workspace);
            DataProvider.AddParameter("@deployOnParent", EDataType.Boolean, 5, false);
            DataProvider.AddParameter("@modifiedDate", EDataType.DateTime, 10, DateTime.Now);
            DataProvider.AddParameter("@modifiedByUser", EDataType.Text, 20, "SystemMetadata");
            DataProvider.AddParameter("@mtdVersion", EDataType.Int, 0, 0);
            DataProvider.AddParameter("@rootObject", EDataType.Guid, 15, idCatalog);
            // The content "{}" is stored as big-endian UTF-16 on Oracle (00 7B 00 7D) and
            // little-endian elsewhere (7B 00 7D 00), four bytes either way.
            var objContent = DataProvider.ProviderType == EProviderType.Oracle
                ? System.Text.Encoding.BigEndianUnicode.GetBytes("{}")
                : System.Text.Encoding.Unicode.GetBytes("{}");
            DataProvider.AddParameter("@objContentResolved", EDataType.Binary, objContent.Length, objContent);
            DataProvider.RunQuery(Resources.ScriptInsertCatalog);
        }

        private Guid? GetGuidDplyConfig()
        {
            var result = DataProvider.RunQueryScalar(Resources.ScriptGetGuidDplyConfig);

            // Both a null result and a database null mean no deployment config.
            if (result == null || result == DBNull.Value)
            {
                return null;
            }
            return new Guid(result.ToString());
        }

        private bool IsOracleDataBase() => DataProvider.ProviderType == EProviderType.Oracle;

        private void ReleaseConfigFileTable()
        {
            // Skipped when LockConfigFileTable got no handle, so a release is only sent for a lock
            // for which a handle came back.
            if (!string.IsNullOrEmpty(_lockHandle)) //Verify that the table is locked 
            {
                DataProvider.AddParameter("sLockHandle", EDataType.Text, 20, _lockHandle);
                DataProvider.RunProc("SPBA_ORA_RELEASELOCK");
            }
        }

        private void LockConfigFileTable()
        {
            object lockHandle = null;

            DataProvider.AddParameter("sLockName", EDataType.Text, 50, "BACONFIGFILESCATALOG");
            DataProvider.AddParameter("iLockType", EDataType.Float, 2, 6);
            DataProvider.AddParameter("sLockHandle", EDataType.Text, 50, null, EParamDirection.InputOutput);

            DataProvider.RunProc("SPBA_ORA_REQUESTLOCK");

            // The handle comes back through the InputOutput parameter; if it is absent,
            // Convert.ToString(null) gives an empty string and ReleaseConfigFileTable does
            // nothing.
            DataProvider.ldOutParams.TryGetValue("sLockHandle", out lockHandle);
            _lockHandle = Convert.ToString(lockHandle);
        }

        /// <summary>
        /// Builds one BEGIN ... END; block with an insert per tag, each text value quote-escaped
        /// and the root object lower-cased, and runs it as a single query after line breaks are
        /// turned into spaces.
        /// </summary>
        private void SaveTagsOracle(List<CatalogObject> catalogObjects)
        {
            StringBuilder query = new StringBuilder();
            query.AppendLine("BEGIN");
            bool anyTag = false;
            catalogObjects.ForEach(catalogObject =>
            {
                catalogObject.Tags.ForEach(index =>
                {
                    query.AppendLine(string.Format(Resources.StringInsertTag, EscapeLiteral(index.TagType), EscapeLiteral(index.IndexName), EscapeLiteral(index.ObjectId), EscapeLiteral(index.Value), _rootObject.Value.ToLower()));
                    anyTag = true;
                });
            });
            query.AppendLine("END;");
            var queryOracle = query.ToString().Replace(Environment.NewLine, " ");
            // With no tags the block would hold no inserts, so nothing is sent.
            if (anyTag)
            {
                DataProvider.RunQuery(queryOracle);
            }
        }

        /// <summary>
        /// Doubles single quotes for SQL literals, so it's becomes it''s, and null stays null.
        /// </summary>
        private static string EscapeLiteral(object value)
        {
            return value?.ToString().Replace("'", "''");
        }

        private void SaveTags(List<CatalogObject> catalogObjects)
        {
            var tagsDataTable = GetTagsDataTable(catalogObjects);
            // The tag bulk copy is skipped for an empty table, while object rows are always bulk
            // copied, even when there are none.
            if (tagsDataTable.Rows.Count > 0)
            {
                DataProvider.BulkCopy(tagsDataTable, "BASYSTEMTAGVALUE", false);
            }
        }

        private void SaveCatalogObjects(List<CatalogObject> catalogObjects)
        {
            var catalogDataTable = GetCatalogDataTable(catalogObjects);
            DataProvider.BulkCopy(catalogDataTable, "BASYSTEMCATALOG", false);
        }

        private IDataProvider GetDataProvider()
        {
            return _dataProviderFactory.GetDataProvider();
        }

        private DataTable GetCatalogDataTable(List<CatalogObject> catalogObjects)
        {
            // The converter is picked by the configured provider type rather than
            // DataProvider.ProviderType, and the root object text must parse as a Guid or
            // Guid.Parse throws FormatException.
            return _catalogObjectsToDataTableFactory.GetInstance(_dataProviderFactory.GetConfiguration().ProviderType).GetCatalogDataTable(catalogObjects, Guid.Parse(_rootObject.Value));
        }

        private DataTable GetTagsDataTable(List<CatalogObject> catalogObjects)
        {
            return _catalogObjectsToDataTableFactory.GetInstance(_dataProviderFactory.GetConfiguration().ProviderType).GetTagsDataTable(catalogObjects, Guid.Parse(_rootObject.Value));
        }

        private string FormatObjectTypesToQuery(string[] objectTypes)
        {
            // Joins the types with commas, so ["3","7"] gives "3,7"; an empty array leaves an
            // empty string, and Remove(-1) throws ArgumentOutOfRangeException.
            var objectTypesFormat = string.Empty;
            foreach (var objectType in objectTypes)
            {
                objectTypesFormat += objectType + ",";
            }
            return objectTypesFormat.Remove(objectTypesFormat.Length - 1);
        }

        private List<CatalogConfigFile> ConvertDataSetToCatalogConfigFile(DataSet data)
        {
            // Columns are read by position, using the integer values of
            // ColumnsConfigFilesCatalog.FileHash and ObjType as indexes.
            return data.Tables["BACONFIGFILESCATALOG"]
                .AsEnumerable()
                .Select(rowConfig => new CatalogConfigFile
                {
                    fileHash = rowConfig[Convert.ToInt32(ColumnsConfigFilesCatalog.FileHash)].ToString(),
                    fileObject = rowConfig[Convert.ToInt32(ColumnsConfigFilesCatalog.ObjType)].ToString()
                })
                .ToList();
        }

        #endregion

    }
}

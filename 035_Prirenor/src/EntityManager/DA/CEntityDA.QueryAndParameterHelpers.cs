/*
 * Static helpers for the entity data layer. They run a single-instance query and turn its status
 * into exceptions, bind typed parameters to a data provider, and build the column and value lists
 * of an INSERT. They also create and drop sync temp tables and map surrogate ids to guids and
 * back. The nested ParameterManager records parameters first and replays them onto a provider
 * later through ApplyParametersTo, so a statement can be built before any provider exists. Both
 * paths size parameters through GetExplicitMaximumSize. Every method here that opens its own
 * provider releases it in a using block or a finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Text;
using PrireNor.Commons;
using PrireNor.Defs;
using PrireNor.Log;
using PrireNor.PAL;
using PrireNor.PAL.Util;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.Metadata;
using Prirenor.UtilCommon;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.DA
{
    public partial class CEntityDA : IDisposable
    {
        /// <summary>
        /// Resolved through the service locator's lazy accessor and held in a static field, so one
        /// instance is shared by all callers of this class.
        /// </summary>
        private static readonly PrireNor.Defs.BAEnvironment.IBusinessEnvironmentService BusinessEnvironmentService = ServiceLocator
                                                                                                                       .GlobalLazyComponentForLegacyCode
                                                                                                                       <
                                                                                                                           PrireNor.Defs.BAEnvironment
                                                                                                                                  .
                                                                                                                                  IBusinessEnvironmentService>
                                                                                                                       .Service;

        private static bool _isUpgrading = false;

        #region Query static helpers

        /// <summary>
        /// Lets the parameter setup run against a provider the caller does not have yet.
        /// RunEntityInstanceQuery wraps ParameterManager.ApplyParametersTo in this delegate.
        /// </summary>
        private delegate void ConfigureParametersMethod(IDataProvider provider);

        private enum EMoveData
        {
            NormalToNormal = 0,
            NormalToComposite = 1,
            CompositeToComposite = 2,
            CompositeToNormal = 4
        }

        internal struct EntityMetadata
        {
            public EntitySourceType EntityType;
            public bool IsReplicated;
        }

        /// <summary>
        /// Pairs the rows read with the status of the lookup. RunEntityInstanceQuery reads
        /// Data.Rows.Count when the status is MoreThanOneRecord.
        /// </summary>
        internal struct EntityQueryInstanceResult
        {
            public DataTable Data;
            public EntityQueryInstanceStatus Status;
        }

        /// <summary>
        /// RunEntityInstanceQuery always rejects MoreThanOneRecord, and rejects NoRecords unless no
        /// rows are allowed. Ok and NoBusinessKey pass straight through to the returned data.
        /// </summary>
        internal enum EntityQueryInstanceStatus
        {
            Ok,
            NoBusinessKey,
            MoreThanOneRecord,
            NoRecords
        }

        /// <summary>
        /// (Runs a single query (SELECT TOP 1 * FROM SOMETHING) or returns null if not found.
        /// </summary>
        /// <param name="sbSQL">SQL statement to run</param>
        /// <param name="sTableName">Metadata for showing error messages</param>
        /// <param name="oKeyValue">Metadata for showing error messages</param>
        private static DataTable RunEntityInstanceQuery(StringBuilder sbSQL, string sTableName, object oKeyValue, bool bAllowNoRows, bool bClosedInstancesTable, ParameterManager parameterManager)
        {
            // The delegate replays every parameter recorded in parameterManager onto the provider
            // that runs sbSQL. The manager must therefore hold a value for each placeholder in the
            // statement.
            var queryResult = RunEntityInstanceQueryWOExceptions(sbSQL, bAllowNoRows, bClosedInstancesTable,
                                                                 new ConfigureParametersMethod(provider => parameterManager.ApplyParametersTo(provider)));

            if (queryResult.Status == EntityQueryInstanceStatus.MoreThanOneRecord)
            {
                // The inner ArgumentOutOfRangeException carries the actual row count as its value.
                // The message names the table and the key that was looked up.
                throw (new CEntityManagerException(BaseApplicationException.ENumberError.ErrorByKeyDuplicate,
                                                   String.Format(CResources.GetResourceString("CEntityDA_Data", "CEntity (table {0} Key {1}) - Error in Entity data: Key duplicated."), sTableName, oKeyValue),
                                                   new ArgumentOutOfRangeException(string.Empty, queryResult.Data.Rows.Count, string.Empty)));
            }

            // When bAllowNoRows is true, an empty result is not an error and falls through to
            // return whatever Data the query produced.
            if (queryResult.Status == EntityQueryInstanceStatus.NoRecords && !bAllowNoRows)
            {
                // When the SOA logger flag equals 1, a missing row yields null instead of an
                // exception, so callers on that path must check for null.
                if (CSOALogger.getSOALogger().FlagSOA == 1)
                {
                    return null;
                }

                throw (new CEntityManagerException(BaseApplicationException.ENumberError.ErrorByDataNoRowsExists,
                                                        String.Format(CResources.GetResourceString("CEntityDA_NoData", "CEntity (table {0} Key {1}) - Entity data not found."), sTableName, oKeyValue),
                                                        new ArgumentNullException()));
            }

            // Reached for Ok, for NoBusinessKey, and for NoRecords when no rows are allowed.
            return queryResult.Data;
        }

        /// <summary>
        /// Permit change the columnName location to BIZAGILOBS tablespace for ORACLE,
        /// rebuild the indexes over the table if exists LOB tablespace
        /// </summary>
        private static void ChangeColumnTablespaceLocation(string columnName, EDataType dataType, string tableName)
        {
            // All three conditions must hold: an Oracle provider, a LOB data type, and an existing
            // BIZAGILOBS tablespace. Because && short-circuits, the tablespace lookup, which opens
            // a second provider, runs only for Oracle LOB columns.
            using (var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(Configuration))
            {
                if (dataProvider.ProviderType == EProviderType.Oracle && IsLob(dataType) && ExistTablespaceLobs())
                {
                    // Table and column names are concatenated into the statement because
                    // identifiers cannot be bound as parameters.
                    var sql = string.Format("ALTER TABLE {0} MOVE LOB({1}) STORE AS (TABLESPACE BIZAGILOBS)", tableName, columnName);
                    dataProvider.RunQuery(sql);
                    // Moving a LOB segment leaves the table's indexes UNUSABLE in Oracle, so this
                    // query finds them for rebuilding. UPPER matches the uppercase names Oracle
                    // stores for unquoted identifiers.
                    sql = "SELECT INDEX_NAME FROM USER_INDEXES WHERE STATUS = @UNUSABLE AND TABLE_NAME = UPPER(@tableName)";
                    dataProvider.AddParameter("@UNUSABLE", EDataType.Text, 10, "UNUSABLE");
                    dataProvider.AddParameter("@tableName", EDataType.Text, 50, tableName);
                    var datatable = dataProvider.RunQuery(sql, "INDEXES").Tables[0];
                    if (datatable != null)
                    {
                        foreach(DataRow row in datatable.Rows)
                        {
                            // One ALTER INDEX statement is issued for each unusable index found.
                            dataProvider.RunQuery("ALTER INDEX " + row["INDEX_NAME"] + " Rebuild ");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queries the Oracle catalog view user_tablespaces, and returns true when at least one row
        /// names BIZAGILOBS.
        /// </summary>
        private static bool ExistTablespaceLobs()
        {
            using(var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(Configuration))
            {
                return Convert.ToInt32(dataProvider.RunQueryScalar("select count(*) from user_tablespaces where TABLESPACE_NAME = 'BIZAGILOBS'")) > 0;
            }
        }

        /// <summary>
        /// Text, Image and NText are treated as LOB types. Every other type returns false, so
        /// ChangeColumnTablespaceLocation leaves those columns alone.
        /// </summary>
        private static bool IsLob(EDataType dataType)
        {
            return dataType == EDataType.Text
                || dataType == EDataType.Image
                || dataType == EDataType.Image
                || dataType == EDataType.NText;

        }
        #endregion

        #region Add parameter and column helpers

        #region Call the appropriate add key column depending on the insert data operation

        internal static void AddKeyColumnParameter(IDataProvider m_oDataProvider, string sColumnName, CAttribData attDataParam, EntityKeyType eKeyType)
        {
            // Only the attribute's Value is used. Its Type and Size play no part in how the key is
            // bound.
            AddKeyColumnParameter(m_oDataProvider, sColumnName, attDataParam.Value, eKeyType);
        }

        internal static void AddKeyColumnParameter(IDataProvider m_oDataProvider, string sColumnName, object oValue, EntityKeyType eKeyType)
        {
            // Keys whose type maps to BigInt are bound as 8-byte BigInt, with null values going
            // through the overload that takes the extra true flag. Every other key type is bound
            // untyped, so the provider infers its type from the value.
            if (CEMUtil.GetDataTypeFromKeyType(eKeyType) == EDataType.BigInt)
            {
                if (UtilCommons.IsNull(oValue))
                {
                    m_oDataProvider.AddParameter(sColumnName, EDataType.BigInt, 8, true, oValue);
                }
                else
                {
                    m_oDataProvider.AddParameter(sColumnName, EDataType.BigInt, 8, oValue);
                }
            }
            else
                // Add the parameter for insert
                AddParameter(m_oDataProvider, sColumnName, oValue);
        }
        #endregion

        #region Maximum size guard

        /// <summary>
        /// Oracle providers do not know how to handle LOB with unknown length
        /// so send the maximum backend supported size.
        /// </summary>
        internal static void AddParameter(IDataProvider dataProvider, string sColumnName, CAttribData attDataParam)
        {
            // The size is normalized first, so an unknown LOB length is sent as MaximumClobSize.
            AddParameter(dataProvider, sColumnName, attDataParam.Type, GetExplicitMaximumSize(attDataParam.Type, attDataParam.Size), attDataParam.Value);
        }

        /// <summary>
        /// Example: Image with size 0 gives MaximumClobSize, NText with -1 gives MaximumClobSize,
        /// and NText with 4000 stays 4000. BigInt, DateTime or Time with -5 gives 0. Any other type
        /// returns its size unchanged, so Text with size 0 stays 0.
        /// </summary>
        private static int GetExplicitMaximumSize(EDataType dataType, int size)
        {
            if (dataType == EDataType.Image || dataType == EDataType.Image)
            {
                return size <= 0 ? MaximumClobSize : size;
            }

            if (dataType == EDataType.NText)
            {
                return size <= 0 ? MaximumClobSize : size;
            }

            if (dataType == EDataType.BigInt || dataType == EDataType.DateTime || dataType == EDataType.Time || dataType == EDataType.BigInt)
            {
                return size <= 0 ? 0 : size;
            }

            return size;
        }
        #endregion

        internal static void AddParameter(IDataProvider dataProvider, string sColumnName, EDataType eDataType, int iSize, object oValue)
        {
            // A null value uses the overload with the true flag whatever the type. Only non-null
            // values are dispatched on type.
            if (UtilCommons.IsNull(oValue))
                dataProvider.AddParameter(sColumnName, eDataType, iSize, true, oValue);
            else
                switch (eDataType)
                {
                    case EDataType.Decimal:
                        // Decimal takes its precision and scale from the provider's database
                        // defaults.
                        dataProvider.AddParameter(sColumnName, EDataType.Decimal, iSize, dataProvider.DatabaseProperties.DecimalDefaultPrecision, dataProvider.DatabaseProperties.DecimalDefaultScale, oValue, EParamDirection.Input);
                        break;
                    case EDataType.Numeric:
                        // Numeric is sent as Decimal, but with the numeric default precision and
                        // scale instead of the decimal ones.
                        dataProvider.AddParameter(sColumnName, EDataType.Decimal, iSize, dataProvider.DatabaseProperties.NumericDefaultPrecision, dataProvider.DatabaseProperties.NumericDefaultScale, oValue, EParamDirection.Input);
                        break;
                    case EDataType.Boolean:
                        bool flag;
                        // The strings "1" and "0" map directly. Anything else goes through
                        // Convert.ToBoolean, which accepts "True" or "False" in any case and
                        // numbers, and throws FormatException on other text such as "yes". An int
                        // 1 prints as "1" and becomes true.
                        if (oValue.ToString().Equals("1"))
                        {
                            flag = true;
                        }
                        else if (oValue.ToString().Equals("0"))
                        {
                            flag = false;
                        }
                        else
                        {
                            flag = Convert.ToBoolean(oValue);
                        }

                        dataProvider.AddParameter(sColumnName, EDataType.Boolean, iSize, flag);
                        break;
                    case EDataType.None:
                        // An unspecified type is bound untyped, and the provider infers the type
                        // from the value.
                        dataProvider.AddParameter(sColumnName, oValue);
                        break;
                    default:
                        dataProvider.AddParameter(sColumnName, eDataType, iSize, oValue);
                        break;
                }
        }

        private static void ColumnsToAdd(ParameterManager parameterManager, string sEntName, string sEntSource, Dictionary<string, CAttribData> htAddCols, string sKeyColumn,
            ref object oKeyValue, EntityKeyType eKeyType, bool bAddExplicitSurrogateKey, bool bHasDisabledFlag, bool bDisabled, ref StringBuilder sbIntoList, ref StringBuilder sbValuesList)
        {
            // The counter advances only for non-key columns, so placeholder numbers run without
            // gaps.
            var aux = 0;

            foreach (var colEnumerator in htAddCols)
            {
                var value = colEnumerator.Value;

                // The key column is skipped here, because it is appended after the loop only for
                // certain key types.
                if (colEnumerator.Key != sKeyColumn)
                {
                    sbIntoList.Append(colEnumerator.Key);
                    sbIntoList.Append(",");

                    var paramName = string.Format("@paramI{0}", aux++);

                    sbValuesList.AppendFormat("{0},", paramName);

                    parameterManager.AddParameter(paramName, value);
                }
            }

            // Disabled flag
            if (bHasDisabledFlag && eKeyType != EntityKeyType.SingleRecord)
            {
                // The column name is DisabledColumnPrefix followed by the entity source.
                // SingleRecord entities never get this column.
                sbIntoList.Append(DisabledColumnPrefix);
                sbIntoList.Append(sEntSource);
                sbIntoList.Append(",");
                sbValuesList.AppendFormat("@{0}", DisabledColumnPrefix);
                sbValuesList.Append(",");

                // The disabled flag is recorded as a Boolean parameter of size 1.
                parameterManager.AddParameter("@dsbl", EDataType.Boolean, 1, bDisabled);
            }

            // The key column is written only for Identity, PrimaryKeyStub and PrimaryKeyStubBased
            // keys, or when an explicit surrogate key is requested. For any other key type it is
            // left out of both lists.
            if ((eKeyType == EntityKeyType.Identity ||
                 eKeyType == EntityKeyType.PrimaryKeyStub ||
                 eKeyType == EntityKeyType.PrimaryKeyStubBased ||
                 bAddExplicitSurrogateKey))
            {
                if (UtilCommons.IsNull(oKeyValue))
                {
                    // A missing key is generated here. Because oKeyValue is passed by ref, the
                    // caller receives the new key.
                    oKeyValue = BAKeyGenerator.getEntityKey(sEntName);
                }

                // Key Column
                sbIntoList.Append(sKeyColumn);
                sbIntoList.Append(",");

                sbValuesList.AppendFormat("@paramKey,");

                // Records a BigInt parameter or an untyped one depending on the key type, as
                // ParameterManager.AddKeyColumnParameter decides.
                parameterManager.AddKeyColumnParameter("@paramKey", oKeyValue, eKeyType);
            }
        }

        /// <summary>
        /// Returns true only when every non-key column value is null and no disabled flag would be
        /// written, which mirrors the conditions in ColumnsToAdd. An empty dictionary gives true
        /// unless the disabled flag applies.
        /// </summary>
        private static bool IsEmptyInstance(Dictionary<string, CAttribData> htAddCols, string sKeyColumn, EntityKeyType eKeyType, bool bHasDisabledFlag)
        {
            foreach (var colEnumerator in htAddCols)
            {
                var value = colEnumerator.Value;

                if (colEnumerator.Key != sKeyColumn && !UtilCommons.IsNull(value.Value))
                {
                    return false;
                }
            }

            // Disabled flag
            if (bHasDisabledFlag && eKeyType != EntityKeyType.SingleRecord)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Permite adicionar un parámetro a una consulta teniendo en cuenta la clase del paraámetro
        /// </summary>
        /// <param name="dataProvider">Proveedor de la base de datos</param>
        /// <param name="sColumnName">Nombre del parámetro</param>
        /// <param name="oValue">Valor del parámetro</param>
        internal static void AddParameter(IDataProvider dataProvider, string sColumnName, object oValue)
        {
            // The parameter is bound untyped, so the provider infers its type from the runtime
            // value.
            dataProvider.AddParameter(sColumnName, oValue);
        }

        #region Methods for TPC

        /// <summary>
        /// Create a temporary table for synchronization.
        /// </summary>
        /// <param name="configuration">Configuration for the database</param>
        /// <param name="tableName">Table that it's going to copy from</param>
        /// <param name="tmpTableName">Name of the temporary table to create</param>
        /// <param name="bizAttributes">Field names to copy</param>
        /// <returns>Name of the temporary table</returns>
        internal static string CreateSyncTempTable(CConfiguration configuration, string tableName, string tmpTableName, string[] bizAttributes)
        {
            // A null configuration falls back to the class-level Configuration.
            if (configuration == null)
            {
                configuration = Configuration;
            }

            // First try to delete temp table if exists
            DropSyncTempTable(configuration, tmpTableName);

            using (var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(configuration))
            {
                // Any provider whose type name is not exactly "Oracle" takes the SQL Server path.
                bool isSqlServer = !String.Equals(dataProvider.ProviderTypeName, "Oracle");

                // Create the copty as
                var columns = new StringBuilder();
                var columnDesc = new StringBuilder();

                // Example for Oracle: the columns ["A","B"] give "A, B" and "A null, B null". The
                // second string is the column clause of CREATE TABLE.
                if (!isSqlServer)
                {
                    // The counter is captured by the lambda, so separators are written only
                    // between entries.
                    int colPos = 0;
                    bizAttributes.ForEach(colName =>
                    {
                        if (colPos++ > 0)
                        {
                            columns.Append(", ");
                            columnDesc.Append(", ");
                        }

                        columns.AppendFormat("{0}", colName);
                        columnDesc.AppendFormat("{0} null", colName);
                    });
                }
                else
                {
                    // Columns are prefixed with B, the alias of the outer-joined side in the
                    // statement below.
                    int colPos = 0;
                    bizAttributes.ForEach(colName =>
                    {
                        if (colPos++ > 0) columns.Append(", ");
                        columns.AppendFormat("B.{0}", colName);
                    });
                }

                var sbSql = new StringBuilder();
                if (isSqlServer)
                {
                    // WHERE 1 = 0 copies the structure with no rows. Selecting from the
                    // outer-joined side B makes SELECT INTO create every column nullable. Example:
                    // "SELECT B.A, B.B INTO tmp FROM T A LEFT OUTER JOIN T B ON 1 = 0 WHERE 1 =
                    // 0".
                    sbSql.AppendFormat("SELECT {0} INTO {1} FROM {2} A LEFT OUTER JOIN {2} B ON 1 = 0 WHERE 1 = 0", columns, tmpTableName, tableName);
                }
                else
                {
                    // CREATE TABLE AS SELECT with WHERE 1 = 0 copies only the structure, and the
                    // column clause declares each column nullable.
                    sbSql.AppendFormat("create table {0} ({3}) as select {1} from {2} where 1 = 0", tmpTableName, columns, tableName, columnDesc);
                }

                dataProvider.RunQuery(sbSql.ToString());
            }

            // Returns the name it was given unchanged. Callers use it to refer to the new table.
            return tmpTableName;
        }

        #endregion

        #endregion

        public static Guid GuidByIdParameterEntity(string guidField, string table, string idField, string surrogateKey)
        {
            // The field and table names are interpolated into the SQL, and only the id is bound.
            // The scalar's text must parse as a guid, otherwise Guid.Parse throws FormatException.
            var dataProvider = getDataProvider();
            try
            {
                dataProvider.AddParameter("@surrogateKey", surrogateKey);
                return
                    Guid.Parse(((object) dataProvider.RunQueryScalar($" SELECT {guidField} FROM {table}" +
                                                        $"  WHERE {idField} = @surrogateKey  ")).ToString());
            }
            finally
            {
                // The provider is released even when the query or the parse throws.
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>Reads a bigint date column (milliseconds since the Unix epoch, as baCreatedTime) of the row with the given id</summary>
        public static long DateTimeByIdParameterEntity(string dateField, string table, string idField, string surrogateKey)
        {
            var dataProvider = getDataProvider();
            try
            {
                dataProvider.AddParameter("@surrogateKey", surrogateKey);
                // Convert.ToInt64 turns a null scalar into 0 and throws InvalidCastException on
                // DBNull.
                return Convert.ToInt64(dataProvider.RunQueryScalar($" SELECT {dateField} FROM {table}  WHERE {idField} = @surrogateKey  "));
            }
            finally
            {
                DisposeDataProvider(dataProvider);
            }
        }

        #region SYNC temp tables

        /// <summary>
        /// Drop temporary sync table
        /// </summary>
        /// <param name="configuration">Database configuration</param>
        /// <param name="syncTempTable">Name of the temporary table</param>
        internal static void DropSyncTempTable(CConfiguration configuration, string syncTempTable)
        {
            if (configuration == null)
            {
                configuration = Configuration;
            }

            // syncTempTable must not be null, because its Length sets the parameter size.
            using (var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(configuration))
            {
                // Try to delete with one query only
                dataProvider.AddParameter("sTableName", EDataType.Text, syncTempTable.Length, syncTempTable);
                // The stored procedure receives the table name as sTableName. CreateSyncTempTable
                // calls this method first, so re-creating a table that already exists does not
                // fail.
                dataProvider.RunProc("spBA_DB_DropTableIfExists");
            }
        }

        #endregion

        #region GetId Helpers

        /// <summary>
        /// Retrieves the instance's ID for given the guid
        /// </summary>
        /// <param name="entity">Base entity</param>
        /// <param name="instanceGuid">instance guid</param>
        /// <returns>The instance's id</returns>
        public static long? GetInstanceIdByGuid(CEntity entity, Guid instanceGuid)
        {
            // Virtual or replicated entities are looked up in the Source plus "_EK" table, and the
            // V2 guid column is preferred when it is set. Despite the nullable return type, no
            // match yields -1, not null.
            return invokeWithProvider(m_oDataProvider =>
            {
                m_oDataProvider.AddParameter("@instanceGuid", EDataType.Guid, 0, instanceGuid);
                var tableName = entity.IsVirtualOrReplicated ? entity.Source + "_EK" : entity.Source;
                var query = $"SELECT {entity.SurrogateKey} FROM {tableName} WHERE {entity.SurrogateGuidKeyV2 ?? entity.SurrogateGuidKey} = @instanceGuid";

                // On SQL Server the guid is also matched as 32 uppercase hex digits without
                // dashes, and UNION ALL combines both forms. Example:
                // 0f8fad5b-d9cb-469f-a165-70867728950e also matches
                // "0F8FAD5BD9CB469FA16570867728950E".
                if (m_oDataProvider.ProviderType == EProviderType.MSSqlClient)
                {
                    var instanceGuidString = instanceGuid.ToString().Replace("-", string.Empty).ToUpper();
                    m_oDataProvider.AddParameter("@instanceGuidString", EDataType.VarChar, 0, instanceGuidString);

                    query = string.Format("SELECT {0} FROM {1} WHERE {2} = @instanceGuid union all " +
                                          " SELECT {0} FROM {1} WHERE {2} = @instanceGuidString",
                        entity.SurrogateKey, tableName,
                        entity.SurrogateGuidKeyV2 ?? entity.SurrogateGuidKey);
                }

                var value = m_oDataProvider.RunQueryScalar(query);

                if (value == null)
                    return -1L;

                // Int64.Parse reads the scalar's text, so a non-numeric key throws
                // FormatException.
                return Int64.Parse(value.ToString());
            });
        }

        public static Guid GetInstanceGuidById(CEntity entity, long instanceId)
        {
            return invokeWithProvider(m_oDataProvider =>
            {
                m_oDataProvider.AddParameter("@instanceId", EDataType.BigInt, 0, instanceId);
                var tableName = entity.IsVirtualOrReplicated ? entity.Source + "_EK" : entity.Source;
                var query = $"SELECT {entity.SurrogateGuidKeyV2 ?? entity.SurrogateGuidKey} FROM {tableName} WHERE {entity.SurrogateKey} = @instanceId";
                var value = m_oDataProvider.RunQueryScalar(query);

                // No matching row gives Guid.Empty, not an exception.
                if (value == null)
                    return Guid.Empty;

                // The Guid string constructor accepts both the dashed form and the 32-digit form.
                return new Guid(value.ToString());
            });
        }

        /// <summary>
        /// Gets a provider, runs the function and releases the provider in finally. The function
        /// must not keep the provider beyond its own call.
        /// </summary>
        private static T invokeWithProvider<T>(Func<IDataProvider, T> function)
        {
            var dataProvider = getDataProvider();
            try
            {
                return function.Invoke(dataProvider);
            }
            finally
            {
                DisposeDataProvider(dataProvider);
            }
        }

        #endregion

        #region HashTables Helpers

        private static Dictionary<string, CAttribData> ConvertHashTable(Hashtable hashtable)
        {
            // Keys become their ToString text and values are cast to CAttribData. A value of
            // another type throws InvalidCastException, and two keys with the same text make
            // ToDictionary throw ArgumentException.
            return hashtable
                .Cast<DictionaryEntry>()
                .ToDictionary(entry => entry.Key.ToString(), entry => (CAttribData) entry.Value);
        }

        private static Dictionary<string, object> ConvertHashTableToDict(Hashtable hashtable)
        {
            // Same conversion as ConvertHashTable, but values are kept as plain objects without a
            // cast.
            return hashtable
                .Cast<DictionaryEntry>()
                .ToDictionary(entry => entry.Key.ToString(), entry => entry.Value);
        }

        #endregion

        #region Nested type: ParameterManager

        /// <summary>
        /// Records parameter definitions in order so they can be replayed onto a provider later.
        /// The list is never cleared here, so the same set can be applied to more than one
        /// provider.
        /// </summary>
        internal class ParameterManager
        {
            /// <summary>
            /// Insertion order is preserved, and ApplyParametersTo adds the parameters in that
            /// order.
            /// </summary>
            public List<ParameterData> Parameters = new List<ParameterData>();

            internal void AddParameter(string sColumnName, CAttribData attDataParam)
            {
                // The size is normalized when the parameter is recorded, so the replay uses the
                // final size.
                Parameters.Add(new ParameterData
                {
                    ParamName = sColumnName,
                    Type = attDataParam.Type,
                    MaxSize = GetExplicitMaximumSize(attDataParam.Type, attDataParam.Size),
                    Value = attDataParam.Value
                });
            }

            internal void AddParameter(string sColumnName, EDataType dataType, int size, object value)
            {
                Parameters.Add(new ParameterData
                {
                    ParamName = sColumnName,
                    Type = dataType,
                    MaxSize = GetExplicitMaximumSize(dataType, size),
                    Value = value
                });
            }

            /// <summary>
            /// For BigInt key types, a null value is recorded as DBNull.Value with size 8. Any
            /// other key type is recorded as None, so the replay binds it untyped.
            /// </summary>
            internal void AddKeyColumnParameter(string sColumnName, object oValue, EntityKeyType eKeyType)
            {
                var dataType = CEMUtil.GetDataTypeFromKeyType(eKeyType);

                if (dataType == EDataType.BigInt || dataType == EDataType.BigInt)
                {
                    AddParameter(sColumnName, dataType, 8, UtilCommons.IsNull(oValue) ? DBNull.Value : oValue);
                }
                else
                {
                    AddParameter(sColumnName, EDataType.None, 0, oValue);
                }
            }

            /// <summary>
            /// The replay binds None untyped, binds non-null values with their type and size, and
            /// binds null or DBNull through the overload with the true flag. It does not apply the
            /// Decimal precision or the Boolean conversion of the static AddParameter.
            /// </summary>
            internal void ApplyParametersTo(IDataProvider dataProvider)
            {
                foreach (var param in Parameters)
                {
                    if (param.Type == EDataType.None)
                    {
                        dataProvider.AddParameter(param.ParamName, param.Value);
                    }
                    else
                    {
                        if (param.Value != DBNull.Value && param.Value != null)
                        {
                            dataProvider.AddParameter(param.ParamName, param.Type, param.MaxSize, param.Value);
                        }
                        else
                        {
                            dataProvider.AddParameter(param.ParamName, param.Type, param.MaxSize, true, param.Value);
                        }
                    }
                }
            }

            /// <summary>
            /// A value type, so the list holds copies, and changing an entry requires writing it
            /// back into the list.
            /// </summary>
            internal struct ParameterData
            {
                public string ParamName;
                public EDataType Type;
                public object Value;
                public int MaxSize;
            }
        }
        #endregion
    }
}

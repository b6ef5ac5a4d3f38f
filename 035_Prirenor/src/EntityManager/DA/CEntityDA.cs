using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Text;
using PrireNor.Commons;
using PrireNor.Defs;
using PrireNor.EntityManager.DA.EntityDACache;
using PrireNor.Log;
using PrireNor.Resources;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DataServices;
using Prirenor.Interfaces.Entities;
using Prirenor.Metadata;
using Prirenor.Metadata.Adapter.Migrator;
using Prirenor.UtilCommon;
using Oracle.DataAccess.Client;
using Polly;
using LanguageExt;

// ReSharper disable ConvertIfStatementToConditionalTernaryExpression

namespace PrireNor.EntityManager.DA
{
    public partial class CEntityDA : IDisposable
    {
        #region Constants

        internal const string GuidColumnPrefix = "guid";

        public const string DisabledColumnPrefix = "dsbl";
        public const string FinalEntColumnName = "finalEnt";
        public const string DeploymentColumnPrefix = "dply";
        internal const string BaGuidColumnName = "baGuid";
        public const string BAInstanceVirtualStatePrefix = "BAInstanceVirtualState";

        private const string AttribSurrogateDescription = "attribDescColumns.DATA_TYPE DATA_TYPE, 0 CHARACTER_MAXIMUM_LENGTH, COALESCE(attribDescColumns.NUMERIC_PRECISION,0) NUMERIC_PRECISION, COALESCE(attribDescColumns.NUMERIC_SCALE, 0) NUMERIC_SCALE, ";

        //Pattern for an "inner in" expression ex: "Column1 IN ('asdfasdf','aaa','wwwww')"
        internal const string _RegInExpression = @"(\[?""?(\w+)\]?""?) ? IN ? (\([A-Za-z0-9., ']+\))";
        //Valid characters for a regular expression values
        internal const string _RegExValidStringChars = @"áéíóúÁÉÍÓÚñÑ@\""¿?¡!$%&\(\)\+\-\*/\.\:;,=<># ";
        //Pattern for regular expression condition ex:"asdasd='asdasd'"
        internal const string _RegExSubExpClause = @"(\[?""?(\w+)\]?""?) ?(=|<>|!=|<|<=|>|>=| LIKE | is | is not ) ?(''|(true|false|True|False|TRUE|FALSE){1}|null|NULL|[0-9.,]+(?:[.,]\d+)?|'(?:[\wáéíóúÁÉÍÓÚñÑ@\""¿?¡!$%&\(\)\+\-\*/\.\:;,=<># ]|'{2})+')";

        private const string GET_ENTITY_ID_BY_NAME_PREFIX = "GetEntityIdByName-";
        /// <summary>
        /// The new column is filled with the current UTC time as milliseconds since 1970, counted
        /// in whole seconds times 1000.
        /// </summary>
        private const string ADD_BACREATEDTIME_MS_SQL = " ALTER TABLE {0} ADD {1} {2} NOT NULL CONSTRAINT DF_{0}_{1} DEFAULT cast(Datediff(s, '1970-01-01', GETUTCDATE()) AS bigint)*1000 ";
        /// <summary>
        /// The Oracle form counts whole days since 1970 in milliseconds and then adds today's UTC
        /// seconds with three fraction digits.
        /// </summary>
        private const string ADD_BACREATEDTIME_ORACLE = " ALTER TABLE {0} ADD {1} {2} DEFAULT extract(day from(sys_extract_utc(systimestamp) - to_timestamp('1970-01-01', 'YYYY-MM-DD'))) * 86400000 + to_number(to_char(sys_extract_utc(systimestamp), 'SSSSSFF3')) NOT NULL ENABLE ";
        private const string SET_BAGUID_NOTNULL_MS_SQL = "ALTER TABLE {0} ALTER COLUMN {1} {2} NOT NULL ";
        private const string SET_BAGUID_NOTNULL_ORACLE = "ALTER TABLE {0} MODIFY {1} {2}  NOT NULL ";
        internal const int MaximumClobSize = 1000000000;

        #endregion Constants


        #region Private Properties

        // <summary>
        // Gets the database configuration.
        // </summary>
        // <value>The configuration.</value>
        static Prirenor.DA.CConfiguration _configuration;
        internal static Prirenor.DA.CConfiguration Configuration
        {
            get {
                if (_configuration == null)
                {
                    // The default configuration is read lazily on first use and kept until
                    // ResetConnection replaces it.
                    _configuration = Prirenor.DA.CConfiguration.DefaultConfiguration;
                }
                return _configuration;
            }
        }


        #endregion


        #region DI services

        static EntityDACache.DatabaseDataProviderFactory _databaseDataProviderFactory;
        static EntityDACache.DatabaseDataProviderFactory DatabaseDataProviderFactory
        {
            get {
                if (_databaseDataProviderFactory == null)
                {
                    // The factory is built once from the current configuration and kept until
                    // ResetConnection clears it.
                    _databaseDataProviderFactory = new EntityDACache.DatabaseDataProviderFactory(Configuration, BusinessEnvironmentService);
                }
                return _databaseDataProviderFactory;
            }
        }

        static EntityDACache.IDatabaseDataProvider DatabaseDataProvider
        {
            get
            {
                return DatabaseDataProviderFactory.DataProvider;
            }
        }

        public static void ResetConnection()
        {
            ResetConnection(Prirenor.DA.CConfiguration.DefaultConfiguration);
        }

        public static void ResetConnection(Prirenor.DA.CConfiguration databaseConfiguration)
        {
            // Clearing the factory makes the next access build a new one from the new
            // configuration.
            _configuration = databaseConfiguration;
            _databaseDataProviderFactory = null;
        }

        /// <summary>
        /// Sets a flag determinating if the component will be in Upgrading state
        /// </summary>
        public static bool IsUpgrading
        {
            set { _isUpgrading = value; }
        }

        #endregion


        /// <summary>
        /// Implementa el IDisposable Dispose
        /// </summary>
        public void Dispose()
        {
        }


        #region Private Methods

        /// <summary>
        /// Gets a DataProvider using the Prirenor Configuration
        /// </summary>
        /// <returns>IDataProvider Interface</returns>
        internal static IDataProvider getDataProvider()
        {
            return CDataServiceFactory.getDatabaseFactory().createDataProvider(Configuration);
        }

        /// <summary>
        /// a particular case of the getDataProvider function for getting a provider for Oracle using number data types
        /// </summary>
        /// <returns></returns>
        internal static IDataProvider getDataProviderOracleNumber()
        {
            return CDatabaseFactory.getDatabaseFactory().createDataProviderOracleNumber(Configuration);
        }

        /// <summary>
        /// Disposes the data provider.
        /// </summary>
        /// <param name="m_oDataProvider">The m_o data provider.</param>
        private static void DisposeDataProvider(IDataProvider m_oDataProvider)
        {
            // A provider inside an open transaction is left open, because disposing it would end
            // the transaction's connection.
            if (m_oDataProvider != null && !m_oDataProvider.InTransaction)
            {
                m_oDataProvider.Dispose();
            }
        }

        /// <summary>
        /// Doubles the single quotes of a value written into a SQL literal.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            // Null stays null so string.Format writes an empty value; only single quotes are
            // doubled.
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion

        /// <summary>
        /// Gets IndicesTable For a specific source and indices
        /// </summary>
        /// <param name="sEntIndex">Index name</param>
        /// <param name="sSource">Source name</param>
        /// <returns>Data with all columns</returns>
        internal static System.Data.DataTable GetIndices(string sEntIndex, string sSource) {

            System.Data.DataTable oData = null;

            using (IDataProvider m_oDataProvider = getDataProvider())
            {
                // SQLServer
                if (m_oDataProvider.ProviderType != Prirenor.DA.Defs.EProviderType.Oracle)
                {
                    string query;
                    query = string.Format("SELECT col.name " +
                                          "FROM sys.indexes AS ind " +
                                          "INNER JOIN sys.index_columns AS ic " +
                                          "ON ind.object_id = ic.object_id AND ind.index_id = ic.index_id " +
                                          "INNER JOIN sys.columns AS col " +
                                          "ON ic.object_id = col.object_id AND ic.column_id = col.column_id " +
                                          "INNER JOIN sys.tables AS t " +
                                          "ON ind.object_id = t.object_id " +
                                          "WHERE t.name = '{0}' AND ind.name = '{1}'", EscapeSqlLiteral(sSource), EscapeSqlLiteral(sEntIndex));

                    oData = m_oDataProvider.RunQuery(query, sEntIndex).Tables[0];
                }
                else //Oracle
                {
                    string query;
                    query = string.Format(
                        "SELECT COLUMN_NAME " +
                        "FROM SYS.ALL_IND_COLUMNS " +
                        "WHERE TABLE_NAME = '{0}' AND INDEX_NAME = '{1}'", EscapeSqlLiteral(sSource.ToUpper()), EscapeSqlLiteral(sEntIndex));

                    oData = m_oDataProvider.RunQuery(query, sEntIndex).Tables[0];

                }
            }

            return oData;
        }

        #region Entity Instance Query

        public static System.Data.DataTable GetEntityInstanceFromTable(string sTableName, string sKeyName,
            string sEntityKeyTableName, string[] arrsKeyColumns, object oKeyValue, string sColList,
            EntityType eEntType, bool bClosedInstancesTable, EntityKeyType eKeyType, string inheritanceJoin)
        {

            var sbSQL = BuildEntityInstanceQuery(sTableName, sKeyName, sEntityKeyTableName,
                arrsKeyColumns, sColList, eEntType, bClosedInstancesTable, inheritanceJoin, eKeyType);

            var bzDataParameters = new ParameterManager();
            // The parameter name must match the "@" + key name written into the WHERE clause by
            // BuildEntityInstanceQuery.
            bzDataParameters.AddKeyColumnParameter("@" + sKeyName, oKeyValue, eKeyType);
            return RunEntityInstanceQuery(sbSQL, sTableName, oKeyValue, UtilCommons.IsNull(oKeyValue), bClosedInstancesTable, bzDataParameters);

        }

        private static StringBuilder BuildEntityInstanceQuery(string sTableName, string sKeyName,
            string sEntityKeyTableName, string[] arrsKeyColumns, string sColList, EntityType eEntType,
            bool bClosedInstancesTable, string inheritanceJoin, EntityKeyType eKeyType)
        {
            var sbSQL = new StringBuilder();
            sbSQL.Append("SELECT ").Append(sColList);
            if (bClosedInstancesTable)
            {
                // This token is swapped later by ReplaceEntityInstanceTokens for the closed flag
                // column of closed instance tables.
                sbSQL.Append(",").Append("<BAClosedColumnValue>").Append(" AS ").Append("PrireNorAppEntityClosed");
            }

            // Adding virtual state column
            sbSQL.Append(", ").Append(sTableName).Append(".finalEnt ");

            // The system attribute timestamps are used for caching, so they are only selected when
            // the table carries them.
            if (IsAnEntityWithSystemAttributes(sTableName, eEntType, sEntityKeyTableName, eKeyType))
            {
                // Timestamps for caching
                sbSQL.Append(AddSystemAttributes(sTableName));
            }

            AddEntityInstanceFromClause(sbSQL, arrsKeyColumns);

            // Add filter
            sbSQL.Append(" WHERE ").Append("<BAKeyTable>").Append(".").Append(sKeyName).Append("= @").Append(sKeyName);

            // Replace the tokens.
            ReplaceEntityInstanceTokens(sbSQL, sTableName, sEntityKeyTableName, arrsKeyColumns, eEntType, bClosedInstancesTable, inheritanceJoin);
            return sbSQL;
        }

        private static StringBuilder AddSystemAttributes(string sTableName)
        {
            var sbColumns = new StringBuilder();
            // A new metadata object is made each call only to read its system attribute names;
            // each becomes ",table.column" in the select list.
            var systemAttributeKeys = new CEntitySharedMD().m_systemAttributes.Keys;
            if (systemAttributeKeys != null && systemAttributeKeys.Count > 0)
            {
                foreach (string santityKey in systemAttributeKeys)
                {
                    sbColumns.Append(",").Append(sTableName).Append(".").Append(santityKey);
                }
            }
            return sbColumns;
        }

        private static bool IsAnEntityWithSystemAttributes(string sTableName, EntityType eEntType, string sEntityKeyTableName, EntityKeyType eKeyType)
        {
            // System attributes are added only for the entity's own table with a non-GUID key;
            // stage, entity and user types are left out, except the WFUSER user table.
            return string.IsNullOrEmpty(sEntityKeyTableName) && eKeyType != EntityKeyType.Guid &&
                   (eEntType != EntityType.BAStage && eEntType != EntityType.Entity && eEntType != EntityType.BAUser ||
                    eEntType == EntityType.BAUser && "WFUSER".Equals(sTableName));
        }

        internal static bool TryGetEntityInstanceFromTable(string source, string surrogateKey,
            string entityKeySource, string[] keyAttributeColumns, object keyValue, string commaSeparatedColumns,
            EntityType type, bool closedInstancesTable, EntityKeyType surrogateKeyType, out DataTable instanceTable, string inheritanceJoin)
        {
            instanceTable = null;
            StringBuilder query = BuildEntityInstanceQuery(source, surrogateKey, entityKeySource,
                                                        keyAttributeColumns, commaSeparatedColumns, type,
                                                        closedInstancesTable, inheritanceJoin, surrogateKeyType);
            var parameterManager = new ParameterManager();
            parameterManager.AddKeyColumnParameter("@" + surrogateKey, keyValue, surrogateKeyType);
            bool keyIsNull = UtilCommons.IsNull(keyValue);
            // A null key is sent as a parameter and makes keyIsNull true, so a query with no rows
            // still counts as success with an empty or null table, while a non-null key with no
            // rows returns false.
            var queryInstanceResult = RunEntityInstanceQueryWOExceptions(
                sbSQL: query,
                bAllowNoRows: keyIsNull,
                bClosedInstancesTable: closedInstancesTable,
                parameterConfigurator: provider => parameterManager.ApplyParametersTo(provider));
            // More than one row for a single surrogate key is not an instance, so the out table
            // stays null and false is returned instead of an exception.
            if (queryInstanceResult.Status == EntityQueryInstanceStatus.MoreThanOneRecord)
            {
                return false;
            }
            if (queryInstanceResult.Status == EntityQueryInstanceStatus.NoRecords && !keyIsNull)
            {
                return false;
            }
            instanceTable = queryInstanceResult.Data;
            return true;
        }

        #endregion

        /// <summary>
        /// Gets the Entity Key information from one attribute value
        /// </summary>
        /// <param name="sTableName">Entity Source</param>
        /// <param name="sEntSurrogateKeyColumn">Surrogate keyColumn Name</param>
        /// <param name="sEntityKeyTableName">Entity Key Source Name</param>
        /// <param name="arrsKeyColumns">Key - Attrib column names</param>
        /// <param name="sKeyAttribColumn">Column name for search value</param>
        /// <param name="oKeyAttribValue">Search Value</param>
        /// <param name="eEntType">Entity Type</param>
        /// <param name="bClosedInstancesTable">Closed Instances</param>
        /// <param name="eSourceType">Entity Source Type</param>
        /// <returns>DataTable with search results</returns>
        public static System.Data.DataTable GetEntityKeyInfoFromAttribValue(string sTableName,
            string sEntSurrogateKeyColumn, string sEntityKeyTableName, string[] arrsKeyColumns,
            string sKeyAttribColumn, object oKeyAttribValue, EntityType eEntType,
            EntitySourceType eSourceType, bool bClosedInstancesTable)
        {

            StringBuilder sbSQL = new StringBuilder();

            sbSQL.Append("SELECT ");
            sbSQL.Append("<BAKeyTable>");
            sbSQL.Append('.');
            sbSQL.Append(sEntSurrogateKeyColumn);

            if (eSourceType == EntitySourceType.ExternalSource)
            {
                sbSQL.Append(",");
                sbSQL.Append("<BAKeyTable>");
                sbSQL.Append(".");
                sbSQL.Append("BAInstanceCacheDate");
            }

            // From
            AddEntityInstanceFromClause(sbSQL, arrsKeyColumns);

            sbSQL.Append(" WHERE ");
            sbSQL.Append("<BAEntityTable>");
            sbSQL.Append('.');
            sbSQL.Append(sKeyAttribColumn);
            sbSQL.Append('=');
            // The search value is written into the SQL as a quoted literal, not passed as a
            // parameter, so its text goes straight into the statement.
            sbSQL.Append(CDAUtil.GetQuotedValue(oKeyAttribValue));

            // Disabled filter for entities and users, except WFUSER
            if (eEntType == EntityType.Entity || eEntType == EntityType.BAUser)
            {
                // WHERE plus AND make sure disabled rows are skipped for Entity and BAUser types,
                // but WFUSER has no disabled column of this form.
                if (sTableName != "WFUSER")
                {
                    // Example: table "CUSTOMER" gives " AND dsblCUSTOMER = 0".
                    sbSQL.AppendFormat(" AND {0}{1} = 0",
                        DisabledColumnPrefix,
                        sTableName);
                }
            }

            // Replace the Key tokens.

            ReplaceEntityInstanceTokens(sbSQL, sTableName, sEntityKeyTableName, arrsKeyColumns, eEntType, bClosedInstancesTable, "");

            // Run the Query
            string columnValueDescription = string.Format("Attrib {0} Value {1}",
                sKeyAttribColumn,
                oKeyAttribValue);

            // The description text of column and value is only used to name the lookup in
            // messages; the query itself is already complete.
            return RunEntityInstanceQuery(sbSQL, sTableName, columnValueDescription, false, bClosedInstancesTable, eSourceType);
        }

        /// <summary>
        /// Gets the keys (base on the attributes list) to retrieve one entity instance from database.
        /// This is used for external business key related scenaries
        /// </summary>
        /// <param name="sEntSource"></param>
        /// <param name="sEntSurrogateKeyColumn"></param>
        /// <param name="arrsKeyColumns"></param>
        /// <param name="arrKeyValues"></param>
        /// <param name="typeValues"></param>
        /// <param name="eEntType"></param>
        /// <param name="eSourceType"></param>
        /// <param name="bClosedInstancesTable"></param>
        /// <param name="sEKSource"></param>
        /// <returns></returns>
        public static System.Data.DataTable GetEntityKeyInfoFromKeyAttribs(string sEntSource,
            string sEntSurrogateKeyColumn, string[] arrsKeyColumns, object[] arrKeyValues, EDataType[] typeValues,
            EntityType eEntType, EntitySourceType eSourceType, bool bClosedInstancesTable, string sEKSource)
        {
            using (IDataProvider m_oDataProvider = getDataProvider())
            {
                StringBuilder sbSQL = BuildQueryEntityKey(sEntSurrogateKeyColumn, arrsKeyColumns, arrKeyValues, typeValues, eSourceType, m_oDataProvider);

                // Replace the Key tokens.
                ReplaceEntityInstanceTokens(sbSQL, sEntSource, sEKSource, arrsKeyColumns, eEntType, bClosedInstancesTable, "");

                // Run the Query
                var aKeyValues = string.Join(",", arrKeyValues);
                // The key values are passed joined by commas only to describe the lookup; the real
                // values reach the query as @param0..@paramN parameters from BuildQueryEntityKey.
                System.Data.DataTable configureProviderMethod = RunEntityInstanceQuery(sbSQL, sEntSource, aKeyValues, false, bClosedInstancesTable, m_oDataProvider.Parameters, eSourceType);

                // string.Join never returns null, so this check runs only after the query and
                // cannot be reached with a null key list; a null value inside the array joins as
                // an empty item.
                if (aKeyValues == null)
                {
                    throw new PrireNor.Defs.CEntityManagerException(
                        PrireNor.Defs.BaseApplicationException.ENumberError.ENUMBERERROR_SOURCE_INCORRECT_DEFINITION,
                        string.Format(CResources.GetResourceString("CEntityDA_NoBusinessKey", "CEntity (table {0} Key {1}) - Incorrect definition because, business key is NULL on the External source."), sEntSource, aKeyValues), new ArgumentNullException());
                }

                return configureProviderMethod;
            }
        }

        /// <summary>
        /// Bulds the query entity key
        /// </summary>
        /// <param name="sEntSurrogateKeyColumn"></param>
        /// <param name="arrsKeyColumns"></param>
        /// <param name="arrKeyValues"></param>
        /// <param name="typeValues"></param>
        /// <param name="eSourceType"></param>
        /// <param name="m_oDataProvider"></param>
        /// <returns></returns>
        private static StringBuilder BuildQueryEntityKey(string sEntSurrogateKeyColumn, string[] arrsKeyColumns, object[] arrKeyValues, EDataType[] typeValues, EntitySourceType eSourceType, IDataProvider m_oDataProvider)
        {
            // The capacity is only a rough guess of ten characters per key column; the builder
            // grows as needed.
            var sbSQL = new StringBuilder(arrKeyValues.Length * 10);

            // The key columns, values and types arrays are read by the same index, so they must be
            // the same length and in the same order, or this throws IndexOutOfRangeException or
            // binds a value to the wrong column.
            for (int i = 0; i < arrKeyValues.Length; i++)
            {
                if (i != 0)
                {
                    sbSQL.Append(" AND ");
                }

                var columnType = typeValues[i];
                int columnLength = CEMUtil.getColumnlength(columnType, arrKeyValues[i]);

                // Example: two key columns give "<BAKeyTable>.A=@param0 AND
                // <BAKeyTable>.B=@param1", and the SELECT ... FROM ... WHERE prefix is inserted in
                // front afterwards.
                sbSQL.AppendFormat("{0}.{1}=@param{2}", "<BAKeyTable>", arrsKeyColumns[i], i);
                var param = CEMUtil.GetNewValue(arrKeyValues[i], columnType);
                m_oDataProvider.AddParameter("@param" + i, columnType, columnLength, param);
            }

            // From
            string sFrom = "<BAKeyTable>." + sEntSurrogateKeyColumn;

            // Added extra columns for caching, only if it's cached (EXCEPTIONAL INSTANCE)
            if (eSourceType == EntitySourceType.ExternalSource)
            {
                sFrom += ",<BAKeyTable>.BAInstanceCacheDate";
            }

            // Insert the "select x,y From key Where"
            sbSQL.Insert(0, string.Format("SELECT {0} FROM {1} WHERE ", sFrom, "<BAKeyTable>"));

            return sbSQL;
        }

        /// <summary>
        /// Get entity instance info
        /// taking as base a datakey of business keys and avaiable external sources using
        /// the external business key priority list setted in settings table. 
        /// This is needed for external business key scenaries
        /// </summary>
        /// <param name="sEntSource"></param>
        /// <param name="sEntSurrogateKeyColumn"></param>
        /// <param name="businessKey">collection of key columns</param>
        /// <param name="eEntType"></param>
        /// <param name="eSourceType"></param>
        /// <param name="bClosedInstancesTable"></param>
        /// <param name="sEKSource"></param>
        /// <returns>The query result with its status</returns>
        internal static EntityQueryInstanceResult GetEntityKeyInfoFromKeyAttribs(string sEntSource,
            string sEntSurrogateKeyColumn, LocalBusinessKeyValue businessKey, EntityType eEntType,
            EntitySourceType eSourceType, bool bClosedInstancesTable, string sEKSource)
        {
            using (IDataProvider m_oDataProvider = getDataProvider())
            {
                StringBuilder sbSQL = BuildQueryEntityKey(sEntSurrogateKeyColumn, businessKey.LocalColumns, businessKey.Values, businessKey.Types, eSourceType, m_oDataProvider);

                // Replace the Key tokens.
                ReplaceEntityInstanceTokens(sbSQL, sEntSource, sEKSource, businessKey.LocalColumns, eEntType, bClosedInstancesTable, "");

                // Run the Query
                var localProvider = m_oDataProvider;
                var queryResult = RunEntityInstanceQueryWOExceptions(
                    sbSQL: sbSQL,
                    bAllowNoRows: false,
                    bClosedInstancesTable: bClosedInstancesTable,
                    parameterConfigurator: provider => { if (localProvider != null) ConfigureParametersFromList(localProvider.Parameters, provider); });
                // The query still runs when the business key has no columns, but its result is
                // relabelled NoBusinessKey, so callers can tell "no key" apart from "no match".
                if (businessKey.Size == 0) return new EntityQueryInstanceResult {Data = queryResult.Data, Status = EntityQueryInstanceStatus.NoBusinessKey};

                return queryResult;
            }
        }

        public static System.Data.DataTable GetEntityKeyInfoFromSurrogateKeyValue(string sEntSource, string sEntSurrogateKeyColumn, object oSurrogateKeyValue, string sEntityKeySource, string[] arrsKeyColumns, EntityType eEntType, EntitySourceType eSourceType, bool bClosedInstancesTable)
        {
            StringBuilder sbSQL = new StringBuilder();
            // Example: a caching source adds ",BAInstanceCacheDate,BAInstanceVirtualState" after
            // the key columns.
            var sAdditionalCols = eSourceType == EntitySourceType.ExternalSource ? string.Format(",{0},{1}", "BAInstanceCacheDate", BAInstanceVirtualStatePrefix) : string.Empty;
            // The surrogate key value is written as a quoted literal here; for caching sources the
            // cache date and virtual state columns are added to the key columns.
            sbSQL.Insert(0, string.Format("SELECT {0}{1} FROM {2} WHERE {3} = {4}", string.Join(",", arrsKeyColumns), sAdditionalCols, "<BAKeyTable>", sEntSurrogateKeyColumn, CDAUtil.GetQuotedValue(oSurrogateKeyValue)));
            ReplaceEntityInstanceTokens(sbSQL, sEntSource, sEntityKeySource, arrsKeyColumns, eEntType, bClosedInstancesTable, "");
            return RunEntityInstanceQuery(sbSQL, sEntSource, oSurrogateKeyValue, false, bClosedInstancesTable, eSourceType);
        }

        /// <summary>
        /// Gets one attribute value from database given a key value
        /// </summary>
        /// <param name="sTableName"></param>
        /// <param name="sSurrogateKeyColumn"></param>
        /// <param name="sEntityKeyTableName"></param>
        /// <param name="arrsKeyColumns"></param>
        /// <param name="oSurrogateKeyValue"></param>
        /// <param name="sSourceColumn"></param>
        /// <param name="eEntType"></param>
        /// <param name="bClosedInstancesTable"></param>
        /// <returns></returns>
        public static object GetAttributeValue(string sTableName, string sSurrogateKeyColumn, string sEntityKeyTableName, string[] arrsKeyColumns, object oSurrogateKeyValue, string sSourceColumn, EntityType eEntType, bool bClosedInstancesTable, string inheritanceJoin)
        {
            var parameters = new ParameterManager();

            StringBuilder sbSQL = new StringBuilder();

            sbSQL.Append("SELECT ");

            // With an inheritance join the column is left without the entity table prefix, since
            // it may come from a joined parent table.
            AvoidAddPrefixToPolymorphicAttribs(inheritanceJoin, sbSQL);

            sbSQL.Append(GetQuotedName(sSourceColumn));
            // From
            AddEntityInstanceFromClause(sbSQL, arrsKeyColumns);

            sbSQL.Append(" WHERE ");
            sbSQL.Append("<BAKeyTable>");
            sbSQL.Append('.');
            sbSQL.Append(sSurrogateKeyColumn);
            sbSQL.Append('=');
            sbSQL.AppendFormat("@{0}", sSurrogateKeyColumn);
            // The surrogate key is always bound as an integer key here, whatever key type the
            // entity really has.
            parameters.AddKeyColumnParameter("@" + sSurrogateKeyColumn, oSurrogateKeyValue, EntityKeyType.Integer);

            // Replace the Key tokens.
            ReplaceEntityInstanceTokens(sbSQL, sTableName, sEntityKeyTableName, arrsKeyColumns, eEntType, bClosedInstancesTable, inheritanceJoin);

            // Run the Query
            System.Data.DataTable queryResult = RunEntityInstanceQuery(sbSQL, sTableName, oSurrogateKeyValue, false, bClosedInstancesTable, parameters);

            if (queryResult != null)
            {
                // Only the first column of the first row is read; this assumes the query helper
                // returns null or a table with at least one row.
                return queryResult.Rows[0][0];
            }
            else
            {
                return null;
            }
        }

        private static void AvoidAddPrefixToPolymorphicAttribs(string inheritanceJoin, StringBuilder sbSQL)
        {
            if (string.IsNullOrEmpty(inheritanceJoin))
            {
                sbSQL.Append("<BAEntityTable>");
                sbSQL.Append(".");
            }
        }

        private static string GetQuotedName(string columnName)
        {
            // A new data provider is made just to quote the name for the configured database, and
            // it is not disposed here.
            return getDataProvider().GetQuotedName(columnName);
        }

        /// <summary>Gets the entity instances table.</summary>
        /// <param name="sEntSrc">Entity source.</param>
        /// <param name="sKeyColumn">Key column.</param>
        /// <param name="sEntityKeySrc">Entity Key source.</param>
        /// <param name="arrsKeyColumns">Key columns source.</param>
        /// <param name="sDisplayColumn">Display column.</param>
        /// <param name="sFilterColumn">Filter column.</param>
        /// <param name="oFilterValue">Filter value.</param>
        /// <param name="sOrderColumn">Order column.</param>
        /// <param name="bFillSchema">Filling schema flag.</param>
        /// <param name="eEntType">Type of Entity.</param>
        /// <param name="eKeyType">Type of Key.</param>
        /// <param name="bClosedInstancesTable">Closed instances flag.</param>
        /// <param name="htParameters">Query parameters.</param>
        /// <param name="attDataFilterCol">Filter column metainformation</param>
        /// <param name="attDataOrderCol">Order column metainformation</param>
        /// <param name="iTopReturnRows">Total return rows</param>
        /// <returns>The data table with the result of entity instances table.</returns>
        [Obsolete("Old Implementation. Do not use in any case. Just for backward compatibility with External Components")]
        public static System.Data.DataTable GetEntityInstancesTable(string sEntSrc, string sKeyColumn,
            string sEntityKeySrc, string[] arrsKeyColumns,
            string sDisplayColumn, string sFilterColumn, object oFilterValue, string sOrderColumn,
            string sFilterText, string sIDsList,
            bool bFillSchema, EntityType eEntType, EntityKeyType eKeyType,
            EntitySourceType eEntSrcType, bool bClosedInstancesTable, Hashtable htParameters,
            CAttribData attDataFilterCol, CAttribData attDataOrderCol, int iTopReturnRows)
        {
            var dictionaryParameters = ConvertHashTableToDict(htParameters);

            return GetEntityInstancesTableInt(sEntSrc, sKeyColumn, sEntityKeySrc,
                arrsKeyColumns, sDisplayColumn, sFilterColumn, oFilterValue,
                sOrderColumn, sFilterText, sIDsList, bFillSchema, eEntType, eKeyType,
                eEntSrcType, bClosedInstancesTable, dictionaryParameters,
                attDataFilterCol, attDataOrderCol, iTopReturnRows, false);
        }

        /// <summary>
        /// rows.
        /// </summary>
        /// <param name="sEntSrc">The s ent source.</param>
        /// <param name="sKeyColumn">The s key column.</param>
        /// <param name="sEntityKeySrc">The s Entity Key source.</param>
        /// <param name="arrsKeyColumns">The array Entity Key source.</param>
        /// <param name="sDisplayColumn">The s display column.</param>
        /// <param name="sFilterColumn">The s filter column.</param>
        /// <param name="oFilterValue">The o filter value.</param>
        /// <param name="sOrderColumn">The s order column.</param>
        /// <param name="sFilterText">The s filter text.</param>
        /// <param name="sIDsList">The s I ds list.</param>
        /// <param name="bFillSchema">If set to <see langword="true"/> [b fill schema].</param>
        /// <param name="eEntType">Type of the e ent.</param>
        /// <param name="eKeyType">Type of the e key.</param>
        /// <param name="eEntSrcType">Type of the e ent source.</param>
        /// <param name="bClosedInstancesTable">if set to <c>true</c> [close instances table].</param>
        /// <param name="htParameters">The collection of params.</param>
        /// <param name="attDataFilterCol">Filter attribute information.</param>
        /// <param name="attDataOrderCol">Order attribute information.</param>
        /// <param name="iTopReturnRows">The total records to return Top</param>
        /// <param name="forceProviderOracleNumber"></param>
        internal static System.Data.DataTable GetEntityInstancesTableInt(string sEntSrc, string sKeyColumn,
            string sEntityKeySrc, string[] arrsKeyColumns,
            string sDisplayColumn, string sFilterColumn, object oFilterValue, string sOrderColumn,
            string sFilterText, string sIDsList,
            bool bFillSchema, EntityType eEntType, EntityKeyType eKeyType,
            EntitySourceType eEntSrcType, bool bClosedInstancesTable, Dictionary<string, object> htParameters,
            CAttribData attDataFilterCol, CAttribData attDataOrderCol, int iTopReturnRows, bool forceProviderOracleNumber)
        {
            // The extra null argument picks the overload that takes one more parameter after the
            // source name.
            var retVal = GetEntityInstancesTableInt(sEntSrc, null, sKeyColumn, sEntityKeySrc, arrsKeyColumns, sDisplayColumn, sFilterColumn, oFilterValue, sOrderColumn, sFilterText, sIDsList, bFillSchema, eEntType, eKeyType, eEntSrcType, bClosedInstancesTable, htParameters, attDataFilterCol, attDataOrderCol, iTopReturnRows, forceProviderOracleNumber);

            return retVal;
        }
    }
}

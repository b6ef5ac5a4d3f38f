using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Prirenor.DA.AppTablesSchema;
using Prirenor.DA.Defs;

namespace Prirenor.DA
{
    /// <summary>
    /// This interface uses dependency injection, this means that you can use the different databases supported providing parameter values
    /// for connection string, user, password and database. If you not provide those parameters they are extracted from configuration
    /// or from ambient variables
    /// </summary>
    public interface IDataProvider : IDisposable
    {
        #region Public methods

        /// <summary>
        /// Executes Database insert in batch for object types or entities
        /// </summary>
        /// <param name="indexedObjetsDataTable">Indexed objects datatable</param>
        /// <param name="tableIdColumn">Table column to exclude the column that has defined auto increase</param>
        void ExecuteBulkInsert(DataTable indexedObjetsDataTable, string tableIdColumn = null);

        /// <summary>
        /// Executes masive insert with long text.
        /// </summary>
        /// <param name="dataTable">Indexed objects datatable</param>
        /// <param name="tableIdColumn">Table column to exclude the column that has defined auto increase</param>
        void ExecuteMasiveInsertWithClob(DataTable dataTable, string tableIdColumn);
        #endregion

        /// <summary>
        /// Older design of the generic factory has been disbanded in favour
        /// of a Dependency Injection system. As we still need to instantiate
        /// providers to get configuration wich is later used to resolve the
        /// dependencies, CreateNewProvider method will stay until we
        /// implement some injection system based on static configuration.
        /// </summary>
        /// <param name="oConfiguration"></param>
        /// <returns></returns>
        IDataProvider CreateNewProvider(CConfiguration oConfiguration);

        #region Public Properties
        /// <summary>
        /// Connection string to BD
        /// </summary>
        string ConnectionString { get; }

        /// <summary>
        /// Provider type generic identification
        /// </summary>
        EProviderType ProviderType { get; }

        /// <summary>
        /// Pronvider type name
        /// </summary>
        string ProviderTypeName { get; }
        
        /// <summary>
        /// Database configuration
        /// </summary>
        CConfiguration DatabaseConfiguration { get; }

        /// <summary>
        /// Provider sub type 
        /// </summary>
        EProviderSubType ProviderSubType { get; }

        /// <summary>
        /// Provider sub type name
        /// </summary>
        string ProviderSubTypeName { get; }

        /// <summary>
        /// User name of connection string (authentication)
        /// </summary>
        string Username { get; set; }

        /// <summary>
        /// User password of connection string (authentiaction)
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// IP / name Server
        /// </summary>
        string Server { get; set; }

        /// <summary>
        /// Database name
        /// </summary>
        string Database { get; set; }

        /// <summary>
        /// Enabled message info (used while update)
        /// </summary>
        bool EnabledMessageInfo { get; set; }

        /// <summary>
        /// Indica si el motor de base de datos actual soporta nativamente unicode.
        /// Por ejemplo en el caso de Microsoft Sql Server, oracle 9i no tiene soporte unicode, 
        /// Oracle 10g tiene soporte unicode en versiones superiores
        /// </summary>
        bool UnicodeSupportEnabled { get; }

        /// <summary>
        /// Disable Properties for Deployment (If true deploy throw method Deploy not set properties and they are afecting the solution)
        /// </summary>
        bool DisablePropertiesForDeployment { get; set; }

        /// <summary>
        /// Cleat Messages in log for update
        /// </summary>
        void ClearMessageInfo();

        /// <summary>
        /// MessageInfo Collection (for logging purposes)
        /// </summary>
        List<string> MessageInfoCollection { get; }

        /// <summary>
        /// Output parameters for executing query with output parameters
        /// </summary>
        Dictionary<string, Object> ldOutParams { get; }

        /// <summary>
        /// Inform if the provider have an active transaction opened.
        /// </summary>
        bool InTransaction { get; }

        /// <summary>
        /// Inform if the provider have an active connection opened.
        /// </summary>
        bool InReusedConnection { get; }

        /// <summary>
        /// Inform about Provider ID (used as Key for connection pool)
        /// </summary>
        string ProviderID { get; }

        /// <summary>
        /// Parameters associated to the current provider
        /// </summary>
        List<IParameter> Parameters { get; }

        /// <summary>
        /// Command timeout in seconds used while ADO.NET commands are executed
        /// </summary>
        int CommandTimeout { get; set; }

        /// <summary>
        /// Database constants with Database properties (SQL/Oracle)
        /// </summary>
        IDatabaseConstants DatabaseProperties { get; }

        /// <summary>
        /// Name of variable which define the column for OUTputting Identity on insert sentences
        /// </summary>
        string IdentityDbVar { get; }
        #endregion

        #region Public methods

        #region Run queries
        /// <summary>
        /// Run select query and returns result on dataset
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="sTableName"></param>
        /// <returns></returns>
        DataSet RunQuery(string sQuery, string sTableName);

        /// <summary>
        /// Run select query and returns result on dataset with support for FillSchema
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="sTableName"></param>
        /// <param name="bFillSchema"></param>
        /// <returns></returns>
        DataSet RunQuery(string sQuery, string sTableName, bool bFillSchema);

        /// <summary>
        /// Run select query and returns result on dataset with support for FillSchema
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="sTableName"></param>
        /// <param name="bFillSchema"></param>
        /// <param name="oDs"></param>
        /// <returns></returns>
        DataSet RunQuery(string sQuery, string sTableName, bool bFillSchema, DataSet oDs);

        /// <summary>
        /// Runs query with source schema
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="sTableName"> </param>
        /// <param name="sFromTableName"></param>
        /// <param name="bFillSchema"></param>
        /// <returns></returns>
        DataSet RunQuery(string sQuery, string sTableName, string sFromTableName, bool bFillSchema);

        /// <summary>
        /// Runs query with source schema
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="sTableName"></param>
        /// <param name="sFromTableName"></param>
        /// <param name="bFillSchema"></param>
        /// <param name="oDs"></param>
        /// <returns></returns>
        DataSet RunQuery(string sQuery, string sTableName, string sFromTableName, bool bFillSchema, DataSet oDs);

        /// <summary>
        /// Executes a single query with Table Parameters support
        /// </summary>
        /// <param name="sQuery">SQL Query with parametrized tables (User defined types)</param>
        /// <param name="tableParameters">List of TableParameters that map legacy parametrized tables UDT
        /// on the given provider (if an existing UDT is configured correctly)</param>
        /// <returns>Result dataset</returns>
        DataTable RunQueryWithTableParameters(string sQuery, params TableParameter[] tableParameters);

        /// <summary>
        /// Executes query with Table Parameters support
        /// </summary>
        /// <param name="sQuery">SQL Query with parametrized tables (User defined types)</param>
        /// <param name="tableParameters">List of TableParameters that map legacy parametrized tables UDT
        /// on the given provider (if an existing UDT is configured correctly)</param>
        /// <returns>Result dataset</returns>
        int ExecuteQueryWithTableParameters(string sQuery, params TableParameter[] tableParameters);

        /// <summary>
        /// Run query with selected fields for further updates (write back in database)
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        DataSet RunQueryForUpdate(string sQuery, string tableName);
        #endregion
        /// <summary>
        /// Checks whether a row exists where the key column equals the given value.
        /// </summary>
        bool CheckIfExists(string sTableName, string sKey, object oValue);

        #region Run Update
        /// <summary>
        /// The overloads that take no table name apply to the tables loaded earlier by
        /// RunQueryForUpdate.
        /// </summary>
        void Update();
        void Update(bool bFinalUpdate);
        void Update(string tableName);
        void Update(string tableName, bool bFinalUpdate);
        /// <summary>
        /// Drops the changes waiting to be written instead of sending them to the database.
        /// </summary>
        void CancelUpdate();

        /// <summary>
        /// Update with row state support
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="eRowState">Refresh only dataset objects where rowstate is within</param>
        void Update(string tableName, DataViewRowState eRowState);

        /// <summary>
        /// Update with final state support
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="bFinalUpdate"></param>
        /// <param name="eRowState"></param>
        void Update(string tableName, bool bFinalUpdate, DataViewRowState eRowState);

        /// <summary>
        /// Update with support for not final
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="bFinalUpdate"></param>
        /// <param name="bDataRefresh"></param>
        void Update(string tableName, bool bFinalUpdate, bool bDataRefresh);
        /// <summary>
        /// The overloads that take an adapter use the caller's ProviderAdapter instead of the one
        /// from RunQueryForUpdate.
        /// </summary>
        void Update(string tableName, ProviderAdapter oAdapter, DataViewRowState eRowState);
        void Update(string tableName, bool bFinalUpdate, ProviderAdapter oAdapter, DataViewRowState eRowState);
        void Update(string tableName, DataSet dsUpdate, ProviderAdapter oAdapter, DataViewRowState eRowState);

        #endregion

        /// <summary>
        /// Loads into the given DataSet through the given adapter so that a later Update can write
        /// the rows back.
        /// </summary>
        DataSet RunQueryForUpdate(DataSet oDs, string tableName, ProviderAdapter oAdapter);

        #region Non Query methods
        /// <summary>
        /// Runs a statement whose result is discarded; ExecuteQuery returns the affected row count
        /// instead.
        /// </summary>
        void RunQuery(string sQuery);
        int ExecuteQuery(string sQuery);
        /// <summary>
        /// Output values are read back through ldOutParams after the call.
        /// </summary>
        int ExecuteQueryWithOutputParameters(string sQuery);
        #endregion

        /// <summary>
        /// Stablish blob field value in a table
        /// </summary>
        /// <param name="sTableName"></param>
        /// <param name="sPKColumnName"></param>
        /// <param name="sBlobColumnName"></param>
        /// <param name="sId"></param>
        /// <param name="sPath"></param>
        void ExecuteBlobUpdateQuery(string sTableName, string sPKColumnName, string sBlobColumnName, string sId, string sPath);

        /// <summary>
        /// Stablish blob field value in a table
        /// </summary>
        /// <param name="sTableName"></param>
        /// <param name="sPKColumnName"></param>
        /// <param name="sBlobColumnName"></param>
        /// <param name="sId"></param>
        /// <param name="byteStream"></param>
        void ExecuteBlobUpdateQuery(string sTableName, string sPKColumnName, string sBlobColumnName, string sId, Stream byteStream);

        /// <summary>
        /// Run a scalar function
        /// </summary>
        /// <param name="sQuery"></param>
        /// <returns></returns>
        object RunQueryScalar(string sQuery);

        /// <summary>
        /// Run BLOB scalar function
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="sPath"></param>
        void RunBlobQueryScalar(string sQuery, string sPath);

        /// <summary>
        /// Run exec insert with identity key
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="oIdentityColumn"></param>
        /// <returns></returns>
        int RunInsertIdentity(string sQuery, AppTableIdentity oIdentityColumn);

        /// <summary>
        /// When bExplicitKey is true, the key is supplied in the insert itself and not generated by
        /// the identity column.
        /// </summary>
        int RunInsertIdentity(string sQuery, AppTableIdentity oIdentityColumn, bool bExplicitKey);
        /// <summary>
        /// Run a stament block using parameters
        /// </summary>
        /// <param name="asVariablesNames"></param>
        /// <param name="aeVariablesTypes"></param>
        /// <param name="aiVariablesLengths"></param>
        /// <param name="asStatements"></param>
        /// <param name="abStatementInExec"></param>
        void RunStatementBlock(string[] asVariablesNames, EDataType[] aeVariablesTypes, int[] aiVariablesLengths, string[] asStatements, bool[] abStatementInExec);

        /// <summary>
        /// Creates a new Ref cursor parameters that will be used in a proc execution later
        /// </summary>
        /// <param name="sParameterName">Name of the paramater that holds the ref cursor</param>
        void AddRefCursorParameter(string sParameterName, EParamDirection eDirection = EParamDirection.Output);

        /// <summary>
        /// Executes a sp 'name'
        /// </summary>
        /// <param name="sProcName"></param>
        /// <param name="sTableName"></param>
        /// <param name="oracleRefCursorParameter"></param>
        /// <returns></returns>
        DataSet RunProc(string sProcName, string sTableName, string oracleRefCursorParameter= "out_data");
        /// <summary>
        /// The ref cursor parameter is used only by Oracle providers; its default name is out_data.
        /// </summary>
        DataSet RunProc(string sProcName, string sTableName, DataSet oDs, string oracleRefCursorParameter = "out_data");
        /// <summary>
        /// Sends the DataSet as custom database types to the procedure, and the procedure returns
        /// no rows.
        /// </summary>
        void RunCustomTypesProc(string procName, DataSet dataset);
        DataSet RunCustomTypesProcWithResult(string procName, DataSet dataset, string sTableName);
        void RunProc(string sProcName);

        #region Parameterized Query methods

        /// <summary>
        /// Add parameter to local collection
        /// </summary>
        /// <param name="sParameterName"></param>
        /// <param name="oValue"></param>
        void AddParameter(string sParameterName, object oValue);
        /// <summary>
        /// Binds a list of values under a named database type, as used by table parameters.
        /// </summary>
        void AddParameter(string sParamenterName, string dbType, object listData);
        void AddParameter(string sParameterName, EDataType eDataType, int iSize, object oValue);
        /// <summary>
        /// bNullValue lets a null be sent with its type and size set, which typed commands need.
        /// </summary>
        void AddParameter(string sParameterName, EDataType eDataType, int iSize, bool bNullValue, object oValue);
        void AddParameter(string sParameterName, EDataType eDataType, int iSize, object oValue, EParamDirection eDirection);

        /// <summary>
        /// Precision and scale apply only to decimal and numeric types.
        /// </summary>
        void AddParameter(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, object oValue, EParamDirection eDirection);
        void AddParameter(IParameter oParameter);

        /// <summary>
        /// Parameters stay on the provider between calls, so clear them before building the next
        /// command.
        /// </summary>
        void ClearParameters();

        IParameter CreateParameterObject(string sParameterName, EDataType eDataType, int iSize, object oValue);
        IParameter CreateParameterObject(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, object oValue, EParamDirection eDirection);
        /// <summary>
        /// Binds the parameter to a DataTable column for adapter updates; the flag chooses the
        /// current row value instead of the original one.
        /// </summary>
        IParameter CreateParameterObject(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, string sSourceColumn, bool bUseCurrentSourceColumnValue); 
        #endregion

        #region Information Schema methods
        /// <summary>
        /// Schema tables are read from the database catalog of the connected schema.
        /// </summary>
        DataTable GetForeignKeysSchema();
        DataTable GetColumnsSchema();
        DataTable GetPrimaryKeysSchema();
        #endregion

        #region Support only
        /// <summary>
        /// BeginTransaction, Commit and Rollback must be paired; InTransaction tells whether a
        /// transaction is open.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        void BeginTransaction();

        void Commit();

        /// <summary>
        /// Pass throwOnError false when rolling back inside a catch block, so the original
        /// exception is not replaced.
        /// </summary>
        void Rollback(bool throwOnError = true);

        /// <summary>
        /// Create a new connection (starting a transaction for query queuing)
        /// </summary>
        void StartReusedConnection();

        /// <summary>
        /// Release the connection (disposing transaction)
        /// </summary>
        void EndReusedConnection();

        /// <summary>
        /// Force provider dispose
        /// </summary>
        void ForceCloseConnection();
        #endregion


        #region Database helper methods

        /// <summary>
        /// Return object database type (SQL / Oracle) of the corresponding prirenor field type
        /// </summary>
        /// <param name="eType"></param>
        /// <returns></returns>
        string GetDBType(EDataType eType);

        /// <summary>
        /// Gets Provider Type by dbType
        /// </summary>
        /// <param name="sDbType"></param>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        EDataType GetProviderType(string sDbType, object iCharMaxLength, object iNumPrecision, object iNumScale);

        /// <summary>
        /// Return a quoted value according with data base type provider
        /// </summary>
        /// <param name="oValue"></param>
        /// <returns></returns>
        string GetQuotedValue(object oValue);

        /// <summary>
        /// Gets an string according database provider type for insertion
        /// If null or empty string returns a standard 'null' value, otherwise
        /// returns the quoted value of the object by calling GettQuotedValue method
        /// </summary>
        /// <param name="oValue"></param>
        /// <returns></returns>
        string GetInsertValue(object oValue);

        /// <summary>
        /// Escapes a string by parsing values to be escaped and escaping with the database escape pattern
        /// </summary>
        /// <param name="sValue"></param>
        /// <param name="toEscape"></param>
        /// <returns></returns>
        string GetEscapedStringValue(string sValue, char toEscape);

        /// <summary>
        /// Gets a quoted name of a database object respecting provider reserved names
        /// </summary>
        /// <param name="sName"></param>
        /// <returns></returns>
        string GetQuotedName(string sName);

        /// <summary>
        /// Set of Database reserved (or keyword) names used for escaping
        /// tables, view and column names when the given name is a db reserved word
        /// SQL:      //Ej: => [table],[alter],[column]
        /// ORA/XML:  //Ej: => "table","alter","column"
        /// </summary>
        SortedSet<string> ReservedWords { get; }
        /// <summary>
        /// Indicates if the given name is a reserved word
        /// </summary>
        /// <param name="sName"></param>
        /// <returns></returns>
        bool IsReservedWord(string sName);
        #endregion

        /// <summary>
        /// Gets the parameters collection associated to the provider given
        /// </summary>
        /// <returns></returns>
        List<IParameter> GetParameterCollection();

        /// <summary>
        /// Gets Connnection string
        /// </summary>
        /// <param name="sServer"></param>
        /// <param name="edbAuthType"></param>
        /// <param name="sUser"></param>
        /// <param name="sPassword"></param>
        /// <param name="sDatabase"></param>
        /// <returns></returns>
        string GetConnString(string sServer, EDBAuthenticationType edbAuthType, string sUser, string sPassword, string sDatabase);

        /// <summary>
        /// Gets Connnection string
        /// </summary>
        /// <param name="sServer"></param>
        /// <param name="edbAuthType"></param>
        /// <param name="sUser"></param>
        /// <param name="sPassword"></param>
        /// <param name="sDatabase"></param>
        /// <param name="bEnableSysDba"></param>
        /// <returns></returns>
        string GetConnString(string sServer, EDBAuthenticationType edbAuthType, string sUser, string sPassword, string sDatabase, bool bEnableSysDba);

        /// <summary>
        /// Returns the express expression to validate one databse default value
        /// to change date default txtValue in prirenor
        /// </summary>
        /// <param name="sDefaultExpression"></param>
        /// <returns></returns>
        string GetDefaultStringFromExpression(string sDefaultExpression);

        /// <summary>
        /// User in database function roles
        /// </summary>
        /// <param name="sDBName"></param>
        /// <param name="sUser"></param>
        /// <param name="sDatabaseRole"></param>
        /// <returns></returns>
        bool UserInDatabaseRole(string sDBName, string sUser, string sDatabaseRole);

        /// <summary>
        /// User on server side role
        /// </summary>
        /// <param name="sUser"></param>
        /// <param name="sServerRole"></param>
        /// <returns></returns>
        bool UserInServerRole(string sUser, string sServerRole);

        /// <summary>
        /// sOutMessage explains why the database version is rejected when the method returns false.
        /// </summary>
        bool IsDbVersionSupported(out string sOutMessage);
        bool IsDbVersionSupported(string sColumnsFilter, out string sOutMessage);
        bool IsServerDbVersionSupport(out CServerDatabaseInformation oServerDatabaseInformation, out string sOutMessage);

        /// <summary>
        /// Clears the ADO.NET connection pools: all of them when the flag is true, otherwise only
        /// the pool for this provider.
        /// </summary>
        void ClearADONetPool(bool bClearAllPools);

        /// <summary>
        /// This method manages a concurrent safe operation when inserting or updating an application entity.
        /// This operation requires an unique condition to be provided to insert or updated the row, the unique condition 
        /// defines the primary key or the unique key constraints on this table.
        /// In case of not satisfying the contraints, this insert or update operation wont be executed and a integrity constraint 
        /// exception will be thrown explicity.
        /// The locking operation to be made is a read/write lock, so the select and insert/update operation will be executed inside
        /// a transaction, the time the lock will be held is very limited.
        /// Timeout configuration command is enabled based ont he configuration element DatabaseConfiguration.
        /// </summary>
        /// <param name="sTableName">Table name</param>
        /// <param name="sUniqueWhereForExistsRowTest">Where conditional (WITHOUT THE "WHERE" KEYWORD), ej: "ID = 3 and ACTIVO=1"</param>
        /// <param name="sInsertCommand">Insert sentence</param>
        /// <param name="sUpdateCommand">Update sentence</param>
        /// <returns>True for insert, False for an update</returns>
        bool RunInsertOrUpdateConcurrentSafe(string sTableName, string sUniqueWhereForExistsRowTest, string sInsertCommand, string sUpdateCommand);

        /// <summary>
        /// This method manages a concurrent safe operation when inserting or updating an application entity.
        /// This operation requires an unique condition to be provided to insert or updated the row, the unique condition 
        /// defines the primary key or the unique key constraints on this table.
        /// In case of not satisfying the contraints, this insert or update operation wont be executed and a integrity constraint 
        /// exception will be thrown explicity.
        /// The locking operation to be made is a read/write lock, so the select and insert/update operation will be executed inside
        /// a transaction, the time the lock will be held is very limited.
        /// Timeout configuration command is enabled based ont he configuration element DatabaseConfiguration.
        /// </summary>
        /// <param name="sTableName">Table name</param>
        /// <param name="sUniqueWhereForExistsRowTest">Where conditional (WITHOUT THE "WHERE" KEYWORD), ej: "ID = 3 and ACTIVO=1"</param>
        /// <param name="sInsertCommand">Insert sentence</param>
        /// <param name="sUpdateCommand">Update sentence</param>
        /// <param name="sLockName">Additional name used to identify the specific lock</param>
        /// <returns>True for insert, False for an update</returns>
        bool RunInsertOrUpdateConcurrentSafe(string sTableName, string sUniqueWhereForExistsRowTest, string sInsertCommand, string sUpdateCommand, string sLockName);

        /// <summary>
        /// Gets a  specific or given Database configuration (DiB) for connecting. An exception is throw when def configuration does not exists.
        /// </summary>
        /// <param name="oDBCong"></param>
        /// <param name="iSpecialDbConfId"></param>
        /// <param name="sSpecialDbConfName"></param>
        /// <returns></returns>
        CConfiguration GetSpecialDBConfiguration(CConfiguration oDBCong, int iSpecialDbConfId, string sSpecialDbConfName);

        /// <summary>
        /// Gets a temporary configuration based on the given conection string and the configuration provider which works as
        /// donwn provider that is cloned for the sake of this utility
        /// </summary>
        /// <param name="sOrigConnectionString">Connection string with SQL format</param>
        /// <returns></returns>
        string GetConnectionStringAdapted(string sOrigConnectionString);
        #endregion

        /// <summary>
        /// Splits a connection string into its user, password, database and server parts.
        /// </summary>
        void LoadDbPropsFromConnString(string sConnectionString, out string sUsername, out string sPassword, out string sDatabase, out string sServer);

        /// <summary>
        /// Performs a bulk copy of the rows given destiny the targetTable name. 
        /// If deleteExistentData is true, the target table will first get deleted before performing the bulk copy
        /// </summary>
        /// <param name="originTable">Datatable with the origin schema, not null</param>
        /// <param name="targetTable">Name of the target table on the database.</param>
        /// <param name="deleteExistentData">Delete existent data on origin SchemaTable if true. False by default.</param>
        void BulkCopy(DataTable originTable, string targetTable = null, bool deleteExistentData = false);

        /// <summary>
        /// Perform a bulk copy of the rows given destiny the targetTable name. 
        ///
        /// It uses table name mapping to transform the origin table into the target table.
        /// </summary>
        /// <param name="originTable"></param>
        /// <param name="targetTable"></param>
        /// <param name="deleteExistentData"></param>
        void BulkCopyWithMapping(DataTable originTable, string targetTable, bool deleteExistentData = false);

        /// <summary>
        /// Performs a bulk copy and merge if not exists on the origin table (foreign key) on the given table name.
        ///
        /// It maps rows to fit the destination format
        /// </summary>
        /// <param name="originTable">Datatable with the origin schema, not null</param>
        /// <param name="mergeOnlyOriginTableColumns">If not exists on origin table, just map columns that appear on the datatable</param>
        void BulkCopyAndMerge(DataTable originTable, bool mergeOnlyOriginTableColumns = false);

        /// <summary>
        /// Performs a bulk copy and merge if not exists on the origin table (Bulk copy and merge)
        /// using the given targetUpdateCondition to identify the target table condition and origin table id.
        ///
        /// Example: testType.ID = dataTable.MASTERID
        /// </summary>
        /// <param name="originTable">Datatable with the origin schema, not null</param>
        /// <param name="targetUpdateCondition">Update condition for the whole statement, on schema with prefix for example testType.ID = dataTable.MASTERID</param>
        /// <param name="mergeOnlyOriginTableColumns">Defines if we want to update only origin datatable columns only ignoring schema</param>
        void BulkCopyAndMerge(DataTable originTable, string targetUpdateCondition, bool mergeOnlyOriginTableColumns = false);

        /// <summary>
        /// Performs a bulk copy and merge using not exists and performa an update between tables based on the ID columns that must match.
        /// </summary>
        /// <param name="originTable">Datatable with the origin schema, not null</param>
        /// <param name="mergeOnlyOriginTableColumns">Defines if we want to update only origin datatable columns only ignoring schema</param>
        void BulkCopyAndMergeFull(DataTable originTable, bool mergeOnlyOriginTableColumns = false);


        /// <summary>
        /// Executes a script text using selected provider. The script text can contain multiple
        /// statements delimited by ";"
        /// </summary>
        /// <param name="scriptText"></param>
        /// <param name="timeoutSeconds"></param>
        void ExecuteScriptText(string scriptText, int timeoutSeconds = 60 * 10);

        /// <summary>
        /// Performs a bulk copy and merge using not exists and performa an update between tables based on the ID columns that must match.
        /// </summary>
        /// <param name="originTable">Datatable with the origin schema, not null</param>
        /// <param name="mergeOnlyOriginTableColumns">Defines if we want to update only origin datatable columns only ignoring schema</param>
        /// <returns></returns>
        List<string> BulkCopyAndMergeOnlyScripts(DataTable originTable, bool mergeOnlyOriginTableColumns = false);
    }

}

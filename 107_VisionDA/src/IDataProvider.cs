/*
 * Declares the contract for a database provider. It exposes connection settings and the database's
 * constants, runs queries that fill ADO.NET DataSets, and writes AppTable changes back through the
 * Update overloads. It also calls stored procedures, handles transactions and a reused connection,
 * and builds provider-specific SQL text such as quoted values, quoted names and connection
 * strings. The parameter list, output-parameter dictionary, message info and the transaction and
 * reused-connection flags are exposed per provider instance.
 */
using PrireNor.Commons.Collections;
using System;
using System.Collections.Generic;
using System.Data;

namespace Vision.DA
{
    /// <summary>
    /// Extends IDisposable, so a provider can be placed in a using block and released when
    /// finished.
    /// </summary>
    public interface IDataProvider : IDisposable
    {
        /// <summary>
        /// Declared on the instance, so code that holds one provider can obtain another from a
        /// CConfiguration.
        /// </summary>
        IDataProvider CreateNewProvider(CConfiguration oConfiguration);

        //---- Propiedades ---- 
        string ConnectionString { get; }
        Vision.Defs.EProviderType ProviderType { get; }
        string ProviderTypeName { get; }
        CConfiguration DatabaseConfiguration { get; }
        Vision.Defs.EProviderSubType ProviderSubType { get; }
        string ProviderSubTypeName { get; }
        /// <summary>
        /// Username, Password, Server and Database are settable, while ConnectionString is
        /// read-only here.
        /// </summary>
        string Username { get; set; }
        string Password { get; set; }
        string Server { get; set; }
        string Database { get; set; }
        bool EnabledMessageInfo { get; set; }
        bool UnicodeSupportEnabled { get; }
        bool DisablePropertiesForDeployment { get; set; }

        void ClearMessageInfo ();
        List<string> MessageInfoCollection { get; }
        /// <summary>
        /// ldOutParams is a string-keyed dictionary of objects, separate from the Parameters list.
        /// </summary>
        Dictionary<string, object> ldOutParams { get; }
        /// <summary>
        /// These read-only flags pair by name with the BeginTransaction, Commit and Rollback group
        /// and the StartReusedConnection and EndReusedConnection group declared further down.
        /// </summary>
        bool InTransaction { get; }
        bool InReusedConnection { get; }
        string ProviderID { get; }
        List<IParameter> Parameters { get; }
        int CommandTimeout { get; set; }
        IDatabaseConstants DatabaseProperties { get; }
        string IdentityDbVar { get; }

        //---- Select ---- 
        DataSet RunQuery(string sQuery, string sTableName);
        /// <summary>
        /// The RunQuery overloads vary three things: whether schema is filled, whether a separate
        /// source table name is given, and whether a DataSet is passed in.
        /// </summary>
        DataSet RunQuery(string sQuery, string sTableName, bool bFillSchema);
        DataSet RunQuery(string sQuery, string sTableName, bool bFillSchema, DataSet oDs);
        DataSet RunQuery(string sQuery, string sTableName, string sFromTableName, bool bFillSchema);
        DataSet RunQuery(string sQuery, string sTableName, string sFromTableName, bool bFillSchema, DataSet oDs);
        /// <summary>
        /// Takes an AppTable, the same type the Update overloads take.
        /// </summary>
        DataSet RunQueryForUpdate(string sQuery, Vision.DA.AppTablesSchema.AppTable oTable);
        bool CheckIfExists(string sTableName, string sKey, object oValue);

        //---- Update ----
        void Update();
        void Update(bool bFinalUpdate);
        void Update(Vision.DA.AppTablesSchema.AppTable oTable);
        void Update(Vision.DA.AppTablesSchema.AppTable oTable, bool bFinalUpdate);
        void CancelUpdate();

        /// <summary>
        /// DataViewRowState is the ADO.NET enum that selects rows by state, such as Added, Modified
        /// or Deleted.
        /// </summary>
        void Update(Vision.DA.AppTablesSchema.AppTable oTable, DataViewRowState eRowState);

        void Update(Vision.DA.AppTablesSchema.AppTable oTable, bool bFinalUpdate, DataViewRowState eRowState);
        void Update(Vision.DA.AppTablesSchema.AppTable oTable, bool bFinalUpdate, bool bDataRefresh);

        /// <summary>
        /// These overloads take a ProviderAdapter explicitly, matching the RunQueryForUpdate
        /// overload that also takes one.
        /// </summary>
        void Update(Vision.DA.AppTablesSchema.AppTable oTable, ProviderAdapter oAdapter, DataViewRowState eRowState);

        void Update(Vision.DA.AppTablesSchema.AppTable oTable, bool bFinalUpdate, ProviderAdapter oAdapter, DataViewRowState eRowState);

        void Update(Vision.DA.AppTablesSchema.AppTable oTable, DataSet dsUpdate, ProviderAdapter oAdapter, DataViewRowState eRowState);
        DataSet RunQueryForUpdate(DataSet oDs, Vision.DA.AppTablesSchema.AppTable oTable, ProviderAdapter oAdapter);
        //---- Otros ---- 
        void RunQuery(string sQuery);
        /// <summary>
        /// ExecuteQuery returns an int, while the single-argument RunQuery returns nothing.
        /// </summary>
        int ExecuteQuery(string sQuery);
        void ExecuteBlobUpdateQuery(string sTableName, string sPKColumnName, string sBlobColumnName, string sId, string sPath);
        object RunQueryScalar(string sQuery);
        void RunBlobQueryScalar(string sQuery, string sPath);
        /// <summary>
        /// Takes an AppTableIdentity column and returns an int; the next overload adds
        /// bExplicitKey.
        /// </summary>
        int RunInsertIdentity(string sQuery, Vision.DA.AppTablesSchema.AppTableIdentity oIdentityColumn);
        int RunInsertIdentity(string sQuery, Vision.DA.AppTablesSchema.AppTableIdentity oIdentityColumn, bool bExplicitKey);
        /// <summary>
        /// Variable names, types and lengths come as separate arrays, followed by the statements
        /// and one bool array for them.
        /// </summary>
        void RunStatementBlock(string[] asVariablesNames, Vision.Defs.EDataType[] aeVariablesTypes, int[] aiVariablesLengths, string[] asStatements, bool[] abStatementInExec);

        //---- StoredProcedures ----        
        DataSet RunProc(string sProcName, string sTableName);
        DataSet RunProc(string sProcName, string sTableName, DataSet oDs);
        void RunProc(string sProcName);
        /// <summary>
        /// The AddParameter overloads add detail step by step, from name and value up to type,
        /// size, null flag, precision, scale and direction.
        /// </summary>
        void AddParameter(string sParameterName, object oValue);
        void AddParameter(string sParameterName, Vision.Defs.EDataType eDataType, int iSize, object oValue);
        void AddParameter(string sParameterName, Vision.Defs.EDataType eDataType, int iSize, bool bNullValue, object oValue);
        void AddParameter(string sParameterName, Vision.Defs.EDataType eDataType, int iSize, object oValue, Vision.Defs.EParamDirection eDirection);
        void AddParameter(string sParameterName, Vision.Defs.EDataType eDataType, int iSize, byte iPrecision, byte iScale, object oValue, Vision.Defs.EParamDirection eDirection);
        void AddParameter(IParameter oParameter);
        void ClearParameters();
        /// <summary>
        /// CreateParameterObject returns an IParameter that AddParameter(IParameter) accepts. The
        /// last overload takes a source column and a flag instead of a value.
        /// </summary>
        IParameter CreateParameterObject(string sParameterName, Vision.Defs.EDataType eDataType, int iSize, object oValue);
        IParameter CreateParameterObject(string sParameterName, Vision.Defs.EDataType eDataType, int iSize, byte iPrecision, byte iScale, object oValue, Vision.Defs.EParamDirection eDirection);
        IParameter CreateParameterObject(string sParameterName, Vision.Defs.EDataType eDataType, int iSize, byte iPrecision, byte iScale, string sSourceColumn, bool bUseCurrentSourceColumnValue);

        DataTable GetForeignKeysSchema();
        DataTable GetColumnsSchema();
        DataTable GetPrimaryKeysSchema();

        /// <summary>
        /// InTransaction exposes the flag that pairs with this group.
        /// </summary>
        void BeginTransaction();
        void Commit();
        void Rollback();

        /// <summary>
        /// InReusedConnection exposes the flag that pairs with this group.
        /// </summary>
        void StartReusedConnection();
        void EndReusedConnection();
        void ForceCloseConnection();

        string GetDBType(Vision.Defs.EDataType eType);
        Vision.Defs.EDataType GetProviderType(string sDbType, object iCharMaxLength, object iNumPrecision, object iNumScale);
        /// <summary>
        /// These members turn values and names into SQL text for this provider.
        /// </summary>
        string GetQuotedValue(object oValue);
        string GetInsertValue(object oValue);
        string GetEscapedStringValue(string sValue, char toEscape);
        string GetQuotedName(string sName);
        /// <summary>
        /// ReservedWords is a sorted list, and IsReservedWord takes a single name to check.
        /// </summary>
        CSingleSortedList<string> ReservedWords { get; }
        bool IsReservedWord(string sName);
        List<IParameter> GetParameterCollection();
        string GetConnString(string sServer, Vision.Defs.EDBAuthenticationType edbAuthType, string sUser, string sPassword, string sDatabase);
        /// <summary>
        /// Same as the previous overload plus bEnableSysDba.
        /// </summary>
        string GetConnString(string sServer, Vision.Defs.EDBAuthenticationType edbAuthType, string sUser, string sPassword, string sDatabase, bool bEnableSysDba);
        string GetDefaultStringFromExpression(string sDefaultExpression);

        bool UserInDatabaseRole(string sDBName, string sUser, string sDatabaseRole);
        bool UserInServerRole(string sUser, string sServerRole);

        /// <summary>
        /// Both overloads return a bool and also yield a message through an out parameter. C#
        /// requires that parameter to be assigned on every normal return, whether the check passes
        /// or fails.
        /// </summary>
        bool IsDbVersionSupported(out string sOutMessage);
        bool IsDbVersionSupported(string sColumnsFilter, out string sOutMessage);

        bool IsServerDbVersionSupport(out Vision.Defs.CServerDatabaseInformation oServerDatabaseInformation, out string sOutMessage);

        /// <summary>
        /// Targets the ADO.NET connection pool; the flag selects all pools.
        /// </summary>
        void ClearADONetPool(bool bClearAllPools);

        /// <summary>
        /// Does a count and if 0 rows found does a insert otherwise an update
        /// </summary>
        bool RunInsertOrUpdateConcurrentSafe(string sTableName, string sUniqueWhereForExistsRowTest, string sInsertCommand, string sUpdateCommand);
        /// <summary>
        /// Same as the previous overload plus sLockName.
        /// </summary>
        bool RunInsertOrUpdateConcurrentSafe(string sTableName, string sUniqueWhereForExistsRowTest, string sInsertCommand, string sUpdateCommand, string sLockName);

        CConfiguration GetSpecialDBConfiguration(CConfiguration oDBCong, int iSpecialDbConfId, string sSpecialDbConfName);

        /// <summary>
        /// Gets the connection string adapted, basically we replace the server name by 127.0.0.1 if you 
        /// want to avoid DNS lookup. 
        /// </summary>
        /// <param name="sOrigConnectionString">The original connection string.</param>
        /// <returns>The connection string adapted</returns>
        string GetConnectionStringAdapted(string sOrigConnectionString);

        /// <summary>
        /// Username, password, database and server are all out parameters, so each is assigned on
        /// normal return.
        /// </summary>
        void LoadDbPropsFromConnString(string sConnectionString, out string sUsername, out string sPassword, out string sDatabase, out string sServer);
    }
}

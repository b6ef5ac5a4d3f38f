/*
 * Runs SQL against Oracle for the shared data-provider interface. Most query, scalar and procedure
 * methods follow one path: Connect, ReplaceQueryParameters (which turns '?' and '@' markers into
 * ':name' binds), getParameters, execution, and a finally block that disposes the command, clears
 * m_alParams and calls Disconnect. Open connections and transactions sit in a static cache keyed
 * by configuration and thread, so instances on one thread share them between BeginTransaction and
 * Commit or Rollback. Parameters must be added just before the call that uses them, because every
 * execution clears the list. RunQueryForUpdate keeps a DataSet and per-table adapters that the
 * Update overloads later write back.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Oracle.DataAccess.Client;
using Oracle.DataAccess.Types;
using System.IO;
using System.Diagnostics;
#region Using directives
using Prirenor.Crypto;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Thread;
using Prirenor.Diagnostics.Collector;
using Prirenor.DA;
using Prirenor.DA.AppTablesSchema;
using Prirenor.DA.Defs;
using Prirenor.DA.Defs.OracleSpecific;
using Prirenor.DA.Defs.OracleSpecific.UDTTypes;
using Prirenor.DA.Exceptions;
using Prirenor.DA.HighAvailability.Retry;
using Prirenor.DA.OracleUtil;
#endregion
namespace Prirenor.DA
{
    /// <summary>
    /// Oracle implementation for IDataProvider interface also is
    /// Oracle implementation for Template method pattern. 
    /// </summary>
    public abstract class COracleDataProviderBase : IDataProvider, IDisposable
    {
        #region Variables
        /// <summary />
        protected string m_sUsername;

        /// <summary />
        protected string m_sPassword;

        /// <summary />
        protected string m_sServer;

        /// <summary />
        protected String m_sDatabase;

        /// <summary />
        protected CConfiguration m_oDatabaseConfiguration;

        /// <summary>
        /// Shared by every instance in the process. It maps a configuration plus the calling thread
        /// to the connection and transaction opened by BeginTransaction or StartReusedConnection.
        /// This is how separate provider objects on one thread join the same transaction.
        /// </summary>
        private static readonly CConnectionsCache<OracleConnection, OracleTransaction> m_oConnectionsCache = new CConnectionsCache<OracleConnection, OracleTransaction>();

        /// <summary>
        /// Connection used by the current operation. Connect fills it from the thread cache when it
        /// is null, and Disconnect clears it afterwards unless m_bUseInternalPreCreatedConnection
        /// is set. Between calls it is therefore normally null, and InTransaction falls back to
        /// asking the thread cache.
        /// </summary>
        internal CCachedConnection<OracleConnection, OracleTransaction> m_oCachedConnection;

        /// <summary />
        protected DataSet m_dsUpdate;

        /// <summary />
        protected Dictionary<string, OracleDataAdapter> m_htDataAdapterUpdate;

        /// <summary />
        protected Dictionary<string, bool> m_lsColumnsState;

        // Parameters objects
        /// <summary />
        protected List<IParameter> m_alParams;

        /// <summary />
        protected Dictionary<string, object> m_ldOutParams;

        /// <summary />
        protected static bool m_bLogActive = CDALogUtil.LogDAQueries;

        /// <summary />
        protected string m_sProviderID = string.Empty;

        /// <summary />
        protected static object m_oToLockProviderID = new object();

        /// <summary />
        protected static int m_iProviderIdCounter = 0;

        /// <summary>
        /// When true, Connect subscribes to the connection's InfoMessage event, and the error paths
        /// also append their messages. All of these are collected in m_oArrayMessage and read
        /// through MessageInfoCollection.
        /// </summary>
        private bool m_bEnabledMessageInfo;

        /// <summary>
        /// Set only on the helper instance built by SetAdditionalSchemaProperties. It makes
        /// Disconnect keep the borrowed m_oCachedConnection instead of clearing it, so the helper's
        /// several schema queries all reuse the caller's connection and transaction.
        /// </summary>
        private bool m_bUseInternalPreCreatedConnection;

        private bool m_bDisableForDeployment;

        /// <summary>
        /// Cached result of ProviderSubType; Unknown means the server version has not been queried
        /// yet for this instance.
        /// </summary>
        private EProviderSubType m_eProviderSubType = EProviderSubType.Unknown;

        /// <summary>
        /// Per-thread nesting count for StartReusedConnection and EndReusedConnection, keyed by the
        /// thread's hash code and guarded by locking the dictionary itself. The reused connection
        /// is released only when the count returns to zero.
        /// </summary>
        private static Dictionary<int, int> reuseCounter = new Dictionary<int, int>();

        /// <summary>
        /// Retry wrapper built in the static constructor from the connection policy. Connect passes
        /// the Open call through it together with the operation name.
        /// </summary>
        private static Action<string, Action> s_connRetry;

        /// <summary>
        /// Retry wrapper built from the query policy by the same RetryDA instance in the static
        /// constructor.
        /// </summary>
        private static Action<string, Action> s_queryRetry;

        /// <summary>
        /// Informational and error messages gathered while EnabledMessageInfo is on. The list is
        /// created lazily on the first message and reset to null by ClearMessageInfo.
        /// </summary>
        private List<string> m_oArrayMessage;
        #endregion

        #region Constructors
        static COracleDataProviderBase()
        {
            // Runs once per process, before any instance is created, so all providers share the
            // same two retry delegates built from one RetryDA and one Oracle policy.
            RetryDA oRetry = new RetryDA(new OracleProviderPolicy(), true, 4);
            s_connRetry = oRetry.Execute(POLICY_TYPE.Connection);
            s_queryRetry = oRetry.Execute(POLICY_TYPE.Query);
        }

        public COracleDataProviderBase()
        {
            // Leaves m_oDatabaseConfiguration null, so ConnectionString returns an empty string
            // and Connect builds its connection from Server, Username and Password instead. Those
            // properties must be set before the first query.
            this.initProps();
        }
        /// <summary />
        public COracleDataProviderBase(string sConnectionString)
            : this(new CConfiguration(EProviderType.Oracle, sConnectionString))
        {
        }
        /// <summary />
        public COracleDataProviderBase(CConfiguration oConfiguration)
        {
            // Verify configuration parameters
            m_oDatabaseConfiguration = oConfiguration;
            // Copies user, password, database and server out of the configuration. This keeps the
            // field-based members, such as the fallback connection string in Connect and the UDT
            // schema prefix in ConvertParameterToOracleParameter, in line with the configuration.
            this.LoadDbPropsFromConnString();
            this.initProps();
        }
        /// <summary />
        public COracleDataProviderBase(string m_sServer, string m_sDatabase, string m_sUsername, string m_sPassword)
        {
            // The parameter names shadow the fields, so these assignments go through the
            // properties to reach the fields. No configuration object is created, which leaves
            // ConnectionString empty.
            this.Server = m_sServer;
            this.Database = m_sDatabase;
            this.Username = m_sUsername;
            this.Password = m_sPassword;
            this.initProps();
        }

        private void initProps()
        {
            // The counter is static and shared by all instances, so the increment and the read
            // that builds the ID happen under one lock. With three providers created, the IDs are
            // Ora1, Ora2 and Ora3.
            lock (m_oToLockProviderID)
            {
                m_iProviderIdCounter++;
                this.m_sProviderID = "Ora" + m_iProviderIdCounter.ToString();
            }
            // Each instance gets a fresh parameter list and output dictionary. Dispose nulls both,
            // and Connect recreates only the parameter list.
            this.m_alParams = new List<IParameter>();
            this.m_ldOutParams = new Dictionary<string, object>();
        }
        #endregion

        /// <summary>
        /// Dispose pattern
        /// </summary>
        public void Dispose()
        {
            // While a transaction is open on this thread, nothing is released and the finalizer
            // stays registered. The shared connection is left for Commit or Rollback to release.
            if (!InTransaction)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Dispose pattern
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Managed members are released only on an explicit Dispose. The finalizer path skips
            // them and only tears down the update adapters below.
            if (disposing)
            {
                // Free other state (managed objects).
                if (m_alParams != null)
                {
                    m_alParams.Clear();
                    m_alParams = null;
                }

                if (m_ldOutParams != null)
                {
                    m_ldOutParams.Clear();
                    m_ldOutParams = null;
                }

                if (m_dsUpdate != null)
                {
                    m_dsUpdate.Dispose();
                    m_dsUpdate = null;
                }

                // Only the reference is dropped. The connection itself belongs to the thread cache
                // or to Disconnect and is not closed here.
                m_oCachedConnection = null;
            }

            // Free your own state.
            if (m_htDataAdapterUpdate != null)
            {
                // Each pending RunQueryForUpdate adapter has its four commands detached and
                // disposed before the dictionary is cleared. Any update that was not yet written
                // is lost.
                foreach (OracleDataAdapter oOracleDataAdapter in m_htDataAdapterUpdate.Values)
                {
                    DisposeDataAdapter(oOracleDataAdapter);
                }
                m_htDataAdapterUpdate.Clear();
                m_htDataAdapterUpdate = null;
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~COracleDataProviderBase()
        {
            // Runs only the unmanaged part of the pattern: the update adapters are disposed, and
            // the rest is left to the garbage collector.
            Dispose(false);
        }

        #region Metodos para implementar en clases derivadas
        /// <summary>
        /// Create a new instance of this provider
        /// </summary>
        /// <param name="oConfiguration"></param>
        /// <returns></returns>
        public abstract IDataProvider CreateNewProvider(CConfiguration oConfiguration);

        /// <summary>
        /// Fills the dataset with the result of the command
        /// </summary>
        /// <param name="oDs"></param>
        /// <param name="oCmd"></param>
        /// <param name="sTableName"></param>
        protected abstract void Fill(DataSet oDs, OracleCommand oCmd, string sTableName);

        #endregion

        #region Propiedades

        /// <summary>
        /// 
        /// </summary>
        public string ConnectionString
        {
            // Empty when the instance was built from separate server, user and password values;
            // Connect then assembles its own connection string from those fields.
            get { return (m_oDatabaseConfiguration != null) ? m_oDatabaseConfiguration.ConnectionString : string.Empty; }
        }

        /// <summary>
        /// 
        /// </summary>
        public EProviderType ProviderType
        {
            get { return EProviderType.Oracle; }
        }

        /// <summary>
        /// Provider name ToString
        /// </summary>
        public string ProviderTypeName
        {
            get { return EProviderTypeNames.GetProviderTypeName(this.ProviderType); }
        }

        /// <summary>
        /// 
        /// </summary>
        public CConfiguration DatabaseConfiguration
        {
            get { return m_oDatabaseConfiguration; }
        }

        /// <summary>
        /// With this property is possible for the base class use the
        /// special methods of an specific class, in this case OracleDataProvider
        /// </summary>
        public EProviderSubType ProviderSubType
        {
            get
            {
                // Resolved once per instance. GetProductVersion runs on a separate provider
                // created by the factory, reads the server's major version, and the result is
                // cached in m_eProviderSubType.
                if (m_eProviderSubType == EProviderSubType.Unknown)
                {
                    int iProductVersion = GetProductVersion(m_oDatabaseConfiguration);
                    // Versions below 9 are rejected. Versions 9, 10, 11, 12, 18 and 19 map to
                    // their own subtype, and any other number, such as 13 or 21, falls to the
                    // final branch and is treated as Oracle12c.
                    if (iProductVersion < 9)
                    {
                        throw new ProviderException("DataProvider - Database Product Version " + iProductVersion + " not supported.");
                    }
                    else if (iProductVersion == 9)
                    {
                        m_eProviderSubType = EProviderSubType.Oracle9i;
                    }
                    else if (iProductVersion == 10)
                    {
                        m_eProviderSubType = EProviderSubType.Oracle10g;
                    }
                    else if (iProductVersion == 11)
                    {
                        m_eProviderSubType = EProviderSubType.Oracle11g;
                    }
                    else if (iProductVersion == 12)
                    {
                        m_eProviderSubType = EProviderSubType.Oracle12c;
                    }
                    else if (iProductVersion == 18)
                    {
                        m_eProviderSubType = EProviderSubType.Oracle18c;
                    }
                    else if (iProductVersion == 19)
                    {
                        m_eProviderSubType = EProviderSubType.Oracle19c;
                    }
                    else
                    {
                        m_eProviderSubType = EProviderSubType.Oracle12c;
                    }
                }
                return m_eProviderSubType;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public string ProviderSubTypeName
        {
            get { return EProviderSubTypeNames.GetProviderSubTypeName(this.ProviderSubType); }
        }

        /// <summary />
        public string Username
        {
            get { return m_sUsername; }
            set { m_sUsername = value; }
        }

        /// <summary />
        public string Password
        {
            get { return m_sPassword; }
            set { m_sPassword = value; }
        }

        /// <summary />
        public string Server
        {
            get { return m_sServer; }
            set { m_sServer = value; }
        }

        /// <summary />
        public string Database
        {
            get { return m_sDatabase; }
            set { m_sDatabase = value; }
        }

        /// <summary />
        public Dictionary<string, object> ldOutParams
        {
            get { return m_ldOutParams; }
        }

        /// <summary />
        public bool InTransaction
        {
            get
            {
                // With no connection bound to this instance, the answer comes from the thread
                // cache for this configuration. A transaction begun by another provider instance
                // on the same thread therefore counts as well.
                if (m_oCachedConnection == null)
                    return m_oConnectionsCache.IsCurrentThreadInTransaction(m_oDatabaseConfiguration);
                else
                    return m_oCachedConnection.DbTransaction != null;
            }
        }

        /// <summary />
        public bool InReusedConnection
        {
            // True while this instance holds a connection, or while the thread cache has a reused
            // connection registered for this configuration on the current thread.
            get { return (m_oCachedConnection != null || m_oConnectionsCache.IsCurrentThreadInReusedConnection(m_oDatabaseConfiguration)); }
        }

        /// <summary />
        public string ProviderID
        {
            get { return m_sProviderID; }
        }
        /// <summary />
        public List<IParameter> Parameters
        {
            get { return m_alParams; }
        }

        private int m_iCommandTimeout = -1;

        /// <summary />
        public int CommandTimeout
        {
            get { return m_iCommandTimeout; }
            // Negative values collapse to -1; for example, setting -5 stores -1, while 0 and
            // positive values are kept as given.
            set { m_iCommandTimeout = (value < 0) ? -1 : value; }
        }

        /// <summary />
        public IDatabaseConstants DatabaseProperties
        {
            get { return COracleDatabaseConstants.Instance; }
        }

        /// <summary />
        public string IdentityDbVar
        {
            // Oracle has no SCOPE_IDENTITY variable. Identities are returned through RETURNING ...
            // INTO in RunInsertIdentity instead.
            get { throw new ProviderException("SCOPE_IDENTITY is not supported in Oracle"); }
        }
        
        private SortedSet<string> _dataProviderReservedWords;

        /// <summary>
        /// Sorted set of data provider reserved words
        /// </summary>
        public SortedSet<string> ReservedWords
        {
            get
            {
                // Loaded on first access from the shared reserved-word table for Oracle and kept
                // for the life of the instance.
                if (_dataProviderReservedWords == null)
                {
                    _dataProviderReservedWords = Prirenor.DA.Defs.ReservedWords.GetReservedWords(ProviderType);
                }
                return _dataProviderReservedWords;
            }
        }

        #endregion

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="tableIdColumn"></param> 
        public void ExecuteBulkInsert(DataTable dataTable, string tableIdColumn = null)
        {
            // Without an ID column, the rows are sent as literal INSERT ALL statements. With one,
            // long strings and large byte arrays are split off and written afterwards by separate
            // UPDATE statements keyed on that column.
            if (tableIdColumn == null)
            {
                var executionScript = GetMasiveInsertFromDatatable(dataTable);
                // An empty or null table produces an empty script, which is skipped instead of
                // being sent as an empty statement.
                if (executionScript != string.Empty)
                {
                    this.ExecuteQuery(executionScript);
                }
            }
            else
            {
                ExecuteMasiveInsertWithClob(dataTable, tableIdColumn);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dataTable"></param>
        /// <returns>SQL to insert all of the rows in a datatable</returns>
        public string GetMasiveInsertFromDatatable(DataTable dataTable)
        {
            var executionScript = new StringBuilder(string.Empty);
            var columns = new StringBuilder(string.Empty);


            // Rows are embedded as literals, not as parameters. The whole result is one anonymous
            // PL/SQL block holding one or more INSERT ALL ... SELECT * FROM DUAL statements.
            if (dataTable != null && dataTable.Rows.Count > 0)
            {

                executionScript.Append("BEGIN INSERT ALL");
                // The column list is built once from the DataTable and repeated in every INTO
                // clause, so the DataTable's column names must match the target table's columns.
                SetColumnsNames(dataTable, columns);

                foreach (DataRow row in dataTable.Rows)
                {
                    executionScript.Append(" INTO ").Append(dataTable.TableName)
                        .Append(" (").Append(columns).Append(") VALUES(");

                    var firstColumn = true;
                    foreach (DataColumn dataColumn in dataTable.Columns)
                    {
                        if (firstColumn)
                        {
                            // GetDataColumnValue turns each cell into an SQL literal: NULL, quoted
                            // text with doubled quotes, '1' or '0' for booleans, lowercase GUIDs,
                            // TO_DATE for dates, and invariant-culture text for everything else.
                            executionScript.Append(GetDataColumnValue(row, dataColumn));
                            firstColumn = false;
                        }
                        else
                        {
                            executionScript.Append(",").Append(GetDataColumnValue(row, dataColumn));
                        }
                    }

                    // The oracle insert all statement can insert  no more 1000 rows
                    executionScript.Append(")");
                    // A new INSERT ALL starts after every 200th row index, but never after the
                    // last row. With 450 rows the breaks fall after indexes 200 and 400, giving
                    // statements of 201, 200 and 49 rows. With 201 rows, index 200 is the last
                    // row, so there is a single statement.
                    if (dataTable.Rows.IndexOf(row) % 200 == 0 && dataTable.Rows.IndexOf(row) != 0 && dataTable.Rows.IndexOf(row) < dataTable.Rows.Count-1)
                    {
                        // Closes the current INSERT ALL; the next one begins in the same BEGIN ...
                        // END block, so all statements run in one round trip.
                        executionScript.Append(" SELECT * FROM DUAL;");
                        executionScript.Append("INSERT ALL");
                    }
                }

                // Closes the last INSERT ALL and the block. Even a one-row table ends up as BEGIN
                // INSERT ALL INTO ... SELECT * FROM DUAL; END;.
                executionScript.Append(" SELECT * FROM DUAL; END;");
            }

            return executionScript.ToString();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="tableIdColumn"></param>
        public void ExecuteMasiveInsertWithClob(DataTable dataTable, string tableIdColumn)
        {
            InsertDataResponse massiveInsertResponse;
            // 9i and 10g get a single INSERT ... SELECT ... UNION ALL script. Later versions get
            // batched INSERT ALL blocks, and GetMasiveData has already executed all but the last
            // of them by the time it returns.
            if (ProviderSubType==EProviderSubType.Oracle10g|| ProviderSubType == EProviderSubType.Oracle9i)
            {
                massiveInsertResponse = GetMasiveDataFor10gAnd9g(dataTable, tableIdColumn);
            }
            else
            {
                 massiveInsertResponse = GetMasiveData(dataTable, tableIdColumn);
            }
            

            // Runs the remaining insert script. RunQuery(string) goes through ExecuteQuery, which
            // binds the ':prm' byte-array parameters added while the script was built and then
            // clears the list.
            if (massiveInsertResponse.ExecutionScript != string.Empty)
            {
                this.RunQuery(massiveInsertResponse.ExecutionScript);
            }
            
            // Each oversized value was inserted as a placeholder and is now overwritten one row at
            // a time. The row is matched by the ID column value captured when the script was
            // built.
            foreach (var blobUpdateContainer in massiveInsertResponse.BlobUpdateContainers)
            {
                // The '@' markers become ':param' and ':blobUpdateContainerId' binds in
                // ReplaceQueryParameters. Both parameters are added fresh for each UPDATE, because
                // the previous execution cleared the list.
                string blobUpdateScript = "UPDATE {0} SET {1} = @param WHERE {2} = @blobUpdateContainerId";
                this.AddParameter(@"@param",
                                blobUpdateContainer.DataType,
                                blobUpdateContainer.Length,
                                blobUpdateContainer.Value);

                // The ID is bound as NVarChar sized to its own text length, whatever the column's
                // real type.
                this.AddParameter("@blobUpdateContainerId", EDataType.NVarChar, blobUpdateContainer.Id.Length, blobUpdateContainer.Id);

                // Only the first three arguments fill the template: table, value column and ID
                // column. The ID value itself travels as the bound parameter.
                var script = string.Format(blobUpdateScript, dataTable.TableName, blobUpdateContainer.ValueColumnName, tableIdColumn, blobUpdateContainer.Id);
                this.RunQuery(script);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="primarykeyName"></param>
        /// <returns> the sql to insert all the rows in the data table plus the  update sentences for blobs or clob</returns>
        public InsertDataResponse GetMasiveData(DataTable dataTable, string primarykeyName)
        {
            var expressionsToUpdateClobOrBlob = new List<BlobUpdateContainer>();
            var executionScript = new StringBuilder(string.Empty);
            var columns = new StringBuilder(string.Empty);

            // Same INSERT ALL layout as GetMasiveInsertFromDatatable, but every cell goes through
            // GetDataColumnValueBlobUpdate. That method may bind byte arrays as parameters, or
            // defer oversized values to later UPDATEs collected in expressionsToUpdateClobOrBlob.
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                executionScript.Append("BEGIN INSERT ALL");
                SetColumnsNames(dataTable, columns);

                foreach (DataRow row in dataTable.Rows)
                {
                    executionScript.Append(" INTO ").Append(dataTable.TableName)
                        .Append(" (").Append(columns).Append(") VALUES(");

                    var firstColumn = true;
                    foreach (DataColumn dataColumn in dataTable.Columns)
                    {
                        if (!firstColumn)
                        {
                            executionScript.Append(",");
                        }
                        else
                        {
                            firstColumn = false;
                        }
                        // row[primarykeyName] must exist in the DataTable. Its text is stored in
                        // any container created for this cell, so the later UPDATE can find the
                        // row.
                        var resultColumnInsertion = GetDataColumnValueBlobUpdate(row, dataColumn, row[primarykeyName].ToString());

                        if (resultColumnInsertion.BlobUpdateResponse != null)
                        {
                            expressionsToUpdateClobOrBlob.Add(resultColumnInsertion.BlobUpdateResponse);
                            executionScript.Append(resultColumnInsertion.StringResponse);
                        }
                        else
                        {
                            executionScript.Append(resultColumnInsertion.StringResponse);
                        }
                    }

                    // The oracle insert all statement can insert no more 1000 rows
                    executionScript.Append(")");
                    // Every 100th row index (never the last) closes the block so far, executes it
                    // at once and starts a new BEGIN INSERT ALL. With 250 rows, rows 0-100 and
                    // 101-200 are executed here, and only rows 201-249 remain in the returned
                    // script.
                    if (dataTable.Rows.IndexOf(row) % 100 == 0 && dataTable.Rows.IndexOf(row) != 0 && dataTable.Rows.IndexOf(row) < dataTable.Rows.Count - 1)
                    {
                        executionScript.Append(" SELECT * FROM DUAL; END;");
                        
                        // RunQuery(string) delegates to ExecuteQuery, whose finally block clears
                        // m_alParams. Parameters pending at this point are consumed by this
                        // intermediate block, and later rows start numbering ':prm' names from
                        // zero again.
                        this.RunQuery(executionScript.ToString());
                        executionScript.Clear();
                        executionScript.Append("BEGIN INSERT ALL");
                    }
                }

                executionScript.Append(" SELECT * FROM DUAL;  END;");
            }


            // ExecutionScript holds only the rows after the last flush. The caller must run it
            // before applying BlobUpdateContainers, since the updates need the rows to exist.
            return new InsertDataResponse
            {
                ExecutionScript = executionScript.ToString(),
                BlobUpdateContainers = expressionsToUpdateClobOrBlob
            };
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="primarykeyName"></param>
        /// <returns> the sql to insert all the rows in the data table plus the  update sentences for blobs or clob</returns>
        public InsertDataResponse GetMasiveDataFor10gAnd9g(DataTable dataTable, string primarykeyName)
        {
            var expressionsToUpdateClobOrBlob = new List<BlobUpdateContainer>();
            var executionScript = new StringBuilder(string.Empty);
            var columns = new StringBuilder(string.Empty);

            // Builds one INSERT INTO table (cols) SELECT ... FROM DUAL UNION ALL SELECT ...
            // statement, with no PL/SQL block and no batching. Every row of the table goes in a
            // single statement.
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                SetColumnsNames(dataTable, columns);
                executionScript.Append("INSERT INTO ").Append(dataTable.TableName)
                    .Append(" (").Append(columns).Append(")  \n");

                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    DataRow row = dataTable.Rows[i];

                    // The first row opens with SELECT and each later row with UNION ALL SELECT.
                    // For three rows this gives SELECT a FROM DUAL UNION ALL SELECT b FROM DUAL
                    // UNION ALL SELECT c FROM DUAL.
                    executionScript.Append(i == 0 ? " SELECT " : " UNION ALL SELECT ");


                    var firstColumn = true;
                    foreach (DataColumn dataColumn in dataTable.Columns)
                    {
                        if (!firstColumn)
                        {
                            executionScript.Append(",");
                        }
                        else
                        {
                            firstColumn = false;
                        }
                        var resultColumnInsertion = GetDataColumnValueBlobUpdate(row, dataColumn, row[primarykeyName].ToString());

                        if (resultColumnInsertion.BlobUpdateResponse != null)
                        {
                            expressionsToUpdateClobOrBlob.Add(resultColumnInsertion.BlobUpdateResponse);
                            executionScript.Append(resultColumnInsertion.StringResponse);
                        }
                        else
                        {
                            executionScript.Append(resultColumnInsertion.StringResponse);
                        }
                    }
         
                    // Each row selects its literals from DUAL; the trailing newline only affects
                    // the script's layout.
                    executionScript.Append(" FROM DUAL \n");
                }
            }
            return new InsertDataResponse
            {
                ExecutionScript = executionScript.ToString(),
                BlobUpdateContainers = expressionsToUpdateClobOrBlob

            };
        }
        
        /// <summary>
        /// 
        /// </summary>
        /// <param name="row"></param>
        /// <param name="dataColumn"></param>
        /// <param name="rowIdValue"></param>
        /// <returns></returns>
        private ColumnInsertionScriptResponse GetDataColumnValueBlobUpdate(DataRow row, DataColumn dataColumn, string rowIdValue)
        {
            var response = new ColumnInsertionScriptResponse();
            var values = "";
            // Null and DBNull become the literal NULL. This is checked before the type, so a null
            // cell of any column type never reaches a cast below.
            if (row[dataColumn.ColumnName] == null || row[dataColumn.ColumnName] == DBNull.Value)
            {
                values = "NULL";
            }
            else if (dataColumn.DataType == typeof(bool))
            {
                // Booleans become the quoted literals '1' or '0', left to Oracle to convert into
                // the target column's type.
                values = (row.Field<bool>(dataColumn.ColumnName)) ? "'1'" : "'0'";
            }
            else if (dataColumn.DataType == typeof(string))
            {
                string value = row[dataColumn.ColumnName].ToString();

                // Strings over 3999 characters are not written inline. The cell gets the literal
                // 'pending for update', and a container records the text, typed Text, for the
                // UPDATE that ExecuteMasiveInsertWithClob runs after the insert. A 4000-character
                // string takes this path; a 3999-character one does not.
                if (value.Length > 3999)
                {
                    var container = new BlobUpdateContainer();
                    container.Value = value;
                    container.DataType = EDataType.Text;
                    container.Length = value.Length;
                    container.ValueColumnName = dataColumn.ColumnName;
                    container.Id = rowIdValue;

                    response.BlobUpdateResponse = container;
                    values = "'pending for update'";
                }
                else
                {
                    // Single quotes are doubled, so O'Brien is written as 'O''Brien' inside the
                    // literal.
                    value = value.Replace("'", "''");
                    values = "'" + value + "'";
                }

            }
            else if (dataColumn.DataType == typeof(Guid))
            {
                // Guids are written as their lowercase string form inside quotes.
                values = "'" + (row.Field<Guid>(dataColumn.ColumnName)).ToString().ToLower() + "'";
            }
            else if (dataColumn.DataType == typeof(DateTime))
            {
                // Dates are embedded through TO_DATE with a yyyy/mm/dd hh24:mi:ss mask that
                // matches the .NET format string. Precision is to the second; fractions of a
                // second are dropped.
                values = string.Format("TO_DATE('{0}', 'yyyy/mm/dd hh24:mi:ss')", Convert.ToString(((DateTime)row[dataColumn.ColumnName]).ToString("yyyy/MM/dd HH:mm:ss")));
            }
            else if (dataColumn.DataType == typeof(byte[]))
            {
                byte[] array = (byte[])row[dataColumn.ColumnName];
                // Arrays over 32000 bytes are deferred to a container typed Binary. The insert
                // then binds a one-byte array in their place, so it still has a value to bind.
                if (array.Length > 32000)
                {
                    var container = new BlobUpdateContainer();
                    container.Value = array;
                    container.DataType = EDataType.Binary;
                    container.Length = array.Length;
                    container.ValueColumnName = dataColumn.ColumnName;
                    container.Id = rowIdValue;

                    response.BlobUpdateResponse = container;
                    array = new byte[1];
                }

                // Every byte array, deferred or not, is bound as a parameter. The name uses the
                // current list size, so with two parameters pending the next one is ':prm2'. The
                // ':' prefix passes through ReplaceQueryParameters unchanged.
                var dir = EParamDirection.InputOutput;
                var newParameterName = ":prm" + Parameters.Count;


                this.AddParameter(newParameterName
                                , EDataType.Binary
                                , array.Length
                                , array
                                , dir);

                // The parameter name, not the bytes, goes into the script.
                values = newParameterName;
            }
            else
            {
                // Numbers and any other type are written with the invariant culture, so 1.5 is
                // written as 1.5 whatever the thread's culture.
                values = Convert.ToString(row[dataColumn.ColumnName], CultureInfo.InvariantCulture);
            }

            response.StringResponse = values;
            return response;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="columnBuilder"></param>
        private void SetColumnsNames(DataTable dataTable, StringBuilder columnBuilder)
        {
            // Appends the column names, comma-separated, in DataTable order. The builder must
            // start empty, because the first name is written without a comma only when the
            // builder's length is zero.
            foreach (DataColumn dataColumn in dataTable.Columns)
            {
                if(columnBuilder.Length == 0)
                {
                    columnBuilder.Append(dataColumn.ColumnName);
                }
                else
                {
                    columnBuilder.Append(",").Append(dataColumn.ColumnName);
                }
            }

        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="row"></param>
        /// <param name="dataColumn"></param>
        /// <returns></returns>
        private string GetDataColumnValue(DataRow row, DataColumn dataColumn)
        {
            string values = "";
            // Same literal rules as GetDataColumnValueBlobUpdate but without deferral. Long
            // strings stay inline, and byte arrays fall to the default branch's Convert.ToString.
            if (row[dataColumn.ColumnName] == null || row[dataColumn.ColumnName] == DBNull.Value)
            {
                values = "NULL";
            }
            else if (dataColumn.DataType == typeof(bool))
            {
                values = (row.Field<bool>(dataColumn.ColumnName)) ? "'1'" : "'0'";
            }
            else if (dataColumn.DataType == typeof(string))
            {
                string value = row[dataColumn.ColumnName].ToString();
                value = value.Replace("'", "''");
                values = "'" + value + "'";
            }
            else if (dataColumn.DataType == typeof(Guid))
            {
                values = "'" + (row.Field<Guid>(dataColumn.ColumnName)).ToString().ToLower() + "'";
            }
            else if (dataColumn.DataType == typeof(DateTime))
            {
                values = string.Format("TO_DATE('{0}', 'yyyy/mm/dd hh24:mi:ss')", Convert.ToString(((DateTime)row[dataColumn.ColumnName]).ToString("yyyy/MM/dd HH:mm:ss")));

            }
            else
            {
                values = Convert.ToString(row[dataColumn.ColumnName], CultureInfo.InvariantCulture);
            }
            return values;
        }


        #region Consultas
        /// <summary>
        /// Executes a query and stores its result in a dataset
        /// </summary>
        /// <param name="sQuery">The query to execute</param>
        /// <param name="sTableName">The name of the table to fill</param>
        /// <param name="bFillSchema">Indicates whether should load table schema</param>
        /// <param name="oDs">The dataset where the data is loaded</param>
        /// <returns>A dataset with the result of the query</returns>
        public DataSet RunQuery(string sQuery, string sTableName, bool bFillSchema, DataSet oDs)
        {
            // Passes a null TableParameter array, so the private RunQuery skips table-parameter
            // substitution.
            return this.RunQuery(sQuery, sTableName, bFillSchema, oDs, (TableParameter[])null);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="tableParameters"></param>
        /// <returns>The result of the query</returns>
        public DataTable RunQueryWithTableParameters(string sQuery, params TableParameter[] tableParameters)
        {
            // At least one table parameter is required; plain queries use the ordinary RunQuery
            // overloads.
            if (tableParameters.Length == 0)
            {
                throw new ArgumentException("You cannot invoke this method with any tableParameter");
            }

            try
            {
                // For each table parameter, the table is created on a separate connection, the
                // DataTable's rows are bulk-copied into it, and the table name is substituted for
                // the parameter name in the query text.
                foreach (TableParameter tableParameter in tableParameters)
                {
                    // The creation script is wrapped in EXECUTE IMMEDIATE '...' inside a PL/SQL
                    // block, so the DDL runs as dynamic SQL on its own short-lived connection.
                    this.ExecuteQuerywithNewConnection("BEGIN EXECUTE IMMEDIATE '" + tableParameter.CreationScript + "'; END; ", false);
                    // BulkCopy targets the DataTable's own TableName. Inside a transaction it
                    // opens a separate connection; otherwise it uses the provider's connection.
                    this.BulkCopy(tableParameter.DataTable, null, false);
            
                    if (sQuery.Contains(tableParameter.ParamName))
                    {
                        // String.Replace changes every occurrence of the parameter name, including
                        // any inside longer identifiers or literals.
                        sQuery = sQuery.Replace(tableParameter.ParamName, tableParameter.DataTable.TableName);
                    }

                }

                // The result set goes into a new DataSet under the name DefaultName, and only its
                // first table is returned.
                return RunQuery(sQuery, "DefaultName", false, null, tableParameters).Tables[0];
            }
            catch (Exception e)
            {

                throw e;
            }
            finally
            {
          
                // Runs whether the query succeeded or not: each temporary table is dropped on its
                // own connection by its DataTable name. A failure here replaces any exception from
                // the try block.
                foreach (TableParameter tableParameter in tableParameters)
                {
                    this.ExecuteQuerywithNewConnection("DROP TABLE " + tableParameter.DataTable.TableName, false);
                }

            }
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="tableParameters"></param>
        /// <returns></returns>
        public int ExecuteQueryWithTableParameters(string sQuery, params TableParameter[] tableParameters)
        {
            if (tableParameters.Length == 0)
            {
                throw new ArgumentException("You cannot invoke this method with any tableParameter");
            }

            try
            {
                foreach (TableParameter tableParameter in tableParameters)
                {
                    // Same create, copy and rename steps as RunQueryWithTableParameters, ending in
                    // a non-query whose affected-row count is returned.
                    this.ExecuteQuerywithNewConnection("BEGIN EXECUTE IMMEDIATE '" + tableParameter.CreationScript + "'; END; ", false);
                    this.BulkCopy(tableParameter.DataTable, null, false);
                   
                    if (sQuery.Contains(tableParameter.ParamName))
                    {
                        sQuery = sQuery.Replace(tableParameter.ParamName, tableParameter.DataTable.TableName);
                    }
                
                }

                return ExecuteQuery(sQuery, false, tableParameters);
            }
            catch (Exception e)
            {

                throw e;
            }
            finally
            {
                // The tables are dropped even when the statement failed.
                foreach (TableParameter tableParameter in tableParameters)
                {
                    this.ExecuteQuerywithNewConnection("DROP TABLE " + tableParameter.DataTable.TableName, false);
                }

            }
        }


        /// <summary>
        /// 
        /// </summary>
        private DataSet RunQuery(string sQuery, string sTableName, bool bFillSchema, DataSet oDs, params TableParameter[] tableParameters)
        {
            // The DBTime diagnostic event wraps the whole call and records the SQL text.
            using (((DiagnosticEvent)new DBTime()).Define("Sql", sQuery))
            {
                OracleCommand oCmd = null;
                CConnection<OracleConnection> oConnection = null;
                OracleDataAdapter oDA = null;
                CQueryLog oQueryLog = null;

                // A null DataSet is replaced by a new one, so the caller always gets an instance
                // back.
                if (oDs == null)
                    oDs = new DataSet();

                try
                {
                    CChrono.Start(CChrono.prefixDB);

                    oCmd = new OracleCommand();
                    oDA = new OracleDataAdapter();
                    // Connect returns the thread's cached connection when one is open, or else a
                    // new connection that Disconnect will close in the finally block.
                    oConnection = Connect(ref m_oCachedConnection);

                    oCmd.Connection = oConnection.Connection;
                    // Rewrites '?' and '@' markers into ':name' binds before the parameters are
                    // attached. For '?' markers it may also rename the parameter objects to unique
                    // names.
                    oCmd.CommandText = ReplaceQueryParameters(sQuery, m_alParams);

                    if (tableParameters != null)
                    {
                        // Table-parameter names are swapped for temporary table names after the
                        // bind rewrite.
                        oCmd.CommandText = TableParameter.ReplaceTableParameters(oCmd.CommandText, tableParameters);

                    }

                    oCmd.CommandType = CommandType.Text;
                    // BindByName makes ODP.NET match parameters by name rather than by position,
                    // which the ':name' rewrite relies on.
                    oCmd.BindByName = true;
                    // -1 makes ODP.NET fetch LONG and LONG RAW columns in full.
                    oCmd.InitialLONGFetchSize = -1;
                    ConfigureCommand(oCmd);
                    // Joins the command to the transaction held by the cached connection, if there
                    // is one.
                    if (m_oCachedConnection != null && m_oCachedConnection.DbTransaction != null)
                    {
                        oCmd.Transaction = m_oCachedConnection.DbTransaction;
                    }
                    // Converts every pending IParameter in m_alParams, in list order, into an
                    // OracleParameter on the command.
                    getParameters(oCmd);

                    oDA.SelectCommand = oCmd;
                    oDA.SelectCommand.Connection = oConnection.Connection;
                    // FillSchema may reset column flags on an existing table, so the ReadOnly
                    // state is saved before it and restored after it. RestoreOldColumnState also
                    // sets a single-column primary key from the cache when FillSchema found none.
                    if (bFillSchema)
                    {
                        SaveOldColumnState(oDs.Tables[sTableName]);
                        oDA.FillSchema(oDs, SchemaType.Mapped, sTableName);
                        RestoreOldColumnState(oDs.Tables[sTableName]);
                    }

                    oQueryLog = m_bLogActive ? new CQueryLog() : null;
                    // Fill is supplied by the derived class and decides how the rows are loaded
                    // into the named table.
                    Fill(oDs, oCmd, sTableName);
                    if (m_bLogActive)
                    {
                        CDALogUtil.LogResultSet(oDs, sTableName, sQuery, this, oQueryLog, oConnection.TransactionQueriesLog);
                    }
                    // Schema extras (identity columns and numeric defaults) are applied only when
                    // the schema was requested, using the same connection and transaction.
                    if (bFillSchema)
                        SetAdditionalSchemaProperties(oDs, sTableName, oConnection, m_oCachedConnection != null ? m_oCachedConnection.DbTransaction : null);
                }
                catch (InvalidOperationException oex)
                {
                    // InvalidOperationException is rethrown unchanged; every other failure is
                    // wrapped in ProviderException. The log call needs oQueryLog, which is still
                    // null if Connect failed, so oConnection is never read while null here.
                    if (m_bLogActive && oQueryLog != null)
                        CDALogUtil.LogError(sQuery, this, oQueryLog, oex, oConnection.TransactionQueriesLog);
                    throw;
                }
                catch (Exception ex)
                {
                    if (m_bLogActive && oQueryLog != null)
                        CDALogUtil.LogError(sQuery, this, oQueryLog, ex, oConnection.TransactionQueriesLog);
                    throw new ProviderException(ex.Message, ex);
                }
                finally
                {
                    // Cleanup order is: dispose the command and the adapter, clear the pending
                    // parameters so they cannot leak into the next call, then release the
                    // connection.
                    DisposeCommand(oCmd);
                    oCmd = null;

                    DisposeDataAdapter(oDA);
                    oDA = null;

                    if (m_alParams != null)
                        m_alParams.Clear();

                    // Disconnect closes only connections this call opened itself; a cached
                    // transactional connection stays open.
                    Disconnect(oConnection);
                    oConnection = null;

                    CChrono.Stop(CChrono.prefixDB);
                }

                return oDs;
            }
        }

        /// <summary>
        /// Executes a query and converts the result to a dataset
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="sTableName"></param>
        /// <returns>Dataset from the query result</returns>
        public DataSet RunQuery(string sQuery, string sTableName)
        {
            return RunQuery(sQuery, sTableName, false);
        }

        /// <summary>
        /// Executes a query and converts the result to a dataset
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="sTableName"></param>
        /// <param name="bFillSchema">boolean that specifies if must fill the schema</param>
        /// <returns>Dataset from the query result</returns>
        public DataSet RunQuery(string sQuery, string sTableName, bool bFillSchema)
        {
            return RunQuery(sQuery, sTableName, bFillSchema, null);
        }

        /// <summary>
        /// Executes a query and converts the result to a dataset
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="sTableName"></param>
        /// <param name="sFromTableName"></param>
        /// <param name="bFillSchema"></param>
        /// <returns>Dataset from the query result</returns>
        public DataSet RunQuery(string sQuery, string sTableName, string sFromTableName, bool bFillSchema)
        {
            DataSet oDs;

            oDs = RunQuery(sQuery, sFromTableName, bFillSchema);
            // The result is loaded under sFromTableName in a fresh DataSet and then renamed to
            // sTableName.
            oDs.Tables[sFromTableName].TableName = sTableName;
            return oDs;
        }

        /// <summary>
        /// Executes a query and converts the result to a dataset
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="sTableName"></param>
        /// <param name="sFromTableName"></param>
        /// <param name="bFillSchema"></param>
        /// <param name="oDs">Dataset for return result</param>
        /// <returns>Dataset from the query result</returns>
        public DataSet RunQuery(string sQuery, string sTableName, string sFromTableName, bool bFillSchema, DataSet oDs)
        {
            DataSet ods;

            ods = RunQuery(sQuery, sFromTableName, bFillSchema, oDs);
            // Renaming throws if oDs already holds another table named sTableName.
            ods.Tables[sFromTableName].TableName = sTableName;
            return ods;
        }

        /// <summary>
        /// Executes a query without return value
        /// </summary>
        /// <param name="sQuery"></param>
        public void RunQuery(string sQuery)
        {
            // Discards the affected-row count returned by ExecuteQuery.
            this.ExecuteQuery(sQuery);
        }

        /// <summary>
        /// Executes a query without return records
        /// </summary>
        /// <param name="sQuery">Query to execute</param>
        /// <returns></returns>
        public int ExecuteQuery(string sQuery)
        {
            return ExecuteQuery(sQuery, false);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public int ExecuteQueryWithOutputParameters(string query)
        {
            // Same as ExecuteQuery, but afterwards the values of Output, InputOutput and
            // ReturnValue parameters are copied into ldOutParams.
            return ExecuteQuery(query, true);
        }


        /// <summary>
        /// Executes a query without return records
        /// </summary>
        /// <param name="sQuery">Query to execute</param>
        /// <param name="bGetOutputParameters">Indicates whether the output parameters are read</param>
        /// <param name="tableParameters"></param>
        /// <returns></returns>
        private int ExecuteQuery(string sQuery, bool bGetOutputParameters, params TableParameter[] tableParameters)
        {

            using (((DiagnosticEvent)new DBTime()).Define("Sql", sQuery))
            {
                int iRows = -1;

                OracleCommand oCmd = null;
                CConnection<OracleConnection> oConnection = null;
                CQueryLog oQueryLog = null;

                try
                {
                    CChrono.Start(CChrono.prefixDB);

                    oCmd = new OracleCommand();
                    oConnection = Connect(ref m_oCachedConnection);

                    oCmd.CommandText = ReplaceQueryParameters(sQuery, m_alParams);

                    if (tableParameters != null)
                    {
                        oCmd.CommandText = TableParameter.ReplaceTableParameters(oCmd.CommandText, tableParameters);
                   
                    }


                    oCmd.Connection = oConnection.Connection;
                    oCmd.CommandType = CommandType.Text;
                    oCmd.BindByName = true;
                    oCmd.InitialLONGFetchSize = -1;
                    ConfigureCommand(oCmd);
                    if (m_oCachedConnection != null && m_oCachedConnection.DbTransaction != null)
                    {
                        oCmd.Transaction = m_oCachedConnection.DbTransaction;
                    }
                    getParameters(oCmd);

                    // Prepare is called only when parameters are bound.
                    if (m_alParams.Count > 0)
                    {
                        oCmd.Prepare();
                    }

                    oQueryLog = m_bLogActive ? new CQueryLog() : null;
                    // Returns the driver's affected-row count for DML statements.
                    iRows = oCmd.ExecuteNonQuery();
                    if (m_bLogActive)
                    {
                        CDALogUtil.LogExecuteQuery(sQuery, this, oQueryLog, oConnection.TransactionQueriesLog);
                    }
                    if (bGetOutputParameters)
                    {
                        // Output values are read here, before the finally block disposes the
                        // command.
                        getOutputParameters(oCmd);
                    }
                }
                catch (OracleException oradbEx)
                {
                    // Error paths log the failing SQL when logging is active. With
                    // EnabledMessageInfo on, they also add the message and the query to
                    // MessageInfoCollection.
                    if (m_bLogActive && oQueryLog != null)
                        CDALogUtil.LogError(sQuery, this, oQueryLog, oradbEx, oConnection.TransactionQueriesLog);
                    if (m_bEnabledMessageInfo)
                        oCn_InfoMessage(oradbEx.Message + " in sql Query: " + sQuery);
                    // ThrowException always throws, mapping Oracle error numbers to specific
                    // exception types, so the return below is reached only on success.
                    ThrowException(oradbEx);
                }
                catch (Exception ex)
                {
                    if (m_bLogActive && oQueryLog != null)
                        CDALogUtil.LogError(sQuery, this, oQueryLog, ex, oConnection.TransactionQueriesLog);
                    if (m_bEnabledMessageInfo)
                        oCn_InfoMessage(ex.Message + " in sql Query: " + sQuery);
                    throw new ProviderException(ex.Message, ex);
                }
                finally
                {
                    DisposeCommand(oCmd);
                    oCmd = null;

                    if (m_alParams != null)
                        m_alParams.Clear();

                    Disconnect(oConnection);
                    oConnection = null;

                    CChrono.Stop(CChrono.prefixDB);
                }

                return iRows;
            }
        }

        /// <summary>
        /// Executes a query without return records and without transaction
        /// </summary>
        /// <param name="sQuery">Query to execute</param>
        /// <param name="bGetOutputParameters">Indicates whether the output parameters are read</param>
        /// <returns></returns>
        private int ExecuteQuerywithNewConnection(string sQuery, bool bGetOutputParameters)
        {
            using (((DiagnosticEvent)new DBTime()).Define("Sql", sQuery))
            {
                int iRows = -1;
                OracleCommand oCmd = null;

                // Opens its own connection from ConnectionString for this one statement and closes
                // it afterwards, so the DDL and DELETE statements sent here do not go through the
                // cached connection.
                using (OracleConnection oConnection = new OracleConnection(this.ConnectionString))
                {
                    try
                    {

                        CChrono.Start(CChrono.prefixDB);

                        oConnection.Open();
                        oCmd = new OracleCommand();
                        oCmd.CommandText = ReplaceQueryParameters(sQuery, m_alParams);
                        oCmd.Connection = oConnection;
                        oCmd.CommandType = CommandType.Text;
                        oCmd.BindByName = true;
                        oCmd.InitialLONGFetchSize = -1;
                        ConfigureCommand(oCmd);
                        if (m_oCachedConnection != null && m_oCachedConnection.DbTransaction != null)
                        {
                            oCmd.Transaction = m_oCachedConnection.DbTransaction;
                        }
                        getParameters(oCmd);

                        if (m_alParams.Count > 0)
                        {
                            oCmd.Prepare();
                        }

                        CQueryLog oQueryLog = m_bLogActive ? new CQueryLog() : null;
                        iRows = oCmd.ExecuteNonQuery();

                        if (bGetOutputParameters)
                        {
                            getOutputParameters(oCmd);
                        }

                    }
                    catch (OracleException oradbEx)
                    {
                        if (m_bEnabledMessageInfo)
                            oCn_InfoMessage(oradbEx.Message + " in sql Query: " + sQuery);
                        ThrowException(oradbEx);
                    }
                    catch (Exception ex)
                    {
                        if (m_bEnabledMessageInfo)
                            oCn_InfoMessage(ex.Message + " in sql Query: " + sQuery);
                        throw new ProviderException(ex.Message, ex);
                    }
                    finally
                    {
                        DisposeCommand(oCmd);
                        oCmd = null;

                        if (m_alParams != null)
                            m_alParams.Clear();

                        // The connection is closed explicitly before the using block disposes it.
                        if (oConnection != null && oConnection.State == ConnectionState.Open)
                        {
                            oConnection.Close();
                        }

                        CChrono.Stop(CChrono.prefixDB);
                    }
                }
                return iRows;
            }
        }

        /// <summary />
        public void ExecuteBlobUpdateQuery(string sTableName, string sPKColumnName, string sBlobColumnName, string sId, string sPath)
        {
            OracleCommand oCmd = null;
            CConnection<OracleConnection> oConnection = null;
            CQueryLog oQueryLog = null;

            // This text is an SQL comment used only for logging and error messages; the real
            // statements are built in ExecuteBlobUpdateQuery_AuxOracle.
            string sSql = string.Format("-- ExecuteBlobUpdateQuery (with shunking): update {0} set {1} = :buffer where {2} = {3}", sTableName, sBlobColumnName, sPKColumnName, sId);
            bool bInternalTransaction = false;
            try
            {
                CChrono.Start(CChrono.prefixDB);

                oCmd = new OracleCommand();
                // The chunked write selects the row FOR UPDATE and needs a transaction. If none is
                // open, one is started here, and this method commits or rolls it back.
                if (!InTransaction)
                {
                    BeginTransaction(true);
                    bInternalTransaction = true;
                }

                oConnection = Connect(ref m_oCachedConnection);

                oCmd.CommandText = ReplaceQueryParameters(sSql, m_alParams);
                oCmd.Connection = oConnection.Connection;
                oCmd.CommandType = CommandType.Text;
                oCmd.BindByName = true;
                oCmd.InitialLONGFetchSize = -1;
                ConfigureCommand(oCmd);
                if (m_oCachedConnection != null && m_oCachedConnection.DbTransaction != null)
                {
                    oCmd.Transaction = m_oCachedConnection.DbTransaction;
                }
                // The auxiliary method binds its own :criteria parameter, so parameters left in
                // m_alParams are refused. The finally block clears them anyway.
                if (m_alParams.Count > 0)
                {
                    throw new ProviderException("ExecuteBlobUpdateQuery invoke cannot has parameters.");
                }

                oQueryLog = m_bLogActive ? new CQueryLog() : null;
                // Runs the count, the reset and the chunked write on oCmd, all inside the
                // transaction.
                ExecuteBlobUpdateQuery_AuxOracle(oCmd, sTableName, sPKColumnName, sBlobColumnName, sId, sPath);
                if (m_bLogActive)
                {
                    CDALogUtil.LogExecuteQuery(sSql, this, oQueryLog, oConnection.TransactionQueriesLog);
                }

                // Commit releases the connection through UnregisterConnectionFromCache.
                if (bInternalTransaction)
                    Commit();
            }
            catch (OracleException oradbEx)
            {
                if (m_bLogActive && oQueryLog != null)
                    CDALogUtil.LogError(sSql, this, oQueryLog, oradbEx, oConnection.TransactionQueriesLog);
                if (bInternalTransaction)
                    Rollback();
                if (m_bEnabledMessageInfo)
                    oCn_InfoMessage(oradbEx.Message + " in sql Query: " + sSql);
                ThrowException(oradbEx);
            }
            catch (Exception ex)
            {
                if (m_bLogActive && oQueryLog != null)
                    CDALogUtil.LogError(sSql, this, oQueryLog, ex, oConnection.TransactionQueriesLog);
                if (bInternalTransaction)
                    Rollback();
                if (m_bEnabledMessageInfo)
                    oCn_InfoMessage(ex.Message + " in sql Query: " + sSql);
                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                // With an internal transaction, Commit or Rollback has already released the
                // connection. Disconnect is called only when the caller's transaction was joined,
                // and in that case it keeps the connection open.
                if (!bInternalTransaction)
                {
                    Disconnect(oConnection);
                    oConnection = null;
                }
                DisposeCommand(oCmd);
                oCmd = null;

                if (m_alParams != null)
                    m_alParams.Clear();

                CChrono.Stop(CChrono.prefixDB);
            }
        }

        /// <summary />
        public void ExecuteBlobUpdateQuery(string sTableName, string sPKColumnName, string sBlobColumnName, string sId, Stream byteStream)
        {
            OracleCommand oCmd = null;
            CConnection<OracleConnection> oConnection = null;
            CQueryLog oQueryLog = null;

            // Same flow as the file-path overload; only the source of the bytes differs.
            string sSql = string.Format("-- ExecuteBlobUpdateQuery (with shunking): update {0} set {1} = :buffer where {2} = {3}", sTableName, sBlobColumnName, sPKColumnName, sId);
            bool bInternalTransaction = false;
            try
            {
                CChrono.Start(CChrono.prefixDB);

                oCmd = new OracleCommand();
                if (!InTransaction)
                {
                    BeginTransaction(true);
                    bInternalTransaction = true;
                }

                oConnection = Connect(ref m_oCachedConnection);

                oCmd.CommandText = ReplaceQueryParameters(sSql, m_alParams);
                oCmd.Connection = oConnection.Connection;
                oCmd.CommandType = CommandType.Text;
                oCmd.BindByName = true;
                oCmd.InitialLONGFetchSize = -1;
                ConfigureCommand(oCmd);
                if (m_oCachedConnection != null && m_oCachedConnection.DbTransaction != null)
                {
                    oCmd.Transaction = m_oCachedConnection.DbTransaction;
                }
                if (m_alParams.Count > 0)
                {
                    throw new ProviderException("ExecuteBlobUpdateQuery invoke cannot has parameters.");
                }

                oQueryLog = m_bLogActive ? new CQueryLog() : null;
                ExecuteBlobUpdateQuery_AuxOracle(oCmd, sTableName, sPKColumnName, sBlobColumnName, sId, byteStream);
                if (m_bLogActive)
                {
                    CDALogUtil.LogExecuteQuery(sSql, this, oQueryLog, oConnection.TransactionQueriesLog);
                }

                if (bInternalTransaction)
                    Commit();
            }
            catch (OracleException oradbEx)
            {
                if (m_bLogActive && oQueryLog != null)
                    CDALogUtil.LogError(sSql, this, oQueryLog, oradbEx, oConnection.TransactionQueriesLog);
                if (bInternalTransaction)
                    Rollback();
                if (m_bEnabledMessageInfo)
                    oCn_InfoMessage(oradbEx.Message + " in sql Query: " + sSql);
                ThrowException(oradbEx);
            }
            catch (Exception ex)
            {
                if (m_bLogActive && oQueryLog != null)
                    CDALogUtil.LogError(sSql, this, oQueryLog, ex, oConnection.TransactionQueriesLog);
                if (bInternalTransaction)
                    Rollback();
                if (m_bEnabledMessageInfo)
                    oCn_InfoMessage(ex.Message + " in sql Query: " + sSql);
                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                if (!bInternalTransaction)
                {
                    Disconnect(oConnection);
                    oConnection = null;
                }
                DisposeCommand(oCmd);
                oCmd = null;

                if (m_alParams != null)
                    m_alParams.Clear();

                CChrono.Stop(CChrono.prefixDB);
            }
        }

        private void ExecuteBlobUpdateQuery_AuxOracle(OracleCommand oCmd, string sTableName, string sPKColumnName, string sBlobColumnName, string sId, string sPath)
        {
            // Both the provider-level transaction and the command's own Transaction must be set,
            // because SELECT ... FOR UPDATE holds the row lock until that transaction ends.
            if (!InTransaction || oCmd.Transaction == null)
            {
                throw new ProviderException("Error in ExecuteBlobUpdateQuery: Update is being executed without transaction");
            }

            if (!File.Exists(sPath))
            {
                throw new ProviderException(string.Format("Error in ExecuteBlobUpdateQuery: File does not exists ({0})", sPath));
            }

            string sSql;

            // Verifico existencia del registro
            sSql = "select count(*) from " + sTableName + @" where " + sPKColumnName + @" = @criteria";
            // One :criteria parameter is bound once and reused by the count, the reset UPDATE and
            // the SELECT FOR UPDATE, which all use the same @criteria marker.
            List<IParameter> oParameters = new List<IParameter>();
            // The key is bound as NVarChar with size 4001, whatever the type of the key column.
            oParameters.Add(new COracleParameter("@criteria", EDataType.NVarChar, 4001, sId));
            oCmd.Parameters.Add(ConvertParameterToOracleParameter((COracleParameter)oParameters[0]));
            oCmd.CommandText = ReplaceQueryParameters(sSql, oParameters);
            int nCount = Convert.ToInt32(oCmd.ExecuteScalar());
            // Exactly one row must match. Zero rows and more than one row both raise
            // ProviderException, and the assert covers a negative count.
            if (nCount != 1)
            {
                if (nCount == 0)
                {
                    throw new ProviderException(string.Format("Error in ExecuteBlobUpdateQuery: Row does not exists (TableName: '{0}', PKColumnName: '{1}', Id: {2})", sTableName, sPKColumnName, sId));
                }
                else if (nCount > 1)
                {
                    throw new ProviderException(string.Format("Error in ExecuteBlobUpdateQuery: Filter return more than one row (#Rows: {3}, TableName: '{0}', PKColumnName: '{1}', Id: {2})", sTableName, sPKColumnName, sId, nCount));
                }
                else
                {
                    Trace.Assert(false);
                }
            }

            // Limpio el Blob
            sSql = "update " + sTableName + @" set " + sBlobColumnName + @" = to_blob(hextoraw('00')) where " + sPKColumnName + @" = @criteria ";
            // Sets the BLOB to a single zero byte, so the column holds a non-empty locator that
            // can be written to; a NULL column would give no locator.
            oCmd.CommandText = ReplaceQueryParameters(sSql, oParameters);
            nCount = oCmd.ExecuteNonQuery();

            // Objeto a leer y memoria
            sSql = "select " + sBlobColumnName + @" from " + sTableName + @" where " + sPKColumnName + @" = @criteria  FOR UPDATE";

            // FOR UPDATE locks the row and returns a writable locator for the BLOB.
            oCmd.CommandText = ReplaceQueryParameters(sSql, oParameters);
            using (OracleDataReader oReader = oCmd.ExecuteReader())
            {
                if (oReader.Read())
                {
                    Trace.Assert(oReader.FieldCount == 1);
                    using (OracleBlob oBlob = oReader.GetOracleBlob(0))
                    {
                        // The assert relies on the one-byte value written by the reset UPDATE.
                        Trace.Assert(oBlob != OracleBlob.Null && oBlob.Length > 0);
                        long nPosition = 0;

                        // Inicio de escritura por partes
                        oBlob.BeginChunkWrite();
                        using (FileStream oStream = new FileStream(sPath, FileMode.Open, FileAccess.Read))
                        {
                            // The encoding matters only for character reads; Read into a byte
                            // array copies the file's raw bytes.
                            using (BinaryReader oBReader = new BinaryReader(oStream, Encoding.Default))
                            {
                                int nReadBytes = 0;

                                // The buffer is the largest multiple of the LOB's optimum chunk
                                // size that does not exceed 1,000,000 bytes. With an 8132-byte
                                // chunk, 1000000 / 8132 = 122, so the buffer is 122 × 8132 =
                                // 992104 bytes.
                                int nBufferSize = Convert.ToInt32(Math.Floor((double)(1000000 / oBlob.OptimumChunkSize)) * oBlob.OptimumChunkSize);
                                byte[] arrBytes = new byte[nBufferSize];
                                // Writes start at offset 0, overwriting the placeholder byte, and
                                // nPosition counts the bytes written.
                                while ((nReadBytes = oBReader.Read(arrBytes, 0, nBufferSize)) > 0)
                                {
                                    oBlob.Write(arrBytes, 0, nReadBytes);
                                    nPosition += nReadBytes;
                                }
                            }
                        }
                        // Terminación de escritura por partes
                        oBlob.EndChunkWrite();

                        // Borrando registros adicionales en LOB
                        oBlob.SetLength(nPosition);
                        // SetLength just above trims the LOB to exactly the bytes written, which
                        // for an empty file leaves an empty LOB with the placeholder removed.
                        // Flush then sends the buffered chunk writes.
                        oBlob.Flush();
                    }

                    // The key filter is expected to return a single row, as the count already
                    // checked.
                    Trace.Assert(!oReader.Read());
                }
                else
                {
                    // Reached if the row disappeared between the count and the SELECT FOR UPDATE.
                    throw new ProviderException(string.Format("Error in ExecuteBlobUpdateQuery: No row returned ({0})", oCmd.CommandText));
                }
            }
        }

        private void ExecuteBlobUpdateQuery_AuxOracle(OracleCommand oCmd, string sTableName, string sPKColumnName, string sBlobColumnName, string sId, Stream byteStream)
        {
            // Same three statements as the file overload, but with no file check; the bytes come
            // from the caller's stream.
            if (!InTransaction || oCmd.Transaction == null)
            {
                throw new ProviderException("Error in ExecuteBlobUpdateQuery: Update is being executed without transaction");
            }

            string sSql;

            // Verifico existencia del registro
            sSql = "select count(*) from " + sTableName + @" where " + sPKColumnName + @" = @criteria";
            List<IParameter> oParameters = new List<IParameter>();
            oParameters.Add(new COracleParameter("@criteria", EDataType.NVarChar, 4001, sId));
            oCmd.Parameters.Add(ConvertParameterToOracleParameter((COracleParameter)oParameters[0]));
            oCmd.CommandText = ReplaceQueryParameters(sSql, oParameters);
            int nCount = Convert.ToInt32(oCmd.ExecuteScalar());
            if (nCount != 1)
            {
                if (nCount == 0)
                {
                    throw new ProviderException(string.Format("Error in ExecuteBlobUpdateQuery: Row does not exists (TableName: '{0}', PKColumnName: '{1}', Id: {2})", sTableName, sPKColumnName, sId));
                }
                else if (nCount > 1)
                {
                    throw new ProviderException(string.Format("Error in ExecuteBlobUpdateQuery: Filter return more than one row (#Rows: {3}, TableName: '{0}', PKColumnName: '{1}', Id: {2})", sTableName, sPKColumnName, sId, nCount));
                }
                else
                {
                    Trace.Assert(false);
                }
            }

            // Limpio el Blob
            sSql = "update " + sTableName + @" set " + sBlobColumnName + @" = to_blob(hextoraw('00')) where " + sPKColumnName + @" = @criteria ";
            oCmd.CommandText = ReplaceQueryParameters(sSql, oParameters);
            nCount = oCmd.ExecuteNonQuery();

            // Objeto a leer y memoria
            sSql = "select " + sBlobColumnName + @" from " + sTableName + @" where " + sPKColumnName + @" = @criteria  FOR UPDATE";

            oCmd.CommandText = ReplaceQueryParameters(sSql, oParameters);
            using (OracleDataReader oReader = oCmd.ExecuteReader())
            {
                if (oReader.Read())
                {
                    Trace.Assert(oReader.FieldCount == 1);
                    using (OracleBlob oBlob = oReader.GetOracleBlob(0))
                    {
                        Trace.Assert(oBlob != OracleBlob.Null && oBlob.Length > 0);
                        long nPosition = 0;


                        // Inicio de escritura por partes
                        oBlob.BeginChunkWrite();
                        // Disposing the BinaryReader also closes byteStream, so the caller cannot
                        // use the stream afterwards. BigEndianUnicode has no effect on the raw
                        // byte reads.
                        using (BinaryReader oBReader = new BinaryReader(byteStream, Encoding.BigEndianUnicode))
                        {
                            int nReadBytes = 0;

                            int nBufferSize = Convert.ToInt32(Math.Floor((double)(1000000 / oBlob.OptimumChunkSize)) * oBlob.OptimumChunkSize);
                            byte[] arrBytes = new byte[nBufferSize];
                            // Reads from the stream's current position to its end, so a stream
                            // already read to the end yields an empty BLOB.
                            while ((nReadBytes = oBReader.Read(arrBytes, 0, nBufferSize)) > 0)
                            {
                                oBlob.Write(arrBytes, 0, nReadBytes);
                                nPosition += nReadBytes;
                            }
                        }
                        // Terminación de escritura por partes
                        oBlob.EndChunkWrite();

                        // Borrando registros adicionales en LOB
                        oBlob.SetLength(nPosition);
                        oBlob.Flush();
                    }

                    Trace.Assert(!oReader.Read());
                }
                else
                {
                    throw new ProviderException(string.Format("Error in ExecuteBlobUpdateQuery: No row returned ({0})", oCmd.CommandText));
                }
            }
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public DataSet RunQueryForUpdate(string sQuery, string tableName)
        {
            using (((DiagnosticEvent)new DBTime()).Define("Sql", sQuery))
            {
                CConnection<OracleConnection> oConnection = null;
                OracleCommand oCmd = null;
                OracleDataAdapter oDA = null;
                CQueryLog oQueryLog = null;
                // Always true here, so the schema is loaded on every call; when the table already
                // exists in m_dsUpdate, FillSchema merges into it.
                bool bIsFirstUpdate = true;

                // m_dsUpdate and m_htDataAdapterUpdate persist across calls, so several tables can
                // be loaded before one Update. Adapter keys ignore case, so CUSTOMERS and
                // Customers share an entry.
                if (m_dsUpdate == null)
                    m_dsUpdate = new DataSet();
                if (m_htDataAdapterUpdate == null)
                    m_htDataAdapterUpdate = new Dictionary<string, OracleDataAdapter>(StringComparer.OrdinalIgnoreCase);

                try
                {
                    CChrono.Start(CChrono.prefixDB);
                    oConnection = Connect(ref m_oCachedConnection);
                    oCmd = new OracleCommand();
                    oDA = new OracleDataAdapter();
                    oCmd.Connection = oConnection.Connection;
                    oCmd.CommandText = ReplaceQueryParameters(sQuery, m_alParams);
                    oCmd.CommandType = CommandType.Text;
                    oCmd.BindByName = true;
                    oCmd.InitialLONGFetchSize = -1;
                    if (m_oCachedConnection != null && m_oCachedConnection.DbTransaction != null)
                    {
                        oCmd.Transaction = m_oCachedConnection.DbTransaction;
                    }
                    getParameters(oCmd);
                    // The adapter keeps this command as its SelectCommand and is stored for
                    // Update, which installs or supplements the modifying commands.
                    oDA.SelectCommand = oCmd;
                    oDA.SelectCommand.Connection = oConnection.Connection;
                    if (bIsFirstUpdate)
                    {
                        SaveOldColumnState(m_dsUpdate.Tables[tableName]);
                        oDA.FillSchema(m_dsUpdate, SchemaType.Mapped, tableName);
                        RestoreOldColumnState(m_dsUpdate.Tables[tableName]);
                    }
                    oQueryLog = m_bLogActive ? new CQueryLog() : null;
                    Fill(m_dsUpdate, oCmd, tableName);
                    if (m_bLogActive)
                    {
                        CDALogUtil.LogResultSet(m_dsUpdate, tableName, sQuery, this, oQueryLog, oConnection.TransactionQueriesLog);
                    }
                    if (bIsFirstUpdate)
                        SetAdditionalSchemaProperties(m_dsUpdate, tableName, oConnection, m_oCachedConnection != null ? m_oCachedConnection.DbTransaction : null);
                    // Registers the adapter under the table name, replacing any entry already
                    // there for that table.
                    m_htDataAdapterUpdate[tableName] = oDA;
                }
                catch (Exception ex)
                {
                    if (m_bLogActive && oQueryLog != null)
                        CDALogUtil.LogError(sQuery, this, oQueryLog, ex, oConnection.TransactionQueriesLog);
                    throw new ProviderException(ex.Message, ex);
                }
                finally
                {
                    // The command stays with the adapter for a later Update, so it is not
                    // disposed. Only its connection is detached; the Update overloads reattach the
                    // transaction's connection through SetAdapterConnection.
                    if (oCmd != null)
                        oCmd.Connection = null;

                    if (m_alParams != null)
                        m_alParams.Clear();

                    Disconnect(oConnection);
                    oConnection = null;

                    CChrono.Stop(CChrono.prefixDB);
                }
                return m_dsUpdate;
            }
        }

        /// <summary>
        /// Check if the row exist in the table
        /// </summary>
        /// <param name="sTableName"></param>
        /// <param name="sKey"></param>
        /// <param name="oValue"></param>
        /// <returns></returns>
        public bool CheckIfExists(string sTableName, string sKey, object oValue)
        {
            StringBuilder sQuery = new StringBuilder();
            // ROWNUM=1 stops at the first match, so the scalar is 1 when a row exists and null
            // when none does. sTableName and sKey are inserted as text; only the value is bound.
            sQuery.AppendFormat("SELECT 1 FROM {0} WHERE {1} = @key AND ROWNUM=1", sTableName, sKey);
            // AddParameter infers the bind type from the value's runtime type.
            AddParameter("@key", oValue);
            return (RunQueryScalar(sQuery.ToString()) != null);
        }

        /// <summary>
        /// Updates all data in the dataset
        /// </summary>
        public void Update()
        {
            Update(true);
        }

        /// <summary>
        /// Updates all data in the dataset
        /// </summary>
        /// <param name="bFinalUpdate">Indica si debe dejar libre los datos del update después de realizarlo</param>
        public void Update(bool bFinalUpdate)
        {
            // Needs at least one table loaded through RunQueryForUpdate.
            if (m_htDataAdapterUpdate == null || m_htDataAdapterUpdate.Count == 0 || m_dsUpdate == null)
                throw new ProviderException("Update not allowed");

            CChrono.Start(CChrono.prefixDB);
            bool bOK = false;
            bool bInternalTransaction = false;
            try
            {
                // Empty strings in added or modified rows become a single space before writing;
                // see ConvertEmptyStringsToNulls.
                ConvertEmptyStringsToNulls(m_dsUpdate);

                // All tables are written in one transaction. An existing transaction is joined;
                // otherwise a private one is opened here and committed or rolled back at the end.
                if (!InTransaction)
                {
                    BeginTransaction(true);
                    bInternalTransaction = true;
                }

                // The keys are copied first, because each Update call may remove entries from the
                // dictionary while it is being iterated.
                List<string> oListKeys = new List<string>(m_htDataAdapterUpdate.Keys);
                foreach (string s in oListKeys)
                {
                    // Uses the refreshing overload with bFinalUpdate false. Each table must
                    // therefore have a single-column primary key, and its adapter stays registered
                    // until this method's finally block.
                    Update(s, false, true);
                }

                if (bInternalTransaction)
                    Commit();
                bOK = true;
            }
            catch (Exception ex)
            {
                if (m_bEnabledMessageInfo)
                    oCn_InfoMessage(ex.Message + " in Update");
                if (bInternalTransaction)
                    Rollback();
                throw;
            }
            finally
            {
                // After a final update or any failure, all adapters and the DataSet are dropped.
                // With bFinalUpdate false and success, they stay for another Update.
                if (bFinalUpdate || !bOK)
                {
                    if (m_htDataAdapterUpdate != null)
                    {
                        m_htDataAdapterUpdate.Clear();
                        m_htDataAdapterUpdate = null;
                    }
                    if (m_dsUpdate != null)
                    {
                        m_dsUpdate.Dispose();
                        m_dsUpdate = null;
                    }
                }
            }
            CChrono.Stop(CChrono.prefixDB);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="tableName"></param>
        public void Update(string tableName)
        {
            Update(tableName, true);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="bFinalUpdate"></param>
        public void Update(string tableName, bool bFinalUpdate)
        {
            // CurrentRows writes all pending changes of the table.
            Update(tableName, bFinalUpdate, System.Data.DataViewRowState.CurrentRows);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="eRowState"></param>
        public void Update(string tableName, DataViewRowState eRowState)
        {
            Update(tableName, true, eRowState);
        }
        
        /// <summary>
        /// Update data in the dataset
        /// </summary>
        /// <param name="tableName">Table name to update</param>
        /// <param name="bFinalUpdate">Indica si debe dejar libre los datos del update después de realizarlo</param>
        /// <param name="eRowState">Estado de los registros a los que se les debe hacer el Update</param>
        public void Update(string tableName, bool bFinalUpdate, DataViewRowState eRowState)
        {
            // Se hace este control para evitar que los BA_Script que no tienen datos generen errores de Bulk Copy.
            if (eRowState == DataViewRowState.None || eRowState == DataViewRowState.Unchanged)
                return;

            // The table must have been loaded through RunQueryForUpdate; the None and Unchanged
            // row states have already returned without doing anything.
            if (m_htDataAdapterUpdate == null || m_htDataAdapterUpdate.Count == 0 || m_dsUpdate == null || !m_htDataAdapterUpdate.ContainsKey(tableName))
                throw new ProviderException("Update not allowed");

            bool bOK = false;
            bool bInternalTransaction = false;
            CConnection<OracleConnection> oConnection = null;
            OracleDataAdapter oDA = null;
            OracleCommandBuilder oCB = null;

            CChrono.Start(CChrono.prefixDB);
            try
            {
                ConvertEmptyStringsToNulls(m_dsUpdate);

                if (!InTransaction)
                {
                    BeginTransaction(true);
                    bInternalTransaction = true;
                }

                // Inside the transaction, this returns the cached connection, which is why
                // m_oCachedConnection.DbConnection can be used below.
                oConnection = Connect(ref m_oCachedConnection);
                oDA = m_htDataAdapterUpdate[tableName];
                DataTable dtTable = m_dsUpdate.Tables[tableName];

                //Only if the table has a PK
                if (dtTable.PrimaryKey.Length>0)
                {
                    // With a primary key, explicit commands are generated by GlobalDataAdapter
                    // from the table and its first key column, and getCommands installs them on
                    // the adapter.
                    ProviderAdapter oPA = GlobalDataAdapter.CreateDataAdapter(new GlobalDataAdapter.sConfigurationTable(dtTable, dtTable.PrimaryKey[0].ColumnName, string.Empty), true, true);
                    getCommands(oDA, m_oCachedConnection.DbConnection, oPA);
                }
                               
                // The command builder fills in any commands the adapter still lacks. For a table
                // without a primary key, that means all of the modifying commands.
                oCB = new OracleCommandBuilder(oDA);
                // Every adapter command gets the transaction's connection and transaction.
                SetAdapterConnection(oDA, m_oCachedConnection.DbConnection, m_oCachedConnection.DbTransaction);

                // CurrentRows writes the whole table; any other state writes only the rows
                // selected for it, so Added writes only new rows.
                if (eRowState == DataViewRowState.CurrentRows)
                {
                    oDA.Update(m_dsUpdate, tableName);
                }
                else
                {
                    oDA.Update(m_dsUpdate.Tables[tableName].Select(null, null, eRowState));
                }

                if (bInternalTransaction)
                    Commit();
                bOK = true;
            }
            catch (Exception ex)
            {
                if (m_bEnabledMessageInfo)
                    oCn_InfoMessage(ex.Message + " in Update");
                if (bInternalTransaction)
                    Rollback();
                throw;
            }
            finally
            {
                // The connection is released here only when an outer transaction was joined; a
                // private transaction has already released it on Commit or Rollback.
                if (!bInternalTransaction)
                {
                    Disconnect(oConnection);
                    oConnection = null;
                }

                // Free (dispose) the command builder
                if (bFinalUpdate || !bOK)
                {
                    // On success, only this table's adapter is unregistered. On failure, every
                    // registered adapter is dropped so nothing stale is reused. The DataSet is
                    // disposed once no adapter remains.
                    if (bOK)
                    {
                        m_htDataAdapterUpdate.Remove(tableName);
                    }
                    else
                    {
                        m_htDataAdapterUpdate.Clear();
                    }

                    DisposeCommandBuilder(oCB);
                    oCB = null;
                    
                    DisposeDataAdapter(oDA);
                    oDA = null;

                    if (m_htDataAdapterUpdate.Count == 0)
                    {
                        m_htDataAdapterUpdate = null;

                        m_dsUpdate.Dispose();
                        m_dsUpdate = null;
                    }
                }

                CChrono.Stop(CChrono.prefixDB);
            }
        }

        /// <summary>
        /// Pregunta por el estados de los registros
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="bFinalUpdate"></param>
        /// <param name="bDataRefresh">Indica si se deben refrescar los datos después del Update</param>
        public void Update(string tableName, bool bFinalUpdate, bool bDataRefresh)
        {
            // With bDataRefresh, rows are written through generated commands and each inserted or
            // updated row is read back by OracleRowUpdated. Without it, this is the plain
            // Update(tableName, bFinalUpdate).
            if (bDataRefresh)
            {
                if (m_htDataAdapterUpdate == null || m_htDataAdapterUpdate.Count == 0 || m_dsUpdate == null || !m_htDataAdapterUpdate.ContainsKey(tableName))
                    throw new ProviderException("Update not allowed");

                CChrono.Start(CChrono.prefixDB);
                bool bOK = false;
                bool bInternalTransaction = false;
                CConnection<OracleConnection> oConnection = null;
                OracleDataAdapter oDA = null;
                try
                {
                    ConvertEmptyStringsToNulls(m_dsUpdate);

                    if (!InTransaction)
                    {
                        BeginTransaction(true);
                        bInternalTransaction = true;
                    }

                    oConnection = Connect(ref m_oCachedConnection);
                    oDA = m_htDataAdapterUpdate[tableName];
                    DataTable dtTable = m_dsUpdate.Tables[tableName];
                    // Refresh needs exactly one primary key column, because OracleRowUpdated reads
                    // the row back through the select command's first parameter.
                    if (dtTable.PrimaryKey == null || dtTable.PrimaryKey.Length == 0)
                        throw new ProviderException(string.Format("Table {0} doesn't have primary key.", dtTable.TableName));
                    if (dtTable.PrimaryKey != null && dtTable.PrimaryKey.Length > 1)
                        throw new ProviderException(string.Format("Primary key with multiple columns (table {0}) are not supported.", dtTable.TableName));

                    ProviderAdapter oPA = GlobalDataAdapter.CreateDataAdapter(new GlobalDataAdapter.sConfigurationTable(dtTable, dtTable.PrimaryKey[0].ColumnName, string.Empty), true, true);

                    getCommands(oDA, m_oCachedConnection.DbConnection, oPA);
                    // Hooked after the commands are installed, so the handler reads from the new
                    // SelectCommand.
                    oDA.RowUpdated += new OracleRowUpdatedEventHandler(this.OracleRowUpdated);

                    SetAdapterConnection(oDA, m_oCachedConnection.DbConnection, m_oCachedConnection.DbTransaction);
                    // Constraint checking is switched off while the rows are written and read
                    // back, then set back to its previous value.
                    bool bEnforceConstraints = m_dsUpdate.EnforceConstraints;
                    m_dsUpdate.EnforceConstraints = false;
                    oDA.Update(m_dsUpdate, tableName);
                    m_dsUpdate.EnforceConstraints = bEnforceConstraints;

                    if (bInternalTransaction)
                        Commit();
                    bOK = true;
                }
                catch (Exception ex)
                {
                    if (m_bEnabledMessageInfo)
                        oCn_InfoMessage(ex.Message + " in Update");
                    if (bInternalTransaction)
                        Rollback();
                    throw;
                }
                finally
                {
                    if (!bInternalTransaction)
                    {
                        Disconnect(oConnection);
                        oConnection = null;
                    }

                    // Free (dispose) the command builder
                    if (bFinalUpdate || !bOK)
                    {
                        if (bOK)
                        {
                            m_htDataAdapterUpdate.Remove(tableName);
                        }
                        else
                        {
                            m_htDataAdapterUpdate.Clear();
                        }

                        DisposeDataAdapter(oDA);
                        oDA = null;

                        if (m_htDataAdapterUpdate.Count == 0)
                        {
                            m_htDataAdapterUpdate = null;

                            m_dsUpdate.Dispose();
                            m_dsUpdate = null;
                        }
                    }

                    CChrono.Stop(CChrono.prefixDB);
                }
            }
            else
            {
                Update(tableName, bFinalUpdate);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="oAdapter"></param>
        /// <param name="eRowState"></param>
        public void Update(string tableName, ProviderAdapter oAdapter, DataViewRowState eRowState)
        {
            Update(tableName, true, oAdapter, eRowState);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="bFinalUpdate"></param>
        /// <param name="oAdapter"></param>
        /// <param name="eRowState"></param>
        public void Update(string tableName, bool bFinalUpdate, ProviderAdapter oAdapter, DataViewRowState eRowState)
        {
            // Se hace este control para evitar que los BA_Script que no tienen datos generen errores de Bulk Copy.
            if (eRowState == DataViewRowState.None || eRowState == DataViewRowState.Unchanged)
                return;

            if (m_htDataAdapterUpdate == null || m_htDataAdapterUpdate.Count == 0 || m_dsUpdate == null || !m_htDataAdapterUpdate.ContainsKey(tableName))
                throw new ProviderException("Update not allowed");

            CChrono.Start(CChrono.prefixDB);
            bool bOK = false;
            bool bInternalTransaction = false;
            CConnection<OracleConnection> oConnection = null;
            OracleDataAdapter oDA = null;
            try
            {
                ConvertEmptyStringsToNulls(m_dsUpdate);

                if (!InTransaction)
                {
                    BeginTransaction(true);
                    bInternalTransaction = true;
                }

                oConnection = Connect(ref m_oCachedConnection);
                oDA = m_htDataAdapterUpdate[tableName];

                // Commands come from the caller's ProviderAdapter instead of being generated from
                // the table.
                getCommands(oDA, m_oCachedConnection.DbConnection, oAdapter);
                // The refresh handler runs for this overload too, so the adapter's SelectCommand
                // must take the row key as its first parameter.
                oDA.RowUpdated += new OracleRowUpdatedEventHandler(this.OracleRowUpdated);

                SetAdapterConnection(oDA, m_oCachedConnection.DbConnection, m_oCachedConnection.DbTransaction);
                if (eRowState == DataViewRowState.CurrentRows)
                {
                    oDA.Update(m_dsUpdate.Tables[tableName]);
                }
                else
                {
                    oDA.Update(m_dsUpdate.Tables[tableName].Select(null, null, eRowState));
                }

                if (bInternalTransaction)
                    Commit();
                bOK = true;
            }
            catch (Exception ex)
            {
                if (m_bEnabledMessageInfo)
                    oCn_InfoMessage(ex.Message + " in Update");
                if (bInternalTransaction)
                    Rollback();
                throw;
            }
            finally
            {
                if (!bInternalTransaction)
                {
                    Disconnect(oConnection);
                    oConnection = null;
                }

                // Free (dispose) the command builder
                if (bFinalUpdate || !bOK)
                {
                    if (bOK)
                    {
                        m_htDataAdapterUpdate.Remove(tableName);
                    }
                    else
                    {
                        m_htDataAdapterUpdate.Clear();
                    }

                    DisposeDataAdapter(oDA);
                    oDA = null;

                    if (m_htDataAdapterUpdate.Count == 0)
                    {
                        m_htDataAdapterUpdate = null;

                        m_dsUpdate.Dispose();
                        m_dsUpdate = null;
                    }
                }

                CChrono.Stop(CChrono.prefixDB);
            }
        }
              

        /// <summary>
        /// Allows to update a data set without the need of registering it before in the provider
        /// </summary>
        /// <param name="tableName">The table to update</param>
        /// <param name="dsUpdate">The dataset to update</param>
        /// <param name="oAdapter">The adapter with the commands</param>
        /// <param name="eRowState">The row state for wich to apply the commands</param>
        public void Update(string tableName, DataSet dsUpdate, ProviderAdapter oAdapter, DataViewRowState eRowState)
        {
            // Se hace este control para evitar que los BA_Script que no tienen datos generen errores de Bulk Copy.
            if (eRowState == DataViewRowState.None || eRowState == DataViewRowState.Unchanged)
                return;

            // Needs neither RunQueryForUpdate nor a registered adapter; the caller's DataSet and
            // adapter are used directly.
            if (oAdapter == null || dsUpdate == null)
                throw new ProviderException("Update not allowed");

            CChrono.Start(CChrono.prefixDB);
            bool bInternalTransaction = false;
            CConnection<OracleConnection> oConnection = null;
            OracleDataAdapter oDA = null;
            try
            {
                ConvertEmptyStringsToNulls(dsUpdate);

                if (!InTransaction)
                {
                    BeginTransaction(true);
                    bInternalTransaction = true;
                }

                oConnection = Connect(ref m_oCachedConnection);
                // A throwaway adapter is built here and always disposed in the finally block;
                // nothing is registered.
                oDA = new OracleDataAdapter();
                getCommands(oDA, m_oCachedConnection.DbConnection, oAdapter);
                oDA.RowUpdated += new OracleRowUpdatedEventHandler(this.OracleRowUpdated);
                SetAdapterConnection(oDA, m_oCachedConnection.DbConnection, m_oCachedConnection.DbTransaction);


                if (eRowState == DataViewRowState.CurrentRows)
                {
                    oDA.Update(dsUpdate.Tables[tableName]);
                }
                else
                {
                    oDA.Update(dsUpdate.Tables[tableName].Select(null, null, eRowState));
                }

                if (bInternalTransaction)
                    Commit();
            }
            catch (Exception ex)
            {
                if (m_bEnabledMessageInfo)
                    oCn_InfoMessage(ex.Message + " in Update");
                if (bInternalTransaction)
                    Rollback();
                throw;
            }
            finally
            {
                if (!bInternalTransaction)
                {
                    Disconnect(oConnection);
                    oConnection = null;
                }

                // Free (dispose) the command builder
                DisposeDataAdapter(oDA);
                oDA = null;
            }
            CChrono.Stop(CChrono.prefixDB);
        }

        private void SetIdentityColumnsSchema(DataSet ds, string sTableName)
        {
            // Only if is a table identity and has 1 pk column of int, long or decimal
            if (m_alParams != null)
                m_alParams.Clear();

            // Runs on the helper provider from SetAdditionalSchemaProperties. Its parameters were
            // cleared first, so only @sTableName is bound below.
            DataTable oDataTable = ds.Tables[sTableName];
            if (oDataTable != null)
            {
                // Only a single-column primary key of decimal, short, int or long that is not
                // already AutoIncrement qualifies.
                if ((oDataTable.PrimaryKey != null) && (oDataTable.PrimaryKey.Length == 1) && !oDataTable.PrimaryKey[0].AutoIncrement
                    && ((oDataTable.PrimaryKey[0].DataType == typeof(decimal)) || (oDataTable.PrimaryKey[0].DataType == typeof(short))
                    || (oDataTable.PrimaryKey[0].DataType == typeof(int)) || (oDataTable.PrimaryKey[0].DataType == typeof(long))))
                {

                    // Identity tables give new rows the client-side keys -1, -2, -3 and so on, so
                    // added rows have unique keys before the database assigns the real ones. The
                    // column is made read-only, and OracleRowUpdated later copies the stored value
                    // in.
                    if (CTablesIdentitiesCache.TableHasIdentity(DatabaseConfiguration, oDataTable.TableName))
                    {
                        DataColumn oPKColumn = oDataTable.PrimaryKey[0];
                        oPKColumn.AutoIncrement = true;
                        oPKColumn.AutoIncrementSeed = -1;
                        oPKColumn.AutoIncrementStep = -1;
                        oPKColumn.ReadOnly = true;
                    }
                    else
                    {
                        // For a table the identity cache does not know, user_tables is checked,
                        // and a table missing there raises ProviderException. A known table
                        // without an identity is left unchanged.
                        if (!CTablesIdentitiesCache.CacheContainsTable(DatabaseConfiguration, oDataTable.TableName))
                        {
                            AddParameter("@sTableName", EDataType.VarChar, 100, oDataTable.TableName);
                            if (Convert.ToInt32(RunQueryScalar("select count(*) from user_tables where table_name = upper(@sTableName)")) == 0)
                                throw new ProviderException(string.Format("Unable to found identity seed for table {0}", oDataTable.TableName));
                        }
                    }
                }
            }
            else
                throw new ProviderException(string.Format("Table {0} not found in query result", sTableName));
        }


        private void OracleRowUpdated(Object sender, OracleRowUpdatedEventArgs e)
        {
            // Runs after each row the adapter writes. Only successful inserts and updates are
            // refreshed; deletes are ignored.
            if (e.Errors == null)
            {
                if (e.StatementType == StatementType.Insert || e.StatementType == StatementType.Update)
                {
                    OracleCommand cmd = ((OracleDataAdapter)sender).SelectCommand;
                    // A new command, reusing the adapter's select text, connection and
                    // transaction, reads the just-written row back.
                    OracleCommand cmdReader = new OracleCommand(cmd.CommandText, cmd.Connection);
                    cmdReader.Transaction = cmd.Transaction;
                    bool bLoadByFirstParameter;
                    // The key is taken from the row when the first select parameter is a string,
                    // when the statement was an update, or when the table lacks a single
                    // AutoIncrement key. Only an insert into a table with a single AutoIncrement
                    // non-string key reads the key from the insert command's Out_Scope_Identity
                    // output.
                    if ((cmd.Parameters[0].DbType == DbType.String) || (cmd.Parameters[0].DbType == DbType.StringFixedLength) || (e.StatementType == StatementType.Update)) //Update = el identity column es autogenerado dentro del Batch
                        bLoadByFirstParameter = true;
                    else
                        bLoadByFirstParameter = !(e.Row.Table.PrimaryKey.Length == 1 && e.Row.Table.PrimaryKey[0].AutoIncrement);
                    if (bLoadByFirstParameter)
                    {
                        OracleParameter oParameter = cmd.Parameters[0];
                        cmdReader.Parameters.Add(oParameter.ParameterName, oParameter.OracleDbType, oParameter.Size);
                        // The value comes from the parameter's SourceColumn in the DataRow.
                        cmdReader.Parameters[0].Value = e.Row[oParameter.SourceColumn];
                    }
                    else
                    {
                        OracleParameter oParameter = cmd.Parameters[0];
                        OracleParameter oNewParameter = new OracleParameter(oParameter.ParameterName, oParameter.OracleDbType, oParameter.Size);
                        // The insert command must declare an Out_Scope_Identity parameter for this
                        // path.
                        oNewParameter.Value = e.Command.Parameters["Out_Scope_Identity"].Value;
                        cmdReader.Parameters.Add(oNewParameter);
                    }                    
                    
                    OracleDataReader dr = cmdReader.ExecuteReader();
                    // Only the first row returned is read, and its columns are matched to
                    // DataTable columns by name.
                    dr.Read();
                    DataColumnCollection dcc = e.Row.Table.Columns;

                    for (int fieldCount = 0, count = dr.FieldCount; fieldCount < count; fieldCount++)
                    {
                        DataColumn dc = dcc[dr.GetName(fieldCount)];
                        // Only differing values are copied. Read-only columns such as identity
                        // keys are unlocked for the assignment and then locked again.
                        if (!e.Row[dc].Equals(dr[fieldCount]))
                        {
                            if (dc.ReadOnly)
                            {
                                dc.ReadOnly = false;
                                e.Row[dc] = dr[fieldCount];
                                dc.ReadOnly = true;
                            }
                            else
                            {
                                e.Row[dc] = dr[fieldCount];
                            }
                        }
                    }
                    dr.Close();
                }
            }
        }

        /// <summary>
        /// Runs a query for update
        /// </summary>
        /// <param name="oDs">Dataset to fill</param>
        /// <param name="tableName">Table name</param>
        /// <param name="oAdapter">Adapter with the select command</param>
        /// <returns></returns>
        public DataSet RunQueryForUpdate(DataSet oDs, string tableName, ProviderAdapter oAdapter)
        {
            CConnection<OracleConnection> oConnection = null;
            OracleDataAdapter oDA = null;
            CQueryLog oQueryLog = null;
            // The schema is loaded only for a table the DataSet does not contain yet, so refilling
            // an existing table keeps its columns and key setup.
            bool fillSchema = !oDs.Tables.Contains(tableName);

            // The caller's DataSet becomes m_dsUpdate only if none is pending. Otherwise the rows
            // go into the pending DataSet, and that one is returned.
            if (m_dsUpdate == null)
                m_dsUpdate = oDs;

            if (m_htDataAdapterUpdate == null)
                m_htDataAdapterUpdate = new Dictionary<string, OracleDataAdapter>(StringComparer.OrdinalIgnoreCase);

            CChrono.Start(CChrono.prefixDB);
            try
            {
                oConnection = Connect(ref m_oCachedConnection);
                oDA = new OracleDataAdapter();
                // The select comes from the adapter's ProviderCommand with its own parameters, not
                // from m_alParams, although m_alParams is still cleared at the end.
                oDA.SelectCommand = ConvertCommandToOracleCommand(oAdapter.SelectCommand, oConnection);
                oDA.SelectCommand.Connection = oConnection.Connection;
                oDA.SelectCommand.BindByName = true;
                oDA.SelectCommand.InitialLONGFetchSize = -1;
                if (fillSchema)
                {
                    SaveOldColumnState(m_dsUpdate.Tables[tableName]);
                    oDA.FillSchema(m_dsUpdate, SchemaType.Mapped, tableName);
                    RestoreOldColumnState(m_dsUpdate.Tables[tableName]);
                }
                // Attaches the select command to the connection and to the transaction, if one is
                // open.
                SetAdapterConnection(oDA, oConnection, m_oCachedConnection != null ? m_oCachedConnection.DbTransaction : null);
                oQueryLog = m_bLogActive ? new CQueryLog() : null;
                Fill(m_dsUpdate, oDA.SelectCommand, tableName);
                if (m_bLogActive)
                {
                    CDALogUtil.LogResultSet(m_dsUpdate, tableName, oDA.SelectCommand.CommandText, this, oQueryLog, oConnection.TransactionQueriesLog);
                }
                if (fillSchema)
                    SetAdditionalSchemaProperties(m_dsUpdate, tableName, oConnection, m_oCachedConnection != null ? m_oCachedConnection.DbTransaction : null);
                m_htDataAdapterUpdate[tableName] = oDA;
            }
            catch (Exception ex)
            {
                if (m_bLogActive && oQueryLog != null)
                    CDALogUtil.LogError(oDA.SelectCommand.CommandText, this, oQueryLog, ex, oConnection.TransactionQueriesLog);
                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                // Detaches the connection from all adapter commands; the adapter stays registered
                // for a later Update.
                SetAdapterConnection(oDA, null, null);

                if (m_alParams != null)
                    m_alParams.Clear();

                Disconnect(oConnection);
                oConnection = null;
            }
            CChrono.Stop(CChrono.prefixDB);
            return m_dsUpdate;
        }

        /// <summary>
        /// Cancels pending update
        /// </summary>
        public void CancelUpdate()
        {
            if (m_htDataAdapterUpdate == null || m_htDataAdapterUpdate.Count == 0 || m_dsUpdate == null)
                throw new ProviderException("Cancel Update not allowed");

            try
            {
                // Each adapter's commands are disposed. The outer finally then drops the
                // dictionary and the DataSet even if a dispose fails.
                foreach (string strTableName in new List<string>(m_htDataAdapterUpdate.Keys))
                {
                    OracleDataAdapter oDataAdapter = m_htDataAdapterUpdate[strTableName];
                    try
                    {
                        DisposeDataAdapter(oDataAdapter);
                    }
                    finally
                    {
                        m_htDataAdapterUpdate[strTableName] = null;
                    }
                }
            }
            finally
            {
                m_htDataAdapterUpdate.Clear();
                m_htDataAdapterUpdate = null;

                m_dsUpdate.Dispose();
                m_dsUpdate = null;
            }
        }

        /// <summary>
        /// Runs a query that returns only one value
        /// </summary>
        /// <param name="sQuery">Query to run</param>
        /// <returns>Object</returns>
        public object RunQueryScalar(string sQuery)
        {
            using (((DiagnosticEvent)new DBTime()).Define("Sql", sQuery))
            {
                OracleCommand oCmd = null;
                CConnection<OracleConnection> oConnection = null;
                CQueryLog oQueryLog = null;

                object retValue = null;
                try
                {
                    CChrono.Start(CChrono.prefixDB);

                    oCmd = new OracleCommand();
                    oConnection = Connect(ref m_oCachedConnection);

                    oCmd.CommandText = ReplaceQueryParameters(sQuery, m_alParams);
                    oCmd.Connection = oConnection.Connection;
                    oCmd.CommandType = CommandType.Text;
                    oCmd.BindByName = true;
                    oCmd.InitialLONGFetchSize = -1;
                    ConfigureCommand(oCmd);
                    if (m_oCachedConnection != null && m_oCachedConnection.DbTransaction != null)
                    {
                        oCmd.Transaction = m_oCachedConnection.DbTransaction;
                    }
                    getParameters(oCmd);

                    if (m_alParams.Count > 0)
                    {
                        oCmd.Prepare();
                    }

                    oQueryLog = m_bLogActive ? new CQueryLog() : null;
                    // ExecuteScalar returns the first column of the first row, or null when there
                    // are no rows; CheckIfExists relies on this.
                    retValue = oCmd.ExecuteScalar();
                    if (m_bLogActive)
                    {
                        CDALogUtil.LogExecuteQuery(sQuery, this, oQueryLog, oConnection.TransactionQueriesLog);
                    }
                }
                catch (OracleException oradbEx)
                {
                    if (m_bLogActive && oQueryLog != null)
                        CDALogUtil.LogError(sQuery, this, oQueryLog, oradbEx, oConnection.TransactionQueriesLog);
                    ThrowException(oradbEx);
                }
                catch (Exception ex)
                {
                    if (m_bLogActive && oQueryLog != null)
                        CDALogUtil.LogError(sQuery, this, oQueryLog, ex, oConnection.TransactionQueriesLog);
                    throw new ProviderException(ex.Message, ex);
                }
                finally
                {
                    DisposeCommand(oCmd);
                    oCmd = null;

                    if (m_alParams != null)
                        m_alParams.Clear();

                    Disconnect(oConnection);
                    oConnection = null;

                    CChrono.Stop(CChrono.prefixDB);
                }
                return retValue;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="sPath"></param>
        public void RunBlobQueryScalar(string sQuery, string sPath)
        {
            OracleCommand oCmd = null;
            CConnection<OracleConnection> oConnection = null;
            CQueryLog oQueryLog = null;

            try
            {
                CChrono.Start(CChrono.prefixDB);

                oCmd = new OracleCommand();
                oConnection = Connect(ref m_oCachedConnection);

                oCmd.CommandText = ReplaceQueryParameters(sQuery, m_alParams);
                oCmd.Connection = oConnection.Connection;
                oCmd.CommandType = CommandType.Text;
                oCmd.BindByName = true;
                oCmd.InitialLONGFetchSize = -1;
                ConfigureCommand(oCmd);
                if (m_oCachedConnection != null && m_oCachedConnection.DbTransaction != null)
                {
                    oCmd.Transaction = m_oCachedConnection.DbTransaction;
                }
                getParameters(oCmd);

                if (m_alParams.Count > 0)
                {
                    oCmd.Prepare();
                }

                oQueryLog = m_bLogActive ? new CQueryLog() : null;
                // The query's single BLOB value is streamed by CDAUtil to the file at sPath;
                // nothing is returned.
                CDAUtil.SaveBlobQueryScalarToFile(oCmd, sPath, 819200);
                if (m_bLogActive)
                {
                    CDALogUtil.LogExecuteQuery(sQuery, this, oQueryLog, oConnection.TransactionQueriesLog);
                }
            }
            catch (OracleException oradbEx)
            {
                if (m_bLogActive && oQueryLog != null)
                    CDALogUtil.LogError(sQuery, this, oQueryLog, oradbEx, oConnection.TransactionQueriesLog);
                ThrowException(oradbEx);
            }
            catch (Exception ex)
            {
                if (m_bLogActive && oQueryLog != null)
                    CDALogUtil.LogError(sQuery, this, oQueryLog, ex, oConnection.TransactionQueriesLog);
                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                DisposeCommand(oCmd);
                oCmd = null;

                if (m_alParams != null)
                    m_alParams.Clear();

                Disconnect(oConnection);
                oConnection = null;

                CChrono.Stop(CChrono.prefixDB);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="oIdentityColumn"></param>
        /// <returns></returns>
        public int RunInsertIdentity(string sQuery, AppTableIdentity oIdentityColumn)
        {
            // Appends RETURNING col INTO ?. The '?' is bound by position to the Out_Scope_Identity
            // parameter added next, so it must be the last marker. For INSERT INTO T (A) VALUES
            // (@a) with one parameter pending, @a is index 0 and '?' is index 1, which becomes
            // :Out_Scope_Identity.
            string sAux = string.Format("{0} RETURNING {1} INTO ? ", sQuery, oIdentityColumn.ColumnName);
            // Registered as Output, so ExecuteQuery(..., true) copies its value into ldOutParams.
            AddParameter("Out_Scope_Identity", EDataType.Int, 4, 0, EParamDirection.Output);
            ExecuteQuery(sAux, true);

            // Read back from ldOutParams, which getOutputParameters has just refilled.
            return Convert.ToInt32(this.ldOutParams["Out_Scope_Identity"]);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="oIdentityColumn"></param>
        /// <param name="bExplicitKey"></param>
        /// <returns></returns>
        public int RunInsertIdentity(string sQuery, AppTableIdentity oIdentityColumn, bool bExplicitKey)
        {
            // With an explicit key, the statement runs as given and 0 is returned instead of an
            // identity.
            if (bExplicitKey)
            {
                RunQuery(sQuery);
                return 0;
            }
            else
            {
                return RunInsertIdentity(sQuery, oIdentityColumn);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="asVariablesNames"></param>
        /// <param name="aeVariablesTypes"></param>
        /// <param name="aiVariablesLengths"></param>
        /// <param name="asStatements"></param>
        /// <param name="abStatementInExec"></param>
        public void RunStatementBlock(string[] asVariablesNames, EDataType[] aeVariablesTypes, int[] aiVariablesLengths, string[] asStatements, bool[] abStatementInExec)
        {
            // Names and types must both be present or both be null, with equal lengths. Lengths
            // may be null, but when given they must match the number of names.
            if (((asVariablesNames == null) != (aeVariablesTypes == null)) || (aeVariablesTypes != null && asVariablesNames.Length != aeVariablesTypes.Length) || (aiVariablesLengths != null && asVariablesNames.Length != aiVariablesLengths.Length))
            {
                throw new ProviderException("Inconsistence between variables names and types.");
            }

            // Statements are required. The EXEC flags may be null, which means no statement is
            // wrapped.
            if (asStatements == null || (abStatementInExec != null && asStatements.Length != abStatementInExec.Length))
            {
                throw new ProviderException("Inconsistence between statements and EXEC statements flags.");
            }

            StringBuilder oSbVar = new StringBuilder();
            if (asVariablesNames != null)
            {
                for (int i = 0; i < asVariablesNames.Length; i++)
                {
                    // Each declaration is the name, the database type and, for types with a
                    // length, (n). For example, '@msg' with length 50 gives '@msg <type>(50); ',
                    // and the '@' is removed further down.
                    oSbVar.Append(string.Format("{0} {1}{2}; ", asVariablesNames[i], CDAUtil.GetDBType(aeVariablesTypes[i]), (CDAUtil.TypeHasLength(aeVariablesTypes[i])) ? "(" + aiVariablesLengths[i] + ")" : ""));
                }
            }

            StringBuilder oSbStatements = new StringBuilder();
            for (int i = 0; i < asStatements.Length; i++)
            {
                // Flagged statements run as dynamic SQL inside EXECUTE IMMEDIATE with their quotes
                // doubled, so a statement containing 'x' is embedded as ''x''. Other statements
                // are appended with a trailing semicolon.
                oSbStatements.Append((abStatementInExec != null && abStatementInExec[i]) ? "EXECUTE IMMEDIATE '" + asStatements[i].Replace("'", "''") + "'; \n" : asStatements[i] + "; \n");
            }

            string sSql = string.Format("DECLARE\n{0}\nBEGIN\n{1}\nEND;", oSbVar.ToString(), oSbStatements.ToString());
            if (asVariablesNames != null)
            {
                foreach (string sVariable in asVariablesNames)
                {
                    // Removes '@' from each declared name across the whole block, so declarations
                    // and uses agree as PL/SQL identifiers. The replacement is plain text, so '@n'
                    // also turns '@nTotal' into 'nTotal'.
                    sSql = sSql.Replace(sVariable, sVariable.Replace("@", ""));
                }
            }

            // Any parameters still pending in m_alParams are bound and then cleared by
            // ExecuteQuery.
            RunQuery(sSql);
        }


        /// <summary>
        /// Executes a stored procedure and stores the result in the dataset
        /// </summary>
        /// <param name="sProcName">Stored procedure name</param>
        /// <param name="sTableName">Table name</param>
        /// <param name="oDs">Dataset for the result</param>
        /// <param name="oracleRefCursorParameter"></param>
        /// <returns>Result of the stored procedure</returns>
        public DataSet RunProc(string sProcName, string sTableName, DataSet oDs, string oracleRefCursorParameter)
        {
            OracleCommand oCmd = null;
            CConnection<OracleConnection> oConnection = null;
            OracleDataAdapter oDA = null;
            CQueryLog oQueryLog = null;

            if (oDs == null)
                oDs = new DataSet();

            try
            {
                CChrono.Start(CChrono.prefixDB);

                oCmd = new OracleCommand();
                oDA = new OracleDataAdapter();
                oConnection = Connect(ref m_oCachedConnection);

                oCmd.CommandText = sProcName;
                oCmd.Connection = oConnection.Connection;
                // Unlike the text-query paths, BindByName is left at its default here, so ODP.NET
                // binds by position. The AddParameter order must match the procedure's signature,
                // and the ref cursor added below goes last.
                oCmd.CommandType = CommandType.StoredProcedure;
                ConfigureCommand(oCmd);
                if (m_oCachedConnection != null && m_oCachedConnection.DbTransaction != null)
                {
                    oCmd.Transaction = m_oCachedConnection.DbTransaction;
                }

                // Adds an output ref cursor with the given name before the parameters are
                // converted, so the rows it returns can be filled into sTableName.
                if (!string.IsNullOrWhiteSpace(oracleRefCursorParameter))
                {
                    this.AddRefCursorParameter(oracleRefCursorParameter, EParamDirection.Output);
                }

                getParameters(oCmd);

                oDA.SelectCommand = oCmd;

                oQueryLog = m_bLogActive ? new CQueryLog() : null;
                // Fill is done by the derived class; the ref cursor's rows end up in sTableName of
                // oDs.
                Fill(oDs, oCmd, sTableName);
                if (m_bLogActive)
                {
                    CDALogUtil.LogResultSet(oDs, sTableName, sProcName, this, oQueryLog, oConnection.TransactionQueriesLog);
                }
            }
            catch (Exception ex)
            {
                if (m_bLogActive && oQueryLog != null)
                    CDALogUtil.LogError(sProcName, this, oQueryLog, ex, oConnection.TransactionQueriesLog);
                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                DisposeCommand(oCmd);
                oCmd = null;

                DisposeDataAdapter(oDA);
                oDA = null;

                if (m_alParams != null)
                    m_alParams.Clear();

                Disconnect(oConnection);
                oConnection = null;

                CChrono.Stop(CChrono.prefixDB);
            }
            return oDs;
        }

        /// <summary>
        /// Executes a stored procedure and stores the result in the dataset
        /// </summary>
        /// <param name="sProcName">Stored procedure name</param>
        /// <param name="sTableName">Table name</param>
        /// <param name="oracleRefCursorParameter"></param>
        /// <returns>Result of the stored procedure</returns>
        public DataSet RunProc(string sProcName, string sTableName, string oracleRefCursorParameter)
        {
            return this.RunProc(sProcName, sTableName, null, oracleRefCursorParameter);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sProcName"></param>
        public void RunProc(string sProcName)
        {
            OracleCommand oCmd = null;
            CConnection<OracleConnection> oConnection = null;
            CQueryLog oQueryLog = null;

            try
            {
                CChrono.Start(CChrono.prefixDB);

                oCmd = new OracleCommand();
                oConnection = Connect(ref m_oCachedConnection);

                oCmd.CommandText = sProcName;
                oCmd.Connection = oConnection.Connection;
                oCmd.CommandType = CommandType.StoredProcedure;
                ConfigureCommand(oCmd);
                if (m_oCachedConnection != null && m_oCachedConnection.DbTransaction != null)
                {
                    oCmd.Transaction = m_oCachedConnection.DbTransaction;
                }
                getParameters(oCmd);

                if (m_alParams.Count > 0)
                {
                    oCmd.Prepare();
                }

                oQueryLog = m_bLogActive ? new CQueryLog() : null;
                oCmd.ExecuteNonQuery();
                if (m_bLogActive)
                {
                    CDALogUtil.LogExecuteQuery(sProcName, this, oQueryLog, oConnection.TransactionQueriesLog);
                }
                // Output parameters are always collected into ldOutParams after the call.
                getOutputParameters(oCmd);
            }
            catch (Exception ex)
            {
                if (m_bLogActive && oQueryLog != null)
                    CDALogUtil.LogError(sProcName, this, oQueryLog, ex, oConnection.TransactionQueriesLog);
                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                DisposeCommand(oCmd);
                oCmd = null;

                if (m_alParams != null)
                    m_alParams.Clear();

                Disconnect(oConnection);
                oConnection = null;

                CChrono.Stop(CChrono.prefixDB);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="procName"></param>
        /// <param name="dataset"></param>
        public void RunCustomTypesProc(string procName, DataSet dataset)
        {
            OracleCommand oCmd = null;
            CConnection<OracleConnection> oConnection = null;
            CQueryLog oQueryLog = null;

            try
            {
                CChrono.Start(CChrono.prefixDB);

                oCmd = new OracleCommand();
                oConnection = Connect(ref m_oCachedConnection);

                oCmd.CommandText = procName;
                oCmd.Connection = oConnection.Connection;
                oCmd.CommandType = CommandType.StoredProcedure;
                ConfigureCommand(oCmd);
                if (m_oCachedConnection != null && m_oCachedConnection.DbTransaction != null)
                {
                    oCmd.Transaction = m_oCachedConnection.DbTransaction;
                }
                getParameters(oCmd);


                //Parametro tipo array igual al Array Type en Oracle
                foreach (DataTable table in dataset.Tables)
                {

                    // Each DataTable with an 'attributeName' extended property is sent as a PL/SQL
                    // associative array named by that property, with the DataRow objects as its
                    // elements. Tables without the property are ignored.
                    object tableName = table.ExtendedProperties["attributeName"];
                    if (tableName != null)
                    {
                        OracleDbType oracleParamType = OracleDbType.RefCursor;
  
                        var oPar = new OracleParameter(System.Convert.ToString(tableName), oracleParamType, System.Data.ParameterDirection.Input);
                        oPar.CollectionType = OracleCollectionType.PLSQLAssociativeArray;
                        // Each array element is a DataRow, in table order.
                        oPar.Value = (from System.Data.DataRow dr in table.Rows
                                      select dr).ToArray();
                        oCmd.Parameters.Add(oPar);
                    }

                }

                // Prepare depends on m_alParams only, so array parameters on their own do not
                // trigger it.
                if (m_alParams.Count > 0)
                {
                    oCmd.Prepare();
                }

                oQueryLog = m_bLogActive ? new CQueryLog() : null;
                oCmd.ExecuteNonQuery();
                if (m_bLogActive)
                {
                    CDALogUtil.LogExecuteQuery(procName, this, oQueryLog, oConnection.TransactionQueriesLog);
                }
                getOutputParameters(oCmd);
            }
            catch (Exception ex)
            {
                if (m_bLogActive && oQueryLog != null)
                    CDALogUtil.LogError(procName, this, oQueryLog, ex, oConnection.TransactionQueriesLog);
                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                DisposeCommand(oCmd);
                oCmd = null;

                if (m_alParams != null)
                    m_alParams.Clear();

                Disconnect(oConnection);
                oConnection = null;

                CChrono.Stop(CChrono.prefixDB);
            }
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="procName"></param>
        /// <param name="dataset"></param>
        /// <param name="sTableName"></param>
        public DataSet RunCustomTypesProcWithResult(string procName, DataSet dataset, string sTableName)
        {
            OracleCommand oCmd = null;
            CConnection<OracleConnection> oConnection = null;
            CQueryLog oQueryLog = null;

            try
            {
                CChrono.Start(CChrono.prefixDB);

                oCmd = new OracleCommand();
                oConnection = Connect(ref m_oCachedConnection);

                oCmd.CommandText = procName;
                oCmd.Connection = oConnection.Connection;
                oCmd.CommandType = CommandType.StoredProcedure;
                ConfigureCommand(oCmd);
                if (m_oCachedConnection != null && m_oCachedConnection.DbTransaction != null)
                {
                    oCmd.Transaction = m_oCachedConnection.DbTransaction;
                }
                getParameters(oCmd);


                //Parametro tipo array igual al Array Type en Oracle
                foreach (DataTable table in dataset.Tables)
                {
                    object tableName = table.ExtendedProperties["attributeName"];
                    if (tableName != null)
                    {
                        OracleDbType oracleParamType = OracleDbType.RefCursor;
                        var oPar = new OracleParameter(System.Convert.ToString(tableName), oracleParamType, System.Data.ParameterDirection.Input);
                        oPar.CollectionType = OracleCollectionType.PLSQLAssociativeArray;
                        oPar.Value = (from System.Data.DataRow dr in table.Rows
                                      select dr).ToArray();
                        oCmd.Parameters.Add(oPar);
                    }

                }

                if (m_alParams.Count > 0)
                {
                    oCmd.Prepare();
                }

                oQueryLog = m_bLogActive ? new CQueryLog() : null;

                // The procedure's result is filled into sTableName of the same DataSet that
                // supplied the array parameters, and that DataSet is returned.
                Fill(dataset, oCmd, sTableName);
                if (m_bLogActive)
                {
                    CDALogUtil.LogResultSet(dataset, sTableName, procName, this, oQueryLog, oConnection.TransactionQueriesLog);
                }

                getOutputParameters(oCmd);

                return dataset;
            }
            catch (Exception ex)
            {
                if (m_bLogActive && oQueryLog != null)
                    CDALogUtil.LogError(procName, this, oQueryLog, ex, oConnection.TransactionQueriesLog);
                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                DisposeCommand(oCmd);
                oCmd = null;

                if (m_alParams != null)
                    m_alParams.Clear();

                Disconnect(oConnection);
                oConnection = null;

                CChrono.Stop(CChrono.prefixDB);
            }
        }



        /// <summary>
        /// 
        /// </summary>
        /// <param name="oParameter"></param>
        public void AddParameter(IParameter oParameter)
        {
            // The cast requires a COracleParameter; any other IParameter throws
            // InvalidCastException.
            m_alParams.Add((COracleParameter)oParameter);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sParameterName"></param>
        /// <param name="oValue"></param>
        public void AddParameter(string sParameterName, object oValue)
        {
            // Infers the type from the value: bool, short and int bind as Int, long as BigInt, and
            // strings as VarChar sized to their length ("abc" gives size 3). Any other type, such
            // as DateTime or decimal, stays VarChar with size 0.
            EDataType eType = EDataType.VarChar;
            int iSize = 0;
            if (oValue != null)
            {
                switch (Type.GetTypeCode(oValue.GetType()))
                {
                    case TypeCode.Boolean:
                    case TypeCode.Int16:
                    case TypeCode.Int32:
                        eType = EDataType.Int;
                        break;
                    case TypeCode.Int64:
                        eType = EDataType.BigInt;
                        break;
                    case TypeCode.String:
                        eType = EDataType.VarChar;
                        iSize = ((string)oValue).Length;
                        break;
                }
                m_alParams.Add(new COracleParameter(sParameterName, eType, iSize, oValue));
            }
            else
            {
                // A null value is bound as an empty VarChar string rather than as DBNull.
                m_alParams.Add(new COracleParameter(sParameterName, EDataType.VarChar, 0, string.Empty));
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sParameterName"></param>
        /// <param name="eDataType"></param>
        /// <param name="iSize"></param>
        /// <param name="oValue"></param>
        public void AddParameter(string sParameterName, EDataType eDataType, int iSize, object oValue)
        {
            m_alParams.Add(new COracleParameter(sParameterName, eDataType, iSize, oValue));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sParameterName"></param>
        /// <param name="eDataType"></param>
        /// <param name="iSize"></param>
        /// <param name="bNullValue"></param>
        /// <param name="oValue"></param>
        public void AddParameter(string sParameterName, EDataType eDataType, int iSize, bool bNullValue, object oValue)
        {
            // bNullValue overrides oValue with DBNull.Value.
            if (!bNullValue)
                m_alParams.Add(new COracleParameter(sParameterName, eDataType, iSize, oValue));
            else
                m_alParams.Add(new COracleParameter(sParameterName, eDataType, iSize, DBNull.Value));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sParameterName"></param>
        /// <param name="eDataType"></param>
        /// <param name="iSize"></param>
        /// <param name="oValue"></param>
        /// <param name="eDirection"></param>
        public void AddParameter(string sParameterName, EDataType eDataType, int iSize, object oValue, EParamDirection eDirection)
        {
            m_alParams.Add(new COracleParameter(sParameterName, eDataType, iSize, oValue, eDirection));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sParameterName"></param>
        /// <param name="eDataType"></param>
        /// <param name="iSize"></param>
        /// <param name="iPrecision"></param>
        /// <param name="iScale"></param>
        /// <param name="oValue"></param>
        /// <param name="eDirection"></param>
        public void AddParameter(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, object oValue, EParamDirection eDirection)
        {
            m_alParams.Add(new COracleParameter(sParameterName, eDataType, iSize, iPrecision, iScale, oValue, eDirection));
        }

        public void AddRefCursorParameter(string sParameterName, EParamDirection eDirection)
        {
            // The ref cursor is converted with its own type and direction in
            // ConvertParameterToOracleParameter and gets no value.
            m_alParams.Add(new COracleRefCursorParameter(sParameterName, eDirection));
        }

        /// <summary>
        /// 
        /// </summary>
        public void ClearParameters()
        {
            m_alParams.Clear();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sParameterName"></param>
        /// <param name="eDataType"></param>
        /// <param name="iSize"></param>
        /// <param name="oValue"></param>
        /// <returns></returns>
        public IParameter CreateParameterObject(string sParameterName, EDataType eDataType, int iSize, object oValue)
        {
            // Returns a parameter without adding it to m_alParams; the caller decides where it
            // goes, for example into a ProviderCommand.
            return new COracleParameter(sParameterName, eDataType, iSize, oValue);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sParameterName"></param>
        /// <param name="eDataType"></param>
        /// <param name="iSize"></param>
        /// <param name="iPrecision"></param>
        /// <param name="iScale"></param>
        /// <param name="oValue"></param>
        /// <param name="eDirection"></param>
        /// <returns></returns>
        public IParameter CreateParameterObject(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, object oValue, EParamDirection eDirection)
        {
            return new COracleParameter(sParameterName, eDataType, iSize, iPrecision, iScale, oValue, eDirection);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sParameterName"></param>
        /// <param name="eDataType"></param>
        /// <param name="iSize"></param>
        /// <param name="iPrecision"></param>
        /// <param name="iScale"></param>
        /// <param name="sSourceColumn"></param>
        /// <param name="bUseCurrentSourceColumnValue"></param>
        /// <returns></returns>
        public IParameter CreateParameterObject(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, string sSourceColumn, bool bUseCurrentSourceColumnValue)
        {
            // No value is set here; at update time the value is taken from sSourceColumn of each
            // row, in the current or original version depending on bUseCurrentSourceColumnValue.
            return new COracleParameter(sParameterName, eDataType, iSize, iPrecision, iScale, null, EParamDirection.Input, sSourceColumn, bUseCurrentSourceColumnValue);
        }
        #endregion

        #region Parameters
        /// <summary>
        /// 
        /// </summary>
        /// <param name="oCmd"></param>
        private void getParameters(OracleCommand oCmd)
        {
            // Adds every pending parameter to the command in list order; all of them must be
            // COracleParameter.
            IEnumerator<IParameter> oEnum = m_alParams.GetEnumerator();
            while (oEnum.MoveNext())
            {
                oCmd.Parameters.Add(ConvertParameterToOracleParameter((COracleParameter)oEnum.Current));
            } //while 
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="oCmd"></param>
        private void getOutputParameters(OracleCommand oCmd)
        {
            // The dictionary is rebuilt on every call, so it holds only the outputs of the last
            // command.
            if (m_ldOutParams == null)
                m_ldOutParams = new Dictionary<string, object>();
            m_ldOutParams.Clear();

            for (int i = 0; i < oCmd.Parameters.Count; i++)
            {
                // Only Output, InputOutput and ReturnValue parameters are collected, keyed by the
                // command's parameter name, which for '?' markers may be the renamed one.
                if (oCmd.Parameters[i].Direction == ParameterDirection.Output || oCmd.Parameters[i].Direction == ParameterDirection.InputOutput || oCmd.Parameters[i].Direction == ParameterDirection.ReturnValue)
                {
                    object value = oCmd.Parameters[i].Value;

                    // checks for NULL values and translates to DBNull for output processing
                    bool bIsNull = false;
                    INullable oINullable = (value as INullable);
                    if (oINullable != null)
                    {
                        bIsNull = oINullable.IsNull;
                        if (bIsNull)
                        {
                            // A null OracleString comes back as an empty string; any other null
                            // provider type comes back as DBNull.Value.
                            value = (value is OracleString) ? (object)string.Empty : DBNull.Value;
                        }
                    }

                    if (!bIsNull)
                    {
                        // Non-null Oracle provider types become .NET values: OracleDecimal becomes
                        // decimal, OracleBlob its bytes and OracleClob its text. Other values pass
                        // through unchanged.
                        if (value is OracleDecimal)
                        {
                            value = Convert.ToDecimal(((OracleDecimal)value).Value);
                        }
                        else
                        {
                            OracleBlob oOracleBlob = (value as OracleBlob);
                            if (oOracleBlob != null)
                            {
                                value = oOracleBlob.Value;
                            }
                            else
                            {
                                OracleClob oOracleClob = (value as OracleClob);
                                if (oOracleClob != null)
                                {
                                    value = oOracleClob.Value;
                                }
                            }
                        }
                    }
                    // Add throws if two output parameters share a name.
                    m_ldOutParams.Add(oCmd.Parameters[i].ParameterName, value);
                }
            }
        }

        /// <summary />
        private OracleParameter ConvertParameterToOracleParameter(COracleParameter oP)
        {
            OracleDbType oOracleParamType = oP.DataType;

            // With Unicode support on, Varchar2 binds as NVarchar2 and Clob as NClob. The checks
            // below still test the original oP.DataType.
            if (this.UnicodeSupportEnabled)
            {
                if (oP.DataType == OracleDbType.Varchar2)
                {
                    oOracleParamType = OracleDbType.NVarchar2;
                }
                else if (oP.DataType == OracleDbType.Clob)
                {
                    oOracleParamType = OracleDbType.NClob;
                }
            }

            if (oP is COracleRefCursorParameter)
            {
                // Ref cursors keep their declared type and direction and get no value.
                return new OracleParameter(oP.ParameterName, oP.DataType, (ParameterDirection)oP.Direction);
            }

            OracleParameter oOP = new OracleParameter(oP.ParameterName, oOracleParamType, oP.Size);

            //Para parametros de arreglo de datos
            if (oOP.OracleDbType == OracleDbType.Array)
            {
                // Array parameters expect a DataTable whose first column holds the values.
                // BAGUIDLISTTYPELIST rows are parsed as Guids and any other type name as longs;
                // the factories then build the UDT structures.
                if (oP.TypeName.Equals(@"BAGUIDLISTTYPELIST"))
                {
                    //Guid type
                    var ids = ((DataTable)(oP.Value)).Rows.Cast<DataRow>().Select(r => Guid.Parse(r.ItemArray[0].ToString()));
                    oOP.Value = GuidSetListFactory.BuildGuidListStructured(ids).ToArray(); 
                }
                else
                {
                    //UDT Type
                    var idsLongs = ((DataTable)(oP.Value)).Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r.ItemArray[0]));
                    oOP.Value = LongSetListFactory.BuildLongListStructured(idsLongs).ToArray();
                }

                // The UDT is qualified with the upper-cased user name as its schema, so the type
                // must exist in the connecting user's schema.
                oOP.UdtTypeName = m_sUsername.ToUpper() + "." + oP.TypeName;

                oOP.Direction = (ParameterDirection)oP.Direction;
                oOP.Precision = oP.Precision;
                oOP.Scale = oP.Scale;
                oOP.SourceColumn = oP.SourceColumn;
                oOP.SourceVersion = oP.UseCurrentSourceColumnValue ? DataRowVersion.Current : DataRowVersion.Original;
                
                return oOP;
            }


            if (oP.DataType == OracleDbType.Varchar2 || oP.DataType == OracleDbType.NVarchar2)
            {
                if ((oP.Value != null) && (oP.Value != DBNull.Value))
                {
                    // An empty string is replaced by DatabaseProperties.EmptyString, since Oracle
                    // would otherwise store '' as NULL. Null and DBNull pass through unchanged.
                    oOP.Value = Convert.ToString(oP.Value).Length == 0 ? DatabaseProperties.EmptyString : oP.Value;
                }
                else
                {
                    oOP.Value = oP.Value;
                }
            }
            else if (oP.DataType == OracleDbType.NClob || oP.DataType == OracleDbType.Clob)
            {
                if (oP.Direction == EParamDirection.InputOutput)
                {
                    oOP.Value = oP.Value;
                }
                else if (oP.Direction == EParamDirection.Input)
                {
                    oOP.Value = oP.Value;
                }
                else if (oP.Direction == EParamDirection.Output || oP.Direction == EParamDirection.ReturnValue) //Hack para Oracle 9, parece que falla el ReturnValue
                {
                    // Output and ReturnValue LOBs start with no value.
                    oOP.Value = null;
                }
                else
                {
                    Trace.Assert(false);
                }
            }
            else if (oP.DataType != OracleDbType.Decimal)
            {
                // Guid values bind as strings; other non-decimal types pass their value straight
                // through.
                oOP.Value = (oP.Type == EDataType.Guid) ? Convert.ToString(oP.Value) : oP.Value;
            }
            else
            {
                // An OracleNumber value of an OracleNumber parameter binds its own parameter value and returns
                // without setting Precision and Scale.
                if (oP.Type == EDataType.OracleNumber && oP.Value is OracleNumber)
                {
                    // OracleNumber values supply their own bound value and skip Precision and
                    // Scale.
                    oOP.Value = ((OracleNumber)oP.Value).AsOracleParameter();
                    oOP.Direction = (ParameterDirection)oP.Direction;
                    oOP.SourceColumn = oP.SourceColumn;
                    oOP.SourceVersion = oP.UseCurrentSourceColumnValue ? DataRowVersion.Current : DataRowVersion.Original;

                    return oOP;
                }
                else
                {
                    oOP.Value = oP.Value;
                }
            }
            // Common settings: direction, precision, scale, and the source column with the row
            // version an adapter uses when binding from a DataRow.
            oOP.Direction = (ParameterDirection)oP.Direction;
            oOP.Precision = oP.Precision;
            oOP.Scale = oP.Scale;
            oOP.SourceColumn = oP.SourceColumn;
            oOP.SourceVersion = oP.UseCurrentSourceColumnValue ? DataRowVersion.Current : DataRowVersion.Original;

            return oOP;
        }
        #endregion

        #region Funciones auxiliares
        /// <summary>
        /// 
        /// </summary>
        /// <param name="oDA"></param>
        /// <param name="oConnection"></param>
        /// <param name="oAdapter"></param>
        private void getCommands(OracleDataAdapter oDA, CConnection<OracleConnection> oConnection, ProviderAdapter oAdapter)
        {
            // Copies each command present on the ProviderAdapter into the Oracle adapter. A
            // command missing on the ProviderAdapter leaves the adapter's existing one in place.
            if (oAdapter.SelectCommand != null)
                oDA.SelectCommand = ConvertCommandToOracleCommand(oAdapter.SelectCommand, oConnection);

            if (oAdapter.UpdateCommand != null)
                oDA.UpdateCommand = ConvertCommandToOracleCommand(oAdapter.UpdateCommand, oConnection);

            if (oAdapter.InsertCommand != null)
                oDA.InsertCommand = ConvertCommandToOracleCommand(oAdapter.InsertCommand, oConnection);

            if (oAdapter.DeleteCommand != null)
                oDA.DeleteCommand = ConvertCommandToOracleCommand(oAdapter.DeleteCommand, oConnection);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="oProviderCommand"></param>
        /// <param name="oConnection"></param>
        /// <returns></returns>
        private OracleCommand ConvertCommandToOracleCommand(ProviderCommand oProviderCommand, CConnection<OracleConnection> oConnection)
        {
            OracleCommand oCmd = new OracleCommand();
            oCmd.CommandType = CommandType.Text;
            oCmd.BindByName = true;
            oCmd.InitialLONGFetchSize = -1;

            // Markers are rewritten against the command's own parameter list, not against
            // m_alParams.
            oCmd.CommandText = ReplaceQueryParameters(oProviderCommand.CommandText, oProviderCommand.Parameters);
            oCmd.Connection = oConnection.Connection;
            if (m_oCachedConnection != null && m_oCachedConnection.DbTransaction != null)
            {
                oCmd.Transaction = m_oCachedConnection.DbTransaction;
            }

            foreach (IParameter oParameter in oProviderCommand.Parameters)
            {
                oCmd.Parameters.Add(ConvertParameterToOracleParameter((COracleParameter)oParameter));
            }

            oCmd.InitialLONGFetchSize = -1;
            oCmd.BindByName = true;

            return oCmd;
        }

        public DataTable GetForeignKeysSchema()
        {
            DataTable oFKeysSchema;
            try
            {
                const string TABLE_NAME = "FKeys";
                string sQuery = @"SELECT * FROM vwBA_Sync_AllFKeys";
                // Reads the vwBA_Sync_AllFKeys view. Any failure, not only a missing view, is
                // reported with the "doesn't exists" message, with the original exception kept as
                // the inner exception.
                oFKeysSchema = this.RunQuery(sQuery, TABLE_NAME).Tables[TABLE_NAME];
            }
            catch (Exception e)
            {
                throw new Exception("View vwBA_Sync_AllFKeys doesn't exists. " + e.Message, e);
            }
            return oFKeysSchema;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public DataTable GetColumnsSchema()
        {
            DataTable oColumnsSchema;
            try
            {
                const string TABLE_NAME = "Columns";
                string sQuery = @"SELECT * FROM vwBA_Sync_AllColumns";
                // Same pattern as GetForeignKeysSchema, over the column view.
                oColumnsSchema = this.RunQuery(sQuery, TABLE_NAME).Tables[TABLE_NAME];
            }
            catch (Exception e)
            {
                throw new Exception("View vwBA_Sync_AllColumns doesn't exists. " + e.Message, e);
            }
            return oColumnsSchema;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public DataTable GetPrimaryKeysSchema()
        {
            DataTable oPrimaryKeysSchema;
            try
            {
                const string TABLE_NAME = "PKeys";
                string sQuery = @"SELECT * FROM vwBA_Sync_AllPKeys";
                // Same pattern as GetForeignKeysSchema, over the primary-key view.
                oPrimaryKeysSchema = this.RunQuery(sQuery, TABLE_NAME).Tables[TABLE_NAME];
            }
            catch (Exception e)
            {
                throw new Exception("View vwBA_Sync_AllPKeys doesn't exists. " + e.Message, e);
            }
            return oPrimaryKeysSchema;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="oCachedConnection"></param>
        /// <returns></returns>
        private CConnection<OracleConnection> Connect(ref CCachedConnection<OracleConnection, OracleTransaction> oCachedConnection)
        {
            CConnection<OracleConnection> _oCn = null;

            // Lookup order is: the connection already bound to this instance, then the one the
            // thread cache holds for this configuration, then a new one.
            if (oCachedConnection == null)// Si no existe uno anterior, intenta por el hilo
            {
                oCachedConnection = m_oConnectionsCache.GetCurrentThreadConnection(m_oDatabaseConfiguration);
            }
            if (oCachedConnection != null)
            {
                // A cached connection found closed is dropped, and a new one is opened in its
                // place.
                if (oCachedConnection.DbConnection.Connection.State != ConnectionState.Closed)
                {
                    _oCn = oCachedConnection.DbConnection;
                }
                else
                {
                    _oCn = null;
                    oCachedConnection = null;
                }
            }
            if (_oCn == null)
            {
                OracleConnection _oOracleConnection = null;

                // With the DANoConnect setting at "1", an already open non-transacted connection
                // is taken from OracleNonTransactedConnectionPool instead of opening a new one.
                if (CSettingsFactory.Settings["DANoConnect"] == "1")
                {
                    _oOracleConnection = OracleNonTransactedConnectionPool.GetOpenAndNonTransactedConnectionFromPool(this.ConnectionString, this.m_sServer, this.m_sUsername, this.m_sPassword, this.m_sDatabase);
                    _oCn = new CConnection<OracleConnection>(_oOracleConnection);
                }
                else
                {
                    // Without a connection string, one is assembled from the server, user and
                    // password fields.
                    if (!string.IsNullOrEmpty(this.ConnectionString))
                        _oOracleConnection = new OracleConnection(this.ConnectionString);
                    else
                        _oOracleConnection = new OracleConnection("Data Source=" + this.m_sServer + ";User ID=" + this.m_sUsername + ";Password=" + this.m_sPassword + ";");

                    _oCn = new CConnection<OracleConnection>(_oOracleConnection);

                    // Opening goes through the connection retry policy built in the static
                    // constructor.
                    s_connRetry("Connect", () =>
                    {
                        _oCn.Connection.Open();
                    });
                }
            }
            // Recreates the parameter list if Dispose has already nulled it.
            if (m_alParams == null)
            {
                m_alParams = new List<IParameter>();
            }
            // The handler is removed again in Disconnect, so each Connect and Disconnect pair
            // leaves the subscription count unchanged.
            if (m_bEnabledMessageInfo)
                _oCn.Connection.InfoMessage += new OracleInfoMessageEventHandler(oCn_InfoMessage);

            return _oCn;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sOrigConnectionString"></param>
        /// <returns></returns>
        public string GetConnectionStringAdapted(string sOrigConnectionString)
        {
            return GetConnectionStringAdaptedInternal(sOrigConnectionString);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sOrigConnectionString"></param>
        /// <returns></returns>
        private static string GetConnectionStringAdaptedInternal(string sOrigConnectionString)
        {
            string sRes = sOrigConnectionString;

            // Null or empty strings come back unchanged.
            if (!string.IsNullOrEmpty(sOrigConnectionString))
            {
                DbConnectionStringBuilder oBuilder = new DbConnectionStringBuilder();
                oBuilder.ConnectionString = sOrigConnectionString;
                // The Unicode key written by GetConnString is removed before the string reaches
                // the driver.
                if (oBuilder.ContainsKey("Unicode"))
                {
                    oBuilder.Remove("Unicode");
                }
                // Server applications get the server pool defaults. Desktop applications get the
                // desktop defaults plus Enlist=false, set whether or not the key was already
                // present.
                if (CDAUtil.GetIsServerApplication())
                {
                    SetDefaultConnectionPoolAttributesForServerApp(oBuilder);
                }
                else
                {
                    SetDefaultConnectionPoolAttributesForDesktopApp(oBuilder);
                    if (!oBuilder.ContainsKey("Enlist"))
                    {
                        oBuilder.Add("Enlist", false);
                    }
                    else
                    {
                        oBuilder["Enlist"] = false;
                    }
                }
                sRes = oBuilder.ConnectionString;
            }

            return sRes;
        }

        /// <summary>
        /// Establece el setup por defecto para el pool de conexiones en una app desktop
        /// </summary>
        /// <param name="oBuilder"></param>
        private static void SetDefaultConnectionPoolAttributesForDesktopApp(DbConnectionStringBuilder oBuilder)
        {
            // Always overwrites any pool settings already in the string: pooling on, at most 50
            // connections, a 30-second connect timeout and connection validation.
            oBuilder["Connection Lifetime"] = 0;
            oBuilder["Connection Timeout"] = 30;
            oBuilder["Decr Pool Size"] = 1;
            oBuilder["Incr Pool Size"] = 1;
            oBuilder["Max Pool Size"] = 50;
            oBuilder["Min Pool Size"] = 1;
            oBuilder["Pooling"] = true;
            oBuilder["Validate Connection"] = true;
        }


        /// <summary>
        /// Establece el setup por defecto para el pool de conexiones en una app server
        /// </summary>
        /// <param name="oBuilder"></param>
        private static void SetDefaultConnectionPoolAttributesForServerApp(DbConnectionStringBuilder oBuilder)
        {
            // The server pool sizes and timeouts are applied only if the string sets none of them;
            // if it sets even one, all are left as given. Pooling and validation are forced on
            // either way.
            if (!HasCustomConfigForConnectionPoolAttributes(oBuilder))
            {
                oBuilder["Connection Lifetime"] = 0;
                oBuilder["Connection Timeout"] = 30;
                oBuilder["Decr Pool Size"] = 1;
                oBuilder["Incr Pool Size"] = 5;
                oBuilder["Max Pool Size"] = 200;
                oBuilder["Min Pool Size"] = 5;
            }
            oBuilder["Pooling"] = true;
            oBuilder["Validate Connection"] = true;
        }

        /// <summary>
        /// Verifica si el connection string contiene atributos personalizados para el pool de ado.net
        /// </summary>
        /// <param name="oBuilder"></param>
        /// <returns></returns>
        private static bool HasCustomConfigForConnectionPoolAttributes(DbConnectionStringBuilder oBuilder)
        {
            // True if any one of the six pool keys is present.
            return (oBuilder.ContainsKey("Connection Lifetime") ||
            oBuilder.ContainsKey("Connection Timeout") ||
            oBuilder.ContainsKey("Decr Pool Size") ||
            oBuilder.ContainsKey("Incr Pool Size") ||
            oBuilder.ContainsKey("Max Pool Size") ||
            oBuilder.ContainsKey("Min Pool Size"));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="oCn"></param>
        private void Disconnect(CConnection<OracleConnection> oCn)
        {
            // With DANoConnect, a connection outside any transaction that the pool accepts back is
            // returned to it, and the instance reference is cleared.
            if (CSettingsFactory.Settings["DANoConnect"] == "1" && oCn != null && !InTransaction && OracleNonTransactedConnectionPool.ReturnConnectionToPool(oCn.Connection))
            {
                oCn = null;
                m_oCachedConnection = null;
                return;
            }


            if (m_bEnabledMessageInfo && oCn != null)
                oCn.Connection.InfoMessage -= new OracleInfoMessageEventHandler(oCn_InfoMessage);
            // No instance-level connection means this call opened a private one, so it is closed
            // and disposed here. A cached connection belongs to the thread cache and stays open;
            // only the reference is dropped, unless this is the schema helper instance.
            if (m_oCachedConnection == null)
            {
                if (oCn != null)
                {
                    if (oCn.Connection.State != ConnectionState.Closed)
                        oCn.Connection.Close();
                    ((IComponent)oCn.Connection).Dispose();
                    oCn = null;
                }
            }
            else
            {
                if (!m_bUseInternalPreCreatedConnection)
                    m_oCachedConnection = null;
            }
        }
        #endregion
        #region Connections
        /// <summary>
        /// 
        /// </summary>
        public void BeginTransaction()
        {
            // Starts a transaction, or joins the one already open on this thread for this
            // configuration.
            BeginTransaction(false);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="bIsPrivateTransaction"></param>
        private void BeginTransaction(bool bIsPrivateTransaction)
        {
            CQueryLog oQueryLog = null;
            CCachedConnection<OracleConnection, OracleTransaction> oCachedConnection = null;
            try
            {
                oQueryLog = m_bLogActive ? new CQueryLog() : null;

                CChrono.Start(CChrono.prefixDB);
                // lock(this) serializes use of this instance; the cache itself keys connections by
                // thread.
                lock (this)
                {
                    // Gets or creates the thread's cached connection for this configuration.
                    oCachedConnection = RegisterConnectionInCache();
                    // A transaction already open on the thread's connection is joined rather than
                    // nested. A second BeginTransaction just reuses it, and the first Commit ends
                    // it for every caller.
                    if (oCachedConnection.DbTransaction == null)
                    {
                        // Transactions use the ReadCommitted isolation level.
                        OracleTransaction oConnectionTransaction = oCachedConnection.DbConnection.Connection.BeginTransaction(IsolationLevel.ReadCommitted);
                        oCachedConnection.DbTransaction = oConnectionTransaction;
                    }
                }
                CChrono.Stop(CChrono.prefixDB);
                if (m_bLogActive)
                {
                    CDALogUtil.LogBeginTransaction(oCachedConnection.DbConnection.TransactionQueriesLog, oQueryLog);
                }
            }
            catch (Exception ex)
            {
                if (m_bLogActive && oQueryLog != null && oCachedConnection != null)
                    CDALogUtil.LogBeginTransactionError(oCachedConnection.DbConnection.TransactionQueriesLog, oQueryLog, ex);
                throw new ProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void StartReusedConnection()
        {
            CQueryLog oQueryLog = null;
            CCachedConnection<OracleConnection, OracleTransaction> oCachedConnection = null;

            // Refused in web applications by CDAUtil.EnsureNotInAppWeb.
            CDAUtil.EnsureNotInAppWeb();
            try
            {
                oQueryLog = m_bLogActive ? new CQueryLog() : null;

                CChrono.Start(CChrono.prefixDB);
                lock (this)
                {
                    oCachedConnection = RegisterConnectionInCache();
                    // Nested Start calls on one thread increment the count; EndReusedConnection
                    // releases the connection only when the count falls back to zero.
                    lock (reuseCounter)
                    {
                        if (!reuseCounter.ContainsKey(System.Threading.Thread.CurrentThread.GetHashCode()))
                        {
                            reuseCounter.Add(System.Threading.Thread.CurrentThread.GetHashCode(), 0);
                        }
                        reuseCounter[System.Threading.Thread.CurrentThread.GetHashCode()]++; //Se incrementa el contador de conexiones re-utilizadas
                    }
                    // Marks the cached connection, so ending a transaction on it keeps it open.
                    oCachedConnection.IsConnReused = true;
                }
                CChrono.Stop(CChrono.prefixDB);
                if (m_bLogActive)
                {
                    CDALogUtil.LogStartReusedConnection(oCachedConnection.DbConnection.TransactionQueriesLog, oQueryLog);
                }
            }
            catch (Exception ex)
            {
                if (m_bLogActive && oQueryLog != null && oCachedConnection != null)
                    CDALogUtil.LogStartReusedConnectionError(oCachedConnection.DbConnection.TransactionQueriesLog, oQueryLog, ex);
                throw new ProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private CCachedConnection<OracleConnection, OracleTransaction> RegisterConnectionInCache()
        {
            CCachedConnection<OracleConnection, OracleTransaction> oCachedConnection = null;

            // Prefers this instance's connection, then the thread cache. Only when neither exists
            // is a new connection opened and registered for the current thread, with no
            // transaction.
            oCachedConnection = m_oCachedConnection ?? m_oConnectionsCache.GetCurrentThreadConnection(m_oDatabaseConfiguration);
            if (oCachedConnection == null)
            {
                CConnection<OracleConnection> oConnection = Connect(ref oCachedConnection);
                // Registered with a null transaction; BeginTransaction then adds one, while
                // StartReusedConnection only flags the connection.
                oCachedConnection = m_oConnectionsCache.RegisterCurrentThreadConnection(m_oDatabaseConfiguration, oConnection, null);
            }

            return oCachedConnection;
        }

        /// <summary>
        /// 
        /// </summary>
        public void Commit()
        {
            Commit(false);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="bIsPrivateTransaction"></param>
        private void Commit(bool bIsPrivateTransaction)
        {
            try
            {
                CChrono.Start(CChrono.prefixDB);
                // bEnsureNotClosedConn is true, so committing on a closed connection throws
                // instead of silently dropping the transaction.
                UnregisterConnectionFromCache(true, false, false, "Commit", true);
                CChrono.Stop(CChrono.prefixDB);
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void Rollback(bool throwOnError = true)
        {
            Rollback(false, throwOnError);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="bIsPrivateTransaction"></param>
        /// <param name="throwOnError"></param>
        private void Rollback(bool bIsPrivateTransaction, bool throwOnError)
        {
            try
            {
                CChrono.Start(CChrono.prefixDB);
                // Rollback tolerates a closed connection, and with throwOnError false it does
                // nothing when no connection is registered.
                UnregisterConnectionFromCache(false, true, false, "Rollback", false, throwOnError);
                CChrono.Stop(CChrono.prefixDB);
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void EndReusedConnection()
        {
            CDAUtil.EnsureNotInAppWeb();
            try
            {
                CChrono.Start(CChrono.prefixDB);
                lock (reuseCounter)
                {
                    if (!reuseCounter.ContainsKey(System.Threading.Thread.CurrentThread.GetHashCode()))
                    {
                        reuseCounter.Add(System.Threading.Thread.CurrentThread.GetHashCode(), 0);
                    }
                    // Example: after two StartReusedConnection calls the count is 2. The first End
                    // leaves 1 and keeps the connection; the second reaches 0 and releases it. An
                    // End with no Start creates the entry, drops it to -1, releases nothing and
                    // removes the entry.
                    reuseCounter[System.Threading.Thread.CurrentThread.GetHashCode()]--;
                    if (reuseCounter[System.Threading.Thread.CurrentThread.GetHashCode()] == 0)
                    {
                        UnregisterConnectionFromCache(false, false, true, "EndReusedConnection", false);
                    }
                    if(reuseCounter[System.Threading.Thread.CurrentThread.GetHashCode()] <=0)
                    {
                        reuseCounter.Remove(System.Threading.Thread.CurrentThread.GetHashCode());
                    }
                }
                CChrono.Stop(CChrono.prefixDB);
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void ForceCloseConnection()
        {
            try
            {
                CCachedConnection<OracleConnection, OracleTransaction> oCachedConnection =
                    m_oCachedConnection ?? m_oConnectionsCache.GetCurrentThreadConnection(m_oDatabaseConfiguration);
                // Nothing cached means there is nothing to close.
                if (oCachedConnection == null)
                {
                    return;
                }

                bool bIsClosed = oCachedConnection.DbConnection.Connection.State == ConnectionState.Closed;
                // The open transaction is disposed without an explicit Commit or Rollback.
                if (oCachedConnection.DbTransaction != null)
                {
                    oCachedConnection.DbTransaction.Dispose();
                    oCachedConnection.DbTransaction = null;
                }
                // The connection is then closed, disposed and unregistered from the thread cache,
                // and the reuse flag is cleared.
                if (!oCachedConnection.IsConnReused || oCachedConnection.DbTransaction == null)
                {
                    if (!bIsClosed)
                    {
                        oCachedConnection.DbConnection.Connection.Close();
                    }
                    oCachedConnection.DbConnection.Connection.Dispose();
                    oCachedConnection.DbConnection = null;
                    m_oConnectionsCache.UnregisterCurrentThreadConnection(m_oDatabaseConfiguration);
                    m_oCachedConnection = null;
                    oCachedConnection.IsConnReused = false;
                }
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="bCommit"></param>
        /// <param name="bRollback"></param>
        /// <param name="bEndReuse"></param>
        /// <param name="sOperationName"></param>
        /// <param name="bEnsureNotClosedConn"></param>
        /// <param name="throwOnError"></param>
        private void UnregisterConnectionFromCache(bool bCommit, bool bRollback, bool bEndReuse, string sOperationName, bool bEnsureNotClosedConn, bool throwOnError = true)
        {
            CQueryLog oQueryLog = m_bLogActive ? new CQueryLog() : null;
            // A commit or a rollback both count as ending the transaction.
            bool bEndTransaction = bCommit | bRollback;

            // Exactly one action per call: commit, rollback, or end of reuse.
            if (bCommit & bRollback)
            {
                throw new ProviderException("Cannot commit and rollback a transaction simultaneously.");
            }
            if (bEndReuse & bEndTransaction)
            {
                throw new ProviderException("Cannot end transaction and end reused connection simultaneously.");
            }

            CCachedConnection<OracleConnection, OracleTransaction> oCachedConnection =
                m_oCachedConnection ?? m_oConnectionsCache.GetCurrentThreadConnection(m_oDatabaseConfiguration);
            // A missing connection throws unless throwOnError is false, which only the Rollback
            // path passes.
            if (oCachedConnection == null || oCachedConnection.DbConnection == null)
            {
                if (throwOnError)
                    throw new ProviderException(string.Format("{0} not Allowed - Connection not found", sOperationName));
                return;
            }
            if (bEndTransaction && oCachedConnection.DbTransaction == null)
            {
                throw new ProviderException(string.Format("{0} not Allowed - Transaction not found", sOperationName));
            }
            if (bEndReuse && !oCachedConnection.IsConnReused)
            {
                throw new ProviderException(string.Format("{0} not Allowed - There is no reused connection registered", sOperationName));
            }
            // A closed connection skips the commit or rollback; with bEnsureNotClosedConn set,
            // that is an error.
            bool bIsClosed = oCachedConnection.DbConnection.Connection.State == ConnectionState.Closed;
            Exception oCommitError = null;
            if (bEndTransaction)
            {
                if (!bIsClosed)
                {
                    try
                    {
                        if (bCommit)
                        {
                            // On success, the transaction is disposed and cleared. On failure it
                            // is left in place, a commit error is kept in oCommitError, and a
                            // rollback error is only logged.
                            oCachedConnection.DbTransaction.Commit();
                            if (m_bLogActive)
                            {
                                CDALogUtil.LogCommit(oQueryLog, oCachedConnection.DbConnection.TransactionQueriesLog);
                            }
                        }
                        if (bRollback)
                        {
                            oCachedConnection.DbTransaction.Rollback();
                            if (m_bLogActive)
                            {
                                CDALogUtil.LogRollback(oQueryLog, oCachedConnection.DbConnection.TransactionQueriesLog);
                            }
                        }
                        oCachedConnection.DbTransaction.Dispose();
                        oCachedConnection.DbTransaction = null;
                    }
                    catch (Exception ex)
                    {
                        if (bCommit && m_bLogActive)
                            CDALogUtil.LogCommitError(oQueryLog, oCachedConnection.DbConnection.TransactionQueriesLog, ex);
                        if (bRollback && m_bLogActive)
                            CDALogUtil.LogRollbackError(oQueryLog, oCachedConnection.DbConnection.TransactionQueriesLog, ex);
                        // A failed commit is thrown once the connection is released below.
                        if (bCommit)
                            oCommitError = ex;
                    }
                }
                else
                {
                    if (bEnsureNotClosedConn)// si ensure connection is opened
                    {
                        throw new ProviderException(string.Format("{0} not Allowed - Connection is closed", sOperationName));
                    }
                }
            }
            if (bEndReuse && m_bLogActive)
            {
                CDALogUtil.LogEndReusedConnection(oQueryLog, oCachedConnection.DbConnection.TransactionQueriesLog);
            }

            // The connection is released when a transaction ends on a connection not marked as
            // reused, or when reuse ends with no transaction open. A reused connection therefore
            // survives Commit, and if reuse ends while a transaction is open, the later Commit
            // releases it.
            if ((bEndTransaction && !oCachedConnection.IsConnReused) || (bEndReuse && oCachedConnection.DbTransaction == null))
            {
                if (!bIsClosed)
                {
                    oCachedConnection.DbConnection.Connection.Close();
                }
                oCachedConnection.DbConnection.Connection.Dispose();
                oCachedConnection.DbConnection = null;
                m_oConnectionsCache.UnregisterCurrentThreadConnection(m_oDatabaseConfiguration);
                m_oCachedConnection = null;
            }
            if (bEndReuse)
            {
                oCachedConnection.IsConnReused = false;
            }

            if (oCommitError != null)
            {
                // Rethrows the commit failure with its original stack trace, after the connection
                // has been released.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(oCommitError).Throw();
            }
        }
        #endregion

        #region Database properties
        /// <summary>
        /// 
        /// </summary>
        protected void LoadDbPropsFromConnString()
        {
            // Copies the values the configuration has already parsed; no connection string parsing
            // happens here.
            m_sUsername = m_oDatabaseConfiguration.Username;
            m_sPassword = m_oDatabaseConfiguration.Password;

            m_sDatabase = m_oDatabaseConfiguration.Database;
            m_sServer = m_oDatabaseConfiguration.Server;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sConnectionString"></param>
        /// <param name="sUsername"></param>
        /// <param name="sPassword"></param>
        /// <param name="sDatabase"></param>
        /// <param name="sServer"></param>
        public void LoadDbPropsFromConnString(string sConnectionString, out string sUsername, out string sPassword, out string sDatabase, out string sServer)
        {
            LoadDbPropsFromConnStringInternal(sConnectionString, out sUsername, out sPassword, out sDatabase, out sServer);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sConnectionString"></param>
        /// <param name="sUsername"></param>
        /// <param name="sPassword"></param>
        /// <param name="sDatabase"></param>
        /// <param name="sServer"></param>
        private static void LoadDbPropsFromConnStringInternal(string sConnectionString, out string sUsername, out string sPassword, out string sDatabase, out string sServer)
        {
            DbConnectionStringBuilder oBuilder = new DbConnectionStringBuilder();
            oBuilder.ConnectionString = sConnectionString;
            // User ID, Password and Data Source must all be present, since
            // DbConnectionStringBuilder's indexer throws for a missing key.
            sUsername = oBuilder["User ID"].ToString();
            sPassword = oBuilder["Password"].ToString();
            // There is no separate database name here: the user name, which is the schema, is
            // returned as the database.
            sDatabase = sUsername;
            sServer = oBuilder["Data Source"].ToString();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="ds"></param>
        private static void ConvertEmptyStringsToNulls(DataSet ds)
        {
            // Applies to every table in the DataSet, not only the one being updated.
            foreach (DataTable dt in ds.Tables)
            {
                ConvertEmptyStringsToNulls(dt);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dt"></param>
        private static void ConvertEmptyStringsToNulls(DataTable dt)
        {
            // Writes a single space, not NULL. In added or modified rows, every empty string in a
            // string column becomes " ", because Oracle stores an empty VARCHAR2 as NULL.
            // Unchanged and deleted rows are left alone.
            ArrayList stringColumns = new ArrayList();
            foreach (DataColumn oDC in dt.Columns)
            {
                if (oDC.DataType.Equals(typeof(string)))
                    stringColumns.Add(oDC);
            }
            if (stringColumns.Count > 0)
            {
                foreach (DataRow oDR in dt.Rows)
                {
                    if (oDR.RowState == DataRowState.Added || oDR.RowState == DataRowState.Modified)
                    {
                        foreach (DataColumn oDC in stringColumns)
                        {
                            if ((oDR[oDC] != null) && oDR[oDC] != DBNull.Value && ((string)oDR[oDC]).Length == 0)
                            {
                                oDR[oDC] = " ";
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Auxiliares
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="alParams"></param>
        /// <returns></returns>
        private static string ReplaceQueryParameters(string sQuery, List<IParameter> alParams)
        {
            // Without parameters, the text is returned as is, so any '@' and '?' stay in the SQL.
            if (alParams != null && alParams.Count > 0)
            {

                // Table-parameter names are substituted before the markers are scanned.
                sQuery = TableParameter.ReplaceTableParameterName(sQuery, alParams);
                char cParamStart = '?';
                char cConstChar = '\'';
                char cParamStart2 = '@';
                char cParamNew = ':';
                string parameterPrefixChar = ":";

                bool bIsInConstant = false;
                StringBuilder sbQuery = new StringBuilder();
                int iCharPos = 0;
                int iQueryCharLen = sQuery.Length;
                int iParamInSQLIndex = 0;
                int iPrevParamPos = 0;
                // A single pass over the text. Inside a quoted literal everything is copied, with
                // '' read as an escaped quote. Outside, '?' becomes ':' plus the positional
                // parameter's name, and '@' becomes ':' keeping the name that follows.
                while (iCharPos < iQueryCharLen)
                {
                    if (bIsInConstant)
                    {
                        if (sQuery[iCharPos] == cConstChar)
                        {
                            if (iCharPos + 1 < iQueryCharLen && sQuery[iCharPos + 1] == cConstChar)
                            {
                                iCharPos += 2;
                            }
                            else
                            {
                                bIsInConstant = false;
                                iCharPos++;
                            }
                        }
                        else
                        {
                            iCharPos++;
                        }
                    }
                    else
                    {
                        // '?' takes its name from the parameter at the current marker index, made
                        // unique and short enough by getValidParamName and written back to that
                        // parameter. With params [@a, p2], "WHERE A = @a AND B = 'x@y' AND C = ?"
                        // becomes "WHERE A = :a AND B = 'x@y' AND C = :p2".
                        if (sQuery[iCharPos] == cParamStart)
                        {
                            // More '?' markers than parameters raises ProviderException naming the
                            // missing index.
                            if (iParamInSQLIndex >= alParams.Count)
                            {
                                throw new ProviderException(string.Format("Parameter {0} doesn't exists in command: '{1}'", iParamInSQLIndex, sQuery));
                            }
                            string sParamName = getValidParamName(((COracleParameter)alParams[iParamInSQLIndex]).ParameterName, alParams, iParamInSQLIndex);
                            ((COracleParameter)alParams[iParamInSQLIndex]).ParameterName = sParamName;

                            sbQuery.Append(sQuery.Substring(iPrevParamPos, iCharPos - iPrevParamPos));
                            sbQuery.Append(parameterPrefixChar + sParamName);
                            iPrevParamPos = iCharPos + 1;
                            iParamInSQLIndex++;
                        }
                        else if (sQuery[iCharPos] == cParamStart2)
                        {
                            // '@' markers also advance the index, so '?' and '@' markers share one
                            // positional count against the parameter list.
                            sbQuery.Append(sQuery.Substring(iPrevParamPos, iCharPos - iPrevParamPos) + cParamNew);
                            iPrevParamPos = iCharPos + 1;
                            iParamInSQLIndex++;
                        }
                        else if (sQuery[iCharPos] == cConstChar)
                        {
                            bIsInConstant = true;
                        }
                        iCharPos++;
                    }
                }
                // Copies the tail after the last marker.
                sbQuery.Append(sQuery.Substring(iPrevParamPos, iQueryCharLen - iPrevParamPos));
                return sbQuery.ToString();
            }
            else
            {
                return sQuery;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sParamName"></param>
        /// <param name="alParams"></param>
        /// <param name="iMaxParamIndex"></param>
        /// <returns></returns>
        private static string getValidParamName(string sParamName, List<IParameter> alParams, int iMaxParamIndex)
        {
            int iMaxParamNameLen = COracleDatabaseConstants.Instance.MaxDbIdLength;
            // Trims the name to Oracle's identifier limit, then appends 1, 2 and so on while an
            // earlier parameter already uses the name, cutting the base so the suffix fits. Two
            // parameters both named id become id and id1.
            string sFinalParam = iMaxParamNameLen < sParamName.Length ? sParamName.Substring(0, iMaxParamNameLen) : sParamName;
            int i = 1;
            while (IndexOfParam(sFinalParam, alParams, iMaxParamIndex) != -1)
            {
                string sPos = i.ToString();
                sFinalParam = ((iMaxParamNameLen - sPos.Length) < sParamName.Length) ? sParamName.Substring(0, iMaxParamNameLen - sPos.Length) : sParamName;
                sFinalParam += sPos;
                i++;
            }

            return sFinalParam;
        }

        private static int IndexOfParam(string sParamName, List<IParameter> alParams, int iMaxParamIndex)
        {
            int i = 0;
            // Searches only the parameters before the current one, and returns -1 when none match.
            while ((i < iMaxParamIndex) && (((COracleParameter)alParams[i]).ParameterName != sParamName))
                i++;
            return (i != iMaxParamIndex) ? i : -1;
        }

        /// <summary>
        /// Codigo SQL para cada tipo de datos.
        /// </summary>
        private static ArrayList DataTypesNames
        {
            // Indexed by EDataType's integer value; entries for enum values without an Oracle name
            // are null.
            get { return _dataTypesNames.Value; }
        }

        /// <summary>
        /// 
        /// </summary>
        private static readonly LazyThreadSafe<ArrayList> _dataTypesNames =
            new LazyThreadSafe<ArrayList>(LoadDataTypesNames);

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private static ArrayList LoadDataTypesNames()
        {
            Array values = Enum.GetValues(typeof(EDataType));

            // Sized to the last enum value plus one, relying on Enum.GetValues returning values in
            // ascending order.
            return new ArrayList(new object[Convert.ToInt32(values.GetValue(values.Length - 1)) + 1]) {
                // Several EDataType values share one name (VarChar and NVarChar, DateTime and
                // SmallDateTime, Binary and VarBinary), so a reverse lookup by name finds only the
                // first of each pair.
                [(int) EDataType.Char] = "NCHAR",
                [(int) EDataType.VarChar] = "NVARCHAR2",
                [(int) EDataType.Text] = "CLOB",

                [(int) EDataType.TinyInt] = "NUMBER(3)",
                [(int) EDataType.SmallInt] = "NUMBER(6)",
                [(int) EDataType.Int] = "NUMBER(10)",
                [(int) EDataType.BigInt] = "NUMBER(19)",

                [(int) EDataType.Float] = "NUMBER(18,4)",
                [(int) EDataType.Numeric] = "NUMBER(17,4)",
                [(int) EDataType.Decimal] = "FLOAT",
                [(int) EDataType.Real] = "REAL",

                [(int) EDataType.DateTime] = "DATE",
                [(int) EDataType.SmallDateTime] = "DATE",
                [(int) EDataType.Boolean] = "NUMBER(1)",
                [(int) EDataType.Money] = "NUMBER(19,4)",

                [(int) EDataType.Binary] = "RAW",
                [(int) EDataType.VarBinary] = "RAW",
                [(int) EDataType.Image] = "BLOB",
                [(int) EDataType.Guid] = "CHAR(36)",
                [(int) EDataType.NChar] = "NCHAR",
                [(int) EDataType.NVarChar] = "NVARCHAR2",
                [(int) EDataType.NText] = "NCLOB",
                [(int) EDataType.OracleNumber] = "NUMBER",
            };
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="eType"></param>
        /// <returns></returns>
        public string GetDBType(EDataType eType)
        {
            // Looks the name up by enum value; an enum value with no entry throws
            // ProviderException.
            string sDBType = (string)DataTypesNames[Convert.ToInt32(eType)];
            if (sDBType == null)
            {
                throw new ProviderException("DataProvider - Unknown data type.");
            }
            return sDBType;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sDbType"></param>
        /// <param name="iCharMaxLength"></param>
        /// <param name="iNumPrecision"></param>
        /// <param name="iNumScale"></param>
        /// <returns></returns>
        public EDataType GetProviderType(string sDbType, object iCharMaxLength, object iNumPrecision, object iNumScale)
        {
            // Reverse lookup: the database type is first normalized by GetDataTypeName and then
            // found by IndexOf, which returns the lowest index among duplicate names. NUMBER with
            // precision 10 and scale 0 becomes "NUMBER(10)" and maps to EDataType.Int.
            int iCode = DataTypesNames.IndexOf(GetDataTypeName(sDbType.ToUpper(), iCharMaxLength, iNumPrecision, iNumScale));
            object oProviderType = CDAUtil.ObjectToEnum(typeof(EDataType), iCode);
            if (oProviderType != null)
            {
                return (EDataType)oProviderType;
            }
            else
            {
                throw new ProviderException("DataProvider - Unknown data type.");
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sDbType"></param>
        /// <param name="oCharMaxLength"></param>
        /// <param name="oNumPrecision"></param>
        /// <param name="oNumScale"></param>
        /// <returns></returns>
        private static string GetDataTypeName(string sDbType, object oCharMaxLength, object oNumPrecision, object oNumScale)
        {
            string sOutDbType;
            if (sDbType == "NUMBER")
            {
                // NUMBER without a scale is reported as FLOAT. Scale 0 gives NUMBER(p) and a
                // positive scale gives NUMBER(p,s), with 36 used when the precision is missing. So
                // NUMBER(19,4) maps to Money.
                int nNumPrecision = ((oNumPrecision != null) && (oNumPrecision != DBNull.Value)) ? Convert.ToInt32(oNumPrecision) : -1;
                int nNumScale = ((oNumScale != null) && (oNumScale != DBNull.Value)) ? Convert.ToInt32(oNumScale) : -1;
                if (nNumScale == -1)
                    sOutDbType = "FLOAT";
                else if (nNumScale == 0)
                    sOutDbType = "NUMBER(" + ((nNumPrecision == -1) ? "36" : nNumPrecision.ToString()) + ")";
                else
                    sOutDbType = "NUMBER(" + ((nNumPrecision == -1) ? "36" : nNumPrecision.ToString()) + "," + nNumScale.ToString() + ")";
            }
            else if (sDbType == "CHAR")
            {
                int nCharMaxLength = ((oCharMaxLength != null) && (oCharMaxLength != DBNull.Value)) ? Convert.ToInt32(oCharMaxLength) : -1;
                // CHAR of length 36 is reported as CHAR(36), the Guid entry; other CHAR lengths
                // stay plain CHAR.
                sOutDbType = (nCharMaxLength == 36) ? "CHAR(36)" : sDbType;
            }
            else if (sDbType == "FLOAT")
            {
                int nNumPrecision = ((oNumPrecision != null) && (oNumPrecision != DBNull.Value)) ? Convert.ToInt32(oNumPrecision) : -1;
                // FLOAT with precision 63 is reported as REAL.
                sOutDbType = (nNumPrecision == 63) ? "REAL" : sDbType;
            }
            else
            {
                sOutDbType = sDbType;
            }
            return sOutDbType;
        }

        /// <summary>
        /// Returns a quoted value
        /// </summary>
        /// <param name="oValue"></param>
        /// <returns></returns>
        public string GetQuotedValue(object oValue)
        {
            if (oValue != DBNull.Value && oValue != null)
            {
                // Dispatches on the type name without the System. prefix, so an int is matched as
                // "Int32".
                switch (oValue.GetType().ToString().Replace("System.", ""))
                {
                    case "Char":
                    // Empty strings become DatabaseProperties.EmptyString inside quotes; other
                    // strings have their quotes doubled.
                    case "String": return "'" + (Convert.ToString(oValue).Length == 0 ? DatabaseProperties.EmptyString : oValue.ToString().Replace("'", "''")) + "'";

                    // Uses the invariant format, so the TO_DATE mask always matches the text.
                    case "DateTime": return "TO_DATE('" + ((DateTime)oValue).ToString("yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo) + "','YYYY-MM-DD HH24:MI:SS')";

                    case "Boolean":
                        if (!Boolean.Parse(oValue.ToString()))
                            return "0";
                        else
                            return "1";

                    case "Byte":
                    case "Int16":
                    case "Int32":
                    case "Int64":
                    case "Float":
                    case "Double":
                    case "Decimal": return Convert.ToString(oValue, CultureInfo.InvariantCulture);

                    case "DBNull":
                    case "Empty":
                        return "NULL";

                    default:
                        // Any type not listed throws, for example Guid or byte[].
                        throw new Exception("CVisionDA - Data type not supported, use only primite types.");
                }
            }
            return "NULL";
        }


        /// <summary>
        /// Returns a value adequate for an insert
        /// </summary>
        /// <param name="oValue"></param>
        /// <returns></returns>
        public string GetInsertValue(object oValue)
        {
            if (oValue != DBNull.Value && oValue != null)
            {
                string value = oValue.ToString();
                switch (oValue.GetType().ToString().Replace("System.", ""))
                {
                    case "Char":
                    case "String":
                        // Unlike GetQuotedValue, empty strings become NULL here.
                        return ((value.Length <= 0) ? "NULL" : "'" + value.Replace("'", "''") + "'");

                    case "DateTime":
                        // DateTime.MinValue is treated as no value and written as NULL.
                        return (((DateTime)oValue != DateTime.MinValue) ? "TO_DATE('" + ((DateTime)oValue).ToString("yyyy-MM-dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo) + "','YYYY-MM-DD HH24:MI:SS')" : "NULL");

                    case "Boolean":
                        if (!Boolean.Parse(value))
                            return "0";
                        else
                            return "1";

                    case "Byte":
                    case "Int16":
                    case "Int32":
                    case "Int64":
                    case "Float":
                    case "Double":
                    case "Decimal":
                        double dValue = double.Parse(value);
                        // Numbers from -1 up to, but not including, 0 are written as NULL; 0,
                        // positive values and values below -1 keep their text. So -1 and -0.5 give
                        // NULL, while -2 gives -2.
                        return (dValue >= 0 || dValue < -1 ? value : "NULL");

                    case "DBNull":
                    case "Empty":
                        return "NULL";

                    default:
                        throw new Exception("CVisionDA - Data type not supported, use only primite types.");
                }
            }
            return "NULL";
        }

        public string GetEscapedStringValue(string sValue, Char toEscape)
        {
            // Prefixes every occurrence of toEscape with a backslash; escaping '%' turns 10% into
            // 10\%.
            if (sValue.Length == 0 || sValue.IndexOf(toEscape.ToString()) == -1)
                return sValue;
            else
                return sValue.Replace(toEscape.ToString(), "\\" + toEscape.ToString());
        }

        /// <summary>
        /// Returns a quoted name
        /// </summary>
        /// <param name="sName">Name to parse</param>
        /// <returns></returns>
        public string GetQuotedName(string sName)
        {
            // Only reserved words are quoted, and they are upper-cased, since quoted Oracle names
            // are case-sensitive.
            if (!this.IsReservedWord(sName))
                return sName;
            return DatabaseProperties.QuotedNameOpenChar + sName.ToUpper() + DatabaseProperties.QuotedNameCloseChar;
        }

        /// <summary>
        /// Verify if the name is a reserved word of the Database
        /// </summary>
        public bool IsReservedWord(string sName)
        {
            // The lookup uses the comparer the SortedSet was built with.
            return this.ReservedWords.Contains(sName);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="sTableName"></param>
        /// <param name="oCn"></param>
        /// <param name="oTrans"></param>
        private void SetAdditionalSchemaProperties(DataSet ds, string sTableName, CConnection<OracleConnection> oCn, OracleTransaction oTrans)
        {
            // A separate empty provider borrows this connection and transaction, so its schema
            // queries and parameter clearing leave this instance's state alone. The flag keeps the
            // helper's Disconnect from dropping the borrowed connection.
            COracleDataProviderBase oDataProvider = (COracleDataProviderBase)CDatabaseFactory.getDatabaseFactory().createEmptyDataProvider(this.ProviderType);
            try
            {
                oDataProvider.m_bUseInternalPreCreatedConnection = true;
                oDataProvider.m_oCachedConnection = new CCachedConnection<OracleConnection, OracleTransaction>(oCn, oTrans);
                oDataProvider.m_oDatabaseConfiguration = this.DatabaseConfiguration;
                oDataProvider.SetIdentityColumnsSchema(ds, sTableName);
                oDataProvider.SetDefaultsToDataColumns(ds, sTableName);
            }
            finally
            {
                // The borrowed connection is detached before Dispose, so disposing the helper
                // cannot affect it.
                oDataProvider.m_bUseInternalPreCreatedConnection = false;
                oDataProvider.m_oCachedConnection = null;
                oDataProvider.Dispose();
            }
        }

        private void SetDefaultsToDataColumns(DataSet ds, string sTableName)
        {
            if (m_alParams != null)
                m_alParams.Clear();

            DataTable oDataTable = ds.Tables[sTableName];
            if (oDataTable != null)
            {
                // Defaults come from CTablesDefaultsCache by table name. Columns missing from the
                // result, or already carrying a default, are skipped.
                foreach (CTableDefaultDataVO oDefaultData in CTablesDefaultsCache.GetTableDefaults(this.DatabaseConfiguration, oDataTable.TableName))
                {
                    DataColumn oColumn = oDataTable.Columns[oDefaultData.ColumnName];
                    if (oColumn != null)
                    {
                        if (oColumn.DefaultValue == null || oColumn.DefaultValue == DBNull.Value)
                        {
                            object oDefaultValue = DBNull.Value;
                            string sDefaultExpression = oDefaultData.ColumnDefault;
                            if (sDefaultExpression.Length > 0)
                            {
                                // Only numeric columns receive defaults; for any other type the
                                // value stays DBNull and nothing is set.
                                if (oColumn.DataType.Equals(typeof(decimal)) || oColumn.DataType.Equals(typeof(short)) || oColumn.DataType.Equals(typeof(int)) || oColumn.DataType.Equals(typeof(long)))
                                {
                                    sDefaultExpression = sDefaultExpression.Trim();
                                    // Strips enclosing parentheses layer by layer, so ((0))
                                    // becomes 0.
                                    while ((sDefaultExpression[0] == '(') && (sDefaultExpression[sDefaultExpression.Length - 1] == ')'))
                                    {
                                        sDefaultExpression = sDefaultExpression.Substring(1, sDefaultExpression.Length - 2);
                                        sDefaultExpression = sDefaultExpression.Trim();
                                    }
                                    if (string.Equals(sDefaultExpression, "NULL", StringComparison.OrdinalIgnoreCase))
                                    {
                                        oDefaultValue = DBNull.Value;
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // Parsed with the invariant culture; an expression
                                            // that does not parse as a number leaves the column
                                            // without a default.
                                            oDefaultValue = Convert.ChangeType(sDefaultExpression, oColumn.DataType, NumberFormatInfo.InvariantInfo);
                                        }
                                        catch
                                        {
                                            oDefaultValue = DBNull.Value;
                                        }
                                    }
                                }
                                // AutoIncrement columns never get a default, since their values
                                // come from the seed and step.
                                if (oDefaultValue != null && oDefaultValue != DBNull.Value && !oColumn.AutoIncrement)
                                {
                                    oColumn.DefaultValue = oDefaultValue;
                                }
                            }
                        }
                    }
                }
            }
            else
                throw new ProviderException(string.Format("Table {0} not found in query result", sTableName));
        }

        private void SaveOldColumnState(DataTable dtTable)
        {
            if (dtTable != null)
            {
                // Remembers each column's ReadOnly flag by name, ignoring case, before FillSchema
                // can change it. Nothing is saved for a table not yet in the DataSet.
                m_lsColumnsState = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
                foreach (DataColumn dcColumn in dtTable.Columns)
                {
                    m_lsColumnsState.Add(dcColumn.ColumnName, dcColumn.ReadOnly);
                }
            }
        }

        private void RestoreOldColumnState(DataTable dtTable)
        {
            if (dtTable != null)
            {
                // Restores the saved flags for columns that still exist, then discards the saved
                // state.
                if (m_lsColumnsState != null && m_lsColumnsState.Count > 0)
                {
                    foreach (DataColumn dcColumn in dtTable.Columns)
                    {
                        bool bIsReadOnly;
                        if (m_lsColumnsState.TryGetValue(dcColumn.ColumnName, out bIsReadOnly))
                        {
                            dcColumn.ReadOnly = bIsReadOnly;
                        }
                    }
                    m_lsColumnsState = null;
                }
                // If FillSchema found no primary key, a single-column key from
                // CTablesPrimaryKeysCache is set when that column is in the result. Composite keys
                // are not applied.
                if (dtTable.PrimaryKey.Length == 0)
                {
                    List<string> oPrimaryKey = CTablesPrimaryKeysCache.GetTablePrimaryKey(DatabaseConfiguration, dtTable.TableName);
                    if (oPrimaryKey != null && oPrimaryKey.Count == 1 && dtTable.Columns.Contains(oPrimaryKey[0]))
                    {
                        dtTable.PrimaryKey = new DataColumn[] { dtTable.Columns[oPrimaryKey[0]] };
                    }
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public List<IParameter> GetParameterCollection()
        {
            // Returns a copy of the list; the parameter objects themselves are shared.
            return new List<IParameter>(m_alParams);
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="oDA"></param>
        /// <param name="oCn"></param>
        /// <param name="oTrans"></param>
        private static void SetAdapterConnection(OracleDataAdapter oDA, CConnection<OracleConnection> oCn, OracleTransaction oTrans)
        {
            if (oDA != null)
            {
                // Passing null detaches every command from its connection and transaction.
                OracleConnection oConnection = (oCn != null) ? oCn.Connection : null;
                if (oDA.SelectCommand != null)
                {
                    oDA.SelectCommand.Connection = oConnection;
                    oDA.SelectCommand.Transaction = oTrans;
                }
                if (oDA.InsertCommand != null)
                {
                    oDA.InsertCommand.Connection = oConnection;
                    oDA.InsertCommand.Transaction = oTrans;
                }
                if (oDA.UpdateCommand != null)
                {
                    oDA.UpdateCommand.Connection = oConnection;
                    oDA.UpdateCommand.Transaction = oTrans;
                }
                if (oDA.DeleteCommand != null)
                {
                    oDA.DeleteCommand.Connection = oConnection;
                    oDA.DeleteCommand.Transaction = oTrans;
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="oCB"></param>
        private static void DisposeCommandBuilder(OracleCommandBuilder oCB)
        {
            if (oCB != null)
            {
                // The adapter is detached first, so the builder is unhooked from it before
                // disposal.
                oCB.DataAdapter = null;
                ((IComponent)oCB).Dispose();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="oCmd"></param>
        private static void DisposeCommand(OracleCommand oCmd)
        {
            if (oCmd != null)
            {
                // Transaction and connection are detached first, so disposing the command never
                // touches the shared connection.
                oCmd.Transaction = null;
                oCmd.Connection = null;
                ((IComponent)oCmd).Dispose();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="oDA"></param>
        protected static void DisposeDataAdapter(OracleDataAdapter oDA)
        {
            if (oDA != null)
            {
                // Disposes all four commands and nulls them on the adapter before disposing the
                // adapter itself.
                DisposeCommand(oDA.SelectCommand);
                oDA.SelectCommand = null;
                DisposeCommand(oDA.InsertCommand);
                oDA.InsertCommand = null;
                DisposeCommand(oDA.UpdateCommand);
                oDA.UpdateCommand = null;
                DisposeCommand(oDA.DeleteCommand);
                oDA.DeleteCommand = null;
                ((IComponent)oDA).Dispose();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="oCn"></param>
        private static void DisposeConnection(CConnection<OracleConnection> oCn)
        {
            if (oCn != null)
            {
                // A connection the non-transacted pool accepts back is not closed; only the
                // wrapper is disposed. Otherwise the connection is closed and disposed together
                // with its wrapper.
                if (OracleNonTransactedConnectionPool.ReturnConnectionToPool(oCn.Connection))
                {
                    oCn.Dispose();
                    oCn = null;
                    return;
                }

                if (oCn.Connection.State != ConnectionState.Closed)
                    oCn.Connection.Close();
                ((IComponent)oCn.Connection).Dispose();
                oCn.Dispose();
                oCn = null;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="oCmd"></param>
        private static void ConfigureCommand(OracleCommand oCmd)
        {
            // Nothing to do in Oracle
        }
        #endregion

        #region ErrorChecking
        /// <summary>
        /// Throws the proper exception based on the Number or the Information category values.
        /// </summary>
        /// <param name="oradbEx">Database exception</param>
        private static void ThrowException(OracleException oradbEx)
        {
            // Always throws; the Oracle error number picks the exception type. ORA-00001 (number
            // 1) raises IntegrityConstraintException, and numbers not listed fall to
            // ProviderException.
            switch (oradbEx.Number)
            {
                case 1: //PK violated !!!
                    throw new IntegrityConstraintException(oradbEx.Message, oradbEx);
                case -1011: // No OLE DB Provider found
                    throw new ClientNotInstalledException(oradbEx.Message, oradbEx);
                case 1017: // Invalid username/password; logon denied
                    throw new LogonDeniedException(oradbEx.Message, oradbEx);
                case 12154: // Invalid connection identifier
                    throw new ConnectIdentifierException(oradbEx.Message, oradbEx);
                case 12514: // Invalid connection identifier
                    throw new ConnectIdentifierException(oradbEx.Message, oradbEx);
                case 3135: // BD no disponible/caida
                case 12170: // TNS:Connect timeout occurred
                case 12571: // TNS:Packet writer failure
                    throw new LostConnectionException(oradbEx.Message, oradbEx);
                default:
                    throw new ProviderException(oradbEx.Message, oradbEx);
            }
        }
        #endregion

        #region Proveedor de conexiones
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sServer"></param>
        /// <param name="edbAuthType"></param>
        /// <param name="sUser"></param>
        /// <param name="sPassword"></param>
        /// <param name="sDatabase"></param>
        /// <returns></returns>
        public string GetConnString(string sServer, EDBAuthenticationType edbAuthType, string sUser, string sPassword, string sDatabase)
        {
            return GetConnString(sServer, edbAuthType, sUser, sPassword, sDatabase, false);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sServer"></param>
        /// <param name="edbAuthType"></param>
        /// <param name="sUser"></param>
        /// <param name="sPassword"></param>
        /// <param name="sDatabase"></param>
        /// <param name="bEnableSysDba"></param>
        /// <returns></returns>
        public string GetConnString(string sServer, EDBAuthenticationType edbAuthType, string sUser, string sPassword, string sDatabase, bool bEnableSysDba)
        {
            if (!bEnableSysDba)
            {
                // Builds the ODP.NET-style string with Unicode=True, a key that
                // GetConnectionStringAdapted later removes. The SYSDBA variant adds DBA
                // Privilege=SYSDBA.
                return string.Format("Data Source={0};User ID={1};Password={2};Unicode=True;", sServer, sUser, sPassword);
            }
            else
            {
                return string.Format("Data Source={0};User ID={1};Password={2};Unicode=True;DBA Privilege=SYSDBA;", sServer, sUser, sPassword);
            }

        }
        #endregion

        #region Properties from DB Server

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sDefaultExpression"></param>
        /// <returns></returns>
        public string GetDefaultStringFromExpression(string sDefaultExpression)
        {
            // For a TO_DATE(...) default, keeps the text from the first single quote up to, but
            // not including, the second. TO_DATE('abc','fmt') returns 'abc with its opening quote;
            // other expressions are returned unchanged.
            if (sDefaultExpression.StartsWith("TO_DATE("))
            {
                int iFirstPos = sDefaultExpression.IndexOf("'", 0);
                int iSecondPos = sDefaultExpression.IndexOf("'", iFirstPos + 1);
                sDefaultExpression = sDefaultExpression.Substring(iFirstPos, iSecondPos - iFirstPos);
            }

            return sDefaultExpression;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="databaseConfiguration"></param>
        /// <returns></returns>
        private static int GetProductVersion(CConfiguration databaseConfiguration)
        {
            // Reads the first Oracle product row and converts the text before the first dot, so a
            // version string starting "18." yields 18.
            string sQuery =
                @"select to_number(SUBSTR(ver, 1, instr(ver, '.') - 1)) ProductVersion from (select version ver from PRODUCT_COMPONENT_VERSION where PRODUCT like 'Oracle%' and rownum <= 1) a";

            // Runs on a new provider created from the configuration by the factory, not on this
            // instance's connection.
            return
                Convert.ToInt32(CDatabaseFactory.getDatabaseFactory().createDataProvider(databaseConfiguration).RunQueryScalar(sQuery));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sDBName"></param>
        /// <param name="sUser"></param>
        /// <param name="sDatabaseRole"></param>
        /// <returns></returns>
        public bool UserInDatabaseRole(string sDBName, string sUser, string sDatabaseRole)
        {
            // Role membership is not checked for Oracle; every user is reported as a member.
            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sUser"></param>
        /// <param name="sServerRole"></param>
        /// <returns></returns>
        public bool UserInServerRole(string sUser, string sServerRole)
        {
            // Always reported as a member, as in UserInDatabaseRole.
            return true;
        }
        #endregion

        #region DBManager
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sOutMessage"></param>
        /// <returns></returns>
        public bool IsDbVersionSupported(out string sOutMessage)
        {
            return IsDbVersionSupported(null, out sOutMessage);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sColumnsFilter"></param>
        /// <param name="sOutMessage"></param>
        /// <returns></returns>
        public bool IsDbVersionSupported(string sColumnsFilter, out string sOutMessage)
        {
            sOutMessage = string.Empty;
            // No check is made for Oracle; the result is always supported, with an empty message.
            return true;
        }

        /// <summary>
        /// Obtiene la información del servidor de base de datos (versión y nivel) y verifica si es soportado.
        /// </summary>
        /// <param name="serverDatabaseInformation">Referencia en la que se devuelve la información del server</param>
        /// <param name="sOutMessage">Referencia en la que se devuelve mensaje en caso de no cumplimiento de requerimientos</param>
        /// <returns>True si el servidor es soportado</returns>
        public bool IsServerDbVersionSupport(out CServerDatabaseInformation serverDatabaseInformation, out string sOutMessage)
        {
            sOutMessage = string.Empty;
            // Stays true, with Unknown server information, when the query returns no rows.
            bool isSupported = true; //Por defecto el servidor es soportado

            serverDatabaseInformation = new CServerDatabaseInformation(EServerVersion.Unknown, EServerLevel.Unknown, EServerEdition.Unknown);
            //Version del Servidor
            int majorVersion;
            int release;

            // Splits the version text at its first two dots into major version and release, so
            // 18.3.0.0.0 yields 18 and 3.
            string sQuery = "select b.version exactlyversion, substr(b.version, 1, b.i1 - 1) version ,  substr(b.version, b.i1 + 1, b.i2 - b.i1 - 1) release from (  SELECT a.version, instr(a.version, '.', 1, 1) i1, instr(a.version, '.', 1, 2) i2  FROM PRODUCT_COMPONENT_VERSION a  where upper(a.product) like 'ORACLE%' ) b";

            DataSet oDataSet = null;
            try
            {
                oDataSet = this.RunQuery(sQuery, "Product");
            }
            catch (Exception e)
            {
                oDataSet = null;
                isSupported = false;
                // A failed query is reported as unsupported, with the error text in sOutMessage,
                // instead of throwing.
                sOutMessage = "Could not obtain properties of Oracle instance. " + e.Message;
            }

            if (oDataSet != null && oDataSet.Tables["Product"].Rows.Count > 0)
            {
                DataTable oDtMajorVersion = oDataSet.Tables[0];
                majorVersion = Convert.ToInt32((oDtMajorVersion.Rows[0])["version"]);
                release = Convert.ToInt32((oDtMajorVersion.Rows[0])["release"]);
                serverDatabaseInformation = GetServerInformation(majorVersion, release);
                // Support is decided by the major version alone.
                isSupported = IsServerInformationSupportedForPrireNor(serverDatabaseInformation, out sOutMessage);
            }
            return isSupported;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="serverDatabaseInformation">Información del servidor de base de datos</param>
        /// <param name="message">Mensaje indicativo</param>
        /// <returns>Verdadero si el servidor de base de datos es soportado</returns>
        private static bool IsServerInformationSupportedForPrireNor(CServerDatabaseInformation serverDatabaseInformation, out string message)
        {
            message = string.Empty;

            // Unknown, 7 and 8 are unsupported, and 9 through 19 are supported.
            // GetServerInformation produces only these values, so the default branch is reached
            // only when other enum values are passed in.
            switch (serverDatabaseInformation.ServerVersion)
            {
                case EServerVersion.Unknown:
                case EServerVersion.Oracle7:
                case EServerVersion.Oracle8:
                    return false;
                case EServerVersion.Oracle9:
                case EServerVersion.Oracle10:
                case EServerVersion.Oracle11:
                case EServerVersion.Oracle12:
                case EServerVersion.Oracle18:
                case EServerVersion.Oracle19:
                    return true;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="majorVersion"></param>
        /// <param name="release"></param>
        /// <returns></returns>
        private static CServerDatabaseInformation GetServerInformation(int majorVersion, int release)
        {
            Version comVersion = new Version(majorVersion, release);

            //Version Mayor
            EServerVersion serverVersion = EServerVersion.Unknown;
            EServerLevel serverLevel = EServerLevel.Unknown;

            // Majors 7 to 12, 18 and 19 are recognized; anything else is Unknown.
            switch (comVersion.Major)
            {
                case 7:
                    serverVersion = EServerVersion.Oracle7;
                    break;
                case 8:
                    serverVersion = EServerVersion.Oracle8;
                    break;
                case 9:
                    serverVersion = EServerVersion.Oracle9;
                    break;
                case 10:
                    serverVersion = EServerVersion.Oracle10;
                    break;
                case 11:
                    serverVersion = EServerVersion.Oracle11;
                    break;
                case 12:
                    serverVersion = EServerVersion.Oracle12;
                    break;
                case 18:
                    serverVersion = EServerVersion.Oracle18;
                    break;
                case 19:
                    serverVersion = EServerVersion.Oracle19;
                    break;
                default:
                    serverVersion = EServerVersion.Unknown;
                    break;
            }

            //Nivel de Instancia
            switch (release)
            {
                // Releases 1 and 2 map to the two named EServerLevel values; any other release is
                // Unknown.
                case 1:
                    serverLevel = EServerLevel.SqlServer2005_Level_R2;
                    break;
                case 2:
                    serverLevel = EServerLevel.SqlServer2005_Level_R3;
                    break;
                default:
                    serverLevel = EServerLevel.Unknown;
                    break;
            }
            return new CServerDatabaseInformation(serverVersion, serverLevel, EServerEdition.Unknown);
        }
        #endregion

        /// <summary>
        /// 
        /// </summary>
        /// <param name="bClearAllPools"></param>
        public void ClearADONetPool(bool bClearAllPools)
        {
            string msgThreadConnCached = "";
            if (bClearAllPools)
            {
                // Refuses, listing the holders in the message, while any thread still has a cached
                // connection.
                if (m_oConnectionsCache.ExistsConnectionCachedInAnyThread(out msgThreadConnCached))
                {
                    throw new Exception(string.Format("Cannot clear ADO.net pool:\n{0}", msgThreadConnCached));
                }
                OracleConnection.ClearAllPools();
            }
            else
            {
                // When clearing one pool, only cached connections of this configuration block the
                // clear.
                if (m_oConnectionsCache.ExistsConnectionCachedInAnyThread(m_oDatabaseConfiguration, out msgThreadConnCached))
                {
                    throw new Exception(string.Format("Cannot clear ADO.net pool:\n{0}", msgThreadConnCached));
                }
                CConnection<OracleConnection> oCn = null;
                try
                {
                    // A connection is opened only to identify the pool to clear, then released by
                    // Disconnect.
                    oCn = this.Connect(ref m_oCachedConnection);
                    OracleConnection.ClearPool(oCn.Connection);
                }
                catch (Exception e)
                {
                    throw new ProviderException(e.Message, e);
                }
                finally
                {
                    this.Disconnect(oCn);
                    oCn = null;
                }
            }
        }

        /// <summary>
        /// Ejecuta una secuencia consistente en un INSERT o UPDATE en el caso que exista (o no) la fila.
        /// Sólo puede haber una fila.
        /// </summary>
        /// <param name="sTableName"></param>
        /// <param name="sUniqueWhereForExistsRowTest"></param>
        /// <param name="sInsertCommand"></param>
        /// <param name="sUpdateCommand"></param>
        /// <returns>Verdadero si se efectuó INSERT</returns>
        public bool RunInsertOrUpdateConcurrentSafe(string sTableName, string sUniqueWhereForExistsRowTest, string sInsertCommand, string sUpdateCommand)
        {
            // Uses the table name as the lock name.
            return RunInsertOrUpdateConcurrentSafe(sTableName, sUniqueWhereForExistsRowTest, sInsertCommand, sUpdateCommand, sTableName);
        }

        /// <summary>
        /// Ejecuta una secuencia consistente en un INSERT o UPDATE en el caso que exista (o no) la fila.
        /// Sólo puede haber una fila.
        /// </summary>
        /// <param name="sTableName"></param>
        /// <param name="sUniqueWhereForExistsRowTest"></param>
        /// <param name="sInsertCommand"></param>
        /// <param name="sUpdateCommand"></param>
        /// <param name="sLockName">Específico de la tabla</param>
        /// <returns>Verdadero si se efectuó INSERT</returns>
        public bool RunInsertOrUpdateConcurrentSafe(string sTableName, string sUniqueWhereForExistsRowTest, string sInsertCommand, string sUpdateCommand, string sLockName)
        {
            // The PL/SQL template takes a named lock through spBA_ORA_RequestLock, so concurrent
            // callers with the same lock name run the count-then-write sequence one at a time. The
            // lock is released on both the success path and the exception path.
            string sqlTemplate = String.Join(" \n", new string[] {
                "declare",
                "   iCount integer;",
                "   iNewRow number(1);",
                "   ",
                "   sLockName   varchar2(200) := '<sLockName>';",
                "   sLockHandle varchar2(200);",
                "begin",
                "   ",
                "   -- Request lock to serialize callings",
                "   spBA_ORA_RequestLock(sLockName, 6, sLockHandle);",
                "   ",
                "   begin",
                "      ",
                "      select count(1) into iCount from <sTableName> where (<sUniqueWhereForExistsRowTest>);",
                "      if (iCount = 0) then",
                "         <sInsertCommand>;",
                "         commit; ",
                "         iNewRow := 1;",
                "      elsif (iCount = 1) then",
                "         <sUpdateCommand>;",
                "         commit; ",
                "         iNewRow := 0;",
                "      else",
                "         RAISE_APPLICATION_ERROR (-20734, 'Duplicate key');",
                "      end if;",
                "      @bIsNewRow_RIUPar := iNewRow;",
                "      ",
                "   exception",
                "      when others then",
                "         -- Release lock",
                "         spBA_ORA_ReleaseLock(sLockHandle);",
                "         ",
                "         raise;",
                "   end;",
                "   ",
                "   -- Release lock",
                "   spBA_ORA_ReleaseLock(sLockHandle);",
                "end;"
            });
            // Placeholders are filled by plain text replacement; the WHERE, INSERT and UPDATE
            // fragments go into the block unchanged and must be valid PL/SQL.
            string sSql = sqlTemplate.Replace("<sTableName>", sTableName);
            sSql = sSql.Replace("<sUniqueWhereForExistsRowTest>", sUniqueWhereForExistsRowTest);
            sSql = sSql.Replace("<sInsertCommand>", sInsertCommand);
            sSql = sSql.Replace("<sUpdateCommand>", sUpdateCommand);
            // The lock name is upper-cased and its quotes doubled, because it sits inside a quoted
            // literal; a lock name of Orders becomes 'ORDERS'.
            sSql = sSql.Replace("<sLockName>", sLockName.ToUpper().Replace("'", "''"));

            // The block assigns @bIsNewRow_RIUPar, which ReplaceQueryParameters turns into
            // :bIsNewRow_RIUPar, bound by name to this output parameter. It is 1 after an insert
            // and 0 after an update.
            AddParameter("bIsNewRow_RIUPar", EDataType.Int, 4, 0, EParamDirection.Output);
            // The block commits inside itself, which in Oracle also commits anything the session
            // had pending, including an open transaction of this provider.
            ExecuteQuery(sSql, true);
            object oIsNewRow = ldOutParams["bIsNewRow_RIUPar"];
            // More than one matching row raises ORA-20734 from the block instead of setting the
            // flag.
            if (Prirenor.UtilCommon.UtilCommons.IsNull(oIsNewRow))
            {
                throw new ApplicationException("Invalid IsNewRow output parameter value");
            }
            return (Convert.ToInt32(oIsNewRow) == 1);
        }

        /// <summary>
        /// Obtiene la configuración de DB Connection correspondiente a un servicio externo del RIU.
        /// Se toma la configuración y se le añade <paramref name="iSpecialDbConfId"/> al valor del timeout para crear una
        /// cadena Ado.net distinta, manteniendo la integridad del todo el resto de propiedades.
        /// </summary>
        /// <param name="oDBCong">Configuración configurada p.ej en DBConfigurationSvcRIU</param>
        /// <param name="iSpecialDbConfId">Específica el id de conexión dedicado</param>
        /// <param name="sSpecialDbConfName">Nombre de servicio (no se usa en Oracle)</param>
        /// <returns></returns>
        public CConfiguration GetSpecialDBConfiguration(CConfiguration oDBCong, int iSpecialDbConfId, string sSpecialDbConfName)
        {
            return GetSpecialDBConfigurationInternal(oDBCong, iSpecialDbConfId, sSpecialDbConfName);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="oDBCong"></param>
        /// <param name="iSpecialDbConfId"></param>
        /// <param name="sSpecialDbConfName"></param>
        /// <returns></returns>
        private static CConfiguration GetSpecialDBConfigurationInternal(CConfiguration oDBCong, int iSpecialDbConfId, string sSpecialDbConfName)
        {
            OracleConnectionStringBuilder oBuilder = new OracleConnectionStringBuilder();
            oBuilder.ConnectionString = oDBCong.ConnectionString;
            // Adding the ID to the connect timeout yields a different connection string, and
            // ADO.NET keeps a separate pool for each distinct string. With a 30-second timeout and
            // ID 2, the new string has 32.
            oBuilder.ConnectionTimeout += iSpecialDbConfId;
            return new CConfiguration(oDBCong.ProviderType, oBuilder.ConnectionString);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="originTable"></param>
        /// <param name="targetTable"></param>
        /// <param name="deleteExistentData"></param>
        public void BulkCopy(DataTable originTable, string targetTable = null, bool deleteExistentData = false)
        {
            // Defaults the target to the DataTable's name.
            targetTable = targetTable == null ? originTable.TableName : targetTable;

            // Inside a transaction, both the DELETE and the copy run on fresh connections outside
            // this provider's transaction, so they take effect even if that transaction is later
            // rolled back.
            if (InTransaction)
            {
                if (deleteExistentData)
                {
                    ExecuteQuerywithNewConnection("DELETE FROM " + targetTable, false);
                }

                BulkCopyWithNewConnection(originTable, targetTable);
                return;
            }

            if (deleteExistentData)
            {
                RunQuery("DELETE FROM " + targetTable);
            }

            CConnection<OracleConnection> oConnection = null;
            try
            {
                oConnection = Connect(ref m_oCachedConnection);


                using (OracleBulkCopy oracleBulk = new OracleBulkCopy(oConnection.Connection))
                {
                    // Batch size and timeout come from the OracleBatchSize and OracleBatchTimeout
                    // settings, falling back to 9000 rows and 9999 seconds.
                    oracleBulk.BatchSize = Prirenor.UtilCommon.UtilCommons.NullToInt(Prirenor.Settings.CSettingsFactory.Settings["OracleBatchSize"], 9000);
                    oracleBulk.BulkCopyTimeout = Prirenor.UtilCommon.UtilCommons.NullToInt(Prirenor.Settings.CSettingsFactory.Settings["OracleBatchTimeout"], 9999);
                    oracleBulk.DestinationTableName = targetTable;
                    // Without column mappings, columns are matched by position, so the DataTable's
                    // column order must match the target table.
                    oracleBulk.WriteToServer(originTable);
                }
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                Disconnect(oConnection);
                oConnection = null;
            }
        }

        /// <summary>
        /// Bulk copies the origin table into the target table, mapping the columns by name.
        /// </summary>
        /// <param name="originTable">The origin table.</param>
        /// <param name="targetTable">The target table.</param>
        /// <param name="deleteExistentData">if set to <c>true</c> [delete existent data].</param>
        public void BulkCopyWithMapping(DataTable originTable, string targetTable, bool deleteExistentData = false)
        {
            targetTable = targetTable == null ? originTable.TableName : targetTable;
            // Same connection choice as BulkCopy: a fresh connection inside a transaction, and the
            // provider's connection otherwise.
            if (InTransaction)
            {
                if (deleteExistentData)
                {
                    this.ExecuteQuerywithNewConnection("DELETE FROM " + targetTable, false);
                }
               
                using (OracleConnection conn = new OracleConnection(this.ConnectionString))
                {
                    try
                    {
                        conn.Open();
                        BulkCopyWithMappingCommon(conn, originTable, targetTable);
                    }
                    catch (Exception ex)
                    {
                        throw new ProviderException(ex.Message, ex);
                    }
                    finally
                    {
                        if (conn != null && conn.State == ConnectionState.Open)
                        {
                            conn.Close();
                        }
                    }
                }
                return;
            }

            if (deleteExistentData)
            {
                this.RunQuery("DELETE FROM " + targetTable);
            }

            CConnection<OracleConnection> oConnection = null;
            try
            {
                oConnection = Connect(ref m_oCachedConnection);
                BulkCopyWithMappingCommon(oConnection.Connection, originTable, targetTable);
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                Disconnect(oConnection);
                oConnection = null;
            }
        }

        /// <summary>
        /// Bulk copies the origin table into the target table using the given connection, mapping the columns by name.
        /// </summary>
        /// <param name="oracleConnection">The open connection.</param>
        /// <param name="originTable">The origin table.</param>
        /// <param name="targetTable">The target table.</param>
        private void BulkCopyWithMappingCommon(OracleConnection oracleConnection, DataTable originTable, string targetTable)
        {
            using (OracleBulkCopy oracleBulk = new OracleBulkCopy(oracleConnection))
            {
                oracleBulk.BatchSize = Prirenor.UtilCommon.UtilCommons.NullToInt(Prirenor.Settings.CSettingsFactory.Settings["OracleBatchSize"], 9000);
                oracleBulk.BulkCopyTimeout = Prirenor.UtilCommon.UtilCommons.NullToInt(Prirenor.Settings.CSettingsFactory.Settings["OracleBatchTimeout"], 9999);
                oracleBulk.DestinationTableName = targetTable;
                foreach (var oDataColumn in originTable.Columns)
                {
                    var sourceColumn = (DataColumn)oDataColumn;
                    // Each DataTable column maps to the target column of the same name, so column
                    // order no longer matters, and target columns absent from the DataTable are
                    // left out of the copy.
                    var columnMapping = new OracleBulkCopyColumnMapping(sourceColumn.ColumnName, sourceColumn.ColumnName);
                    oracleBulk.ColumnMappings.Add(columnMapping);
                }
                oracleBulk.WriteToServer(originTable);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="tempDataTable"></param>
        /// <param name="targetTable"></param>
        private void BulkCopyWithNewConnection(DataTable tempDataTable, string targetTable)
        {
            // Opens and closes its own connection for one copy, matching columns by position as
            // BulkCopy does.
            using (OracleConnection conn = new OracleConnection(this.ConnectionString))
            {
                try
                {
                    conn.Open();
                    using (OracleBulkCopy oracleBulk = new OracleBulkCopy(conn))
                    {
                        oracleBulk.BatchSize = Prirenor.UtilCommon.UtilCommons.NullToInt(Prirenor.Settings.CSettingsFactory.Settings["OracleBatchSize"], 9000);
                        oracleBulk.BulkCopyTimeout = Prirenor.UtilCommon.UtilCommons.NullToInt(Prirenor.Settings.CSettingsFactory.Settings["OracleBatchTimeout"], 9999);
                        oracleBulk.DestinationTableName = targetTable;
                        oracleBulk.WriteToServer(tempDataTable);
                    }
                }
                catch (Exception ex)
                {
                    throw new ProviderException(ex.Message, ex);
                }
                finally
                {
                    if (conn != null && conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="scriptText"></param>
        /// <param name="timeoutSeconds"></param>
        public void ExecuteScriptText(string scriptText, int timeoutSeconds)
        {
            // Each '/'-separated block runs as its own statement through RunQuery.
            List<string> sqlBlocks = GetSqlBlockFromScript(scriptText);

            // The previous timeout is restored in the finally block, even when a block fails.
            int previousCommandTimeout = CommandTimeout;
            try
            {
                CommandTimeout = timeoutSeconds;
                foreach (string sqlBlock in sqlBlocks)
                {
                    RunQuery(sqlBlock);
                }
            }
            finally
            {
                CommandTimeout = previousCommandTimeout;
            }

        }

        /// <summary>
        /// 
        /// </summary>
        public List<string> GetSqlBlockFromScript(string sScript)
        {
            List<string> oListSqlBlock = new List<string>();
            int iPos = 0;

            // A separator is a line holding only '/', optionally with spaces or tabs around it,
            // between line breaks. The text A, newline, /, newline, B, newline, /, newline yields
            // the blocks A and B.
            Regex oRegEx = new Regex(@"([\n\r]+)([\ \t\f\v]*)/([\ \t\f\v]*)([\n\r]+)", RegexOptions.Multiline);
            MatchCollection oMatch = oRegEx.Matches(sScript);
            foreach (Match oTmp in oMatch)
            {
                // Each block is the text between the end of the previous separator and the start
                // of this one, without the separator's line breaks.
                String sBlock = sScript.Substring(iPos, oTmp.Index - iPos);
                if (!SkipDbBuildBlock(sBlock))
                {
                    oListSqlBlock.Add(sBlock);
                }
                iPos = oTmp.Index + oTmp.Length;
            }
            // Text after the last separator is kept only if it is longer than one character; a
            // script ending in a separator adds nothing here.
            if (iPos < (sScript.Length - 1))
            {
                string sBlock = sScript.Substring(iPos);
                if (!SkipDbBuildBlock(sBlock))
                {
                    oListSqlBlock.Add(sBlock);
                }
            }
            // Eliminar \r
            for (int i = 0; i < oListSqlBlock.Count; i++)
            {
                // Carriage returns are removed, so the blocks use bare line feeds.
                oListSqlBlock[i] = oListSqlBlock[i].Replace("\r", string.Empty);
            }
            return oListSqlBlock;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sBlock"></param>
        /// <returns></returns>
        private bool SkipDbBuildBlock(string sBlock)
        {
            string[] asToSkip = {
                "SET FEEDBACK OFF",
                "SET DEFINE OFF",
                "SET SERVEROUTPUT ON SIZE 1000000",
                "SET FEEDBACK ON"
            };
            foreach (string sToSkip in asToSkip)
            {
                // Skips the client-side SET commands, which are not SQL statements. Only an exact,
                // case-sensitive match of the whole block is skipped, so lowercase text or extra
                // spaces keep the block.
                if (sToSkip.Length == sBlock.Length && string.Compare(sToSkip, sBlock) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public void ClearMessageInfo()
        {
            // Drops the collected messages; collection restarts with the next message.
            m_oArrayMessage = null;
        }


        /// <summary>
        /// 
        /// </summary>
        public bool EnabledMessageInfo
        {
            get { return m_bEnabledMessageInfo; }
            // Changing the flag is refused in web applications.
            set { CDAUtil.EnsureNotInAppWeb(); m_bEnabledMessageInfo = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool UnicodeSupportEnabled
        {
            // Read from the static CConfiguration setting, so it is the same for every provider.
            // It decides the Varchar2/NVarchar2 and Clob/NClob mapping in
            // ConvertParameterToOracleParameter.
            get { return CConfiguration.UnicodeSupportEnabled; }
        }

        public bool DisablePropertiesForDeployment
        {
            set { m_bDisableForDeployment = value; }
            get { return m_bDisableForDeployment; }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void oCn_InfoMessage(object sender, OracleInfoMessageEventArgs e)
        {
            // Forwards the driver's informational messages into the same list the error paths use.
            oCn_InfoMessage(e.Message);
        }

        private void oCn_InfoMessage(string sMessage)
        {
            if (m_oArrayMessage == null)
                m_oArrayMessage = new List<string>();
            m_oArrayMessage.Add(sMessage);
        }

        /// <summary>
        /// 
        /// </summary>
        public List<string> MessageInfoCollection
        {
            get
            {
                // Returns a copy, or null when nothing was collected.
                return (m_oArrayMessage == null) ? null : new List<string>(m_oArrayMessage);
            }
        }

        /// <summary>
        /// Bulks the copy and merge.
        /// </summary>
        /// <param name="originTable">The origin table.</param>
        /// <param name="mergeOnlyOriginTableColumns">if set to <c>true</c> [merge only origin table columns].</param>
        public void BulkCopyAndMerge(DataTable originTable, bool mergeOnlyOriginTableColumns = false)
        {
            BulkCopyAndMerge(originTable, null, mergeOnlyOriginTableColumns);
        }

        /// <summary>
        /// Bulks the copy and merge.
        /// </summary>
        /// <param name="originTable">The origin table.</param>
        /// <param name="targetUpdateCondition">The target update condition.</param>
        /// <param name="mergeOnlyOriginTableColumns">if set to <c>true</c> [merge only origin table columns].</param>
        public void BulkCopyAndMerge(DataTable originTable, string targetUpdateCondition, bool mergeOnlyOriginTableColumns = false)
        {
            // Flow: create an empty copy of the target's structure, bulk copy the rows into it,
            // MERGE them into the target on its primary key, and drop the temporary table in
            // finally whatever happened.
            string tempTableName = TableParameter.GetNewTemporalDataTableName();
            try
            {
                //Temporal table
                CreateTemporaryTableOracle(originTable, tempTableName, mergeOnlyOriginTableColumns);
                //Copy 1.- Copy form origin table to a temporal table
                BulkCopy(originTable, tempTableName);
                //Copy 2.- Copy from temporal table to origin table
                ExecuteMergeOracle(originTable, tempTableName, targetUpdateCondition);
            }
            finally
            {
                // The temporary table is dropped even if the copy or the merge fails.
                DropTemporaryTableOracle(tempTableName);
            }
           
        }

        /// <summary>
        /// The objective is to make complete merge between two tables
        /// The differente with the bulk copy and merge its because this method does not limits its work with the data that needs to be inserted on the target table.
        /// </summary>
        /// <param name="originTable">The origin table.</param>
        /// <param name="mergeOnlyOriginTableColumns">if set to <c>true</c> [merge only origin table columns].</param>
        public void BulkCopyAndMergeFull(DataTable originTable, bool mergeOnlyOriginTableColumns = false)
        {
            // Differs from BulkCopyAndMerge in copying with name mapping and in building the MERGE
            // from DataTable.PrimaryKey, which may span several columns and must be set.
            string tempTableName = TableParameter.GetNewTemporalDataTableName();
            try
            {
                //Temporal table
                CreateTemporaryTableOracle(originTable, tempTableName, mergeOnlyOriginTableColumns);
                //Copy 1.- Copy form origin table to a temporal table
                BulkCopyWithMapping(originTable, tempTableName);

                // get the primary key of the origin table
                string mergeScript = GetMergeScriptOracleValidatingPKs(originTable, tempTableName);
                // The merge joins on all key columns, updates the remaining columns and inserts
                // missing rows.
                this.ExecuteQuery(mergeScript);

            }
            finally
            {
                DropTemporaryTableOracle(tempTableName);
            }

        }

        /// <summary>
        /// Bulks the copy and merge only scripts.
        /// </summary>
        /// <param name="originTable">The origin table.</param>
        /// <param name="mergeOnlyOriginTableColumns">if set to <c>true</c> [merge only origin table columns].</param>
        /// <returns></returns>
        public List<string> BulkCopyAndMergeOnlyScripts(DataTable originTable, bool mergeOnlyOriginTableColumns = false)
        {
            // Creates and fills the temporary table immediately, but returns the MERGE and DROP
            // scripts for the caller to run in list order.
            string tempTableName = TableParameter.GetNewTemporalDataTableName();

            //Temporal table
            CreateTemporaryTableOracle(originTable, tempTableName, mergeOnlyOriginTableColumns);
            //Copy 1.- Copy form origin table to a temporal table
            BulkCopy(originTable, tempTableName);
            //Copy 2.- Copy from temporal table to origin table
            string mergeScript = GetMergeScriptOracle(originTable, tempTableName, null);
            string dropTableScript = DropTemporaryTableSqlScript(tempTableName);

            return new List<string>
            {
                mergeScript,
                dropTableScript
            };
        }

        /// <summary>
        /// Drops the temporary table oracle.
        /// </summary>
        /// <param name="temporaryTableName">Name of the temporary table.</param>
        private void DropTemporaryTableOracle(string temporaryTableName)
        {
            string dropTableScript = DropTemporaryTableSqlScript(temporaryTableName);
            ExecuteQuery(dropTableScript);
        }

        /// <summary>
        /// Drops the temporary table sql script.
        /// </summary>
        /// <param name="temporaryTableName">Name of the temporary table.</param>
        /// <returns></returns>
        private string DropTemporaryTableSqlScript(string temporaryTableName)
        {
            return string.Format(@"DROP TABLE {0}", temporaryTableName);
        }

        /// <summary>
        /// Executes the merge oracle.
        /// </summary>
        /// <param name="dt">The dt.</param>
        /// <param name="temporaryTableName">Name of the temporary table.</param>
        /// <param name="targetUpdateCondition">Additional Update Condition.</param>
        private void ExecuteMergeOracle(DataTable dt, string temporaryTableName, string targetUpdateCondition)
        {
            string mergeScript = GetMergeScriptOracle(dt, temporaryTableName, targetUpdateCondition);
            ExecuteQuery(mergeScript);

        }

        /// <summary>
        /// Creates the temporary table oracle.
        /// </summary>
        /// <param name="originTable">The origin table.</param>
        /// <param name="temporaryTableName">Name of the temporary table.</param>
        /// <param name="mergeOnlyOriginTableColumns">if set to <c>true</c> [merge only origin table columns].</param>
        private void CreateTemporaryTableOracle(DataTable originTable, string temporaryTableName, bool mergeOnlyOriginTableColumns)
        {
            string createTemporaryTableScript = GetCreateTemporaryTableScriptOracle(originTable, temporaryTableName, mergeOnlyOriginTableColumns);
            ExecuteQuery(createTemporaryTableScript);
        }


        /// <summary>
        /// Gets the merge script of validating PKS and merge only update if target has not a record.
        /// </summary>
        /// <param name="dt">The data table.</param>
        /// <param name="temporaryTableName">Name of the temporary table.</param>
        /// <returns>merge script</returns>
        private string GetMergeScriptOracleValidatingPKs(DataTable dt, string temporaryTableName)
        {
            string targetTable = dt.TableName;
            var primaryKey = GetPrimariKeysOracle(dt);
            var columns = GetColumnsNameOracle(dt, primaryKey);
            var columnsToCompare = new List<string>();
            columnsToCompare.AddRange(primaryKey);
            columnsToCompare.AddRange(columns);

            // With key ID and columns NAME and CODE, the result is MERGE INTO T A USING tmp B ON
            // (A.ID = B.ID) WHEN MATCHED THEN UPDATE SET A.NAME = B.NAME, A.CODE = B.CODE WHEN NOT
            // MATCHED THEN INSERT (A.ID, A.NAME, A.CODE) VALUES (B.ID, B.NAME, B.CODE).
            var joinClause = GetTemplateOracle("A.{0} = B.{0}", primaryKey, " AND ");
            var updateSetClause = GetTemplateOracle("A.{0} = B.{0}", columns, ", ");
            // A table whose columns are all key columns gets no WHEN MATCHED clause, since there
            // is nothing to update; existing rows are then left alone.
            var updateClause = !columns.Any() ? string.Empty :  String.Format(" WHEN MATCHED THEN UPDATE SET {0} ", updateSetClause);


            return string.Format(
                @"MERGE INTO {0} A USING {1} B ON ({2}) {3} WHEN NOT MATCHED THEN INSERT ({4}) VALUES ({5}) ",
                targetTable, temporaryTableName, joinClause, updateClause, "A." + String.Join(", A.", columnsToCompare), "B." + String.Join(", B.", columnsToCompare));
        }

        /// <summary>
        /// Gets the template oracle.
        /// </summary>
        /// <param name="template">The template.</param>
        /// <param name="columns">The columns.</param>
        /// <param name="separator">The separator.</param>
        /// <returns></returns>
        private string GetTemplateOracle(string template, List<string> columns, string separator)
        {
            var oracleUpdatedColumns = new string[columns.Count];
            for (int i = 0; i < columns.Count; i++)
            {
                // Each column fills the {0} slots of the template, and the results are joined with
                // the separator.
                oracleUpdatedColumns[i] = string.Format(template, columns[i]);
            }

            return string.Join(separator, oracleUpdatedColumns);
        }

        /// <summary>
        /// Gets the columns name oracle.
        /// </summary>
        /// <param name="dataTable">The data table.</param>
        /// <param name="primaryKey">The primary key.</param>
        /// <returns></returns>
        private List<string> GetColumnsNameOracle(DataTable dataTable, List<string> primaryKey)
        {
            var dataColumn = new List<string>();
            foreach (DataColumn column in dataTable.Columns)
            {
                // Names are compared and returned upper-cased, matching GetPrimariKeysOracle.
                if (!primaryKey.Contains(column.ColumnName.ToUpper()))
                {
                    dataColumn.Add(column.ColumnName.ToUpper());
                }
            }

            return dataColumn;
        }

        /// <summary>
        /// Gets the primari keys oracle. The result primaryKeys are orderd as the insert columns.
        /// </summary>
        /// <param name="dataTable">The data table.</param>
        /// <returns></returns>
        private List<string> GetPrimariKeysOracle(DataTable dataTable)
        {
            // Follows the order of DataTable.PrimaryKey; the list is empty when no key is set.
            return dataTable.PrimaryKey.Select(col => col.ColumnName.ToUpper()).ToList();
        }



        /// <summary>
        /// Gets the merge script oracle.
        /// </summary>
        /// <param name="dt">The dt.</param>
        /// <param name="temporaryTableName">Name of the temporary table.</param>
        /// <param name="targetUpdateCondition">Additional Update Condition.</param>
        /// <returns>Returns the merge script</returns>
        private string GetMergeScriptOracle(DataTable dt, string temporaryTableName, string targetUpdateCondition)
        {
            // Uses the first primary key column found in the dictionary views, or the DataTable's
            // first column when none is found, so only a single column is matched.
            string tablePrimaryKey = GetPrimaryKeyNameOracle(dt);
            string joinCondition = string.Format("A.{0} = B.{0}", tablePrimaryKey);
            var updateSubPart = new StringBuilder();
            // The key column is left out of the SET list, because Oracle does not allow MERGE to
            // update a column referenced in the ON clause.
            BuildUpdateSubPartOracle(dt, updateSubPart, tablePrimaryKey);
            // The extra condition is prefixed with the target alias: STATUS = 1 becomes WHERE
            // A.STATUS = 1, which limits which matched rows are updated.
            targetUpdateCondition = !string.IsNullOrEmpty(targetUpdateCondition) ? "WHERE A." + targetUpdateCondition : string.Empty;

            var insertSubPartBase = new StringBuilder();
            BuildInsertSubPartBaseOracle(dt, insertSubPartBase);

            // The insert column list is formatted twice from one template, once with alias A and
            // once with alias B.
            return string.Format(
                @"MERGE INTO {0} A USING {1} B ON ({2}) WHEN MATCHED THEN UPDATE SET {3} {6} WHEN NOT MATCHED THEN INSERT ({4}) VALUES ({5}) ",
                dt.TableName, temporaryTableName, joinCondition, updateSubPart, string.Format(insertSubPartBase.ToString(), "A"), string.Format(insertSubPartBase.ToString(), "B"), targetUpdateCondition);
        }

        /// <summary>
        /// Builds the subpart base of the statement insert oracle.
        /// </summary>
        /// <param name="dt">The dt.</param>
        /// <param name="insertSubPartBase">The insert sub part base.</param>
        private void BuildInsertSubPartBaseOracle(DataTable dt, StringBuilder insertSubPartBase)
        {
            var firstColumn = true;
            foreach (DataColumn dataColumn in dt.Columns)
            {
                if (!firstColumn)
                {
                    insertSubPartBase.Append(",");
                }
                else
                {
                    firstColumn = false;
                }

                // Leaves {0} as a placeholder for the alias; for columns ID and NAME the template
                // is {0}.ID,{0}.NAME.
                insertSubPartBase.Append("{0}.").Append(dataColumn.ColumnName);
            }
        }

        /// <summary>
        /// Builds the sub part of the script only for the update statement part.
        /// </summary>
        /// <param name="dt">The dt.</param>
        /// <param name="updateSubPartScript">The update sub part script.</param>
        /// <param name="tablePrimaryKey">The table primary key.</param>
        private void BuildUpdateSubPartOracle(DataTable dt, StringBuilder updateSubPartScript, string tablePrimaryKey)
        {
            bool firstColumn = true;
            foreach (DataColumn dataColumn in dt.Columns)
            {
                //Evitamos actualizar PK
                if (tablePrimaryKey.ToUpper() != dataColumn.ColumnName.ToUpper())
                {
                    if (!firstColumn)
                    {
                        updateSubPartScript.Append(",");
                    }
                    else
                    {
                        firstColumn = false;
                    }

                    updateSubPartScript.Append(String.Format("A.{0}=B.{0}", dataColumn.ColumnName));
                }
            }
        }

        /// <summary>
        /// Gets the primary key name oracle.
        /// </summary>
        /// <param name="dt">The datatable.</param>
        /// <returns>Returns the Primary Key as string</returns>
        private string GetPrimaryKeyNameOracle(DataTable dt)
        {
            // The lookup result is loaded into a table named after the DataTable plus PK, and only
            // its first row is used.
            DataRowCollection dataRowCollection = RunQuery(GetPrimaryKeyScriptOracle(dt), dt.TableName + "PK").Tables[0].Rows;
            if (dataRowCollection.Count <= 0)
            {
                // Fallback used when the dictionary holds no primary key for the table.
                return dt.Columns[0].ColumnName;
            }

            return (string)dataRowCollection[0][0];
        }

        /// <summary>
        /// Gets the primary key script oracle.
        /// </summary>
        /// <param name="dt">The datatable</param>
        private string GetPrimaryKeyScriptOracle(DataTable dt)
        {
            // Matches the upper-cased table name in every schema visible through the ALL_ views,
            // ordered by key position.
            return string.Format(@"SELECT cols.column_name
                                    FROM all_constraints cons, all_cons_columns cols
                                    WHERE cols.table_name = '{0}'
                                    AND cons.constraint_type = 'P'
                                    AND cons.constraint_name = cols.constraint_name
                                    AND cons.owner = cols.owner
                                    ORDER BY cols.table_name, cols.position", dt.TableName.ToUpper().Replace("'", "''")
                                 );

        }

        /// <summary>
        /// Gets the create temporary table script oracle.
        /// </summary>
        /// <param name="originTable">The origin table.</param>
        /// <param name="temporaryTableName">Name of the temporary table.</param>
        /// <param name="mergeOnlyOriginTableColumns">if set to <c>true</c> [merge only origin table columns].</param>
        /// <returns></returns>
        private string GetCreateTemporaryTableScriptOracle(DataTable originTable, string temporaryTableName, bool mergeOnlyOriginTableColumns)
        {
            string[] columnNames = originTable.Columns.Cast<DataColumn>().Select(x => x.ColumnName).ToArray();
            // With mergeOnlyOriginTableColumns, only the DataTable's columns are copied; otherwise
            // every column of the target table is copied.
            string columnsToCopy = mergeOnlyOriginTableColumns ? string.Join(",", columnNames) : "*";

            // CREATE TABLE ... AS SELECT with WHERE 1=2 copies the column structure without any
            // rows.
            return string.Format(
                @"CREATE TABLE {0} AS (SELECT {1} FROM {2} WHERE 1=2)",
                temporaryTableName, columnsToCopy, originTable.TableName);
        }

        /// <summary>
        /// Lets you load user defined types
        /// </summary>
        /// <param name="sParamenterName"></param>
        /// <param name="dbType"></param>
        /// <param name="listData"></param>
        public void AddParameter(string sParamenterName, string dbType, Object listData)
        {
            // Named-type parameters are refused through this overload; UDT arrays are handled
            // through Array-typed parameters in ConvertParameterToOracleParameter.
            throw new NotSupportedException("User defined type parameters are not supported by this provider.");
        }

        /// <summary>
        /// Value of a LOB column that is written after the massive insert
        /// </summary>
        public class BlobUpdateContainer
        {
            /// <summary>
            /// The row's key value, as text, used in the WHERE clause of the later UPDATE.
            /// </summary>
            public string Id { get; set; }

            /// <summary>
            /// The full string or byte array that was left out of the insert.
            /// </summary>
            public object Value { get; set; }

            /// <summary>
            /// Text for long strings and Binary for large byte arrays; used as the bind type of the
            /// UPDATE parameter.
            /// </summary>
            public EDataType DataType { get; set; }

            /// <summary>
            /// The column that receives Value.
            /// </summary>
            public string ValueColumnName { get; set; }

            /// <summary>
            /// Characters for strings and bytes for arrays; passed as the parameter size.
            /// </summary>
            public int Length { get; internal set; }
        }

        /// <summary>
        /// Script of a column value for the massive insert
        /// </summary>
        public class ColumnInsertionScriptResponse
        {
            /// <summary>
            /// The literal, or the ':prm' parameter name, placed in the VALUES list.
            /// </summary>
            public string StringResponse { get; set; }

            /// <summary>
            /// Set only when the value was deferred to a later UPDATE.
            /// </summary>
            public BlobUpdateContainer BlobUpdateResponse { get; set; }
        }

        /// <summary>
        /// Script of the massive insert plus the pending LOB updates
        /// </summary>
        public class InsertDataResponse
        {
            /// <summary>
            /// Script still to be run; empty for an empty table.
            /// </summary>
            public string ExecutionScript { get; set; }

            /// <summary>
            /// Deferred values, to be applied after the script has run.
            /// </summary>
            public List<BlobUpdateContainer> BlobUpdateContainers { get; set; }
        }

    }
}

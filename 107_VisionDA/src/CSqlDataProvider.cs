/*
 * Runs SQL Server work for the data-access layer. Callers queue parameters with AddParameter, then
 * a run method connects, rewrites each ? placeholder to the next queued parameter name, executes
 * through ADO.NET, logs and times the call, and clears the parameter list whether or not it
 * succeeded. A connection comes either from a process-wide per-thread cache, which is shared while
 * a transaction or reused connection is open, or is opened and closed for the one call.
 * RunQueryForUpdate fills a shared DataSet and keeps one data adapter per table, so a later Update
 * can write changes back inside a transaction it opens itself when none is active. Other members
 * build connection strings, map EDataType to SQL type names, format literals, read column defaults
 * and check server version, edition, roles and collations.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using AppTablesSchema = Vision.DA.AppTablesSchema;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;
using System.Threading;
using Vision.DA.Exceptions;
using System.Data.OleDb;
using System.Data.Common;
using Vision.Defs;
using System.Diagnostics;
using PrireNor.Commons;
using PrireNor.Commons.Collections;
using Prirenor.UtilCommon;

namespace Vision.DA
{
    /// <summary>
    /// CSqlDataProvider is a Sql Server database provider class for database independence 
    /// and layer separation.
    /// </summary>
    public class CSqlDataProvider : IDataProvider
    {
        #region Constants

        private const int SQL2005_PRODUCT_VERSION = 9;
        /// <summary>
        /// Matches a single-quoted literal made only of %, word characters, whitespace, square
        /// brackets and dots. ReplaceQueryParameters uses it only when no parameters are queued, to
        /// put an N prefix before such literals. For example 'abc' matches, but a literal holding a
        /// comma or a hyphen does not match as a whole and is left without a prefix.
        /// </summary>
        private const string sRegularExpression = "'([%\\w\\s\\[\\]\\.]*)'";
        /// <summary>
        /// Characters scanned by ReplaceQueryParameters. A ? outside quotes and brackets is a
        /// positional placeholder. A quote opens or closes a string literal. A square bracket opens
        /// or closes a quoted identifier. A ? inside a literal or an identifier is copied
        /// unchanged.
        /// </summary>
        private const char cInter = '?';
        private const char cQuote = '\'';
        private const char cStartParenthesis = '[';
        private const char cEndParenthesis = ']';

        #endregion Constants

        #region Variables

        /// <summary>
        /// One cache for every instance in the process, keyed by configuration and by the calling
        /// thread. Any provider on the same thread with the same configuration finds the connection
        /// and transaction that another instance opened.
        /// </summary>
        private static readonly CConnectionsCache<SqlConnection, SqlTransaction> m_oConnectionsCache = new CConnectionsCache<SqlConnection, SqlTransaction>();

        /// <summary>
        /// Credential and location fields. The configuration constructor fills them from
        /// CConfiguration. Connect builds a connection string from them only when ConnectionString
        /// is empty, which happens when no configuration was given.
        /// </summary>
        protected string m_sUsername;
        protected string m_sPassword;
        protected string m_sServer;
        protected string m_sDatabase;
        /// <summary>
        /// Stays null for the parameterless constructor and the four-string constructor.
        /// ConnectionString then returns an empty string and Connect falls back to the individual
        /// fields.
        /// </summary>
        protected CConfiguration m_oDatabaseConfiguration = null;
        /// <summary>
        /// When set, commands enlist in its transaction and Disconnect leaves its connection open.
        /// It is internal so that SetAdditionalSchemaProperties can hand the caller's open
        /// connection to a helper provider.
        /// </summary>
        internal CCachedConnection<SqlConnection, SqlTransaction> m_oCachedConnection = null;

        /// <summary>
        /// State that lasts from RunQueryForUpdate until Update or CancelUpdate: the DataSet that
        /// holds fetched rows, and one adapter per table name, with names compared without regard
        /// to case. Both are dropped together once no adapters remain.
        /// </summary>
        protected DataSet m_dsUpdate = null;
        protected CDictionary<string, SqlDataAdapter> m_htDataAdapterUpdate = null;
        /// <summary>
        /// Parameters queued for the next run call. They are consumed by position for ?
        /// placeholders and by index when output values are read back, and every run method clears
        /// the list in its finally block.
        /// </summary>
        protected List<IParameter> m_alParams = null;
        /// <summary>
        /// Filled by getOutputParameters after a call that returns output values, keyed by each
        /// parameter's OriginalName. The next such call clears it first.
        /// </summary>
        protected Dictionary<string, Object> m_ldOutParams = null;
        /// <summary>
        /// Static, so it is read from CDALogUtil once for the type. Changing the logging setting
        /// later has no effect on providers in this process.
        /// </summary>
        protected static bool m_bLogActive = CDALogUtil.LogDAQueries;

        // Counts the created providers, used for ID assign.
        private static object m_oToLockProviderID = new object();
        /// <summary>
        /// Shared by all instances and incremented under m_oToLockProviderID, so two threads
        /// constructing providers at once still get distinct IDs such as Sql1 and Sql2.
        /// </summary>
        private static int m_iProviderIdCounter = 0;
        private string m_sProviderID = string.Empty;

        /// <summary>
        /// The value -1 marks the subtype as not yet known. ProviderSubType queries the server once
        /// and keeps the result here.
        /// </summary>
        private EProviderSubType m_eProviderSubType = (EProviderSubType)(-1);

        /// <summary>
        /// The value -1 means leave the SqlCommand's own timeout in place. ConfigureCommand copies
        /// any other value onto each command.
        /// </summary>
        private int m_iCommandTimeout = -1;

        /// <summary>
        /// When true, Connect subscribes to the connection's InfoMessage event and error paths
        /// record their messages in m_oArrayMessage.
        /// </summary>
        private bool m_bEnabledMessageInfo = false;
        /// <summary>
        /// Set only on the helper provider built by SetAdditionalSchemaProperties. It makes
        /// Disconnect keep the injected connection reference between calls.
        /// </summary>
        private bool m_bUseInternalPreCreatedConnection = false;
        /// <summary>
        /// Checked only by ReplaceQueryParameters, where it turns off the N prefixing of literals.
        /// </summary>
        private bool m_bDisableForDeployment = false;

        /// <summary>
        /// Nesting count of StartReusedConnection calls per thread, keyed by the thread's hash
        /// code. It is guarded by locking the dictionary itself, and EndReusedConnection releases
        /// the connection when the count falls to zero.
        /// </summary>
        private static Dictionary<int, int> reuseCounter = new Dictionary<int, int>();

        /// <summary>
        /// The SQL type names are built on first use by LoadDataTypesNames and then shared for the
        /// life of the process.
        /// </summary>
        private static LazyThreadSafe<ArrayList> _dataTypesNames = new LazyThreadSafe<ArrayList>(LoadDataTypesNames);

        /// <summary>
        /// Compiled once and shared, because ReplaceQueryParameters may apply it to every
        /// unparameterised query.
        /// </summary>
        private static Regex oRegExp = new Regex(sRegularExpression, RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// Built lazily by the ReservedWords property, once per provider instance.
        /// </summary>
        private CSingleSortedList<string> _dataProviderReservedWords = null;

        /// <summary>
        /// Stays null until the first message arrives. ClearMessageInfo sets it back to null.
        /// </summary>
        private List<string> m_oArrayMessage = null;

        #endregion Variables

        #region Constructors and Destructor

        /// <summary>
        /// Leaves the configuration null, so a connection needs Server, Database, Username and
        /// Password set before the first call.
        /// </summary>
        public CSqlDataProvider()
        {
            initProps();
        }

        /// <summary>
        /// Wraps the raw string in a SQL Server configuration and continues in the configuration
        /// constructor.
        /// </summary>
        public CSqlDataProvider(string sConnectionString)
            : this(new CConfiguration(EProviderType.SqlServer, sConnectionString))
        {
        }

        #region IDataProvider Members

        /// <summary>
        /// Factory hook used through IDataProvider. Each call returns a new provider with its own
        /// parameter list and update state.
        /// </summary>
        public IDataProvider CreateNewProvider(CConfiguration oConfiguration)
        {
            return new CSqlDataProvider(oConfiguration);
        }

        #endregion IDataProvider Members

        public CSqlDataProvider(CConfiguration oConfiguration)
        {
            m_oDatabaseConfiguration = oConfiguration;
            // Copies user, password, database and server out of the configuration, so those
            // properties report the same values the connection string uses.
            LoadDbPropsFromConnString();
            initProps();
        }

        /// <summary>
        /// Creates a CVisionDatabase object that connect to then remote 
        /// database in the specified server with the specified user.
        /// </summary>
        /// <param name="m_sServer">The database server name.</param>
        /// <param name="m_sDatabase">The database name.</param>
        /// <param name="m_sUsername">The user login name at the server.</param>
        /// <param name="m_sPassword">The password of the user at the server.</param>
        public CSqlDataProvider(
            string m_sServer,
            string m_sDatabase,
            string m_sUsername,
            string m_sPassword)
        {
            // These four values are used only when no configuration is set; Connect then joins
            // them into a connection string.
            this.Server = m_sServer;
            this.Database = m_sDatabase;
            this.Username = m_sUsername;
            this.Password = m_sPassword;
            initProps();
        }

        /// <summary>
        /// Shared by every constructor. The lock is needed because the counter is static and
        /// providers may be created on several threads at once.
        /// </summary>
        private void initProps()
        {
            lock (m_oToLockProviderID)
            {
                m_iProviderIdCounter++;
                m_sProviderID = "Sql" + m_iProviderIdCounter;
            }

            // Fresh, empty collections. Dispose sets them to null, and Connect recreates the
            // parameter list if a disposed provider is used again.
            this.m_alParams = new List<IParameter>();
            this.m_ldOutParams = new Dictionary<string, object>();
        }

        #endregion Constructors and Destructor

        #region IDisposable Members

        /// <summary>
        /// Does nothing while a transaction is open on this instance or on the current thread, so
        /// the caller must Commit or Rollback first. In that case the finalizer stays registered
        /// and later runs Dispose(false), which only releases pending update adapters.
        /// </summary>
        public void Dispose()
        {
            if (!InTransaction)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Dispose modules provider.
        /// </summary>
        /// <param name="disposing">True if this object is being disposed, as opposed to finalized.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Managed collections and the pending DataSet are released only on an explicit
            // Dispose. The cached connection reference is only dropped, not closed, because the
            // shared cache owns that connection.
            if (disposing)
            {
                //Lets clean the parameters
                if (this.m_alParams != null)
                {
                    this.m_alParams.Clear();
                    this.m_alParams = null;
                }
                if (this.m_ldOutParams != null)
                {
                    this.m_ldOutParams.Clear();
                    this.m_ldOutParams = null;
                }

                if (this.m_dsUpdate != null)
                {
                    this.m_dsUpdate.Dispose();
                    this.m_dsUpdate = null;
                }

                // Dropping the reference leaves the connection open in the thread cache for
                // Commit, Rollback or EndReusedConnection to close.
                this.m_oCachedConnection = null;
            }

            // Runs on both the Dispose and the finalizer path, so pending update adapters are
            // released even when the provider was never disposed explicitly.
            if (this.m_htDataAdapterUpdate != null)
            {
                foreach (SqlDataAdapter da in this.m_htDataAdapterUpdate.Values)
                    DisposeDataAdapter(da);

                this.m_htDataAdapterUpdate.Clear();
                this.m_htDataAdapterUpdate = null;
            }
        }

        /// <summary>
        /// Calls Dispose(false), which skips the managed collections and releases only the update
        /// adapters.
        /// </summary>
        ~CSqlDataProvider()
        {
            Dispose(false);
        }

        #endregion IDisposable Members

        #region IDataProvider Members

        #region Properties

        /// <summary>
        /// Gets the Sql Server connection string for the current provider.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                // With no configuration the string is empty, which makes Connect build one from
                // the individual fields.
                if (m_oDatabaseConfiguration == null)
                    return string.Empty;

                return m_oDatabaseConfiguration.ConnectionString;
            }
        }

        public EProviderType ProviderType
        {
            get
            {
                return EProviderType.SqlServer;
            }
        }

        public string ProviderTypeName
        {
            get
            {
                return EProviderTypeNames.GetProviderTypeName(this.ProviderType);
            }
        }

        public CConfiguration DatabaseConfiguration
        {
            get
            {
                return m_oDatabaseConfiguration;
            }
        }

        /// <summary>
        /// Resolved once per instance. ProductVersion opens a separate provider with the same
        /// configuration and reads the major version. For example 10 gives SqlServer2008 and 12
        /// gives SqlServer2014, while anything below 8 or above 12 raises ProviderException and
        /// leaves the value unresolved for the next read.
        /// </summary>
        public EProviderSubType ProviderSubType
        {
            get
            {
                if (m_eProviderSubType == (EProviderSubType)(-1))
                {
                    // May run a server round trip on the first read; later reads return the stored
                    // value.
                    int iProductVersion = ProductVersion(m_oDatabaseConfiguration);
                    if (iProductVersion < 8)
                        throw new ProviderException(
                            string.Format(
                                "DataProvider - Database Product Version {0} not supported.",
                                iProductVersion));

                    if (iProductVersion == 8)
                        m_eProviderSubType = EProviderSubType.SqlServer2000;
                    else if (iProductVersion == 9)
                        m_eProviderSubType = EProviderSubType.SqlServer2005;
                    else if (iProductVersion == 10)
                        m_eProviderSubType = EProviderSubType.SqlServer2008;
                    else if (iProductVersion == 11)
                        m_eProviderSubType = EProviderSubType.SqlServer2012;
                    else if (iProductVersion == 12)
                        m_eProviderSubType = EProviderSubType.SqlServer2014;
                    else
                        throw new ProviderException(
                            string.Format(
                                "DataProvider - Database Product Version {0} not supported.",
                                iProductVersion));
                }

                return m_eProviderSubType;
            }
        }

        public string ProviderSubTypeName
        {
            get
            {
                return EProviderSubTypeNames.GetProviderSubTypeName(this.ProviderSubType);
            }
        }

        public string Username
        {
            get { return m_sUsername; }
            set { m_sUsername = value; }
        }

        public string Password
        {
            get { return m_sPassword; }
            set { m_sPassword = value; }
        }

        public string Server
        {
            get { return m_sServer; }
            set { m_sServer = value; }
        }

        public string Database
        {
            get { return m_sDatabase; }
            set { m_sDatabase = value; }
        }

        public Dictionary<string, object> ldOutParams
        {
            get { return m_ldOutParams; }
        }

        /// <summary>
        /// With no instance-level connection the answer comes from the shared cache, so a
        /// transaction that another provider with the same configuration began on this thread also
        /// counts. Update and RunInsertOrUpdateConcurrentSafe use this to decide whether to open a
        /// private transaction.
        /// </summary>
        public bool InTransaction
        {
            get
            {
                if (this.m_oCachedConnection == null)
                    return m_oConnectionsCache.IsCurrentThreadInTransaction(this.m_oDatabaseConfiguration);

                return (this.m_oCachedConnection.DbTransaction != null);
            }
        }

        /// <summary>
        /// True when this instance holds a cached connection or the current thread has a reused
        /// connection for this configuration.
        /// </summary>
        public bool InReusedConnection
        {
            get
            {
                return (this.m_oCachedConnection != null
                    || m_oConnectionsCache.IsCurrentThreadInReusedConnection(this.m_oDatabaseConfiguration));
            }
        }

        public string ProviderID
        {
            get { return this.m_sProviderID; }
        }

        /// <summary>
        /// Returns the live list, not a copy, so whatever a caller adds here is consumed and then
        /// cleared by the next run call.
        /// </summary>
        public List<IParameter> Parameters
        {
            get { return this.m_alParams; }
        }

        /// <summary>
        /// DataBase command timeout property.
        /// Value -1 must be assigned to this property to indicate that command timeout 
        /// is very long.
        /// </summary>
        public Int32 CommandTimeout
        {
            // Any negative value is stored and reported as -1. For example, setting -5 reads back
            // as -1, while 0 and 30 are kept as given.
            get { return (m_iCommandTimeout < 0 ? -1 : m_iCommandTimeout); }
            set { m_iCommandTimeout = (value < 0 ? -1 : value); }
        }

        public IDatabaseConstants DatabaseProperties
        {
            // Returns the shared SQL Server constants instance; GetQuotedName takes its quote
            // characters from it.
            get { return CSqlDatabaseConstants.Instance; }
        }

        public string IdentityDbVar
        {
            // SCOPE_IDENTITY() is used here, and RunInsertIdentity appends the same call to insert
            // statements.
            get { return "SCOPE_IDENTITY()"; }
        }

        #endregion Properties

        #region Querys

        /// <summary>
        /// Runs a Query and return a DataSet with the select result.
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="sTableName"></param>
        /// returns DataSet with the query result
        /// <returns></returns>
        public DataSet RunQuery(string sQuery, string sTableName, bool bFillSchema, DataSet oDs)
        {
            // Every run method follows the same sequence: connect, rewrite placeholders, set the
            // timeout, enlist in any open transaction, bind parameters, execute, log, then in
            // finally clear parameters and disconnect. When oDs is given, the rows are added to
            // that DataSet and the same object is returned.
            SqlCommand oCmd = new SqlCommand();
            CConnection<SqlConnection> oCn = null;
            SqlDataAdapter oDA = new SqlDataAdapter();
            CQueryLog oQueryLog = null;

            // With no DataSet given, a new one is created and returned.
            if (oDs == null)
                oDs = new DataSet();

            try
            {
                CChrono.Start(CChrono.prefixDB);

                // Passing the field by reference lets Connect pick up the thread's cached
                // connection and store it on the instance, or clear it when that connection was
                // found closed.
                oCn = Connect(ref this.m_oCachedConnection);
                oCmd.Connection = oCn.Connection;
                // Placeholder rewriting must come before getParameters. The rewrite turns the Nth
                // ? into the Nth queued parameter's name, and getParameters then binds those
                // parameters in the same order.
                oCmd.CommandText = ReplaceQueryParameters(sQuery, m_alParams);
                oCmd.CommandType = CommandType.Text;
                ConfigureCommand(oCmd);

                // Commands on a connection that has an open transaction must carry that
                // transaction, or SqlClient refuses to run them.
                if (this.m_oCachedConnection != null && this.m_oCachedConnection.DbTransaction != null)
                    oCmd.Transaction = this.m_oCachedConnection.DbTransaction;

                getParameters(oCmd);
                oDA.SelectCommand = oCmd;

                // FillSchema runs first so the table gets column types, keys and constraints
                // before rows arrive. SetAdditionalSchemaProperties relies on those columns when
                // it applies defaults.
                if (bFillSchema)
                    oDA.FillSchema(oDs, SchemaType.Mapped, sTableName);

                // The log object exists only when logging is on. The catch blocks use it being
                // non-null to know that Connect succeeded and oCn can be read.
                oQueryLog = m_bLogActive ? new CQueryLog() : null;
                oDA.Fill(oDs, sTableName);

                if (m_bLogActive)
                    CDALogUtil.LogResultSet(oDs, sTableName, sQuery, this, oQueryLog, oCn.TransactionQueriesLog);

                // Reads the table's default constraints through a helper provider on this same
                // connection and transaction, and copies them onto the DataTable columns.
                if (bFillSchema)
                {
                    SetAdditionalSchemaProperties(oDs, sTableName, oCn,
                        this.m_oCachedConnection != null ? this.m_oCachedConnection.DbTransaction : null);
                }
            }
            catch (InvalidOperationException ex)
            {
                if (m_bLogActive && oQueryLog != null)
                    CDALogUtil.LogError(sQuery, this, oQueryLog, ex, oCn.TransactionQueriesLog);

                throw;
            }
            catch (Exception ex)
            {
                if (m_bLogActive && oQueryLog != null)
                    CDALogUtil.LogError(sQuery, this, oQueryLog, ex, oCn.TransactionQueriesLog);

                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                // Runs on success and failure alike. Clearing the parameters keeps values from a
                // failed call from being bound to the next query. Disconnect closes the connection
                // only when it is not held by the cache.
                DisposeCommand(oCmd);
                oCmd = null;
                DisposeDataAdapter(oDA);
                oDA = null;

                if (this.m_alParams != null)
                    this.m_alParams.Clear();

                Disconnect(oCn);
                oCn = null;

                CChrono.Stop(CChrono.prefixDB);
            }

            return oDs;
        }

        /// <summary>
        /// Runs a Query and return a DataSet with the select result.
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="sTableName"></param>
        /// returns DataSet with the query result
        /// <returns></returns>
        public DataSet RunQuery(string sQuery, string sTableName)
        {
            // Without schema filling the table gets only the columns and rows that Fill infers; no
            // keys or defaults are added.
            return RunQuery(sQuery, sTableName, false);
        }

        public DataSet RunQuery(string sQuery, string sTableName, bool bFillSchema)
        {
            return RunQuery(sQuery, sTableName, bFillSchema, null);
        }

        /// <summary>
        /// Runs a Query and return a DataSet with the select result.
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="sTableName">Name of the result table that would be created.</param>
        /// <returns></returns>
        public DataSet RunQuery(string sQuery, string sTableName, string sFromTableName, bool bFillSchema)
        {
            // Forwards to the schema-aware overload; the source table name is not passed on.
            return RunQuery(sQuery, sTableName, bFillSchema);
        }

        public DataSet RunQuery(string sQuery, string sTableName, string sFromTableName,
            bool bFillSchema, DataSet oDs)
        {
            return RunQuery(sQuery, sTableName, bFillSchema, oDs);
        }

        /// <summary>
        /// Runs a Query that does not return a DataSet.
        /// </summary>
        /// <param name="sQuery"></param>
        public void RunQuery(string sQuery)
        {
            // Executes as a non-query and discards the affected-row count.
            ExecuteQuery(sQuery);
        }

        /// <summary>
        /// Executes a query with SqlCommand.ExecuteNonQuery.
        /// </summary>
        /// <param name="sQuery"></param>
        public int ExecuteQuery(string sQuery)
        {
            // Output parameters are not read on this path; RunInsertOrUpdateConcurrentSafe calls
            // the private overload with true when it needs them.
            return ExecuteQuery(sQuery, false);
        }

        /// <summary>
        /// Returns the row count from ExecuteNonQuery. SqlException goes to ThrowException, which
        /// maps server error numbers to typed exceptions, and any other failure is wrapped in
        /// ProviderException. When message capture is on, the failing query text is recorded as an
        /// info message.
        /// </summary>
        private int ExecuteQuery(string sQuery, bool bGetOutputParameters)
        {
            int iResult = -1;
            SqlCommand oCmd = new SqlCommand();
            CConnection<SqlConnection> oCn = null;
            CQueryLog oQueryLog = null;

            try
            {
                CChrono.Start(CChrono.prefixDB);

                oCn = Connect(ref this.m_oCachedConnection);
                oCmd.CommandText = ReplaceQueryParameters(sQuery, m_alParams);
                oCmd.Connection = oCn.Connection;
                oCmd.CommandType = CommandType.Text;
                ConfigureCommand(oCmd);

                if (this.m_oCachedConnection != null && this.m_oCachedConnection.DbTransaction != null)
                    oCmd.Transaction = this.m_oCachedConnection.DbTransaction;

                getParameters(oCmd);

                // Prepare is used only when parameters are bound. Connect has already recreated
                // m_alParams if it was null, so Count can be read here.
                if (m_alParams.Count > 0)
                    oCmd.Prepare();

                oQueryLog = m_bLogActive ? new CQueryLog() : null;
                iResult = oCmd.ExecuteNonQuery();

                if (m_bLogActive)
                    CDALogUtil.LogExecuteQuery(sQuery, this, oQueryLog, oCn.TransactionQueriesLog);

                // Output values exist only after execution and must be read before the finally
                // block clears m_alParams, since getOutputParameters matches command parameters to
                // queued ones by index.
                if (bGetOutputParameters)
                    getOutputParameters(oCmd);
            }
            catch (SqlException ex)
            {
                if (m_bLogActive && oQueryLog != null)
                    CDALogUtil.LogError(sQuery, this, oQueryLog, ex, oCn.TransactionQueriesLog);

                if (this.m_bEnabledMessageInfo)
                    oCn_InfoMessage(ex.Message + " in sql Query: " + sQuery);

                // ThrowException always throws, so iResult is never returned from this path.
                ThrowException(ex);
            }
            catch (Exception ex)
            {
                if (m_bLogActive && oQueryLog != null)
                    CDALogUtil.LogError(sQuery, this, oQueryLog, ex, oCn.TransactionQueriesLog);

                if (this.m_bEnabledMessageInfo)
                    oCn_InfoMessage(ex.Message + " in sql Query: " + sQuery);

                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                DisposeCommand(oCmd);
                oCmd = null;
                if (this.m_alParams != null)
                    this.m_alParams.Clear();
                Disconnect(oCn);
                oCn = null;

                CChrono.Stop(CChrono.prefixDB);
            }

            return iResult;
        }

        /// <summary>
        /// Excecutes SQL Update statement based on a 
        /// Blob stored in the specified file in the parameter.
        /// <br/>
        /// This method must be used for updating records with Blob columns 
        /// with more than 33KB.
        /// </summary>
        /// <param name="sTableName"></param>
        /// <param name="sPKColumnName"></param>
        /// <param name="sBlobColumnName"></param>
        /// <param name="sId"></param>
        /// <param name="sPath"></param>
        public void ExecuteBlobUpdateQuery(string sTableName, string sPKColumnName, string sBlobColumnName, string sId,
            string sPath)
        {
            // The query string is used only for logging and begins with a SQL comment marker. The
            // statements that are actually sent are built in ExecuteBlobUpdateQuery_AuxSqlServer.
            SqlCommand oCmd = new SqlCommand();
            CConnection<SqlConnection> oCn = null;
            CQueryLog oQueryLog = null;
            string sQuery = string.Format(
                "-- ExecuteBlobUpdateQuery (with shunking): update {0} set {1} = @buffer where {2} = {3}",
                sTableName, sBlobColumnName, sPKColumnName, sId);

            try
            {
                CChrono.Start(CChrono.prefixDB);

                oCn = Connect(ref this.m_oCachedConnection);
                oCmd.Connection = oCn.Connection;
                oCmd.CommandType = CommandType.Text;

                ConfigureCommand(oCmd);

                // The select, preparation and chunked writes all run on this one command, so they
                // join the caller's transaction when one is open.
                if (this.m_oCachedConnection != null && this.m_oCachedConnection.DbTransaction != null)
                    oCmd.Transaction = this.m_oCachedConnection.DbTransaction;

                // Excecute BlobUpdateQuery
                // Recommended way by Microsoft Knowledge Base: using TextPtr

                if (this.m_alParams.Count > 0)
                    throw new ProviderException(
                        "ExecuteBlobUpdateQuery invoke cannot has parameters.");

                // Queued parameters are rejected just above because this method binds its own
                // parameters on the command.
                oQueryLog = m_bLogActive ? new CQueryLog() : null;

                // All statements run on oCmd; the outer catch blocks log and map any SqlException
                // they raise.
                ExecuteBlobUpdateQuery_AuxSqlServer(oCmd, sTableName, sPKColumnName, sBlobColumnName, sId, sPath);

                if (m_bLogActive)
                    CDALogUtil.LogExecuteQuery(sQuery, this, oQueryLog, oCn.TransactionQueriesLog);
            }
            catch (SqlException ex)
            {
                if (m_bLogActive && oQueryLog != null)
                    CDALogUtil.LogError(sQuery, this, oQueryLog, ex, oCn.TransactionQueriesLog);

                if (this.m_bEnabledMessageInfo)
                    oCn_InfoMessage(ex.Message + " in sql Query: " + sQuery);

                ThrowException(ex);
            }
            catch (Exception ex)
            {
                if (m_bLogActive && oQueryLog != null)
                    CDALogUtil.LogError(sQuery, this, oQueryLog, ex, oCn.TransactionQueriesLog);

                if (this.m_bEnabledMessageInfo)
                    oCn_InfoMessage(ex.Message + " in sql Query: " + sQuery);

                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                DisposeCommand(oCmd);
                oCmd = null;
                if (this.m_alParams != null)
                    this.m_alParams.Clear();
                Disconnect(oCn);
                oCn = null;

                CChrono.Stop(CChrono.prefixDB);
            }
        }

        /// <summary>
        /// Writes a file into a blob column in chunks using a text pointer. Steps: require exactly
        /// one matching row, make sure the column is non-null with a valid pointer and empty it,
        /// read the pointer, then append the file chunk by chunk with UPDATETEXT. sTableName,
        /// sBlobColumnName, sPKColumnName and sId are formatted straight into SQL text, so sId must
        /// already be in literal form, for example quoted if the key is character data.
        /// </summary>
        private static void ExecuteBlobUpdateQuery_AuxSqlServer(
            SqlCommand oCmd,
            string sTableName,
            string sPKColumnName,
            string sBlobColumnName,
            string sId,
            string sPath)
        {
            // Chunk size in bytes. A 2,000,000-byte file is sent in three writes of 804,000,
            // 804,000 and 392,000 bytes, at offsets 0, 804,000 and 1,608,000.
            const int buffer_length = 804000;

            // Check parameters
            if (!File.Exists(sPath))
                throw new ProviderException(
                    string.Format("Error in ExecuteBlobUpdateQuery: File does not exists ({0})", sPath));

            // Check records
            oCmd.CommandText = string.Format(
                "select count({1}) from {0} where {1} = {2}",
                sTableName, sPKColumnName, sId);

            // The count must be exactly 1. Zero and more than one give distinct error messages, so
            // the blob is never written across several rows.
            int iRowsCount = Convert.ToInt32(oCmd.ExecuteScalar());
            if (iRowsCount != 1)
            {
                if (iRowsCount == 0)
                    throw new ProviderException(
                        string.Format("Error in ExecuteBlobUpdateQuery: Row does not exists (TableName: '{0}', PKColumnName: '{1}', Id: {2})",
                            sTableName, sPKColumnName, sId));
                else if (iRowsCount > 1)
                    throw new ProviderException(
                        string.Format("Error in ExecuteBlobUpdateQuery: Filter return more than one row (#Rows: {3}, TableName: '{0}', PKColumnName: '{1}', Id: {2})",
                            sTableName, sPKColumnName, sId, iRowsCount));
                else
                    Trace.Assert(false); // In theory can't get here.
            }

            // I: Ensure not null field.
            oCmd.CommandText = string.Join(" \n", new string[] { 
                    // (a)  if field has null value and no pointer value, we will set 0x00 in the field
                    "if exists (select 1 from {0} where ({2} = {3}) "
                        + " and  ({1} is null) "
                        + " and  (TEXTPTR({1}) is null) ) ",
                    "begin ",
                    // Update setting 0x00 where encontrado y tiene valor nulo y no tiene TEXTPTR
                    "\tupdate {0} set {1} = 0x00 where ({2} = {3}) ",
                    "end ",
                    // (b)  If it has a null value but a pointer, we will delete the ptr, and then,
                    // set pointer why the value is null.
                    "if exists (select 1 from {0} where ({2} = {3}) "
                        + " and  ({1} is not null) ) ",
                    "begin ",
                    "\tdeclare @ptrval binary(16) ",
                    // (b) Obtain pointer
                    "\tselect @ptrval = TEXTPTR({1}) from {0} where ({2} = {3}) ",
                    // (b) Reset text pointer
                    "\tUPDATETEXT {0}.{1} @ptrval 0 null ",
                    // (b) Update null value with 0x
                    "\tupdate {0} set {1} = 0x where ({2} = {3}) ",
                    "end "
                });

            oCmd.CommandText = string.Format(oCmd.CommandText, sTableName, sBlobColumnName, sPKColumnName, sId);
            oCmd.ExecuteNonQuery();
            // No parameters were added for step I; clearing here keeps the collection empty before
            // @Pointer is added.
            oCmd.Parameters.Clear();

            // II. Obtain text pointer value
            oCmd.CommandText = string.Format(
                "select @Pointer = TEXTPTR({1}) from {0} where ({2} = {3})", // Get parameter to process command
                sTableName, sBlobColumnName, sPKColumnName, sId);

            // Text pointers are 16-byte binary values; the output direction lets the select assign
            // the pointer into this parameter.
            SqlParameter oPtrParameter = oCmd.Parameters.Add("@Pointer", SqlDbType.Binary, 16);
            oPtrParameter.Direction = ParameterDirection.Output;

            // Get pointer
            oCmd.ExecuteNonQuery();
            // The collection is cleared so @Pointer can be added again for the write command. The
            // removed parameter object still holds the value read back.
            oCmd.Parameters.Clear();
            if (oPtrParameter.Value == null || oPtrParameter.Value == DBNull.Value)
                throw new ProviderException(
                    string.Format("Error in ExecuteBlobUpdateQuery: Cannot obtain a valid (not null) TextPtr (TableName: '{0}', PKColumnName: '{1}', Id: {2})",
                        sTableName, sPKColumnName, sId));

            // Command to write next Blob chunk
            oCmd.CommandText = string.Format(
                "UPDATETEXT {0}.{1} @Pointer @Offset 0 @Bytes", // Write next chunk in Blob
                sTableName, sBlobColumnName);

            // Load the parameters we will use.
            SqlParameter oPtrParameter2 = oCmd.Parameters.Add("@Pointer", SqlDbType.Binary, 16);
            // @Offset is the insert position and the delete length in the statement is 0, so each
            // write appends after the bytes already written.
            SqlParameter oOfsParameter = oCmd.Parameters.Add("@Offset", SqlDbType.Int);
            // Declared at the full chunk size. Size is lowered to the bytes actually read before
            // each write, so a short last chunk sends only its real bytes.
            SqlParameter oBytesParameter = oCmd.Parameters.Add("@Bytes", SqlDbType.Binary, buffer_length);

            // Fill parameters to write the Blob chunk in the Blob.
            oPtrParameter2.Value = oPtrParameter.Value; // Text pointer.
            oOfsParameter.Value = (Int32)0;				// OffSet
            // Prepared once and executed for every chunk with new @Bytes and @Offset values.
            oCmd.Prepare();

            // Open file
            using (FileStream oFS = new FileStream(sPath, FileMode.Open, FileAccess.Read))
            {
                // The encoding does not matter here because only Read into a byte array is used,
                // which copies raw bytes.
                BinaryReader oReader = new BinaryReader(oFS, System.Text.Encoding.Default);
                using (oReader)
                {
                    // Start sending Blob chunks to database
                    Int32 iBytesCount;
                    Int32 iOfsNumber = 0;
                    byte[] oTempArray = new byte[buffer_length];
                    // Read returns 0 at end of file, so an empty file sends no chunk and leaves
                    // the empty value from step I.
                    while ((iBytesCount = oReader.Read(oTempArray, 0, buffer_length)) > 0)
                    {
                        oBytesParameter.Value = oTempArray;
                        oBytesParameter.Size = iBytesCount;
                        oCmd.ExecuteNonQuery();

                        // Advance the offset by the bytes just written. Example: after chunks of
                        // 804,000 and 392,000 bytes the offset is 1,196,000.
                        iOfsNumber += iBytesCount;
                        oOfsParameter.Value = iOfsNumber;
                    }
                }
            }
        }

        /// <summary>
        /// Runs a Query and return a DataSet with the select result.
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="sTableName">Name of the result table that would be created.</param>
        /// <returns></returns>
        public DataSet RunQueryForUpdate(string sQuery, AppTablesSchema.AppTable oTable)
        {
            // Fills m_dsUpdate with the rows to be changed and stores the adapter under the table
            // name for a later Update or CancelUpdate. Schema is always loaded, so keys and
            // defaults are present. A second call for the same table replaces the stored adapter
            // and adds rows to the same DataTable.
            CConnection<SqlConnection> oCn = null;
            SqlCommand oCmd = null;
            SqlDataAdapter oDataAdapter = null;
            CQueryLog oQueryLog = null;
            bool bFillSchema = true;

            if (m_dsUpdate == null)
                m_dsUpdate = new DataSet();

            if (m_htDataAdapterUpdate == null)
                m_htDataAdapterUpdate = new CDictionary<string, SqlDataAdapter>(StringComparer.OrdinalIgnoreCase);

            try
            {
                CChrono.Start(CChrono.prefixDB);

                oCn = Connect(ref this.m_oCachedConnection);
                oCmd = new SqlCommand();
                oDataAdapter = new SqlDataAdapter();
                oCmd.Connection = oCn.Connection;
                // Queued parameters are bound to the select command, which stays inside the stored
                // adapter after this call.
                oCmd.CommandText = ReplaceQueryParameters(sQuery, m_alParams);
                oCmd.CommandType = CommandType.Text;

                if (this.m_oCachedConnection != null && this.m_oCachedConnection.DbTransaction != null)
                    oCmd.Transaction = this.m_oCachedConnection.DbTransaction;

                getParameters(oCmd);
                oDataAdapter.SelectCommand = oCmd;

                if (bFillSchema)
                    oDataAdapter.FillSchema(m_dsUpdate, SchemaType.Mapped, oTable.TableName);

                oQueryLog = m_bLogActive ? new CQueryLog() : null;
                oDataAdapter.Fill(m_dsUpdate, oTable.TableName);

                if (m_bLogActive)
                    CDALogUtil.LogResultSet(m_dsUpdate, oTable.TableName, sQuery, this, oQueryLog, oCn.TransactionQueriesLog);

                if (bFillSchema)
                {
                    SetAdditionalSchemaProperties(m_dsUpdate, oTable.TableName, oCn,
                        this.m_oCachedConnection != null ? this.m_oCachedConnection.DbTransaction : null);
                }

                // Stored only after a successful fill, so a failed fetch leaves no adapter that
                // Update could use.
                m_htDataAdapterUpdate[oTable.TableName] = oDataAdapter;
            }
            catch (Exception ex)
            {
                if (m_bLogActive && oQueryLog != null)
                    CDALogUtil.LogError(sQuery, this, oQueryLog, ex, oCn.TransactionQueriesLog);

                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                // The command keeps its text and parameters, but its connection is removed so the
                // stored adapter does not hold this call's connection. Update reattaches a
                // connection with SetAdapterConnection.
                if (oCmd != null)
                    //Reset the commandtext in order to allow the Garbage Collector release them, 
                    //but keeping the data Adapter created. 
                    oCmd.Connection = null;

                if (this.m_alParams != null)
                    this.m_alParams.Clear();

                Disconnect(oCn);
                oCn = null;

                CChrono.Stop(CChrono.prefixDB);
            }

            return m_dsUpdate;
        }

        /// <summary>
        /// Returns true if exists a row in a table specified in a parameter 
        /// using a filter for a column also selected in a parameter.
        /// Value to compare is in another parameter.
        /// </summary>
        /// <param name="sTableName">Table to consult.</param>
        /// <param name="sKey">Column name to compare.</param>
        /// <param name="oValue">Value to compare.</param>
        /// <returns>True if exists a row in a table specified in a parameter 
        /// using a filter for a column also selected in a parameter.
        /// Value to compare is in another parameter.</returns>
        public bool CheckIfExists(string sTableName, string sKey, object oValue)
        {
            // Table and column names are formatted into the SQL text, and only the value is bound
            // as @key. The text has no ? placeholder, so ReplaceQueryParameters leaves it
            // unchanged and @key binds by name.
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.AppendFormat("SELECT TOP 1 1 FROM {0} WHERE {1} = @key", sTableName, sKey);

            // AddParameter infers the type from the value: integers become Int and strings
            // NVarChar with their length.
            AddParameter("@key", oValue);

            object oRes = RunQueryScalar(sbQuery.ToString());

            // ExecuteScalar returns null when no row matches; TOP 1 1 returns the constant 1 when
            // at least one row does.
            return (oRes != null);
        }

        #region Update

        /// <summary>
        /// Final form: on success all pending adapters and the DataSet are released afterwards.
        /// </summary>
        public void Update()
        {
            Update(true);
        }

        /// <summary>
        /// Writes back every table fetched with RunQueryForUpdate, in one transaction. If a
        /// transaction is already open the work joins it and the caller commits. Otherwise a
        /// private one is opened and committed or rolled back here. With bFinalUpdate false and
        /// success, the adapters and rows are kept so more changes can be sent later.
        /// </summary>
        public void Update(bool bFinalUpdate)
        {
            if (m_htDataAdapterUpdate == null || m_htDataAdapterUpdate.Count == 0 || m_dsUpdate == null)
                throw new ProviderException("Update not allowed");

            CChrono.Start(CChrono.prefixDB);

            bool bUpdateDone = false;
            bool bPrivateTransaction = false;
            try
            {
                if (!InTransaction)
                {
                    BeginTransaction(true);
                    bPrivateTransaction = true;
                }

                // Iterates over a copy of the keys, because a failed per-table update clears the
                // adapter dictionary while this loop is still running.
                var htDataAdapterUpdateKeys = new CList<string>(m_htDataAdapterUpdate.Keys);

                // Each table goes through the key-based path and is not made final, so the pending
                // state is kept until the cleanup below.
                foreach (string s in htDataAdapterUpdateKeys)
                    Update(AppTables.Factory.GetTable(s), false, true);

                if (bPrivateTransaction)
                    Commit(true);

                // Set only after all tables were written and any private transaction committed;
                // the finally block uses it to decide what to release.
                bUpdateDone = true;
            }
            catch (Exception ex)
            {
                if (this.m_bEnabledMessageInfo)
                    oCn_InfoMessage(ex.Message + " in Update");

                if (bPrivateTransaction)
                    Rollback(true);
                throw;
            }
            finally
            {
                // Cleanup runs when this was the final update or when anything failed. The null
                // checks are needed because a failing per-table Update may already have released
                // both objects.
                if (bFinalUpdate || !bUpdateDone)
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

        public void Update(AppTablesSchema.AppTable oTable)
        {
            Update(oTable, true);
        }

        public void Update(AppTablesSchema.AppTable oTable, bool bFinalUpdate)
        {
            Update(oTable, bFinalUpdate, DataViewRowState.CurrentRows);
        }

        public void Update(AppTablesSchema.AppTable oTable, DataViewRowState eRowState)
        {
            Update(oTable, true, eRowState);
        }

        /// <summary>
        /// Sends one table's changes with commands generated by SqlCommandBuilder from the stored
        /// select command. CurrentRows sends the whole table. Any other state sends only the rows
        /// in that state; for example Deleted sends deletions alone. None and Unchanged return at
        /// once, since there is nothing to write.
        /// </summary>
        public void Update(
            AppTablesSchema.AppTable oTable,
            bool bFinalUpdate,
            DataViewRowState eRowState)
        {
            if (eRowState == DataViewRowState.None || eRowState == DataViewRowState.Unchanged)
                return;

            // Requires a pending fetch for this exact table, done earlier by RunQueryForUpdate on
            // this instance.
            if (m_htDataAdapterUpdate == null || m_htDataAdapterUpdate.Count == 0 || m_dsUpdate == null ||
                !m_htDataAdapterUpdate.ContainsKey(oTable.TableName))
                throw new ProviderException("Update not allowed");

            bool bUpdateDone = false;
            bool bPrivateTransaction = false;
            CConnection<SqlConnection> oCn = null;
            SqlDataAdapter oDataAdapter = null;
            SqlCommandBuilder oCmdBuilder = null;
            CChrono.Start(CChrono.prefixDB);

            try
            {
                // The private transaction is opened before Connect, so Connect finds the
                // connection registered in the thread cache and stores it in m_oCachedConnection,
                // which the next lines dereference.
                if (!InTransaction)
                {
                    BeginTransaction(true);
                    bPrivateTransaction = true;
                }

                oCn = Connect(ref this.m_oCachedConnection);
                oDataAdapter = m_htDataAdapterUpdate[oTable.TableName];

                // The builder derives insert, update and delete commands from the adapter's select
                // command, so that select must return the table's key columns.
                oCmdBuilder = new SqlCommandBuilder(oDataAdapter);
                // Points every adapter command at the current connection and transaction; without
                // this the commands would still have no connection, as RunQueryForUpdate left
                // them.
                SetAdapterConnection(oDataAdapter, this.m_oCachedConnection.DbConnection, this.m_oCachedConnection.DbTransaction);

                if (eRowState == DataViewRowState.CurrentRows)
                {
                    oDataAdapter.Update(m_dsUpdate, oTable.TableName);
                }
                else
                {
                    oDataAdapter.Update(m_dsUpdate.Tables[oTable.TableName].Select(null, null, eRowState));
                }

                if (bPrivateTransaction)
                    Commit(true);

                bUpdateDone = true;
            }
            catch (Exception ex)
            {
                if (this.m_bEnabledMessageInfo)
                    oCn_InfoMessage(ex.Message + " in Update");

                if (bPrivateTransaction)
                    Rollback(true);

                throw;
            }
            finally
            {
                // With a private transaction, Commit or Rollback has already closed and
                // unregistered the connection. Otherwise Disconnect only drops the instance's
                // reference and the connection stays open for the caller's transaction.
                if (!bPrivateTransaction)
                {
                    Disconnect(oCn);
                    oCn = null;
                }

                // On success with bFinalUpdate only this table is removed. On failure every
                // pending table is dropped. Example: with two tables pending, a final update of
                // the first that succeeds leaves one adapter and keeps the DataSet; a failure
                // leaves none.
                if (bFinalUpdate || !bUpdateDone)
                {
                    if (bUpdateDone)
                        m_htDataAdapterUpdate.Remove(oTable.TableName);
                    else
                        m_htDataAdapterUpdate.Clear();

                    DisposeCommandBuilder(oCmdBuilder);
                    oCmdBuilder = null;
                    DisposeDataAdapter(oDataAdapter);
                    oDataAdapter = null;

                    // The DataSet is disposed only when no table is left pending, because it holds
                    // the other tables' rows.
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
        /// Update the specified table instance that was generated in previous connection executions
        /// by sending updates in the appripiate order considering primary keys and foreign keys.
        /// </summary>
        /// <param name="oTable">Table instance that has rows to update.</param>
        /// <param name="bFinalUpdate"></param>
        public void Update(
            AppTablesSchema.AppTable oTable,
            bool bFinalUpdate,
            bool bDataRefresh)
        {
            // With bDataRefresh the insert, update and delete commands come from GlobalDataAdapter
            // built on the table's primary key instead of SqlCommandBuilder. Without it the call
            // falls back to the builder path with CurrentRows.
            if (bDataRefresh)
            {
                if (m_htDataAdapterUpdate == null || m_htDataAdapterUpdate.Count == 0 || m_dsUpdate == null ||
                    !m_htDataAdapterUpdate.ContainsKey(oTable.TableName))
                    throw new ProviderException("Update not allowed");

                CChrono.Start(CChrono.prefixDB);

                bool bUpdateDone = false;
                bool bPrivateTransaction = false;
                CConnection<SqlConnection> oCn = null;
                SqlDataAdapter oDataAdapter = null;
                try
                {
                    if (!InTransaction)
                    {
                        BeginTransaction(true);
                        bPrivateTransaction = true;
                    }

                    oCn = Connect(ref this.m_oCachedConnection);
                    oDataAdapter = m_htDataAdapterUpdate[oTable.TableName];

                    // Set SelectCommand for update filter.
                    DataTable dtUpdated = m_dsUpdate.Tables[oTable.TableName];
                    // The generated commands locate rows by primary key, so a table without one
                    // cannot be updated this way.
                    if (dtUpdated.PrimaryKey == null || dtUpdated.PrimaryKey.Length == 0)
                        throw new ProviderException(
                            string.Format("Table {0} doesn't have primary key.", dtUpdated.TableName));

                    // Only a single-column key is accepted, because just the first key column is
                    // passed to the adapter configuration.
                    if (dtUpdated.PrimaryKey != null && dtUpdated.PrimaryKey.Length > 1)
                        throw new ProviderException(
                            string.Format("Primary key with multiple columns (table {0}) are not supported.", dtUpdated.TableName));

                    // Builds provider-neutral command definitions for this table keyed on its
                    // primary-key column; getCommands then turns them into SqlCommands.
                    ProviderAdapter primaryKeyAdapterSelection = GlobalDataAdapter.CreateDataAdapter(new GlobalDataAdapter.sConfigurationTable(
                        dtUpdated, dtUpdated.PrimaryKey[0].ColumnName, string.Empty),
                        true, true);

                    // Replaces the stored adapter's commands with converted ones that are already
                    // bound to the current connection and enlisted in its transaction.
                    getCommands(oDataAdapter, this.m_oCachedConnection.DbConnection, primaryKeyAdapterSelection);

                    // Update records
                    SetAdapterConnection(
                        oDataAdapter,
                        this.m_oCachedConnection.DbConnection,
                        this.m_oCachedConnection.DbTransaction);

                    // Constraints are switched off while the adapter applies changes and refreshes
                    // rows, and the previous setting is restored once Update returns normally.
                    bool bOldEnforceConstraint = m_dsUpdate.EnforceConstraints;
                    m_dsUpdate.EnforceConstraints = false;

                    // Update
                    oDataAdapter.Update(m_dsUpdate, oTable.TableName);

                    m_dsUpdate.EnforceConstraints = bOldEnforceConstraint;

                    if (bPrivateTransaction)
                        Commit(true);

                    bUpdateDone = true;
                }
                catch (Exception ex)
                {
                    if (this.m_bEnabledMessageInfo)
                        oCn_InfoMessage(ex.Message + " in Update");

                    if (bPrivateTransaction)
                        Rollback(true);

                    throw;
                }
                finally
                {
                    if (!bPrivateTransaction)
                    {
                        Disconnect(oCn);
                        oCn = null;
                    }

                    if (bFinalUpdate || !bUpdateDone)
                    {
                        if (bUpdateDone)
                            m_htDataAdapterUpdate.Remove(oTable.TableName);
                        else
                            m_htDataAdapterUpdate.Clear();

                        DisposeDataAdapter(oDataAdapter);
                        oDataAdapter = null;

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
                // Without refresh this is the builder-based update with CurrentRows and the
                // caller's bFinalUpdate.
                Update(oTable, bFinalUpdate);
            }
        }

        public void Update(AppTablesSchema.AppTable oTable, ProviderAdapter oAdapter, DataViewRowState eRowState)
        {
            Update(oTable, true, oAdapter, eRowState);
        }

        /// <summary>
        /// Same cleanup and transaction rules as the other per-table updates, but the commands come
        /// from the caller's ProviderAdapter. Each non-null command in it replaces the stored
        /// adapter's command of the same kind.
        /// </summary>
        public void Update(AppTablesSchema.AppTable oTable, bool bFinalUpdate, ProviderAdapter oAdapter,
            DataViewRowState eRowState)
        {
            if (eRowState == DataViewRowState.None || eRowState == DataViewRowState.Unchanged)
                return;

            if (m_htDataAdapterUpdate == null || m_htDataAdapterUpdate.Count == 0 || m_dsUpdate == null ||
                !m_htDataAdapterUpdate.ContainsKey(oTable.TableName))
                throw new ProviderException("Update not allowed");

            CChrono.Start(CChrono.prefixDB);

            bool bUpdateDone = false;
            bool bPrivateTransaction = false;
            CConnection<SqlConnection> oCn = null;
            SqlDataAdapter oDataAdapter = null;
            try
            {
                // The stored adapter is read before the transaction starts; the earlier check
                // already guarantees it exists.
                oDataAdapter = m_htDataAdapterUpdate[oTable.TableName];

                if (!InTransaction)
                {
                    BeginTransaction(true);
                    bPrivateTransaction = true;
                }

                oCn = Connect(ref this.m_oCachedConnection);

                // Commands missing from oAdapter keep whatever the stored adapter already had,
                // such as its original select command.
                getCommands(oDataAdapter, this.m_oCachedConnection.DbConnection, oAdapter);
                SetAdapterConnection(
                    oDataAdapter,
                    this.m_oCachedConnection.DbConnection,
                    this.m_oCachedConnection.DbTransaction);

                if (eRowState == DataViewRowState.CurrentRows)
                {
                    oDataAdapter.Update(m_dsUpdate.Tables[oTable.TableName]);
                }
                else
                {
                    oDataAdapter.Update(m_dsUpdate.Tables[oTable.TableName].Select(null, null, eRowState));
                }

                if (bPrivateTransaction)
                    Commit(true);

                bUpdateDone = true;
            }
            catch (Exception ex)
            {
                if (this.m_bEnabledMessageInfo)
                    oCn_InfoMessage(ex.Message + " in Update");

                if (bPrivateTransaction)
                    Rollback(true);

                throw;
            }
            finally
            {
                if (!bPrivateTransaction)
                {
                    Disconnect(oCn);
                    oCn = null;
                }

                if (bFinalUpdate || !bUpdateDone)
                {
                    if (bUpdateDone)
                        m_htDataAdapterUpdate.Remove(oTable.TableName);
                    else
                        m_htDataAdapterUpdate.Clear();

                    DisposeDataAdapter(oDataAdapter);
                    oDataAdapter = null;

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
        /// Process synchronization on the specified table only sending insert, update and delete
        /// actions that are able to execute in specific order considering primary key and foreign
        /// key relations.
        /// </summary>
        /// <param name="oTable">Table instance that has rows to update.</param>
        public void Update(AppTablesSchema.AppTable oTable, DataSet dsUpdate, ProviderAdapter oAdapter,
            DataViewRowState eRowState)
        {
            // Works without any pending state: a new adapter with the caller's commands writes
            // rows from the caller's DataSet, and is disposed whatever the outcome. The m_dsUpdate
            // and adapter dictionary are not touched.
            if (eRowState == DataViewRowState.None || eRowState == DataViewRowState.Unchanged)
                return;

            // Both the commands and the data must be supplied because nothing stored on the
            // instance is used.
            if (oAdapter == null || dsUpdate == null)
                throw new ProviderException("Update not allowed");

            CChrono.Start(CChrono.prefixDB);

            bool bPrivateTransaction = false;
            CConnection<SqlConnection> oCn = null;
            SqlDataAdapter oDataAdapter = null;

            try
            {
                if (!InTransaction)
                {
                    BeginTransaction(true);
                    bPrivateTransaction = true;
                }

                oCn = Connect(ref this.m_oCachedConnection);
                oDataAdapter = new SqlDataAdapter();

                getCommands(oDataAdapter, this.m_oCachedConnection.DbConnection, oAdapter);
                SetAdapterConnection(
                    oDataAdapter,
                    this.m_oCachedConnection.DbConnection,
                    this.m_oCachedConnection.DbTransaction);

                if (eRowState == DataViewRowState.CurrentRows)
                {
                    oDataAdapter.Update(dsUpdate.Tables[oTable.TableName]);
                }
                else
                {
                    oDataAdapter.Update(dsUpdate.Tables[oTable.TableName].Select(null, null, eRowState));
                }

                if (bPrivateTransaction)
                    Commit(true);
            }
            catch (Exception ex)
            {
                if (this.m_bEnabledMessageInfo)
                    oCn_InfoMessage(ex.Message + " in Update");

                if (bPrivateTransaction)
                    Rollback(true);

                throw;
            }
            finally
            {
                if (!bPrivateTransaction)
                {
                    Disconnect(oCn); oCn = null;
                }

                // The temporary adapter is always disposed, since it is never stored for a later
                // call.
                DisposeDataAdapter(oDataAdapter);
                oDataAdapter = null;
            }

            CChrono.Stop(CChrono.prefixDB);
        }

        /// <summary>
        /// Runs a Query for later update execution and return a DataSet with the select result.
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="sTableName">Name of the result table that would be created.</param>
        /// <returns></returns>
        public DataSet RunQueryForUpdate(DataSet oDs, AppTablesSchema.AppTable oTable, ProviderAdapter oAdapter)
        {
            // Fetches rows with the caller's select command and keeps the adapter for a later
            // Update. If no update is pending, oDs becomes m_dsUpdate and is disposed by the final
            // Update or by CancelUpdate. If one is pending, rows go into the pending DataSet and
            // that one is returned instead of oDs.
            CConnection<SqlConnection> oCn = null;
            SqlDataAdapter oDataAdapter = null;
            CQueryLog oQueryLog = null;

            // Schema is loaded only when the table is not already in the caller's DataSet, so an
            // existing table keeps its columns and defaults.
            bool bFillSchema = !oDs.Tables.Contains(oTable.TableName);

            if (m_dsUpdate == null)
                m_dsUpdate = oDs;

            if (m_htDataAdapterUpdate == null)
                m_htDataAdapterUpdate = new CDictionary<string, SqlDataAdapter>(StringComparer.OrdinalIgnoreCase);

            CChrono.Start(CChrono.prefixDB);

            try
            {
                oCn = Connect(ref this.m_oCachedConnection);
                oDataAdapter = new SqlDataAdapter();
                // The select command is converted with its own parameter list, not m_alParams, and
                // is bound to this call's connection.
                oDataAdapter.SelectCommand = this.ConvertCommandToSqlCommand(oAdapter.SelectCommand, oCn);

                if (bFillSchema)
                    oDataAdapter.FillSchema(m_dsUpdate, SchemaType.Mapped, oTable.TableName);

                // Enlists the select command in the open transaction, if any, before Fill.
                SetAdapterConnection(
                    oDataAdapter, oCn,
                    this.m_oCachedConnection != null ? this.m_oCachedConnection.DbTransaction : null);

                oQueryLog = m_bLogActive ? new CQueryLog() : null;

                oDataAdapter.Fill(this.m_dsUpdate, oTable.TableName);

                if (m_bLogActive)
                    CDALogUtil.LogResultSet(
                        m_dsUpdate,
                        oTable.TableName,
                        oDataAdapter.SelectCommand.CommandText,
                        this,
                        oQueryLog,
                        oCn.TransactionQueriesLog);

                if (bFillSchema)
                {
                    this.SetAdditionalSchemaProperties(m_dsUpdate, oTable.TableName, oCn,
                        this.m_oCachedConnection != null ? this.m_oCachedConnection.DbTransaction : null);
                }

                // Stored only on success; an existing adapter for the same table is replaced.
                m_htDataAdapterUpdate[oTable.TableName] = oDataAdapter;
            }
            catch (Exception ex)
            {
                if (m_bLogActive && oQueryLog != null)
                    CDALogUtil.LogError(oDataAdapter.SelectCommand.CommandText, this, oQueryLog, ex, oCn.TransactionQueriesLog);

                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                // Runs even on failure. It detaches the commands so the stored adapter holds no
                // connection until Update reattaches one.
                SetAdapterConnection(oDataAdapter, null, null);

                if (this.m_alParams != null)
                    this.m_alParams.Clear();
                Disconnect(oCn);
                oCn = null;
            }

            CChrono.Stop(CChrono.prefixDB);

            return m_dsUpdate;
        }

        /// <summary>
        /// Releases every pending adapter and the pending DataSet without writing anything. The
        /// DataSet may be the one the caller passed to RunQueryForUpdate. It throws when nothing is
        /// pending.
        /// </summary>
        public void CancelUpdate()
        {
            if (m_htDataAdapterUpdate == null || m_htDataAdapterUpdate.Count == 0 || m_dsUpdate == null)
                throw new ProviderException("Cancel Update not allowed");

            try
            {
                SqlDataAdapter oDA;
                // Iterates over a copy of the keys, because the loop assigns into the dictionary
                // and that would invalidate a live enumerator.
                foreach (string sTableName in new List<string>(m_htDataAdapterUpdate.Keys))
                {
                    oDA = m_htDataAdapterUpdate[sTableName];
                    try
                    {
                        DisposeDataAdapter(oDA);
                    }
                    finally
                    {
                        m_htDataAdapterUpdate[sTableName] = null;
                    }
                }
            }
            finally
            {
                // Runs even if disposing an adapter throws, so the provider is always left with no
                // pending update.
                m_htDataAdapterUpdate.Clear();
                m_htDataAdapterUpdate = null;

                m_dsUpdate.Dispose();
                m_dsUpdate = null;
            }
        }

        #endregion Update

        #region QueryScalar

        /// <summary>
        /// Returns the first column of the first row. ExecuteScalar gives null when there are no
        /// rows and DBNull.Value when that column is null, and callers such as RunInsertIdentity
        /// check for both.
        /// </summary>
        public object RunQueryScalar(string sQuery)
        {
            object oValue = null;
            SqlCommand oCmd = new SqlCommand();
            CConnection<SqlConnection> oCn = null;
            CQueryLog oQueryLog = null;

            try
            {
                CChrono.Start(CChrono.prefixDB);

                oCn = Connect(ref this.m_oCachedConnection);
                oCmd.CommandText = ReplaceQueryParameters(sQuery, m_alParams);
                oCmd.Connection = oCn.Connection;
                oCmd.CommandType = CommandType.Text;

                ConfigureCommand(oCmd);

                if (this.m_oCachedConnection != null && this.m_oCachedConnection.DbTransaction != null)
                    oCmd.Transaction = this.m_oCachedConnection.DbTransaction;

                getParameters(oCmd);

                // Prepare only when parameters are bound, as ExecuteQuery does.
                if (m_alParams.Count > 0)
                    oCmd.Prepare();

                oQueryLog = m_bLogActive ? new CQueryLog() : null;
                oValue = oCmd.ExecuteScalar();

                if (m_bLogActive)
                    CDALogUtil.LogExecuteQuery(sQuery, this, oQueryLog, oCn.TransactionQueriesLog);
            }
            catch (SqlException ex)
            {
                if (m_bLogActive && oQueryLog != null)
                    CDALogUtil.LogError(sQuery, this, oQueryLog, ex, oCn.TransactionQueriesLog);

                ThrowException(ex);
            }
            catch (Exception ex)
            {
                if (m_bLogActive && oQueryLog != null)
                    CDALogUtil.LogError(sQuery, this, oQueryLog, ex, oCn.TransactionQueriesLog);

                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                DisposeCommand(oCmd);
                oCmd = null;
                if (this.m_alParams != null)
                    this.m_alParams.Clear();
                Disconnect(oCn);
                oCn = null;

                CChrono.Stop(CChrono.prefixDB);
            }

            return oValue;
        }

        /// <summary>
        /// This function is used for executing query scalars that return a blob in the first resultset.
        /// </summary>
        /// <param name="sQuery">Query to execute.</param>
        /// <param name="sPath">File path where the blob will be saved.</param>
        public void RunBlobQueryScalar(string sQuery, string sPath)
        {
            // Runs the query and streams the first result's blob into the file at sPath through
            // CDAUtil. It uses the same connection, parameter and error handling as RunQueryScalar
            // and returns nothing.
            SqlCommand oCmd = new SqlCommand();
            CConnection<SqlConnection> oCn = null;
            CQueryLog oQueryLog = null;

            try
            {
                CChrono.Start(CChrono.prefixDB);

                oCn = Connect(ref this.m_oCachedConnection);
                oCmd.CommandText = ReplaceQueryParameters(sQuery, m_alParams);
                oCmd.Connection = oCn.Connection;
                oCmd.CommandType = CommandType.Text;

                ConfigureCommand(oCmd);

                if (this.m_oCachedConnection != null && this.m_oCachedConnection.DbTransaction != null)
                    oCmd.Transaction = this.m_oCachedConnection.DbTransaction;

                getParameters(oCmd);

                if (m_alParams.Count > 0)
                    oCmd.Prepare();

                oQueryLog = m_bLogActive ? new CQueryLog() : null;

                // 804,000 is the same chunk size that ExecuteBlobUpdateQuery_AuxSqlServer uses for
                // writing blobs.
                CDAUtil.SaveBlobQueryScalarToFile(oCmd, sPath, 804000);

                if (m_bLogActive)
                    CDALogUtil.LogExecuteQuery(sQuery, this, oQueryLog, oCn.TransactionQueriesLog);
            }
            catch (SqlException ex)
            {
                if (m_bLogActive && oQueryLog != null)
                    CDALogUtil.LogError(sQuery, this, oQueryLog, ex, oCn.TransactionQueriesLog);

                ThrowException(ex);
            }
            catch (Exception ex)
            {
                if (m_bLogActive && oQueryLog != null)
                    CDALogUtil.LogError(sQuery, this, oQueryLog, ex, oCn.TransactionQueriesLog);

                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                DisposeCommand(oCmd);
                oCmd = null;
                if (this.m_alParams != null)
                    this.m_alParams.Clear();
                Disconnect(oCn);
                oCn = null;

                CChrono.Stop(CChrono.prefixDB);
            }
        }

        #endregion Query Scalar

        #region Identity

        /// <summary>
        /// Appends the identity select to the caller's insert so both run in one batch on one
        /// connection, and returns the new key as an int.
        /// </summary>
        public int RunInsertIdentity(string sQuery, AppTablesSchema.AppTableIdentity oIdentityColumn)
        {
            // Note that SCOPE_IDENTITY instead of @@IDENTITY is being used
            // because in some cases the @IDENTITY variable returns other values 
            // in the same connection
            string sNewQuery = sQuery + " SELECT SCOPE_IDENTITY()";
            object oValue = RunQueryScalar(sNewQuery);

            // An insert that produces no identity value returns NULL from SCOPE_IDENTITY(), which
            // is reported as 0.
            if (oValue == null || oValue == DBNull.Value)
                return 0;

            return Convert.ToInt32(oValue);
        }

        /// <summary>
        /// With bExplicitKey the caller's insert supplies the identity value itself. For table T
        /// the batch becomes "SET IDENTITY_INSERT T ON", the insert, then "SET IDENTITY_INSERT T
        /// OFF", and 0 is returned because no new key was generated.
        /// </summary>
        public int RunInsertIdentity(string sQuery, AppTablesSchema.AppTableIdentity oIdentityColumn, bool bExplicitKey)
        {
            if (bExplicitKey)
            {
                RunQuery(string.Format("SET IDENTITY_INSERT {1} ON\n{0}\nSET IDENTITY_INSERT {1} OFF", sQuery, oIdentityColumn.Table.TableName));
                return 0;
            }
            else
                return RunInsertIdentity(sQuery, oIdentityColumn);
        }

        #endregion Identity

        #region Statement Block

        /// <summary>
        /// Runs a block of statements with the declared variables, wrapping in EXEC
        /// the statements that are flagged.
        /// </summary>
        public void RunStatementBlock(string[] asVariablesNames, EDataType[] aeVariablesTypes, int[] aiVariablesLengths,
            string[] asStatements, bool[] abStatementInExec)
        {
            // Names and types must both be present or both absent, and when present they must have
            // equal lengths. A lengths array, when given, must match the names too. Any mismatch
            // raises ProviderException before any SQL is built.
            if ((asVariablesNames == null) != (aeVariablesTypes == null)
                || (aeVariablesTypes != null && asVariablesNames.Length != aeVariablesTypes.Length)
                || (aiVariablesLengths != null && asVariablesNames.Length != aiVariablesLengths.Length))
                throw new ProviderException("Inconsistence between variables names and types.");

            // Statements are required. The EXEC flags are optional, but when present there must be
            // one for each statement.
            if (asStatements == null || (abStatementInExec != null && asStatements.Length != abStatementInExec.Length))
                throw new ProviderException("Inconsistence between statements and EXEC statements flags.");

            StringBuilder sbDeclarations = new StringBuilder();
            if (asVariablesNames != null)
            {
                for (int i = 0; i < asVariablesNames.Length; i++)
                {
                    // Each variable gets a DECLARE line. A length in parentheses is added only for
                    // types where CDAUtil.TypeHasLength is true, so lengths for other types are
                    // ignored.
                    sbDeclarations.Append(string.Format("DECLARE {0} {1}{2} \n",
                        asVariablesNames[i],
                        CDAUtil.GetDBType(aeVariablesTypes[i]),
                        CDAUtil.TypeHasLength(aeVariablesTypes[i]) ? "(" + aiVariablesLengths[i].ToString() + ")" : ""));
                }
            }

            StringBuilder sbStatements = new StringBuilder();
            for (int i = 0; i < asStatements.Length; i++)
            {
                // A flagged statement is wrapped in EXEC with its quotes doubled. For example
                // select 'x' becomes EXEC('select ''x''').
                sbStatements.Append((abStatementInExec != null && abStatementInExec[i])
                    ? "EXEC('" + asStatements[i].Replace("'", "''") + "') \n"
                    : asStatements[i] + " \n");
            }

            string sQuery = string.Format("{0}\n{1}", sbDeclarations.ToString(), sbStatements.ToString());
            // Runs as one non-query batch, so the declared variables are visible to every
            // statement. Any queued parameters and ? placeholders apply to the whole batch.
            RunQuery(sQuery);
        }

        #endregion Statement Block

        #region Stored Procedures

        /// <summary>
        /// Fills a table from a stored procedure. The procedure name is the command text, so no
        /// placeholder rewriting happens and queued parameters bind by name. Output values are not
        /// read on this path.
        /// </summary>
        public DataSet RunProc(string sProcName, string sTableName, DataSet oDs)
        {
            SqlCommand oCmd = new SqlCommand();
            CConnection<SqlConnection> oCn = null;
            SqlDataAdapter oDA = new SqlDataAdapter();
            CQueryLog oQueryLog = null;

            if (oDs == null)
                oDs = new DataSet();

            try
            {
                CChrono.Start(CChrono.prefixDB);

                oCn = Connect(ref this.m_oCachedConnection);
                oCmd.CommandText = sProcName;
                oCmd.Connection = oCn.Connection;
                oCmd.CommandType = CommandType.StoredProcedure;
                ConfigureCommand(oCmd);

                if (this.m_oCachedConnection != null && this.m_oCachedConnection.DbTransaction != null)
                    oCmd.Transaction = this.m_oCachedConnection.DbTransaction;

                getParameters(oCmd);
                oDA.SelectCommand = oCmd;

                oQueryLog = m_bLogActive ? new CQueryLog() : null;
                oDA.Fill(oDs, sTableName);

                if (m_bLogActive)
                    CDALogUtil.LogResultSet(oDs, sTableName, sProcName, this, oQueryLog, oCn.TransactionQueriesLog);
            }
            catch (Exception ex)
            {
                if (m_bLogActive && oQueryLog != null)
                    CDALogUtil.LogError(sProcName, this, oQueryLog, ex, oCn.TransactionQueriesLog);

                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                DisposeCommand(oCmd);
                oCmd = null;
                DisposeDataAdapter(oDA);
                oDA = null;

                if (this.m_alParams != null)
                    this.m_alParams.Clear();

                Disconnect(oCn);
                oCn = null;

                CChrono.Stop(CChrono.prefixDB);
            }

            return oDs;
        }

        public DataSet RunProc(string sProcName, string sTableName)
        {
            return RunProc(sProcName, sTableName, null);
        }

        /// <summary>
        /// Executes a stored procedure that returns no rows, then copies output, input-output and
        /// return values into ldOutParams.
        /// </summary>
        public void RunProc(string sProcName)
        {
            SqlCommand oCmd = new SqlCommand();
            CConnection<SqlConnection> oCn = null;
            CQueryLog oQueryLog = null;

            try
            {
                CChrono.Start(CChrono.prefixDB);

                oCn = Connect(ref this.m_oCachedConnection);
                oCmd.CommandText = sProcName;
                oCmd.Connection = oCn.Connection;
                oCmd.CommandType = CommandType.StoredProcedure;
                ConfigureCommand(oCmd);

                if (this.m_oCachedConnection != null && this.m_oCachedConnection.DbTransaction != null)
                    oCmd.Transaction = this.m_oCachedConnection.DbTransaction;

                getParameters(oCmd);

                if (m_alParams.Count > 0)
                    oCmd.Prepare();

                oQueryLog = m_bLogActive ? new CQueryLog() : null;
                oCmd.ExecuteNonQuery();

                if (m_bLogActive)
                    CDALogUtil.LogExecuteQuery(sProcName, this, oQueryLog, oCn.TransactionQueriesLog);

                // Read before the finally block clears m_alParams, because output values are
                // matched to queued parameters by index.
                getOutputParameters(oCmd);
            }
            catch (Exception ex)
            {
                if (m_bLogActive && oQueryLog != null)
                    CDALogUtil.LogError(sProcName, this, oQueryLog, ex, oCn.TransactionQueriesLog);

                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                DisposeCommand(oCmd);
                oCmd = null;
                if (this.m_alParams != null)
                    this.m_alParams.Clear();

                Disconnect(oCn);
                oCn = null;

                CChrono.Stop(CChrono.prefixDB);
            }
        }

        #endregion Stored Procedures

        #endregion Querys

        #region Parameters

        /// <summary>
        /// Adds a new parameter to the SqlParameter collection.
        /// </summary>
        /// <param name="parameter">Parameter object to add.</param>
        public void AddParameter(IParameter oParameter)
        {
            // The cast means only CSqlParameter instances can be queued; any other IParameter
            // raises InvalidCastException here instead of at execution.
            this.m_alParams.Add((CSqlParameter)oParameter);
        }

        /// <summary>
        /// Adds a new parameter to the SqlParameter collection.
        /// </summary>
        /// <param name="sParameterName"></param>
        /// <param name="oValue"></param>
        public void AddParameter(string sParameterName, object oValue)
        {
            // Infers the type from the runtime value. Int16, Int32 and Int64 become Int; a string
            // becomes NVarChar sized to its length, so "abc" gives size 3. Unsigned and all other
            // types keep NVarChar with size 0.
            EDataType eType = EDataType.NVarChar;
            int iSize = 0;

            if (oValue != null)
            {
                switch (Type.GetTypeCode(oValue.GetType()))
                {
                    // Integer
                    case TypeCode.Int16: //DataType.Short;
                    case TypeCode.Int32: //DataType.Integer;
                    case TypeCode.Int64: //DataType.Long;
                        eType = EDataType.Int;
                        break;
                    // String
                    case TypeCode.String: //DataType.String;
                        eType = EDataType.NVarChar;
                        iSize = ((string)oValue).Length;
                        break;
                    // Unsigned
                    case TypeCode.UInt16: // Unsigned short.
                    case TypeCode.UInt32: // Unsigned integer.
                        break;
                }

                // A non-null value is stored as given; only the declared type and size come from
                // the inference above.
                m_alParams.Add(new CSqlParameter(sParameterName, eType, iSize, oValue));
                return;
            }

            // Se utiliza nvarchar como tipo por defecto porque el tipo no es gatillado y 
            // facilita que se adapte al unicode support en tiempo de ejecucion
            m_alParams.Add(new CSqlParameter(sParameterName, EDataType.NVarChar, 0, ""));
        }

        /// <summary>
        /// Adds a new parameter to the SqlParameter collection.
        /// </summary>
        /// <param name="sParameterName"></param>
        /// <param name="eDataType"></param>
        /// <param name="iSize">Not apply for TypeCode.Byte, TypeCode.SByte, TypeCode.Int16, 
        /// TypeCode.UInt16, TypeCode.Int32, TypeCode.UInt32, TypeCode.Int64, TypeCode.UInt64, 
        /// TypeCode.Single, TypeCode.Double, TypeCode.Decimal, TypeCode.DateTime and TypeCode.Boolean.</param>
        /// <param name="oValue"></param>
        public void AddParameter(string sParameterName, EDataType eDataType, int iSize, object oValue)
        {
            m_alParams.Add(new CSqlParameter(sParameterName, eDataType, iSize, oValue));
        }

        /// <summary>
        /// Adds a new parameter to the SqlParameter collection.
        /// </summary>
        /// <param name="sParameterName"></param>
        /// <param name="eDataType"></param>
        /// <param name="iSize">Not apply for TypeCode.Byte, TypeCode.SByte, TypeCode.Int16, 
        /// TypeCode.UInt16, TypeCode.Int32, TypeCode.UInt32, TypeCode.Int64, TypeCode.UInt64,
        /// TypeCode.Single, TypeCode.Double, TypeCode.Decimal, TypeCode.DateTime and TypeCode.Boolean.</param>
        /// <param name="oValue"></param>
        public void AddParameter(string sParameterName, EDataType eDataType, int iSize, bool bNullValue, object oValue)
        {
            // When bNullValue is set the value is replaced by DBNull.Value, so the declared type
            // and size still reach the server with a SQL NULL.
            if (!bNullValue)
                m_alParams.Add(new CSqlParameter(sParameterName, eDataType, iSize, oValue));
            else
                m_alParams.Add(new CSqlParameter(sParameterName, eDataType, iSize, DBNull.Value));
        }
        /// <summary>
        /// Adds a new parameter to the SqlParameter collection.
        /// </summary>
        /// <param name="sParameterName"></param>
        /// <param name="eDataType"></param>
        /// <param name="iSize">Not apply for TypeCode.Byte, TypeCode.SByte, TypeCode.Int16, 
        /// TypeCode.UInt16, TypeCode.Int32, TypeCode.UInt32, TypeCode.Int64, TypeCode.UInt64,
        /// TypeCode.Single, TypeCode.Double, TypeCode.Decimal, TypeCode.DateTime and TypeCode.Boolean.</param>
        /// <param name="oValue"></param>
        /// <param name="eDirection"></param>
        public void AddParameter(string sParameterName, EDataType eDataType, int iSize, object oValue,
            EParamDirection eDirection)
        {
            // Direction lets stored procedures and ExecuteQuery return values through ldOutParams.
            m_alParams.Add(new CSqlParameter(sParameterName, eDataType, iSize, oValue, eDirection));
        }

        /// <summary>
        /// Adds a new parameter to the SqlParameter collection.
        /// </summary>
        /// <param name="sParameterName"></param>
        /// <param name="eDataType"></param>
        /// <param name="iSize"></param>
        /// <param name="iPrecision">Not apply for TypeCode.Int16,SqlDbType.SmallInt.</param>
        /// <param name="iScale">Not apply for TypeCode.Int16, SqlDbType.SmallInt...
        /// and TypeCode.Int32, SqlDbType.Int.</param>
        /// <param name="oValue"></param>
        /// <param name="eDirection"></param>
        public void AddParameter(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale,
            object oValue, EParamDirection eDirection)
        {
            // Precision and scale are copied to the SqlParameter by
            // ConvertParameterToSqlParameter.
            m_alParams.Add(new CSqlParameter(sParameterName, eDataType, iSize, iPrecision, iScale, oValue, eDirection));
        }

        /// <summary>
        /// Clears the SqlParameter collection.
        /// </summary>
        public void ClearParameters()
        {
            // Empties the queue explicitly; every run method also clears it after executing.
            m_alParams.Clear();
        }

        /// <summary>
        /// Builds a parameter without queuing it, for use in ProviderCommand parameter lists.
        /// </summary>
        public IParameter CreateParameterObject(string sParameterName, EDataType eDataType, int iSize, object oValue)
        {
            return new CSqlParameter(sParameterName, eDataType, iSize, oValue);
        }

        public IParameter CreateParameterObject(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale,
            object oValue, EParamDirection eDirection)
        {
            return new CSqlParameter(sParameterName, eDataType, iSize, iPrecision, iScale, oValue, eDirection);
        }

        /// <summary>
        /// For adapter commands: the value comes from sSourceColumn of each row.
        /// bUseCurrentSourceColumnValue selects the current row version, otherwise the original
        /// one.
        /// </summary>
        public IParameter CreateParameterObject(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale,
            string sSourceColumn, bool bUseCurrentSourceColumnValue)
        {
            return new CSqlParameter(sParameterName, eDataType, iSize, iPrecision, iScale,
                null, EParamDirection.Input,
                sSourceColumn, bUseCurrentSourceColumnValue);
        }

        /// <summary>
        /// Parameters are added in queue order. That order has to match the rewritten ? positions
        /// and the index matching in getOutputParameters.
        /// </summary>
        private void getParameters(SqlCommand oCmd)
        {
            IEnumerator myEnumerator = m_alParams.GetEnumerator();
            while (myEnumerator.MoveNext())
            {
                oCmd.Parameters.Add(
                    ConvertParameterToSqlParameter((CSqlParameter)myEnumerator.Current));
            }
        }

        /// <summary>
        /// Command parameter i is the converted form of queued parameter i, because getParameters
        /// added them in order. Its value is stored under that queued parameter's OriginalName, so
        /// two output parameters with the same OriginalName make Dictionary.Add throw.
        /// </summary>
        private void getOutputParameters(SqlCommand oCmd)
        {
            if (m_ldOutParams == null)
                m_ldOutParams = new Dictionary<string, object>();

            m_ldOutParams.Clear();

            for (int i = 0; i < oCmd.Parameters.Count; i++)
            {
                if (oCmd.Parameters[i].Direction == ParameterDirection.Output ||
                    oCmd.Parameters[i].Direction == ParameterDirection.InputOutput ||
                    oCmd.Parameters[i].Direction == ParameterDirection.ReturnValue)
                {
                    CSqlParameter oP = (CSqlParameter)m_alParams[i];
                    m_ldOutParams.Add(oP.OriginalName, oCmd.Parameters[i].Value);
                }
            }
        }

        private SqlParameter ConvertParameterToSqlParameter(CSqlParameter oP)
        {
            SqlDbType eDbType = oP.DataType;

            // With Unicode on, VarChar parameters go out as NVarChar. An NVarChar larger than 4000
            // characters, the largest sized nvarchar, goes out as nvarchar(max). Example: VarChar
            // size 200 goes out as NVarChar(200), while VarChar size 5000 goes out as
            // NVarChar(max).
            if (oP.DataType == SqlDbType.VarChar && this.UnicodeSupportEnabled)
                eDbType = SqlDbType.NVarChar;

            var iSize = oP.Size;
            if (this.UnicodeSupportEnabled && eDbType == SqlDbType.NVarChar && oP.Size > 4000)
                iSize = -1;

            // Direction is cast by number, so EParamDirection must keep the same numeric values as
            // ParameterDirection. SourceVersion matters only when the parameter belongs to an
            // adapter command.
            return new SqlParameter(oP.ParameterName, eDbType, iSize)
            {
                Value = oP.Value,
                Direction = (ParameterDirection)oP.Direction,
                Precision = oP.Precision,
                Scale = oP.Scale,
                SourceColumn = oP.SourceColumn,
                SourceVersion = (oP.UseCurrentSourceColumnValue) ? DataRowVersion.Current : DataRowVersion.Original
            };
        }

        #endregion Parameters
        #endregion IDataProvider Members

        #region Private Helper Functions

        /// <summary>
        /// Gets the four SqlCommand for an update operation.
        /// </summary>
        private void getCommands(SqlDataAdapter oDA, CConnection<SqlConnection> oConnection, ProviderAdapter oAdapter)
        {
            // Each command present in the provider-neutral adapter is converted. Absent ones leave
            // the SqlDataAdapter's existing command in place.
            if (oAdapter.SelectCommand != null)
                oDA.SelectCommand = ConvertCommandToSqlCommand(oAdapter.SelectCommand, oConnection);
            if (oAdapter.UpdateCommand != null)
                oDA.UpdateCommand = ConvertCommandToSqlCommand(oAdapter.UpdateCommand, oConnection);
            if (oAdapter.InsertCommand != null)
                oDA.InsertCommand = ConvertCommandToSqlCommand(oAdapter.InsertCommand, oConnection);
            if (oAdapter.DeleteCommand != null)
                oDA.DeleteCommand = ConvertCommandToSqlCommand(oAdapter.DeleteCommand, oConnection);
        }

        /// <summary>
        /// Builds a text command from a provider-neutral one. Placeholders are rewritten against
        /// the command's own parameter list, and the command is enlisted in the instance's open
        /// transaction when there is one.
        /// </summary>
        private SqlCommand ConvertCommandToSqlCommand(ProviderCommand oProviderCommand, CConnection<SqlConnection> oConnection)
        {
            SqlCommand oCmd = new SqlCommand();

            oCmd.CommandType = CommandType.Text;
            oCmd.CommandText = ReplaceQueryParameters(oProviderCommand.CommandText, oProviderCommand.Parameters);
            oCmd.Connection = oConnection.Connection;

            if (this.m_oCachedConnection != null && this.m_oCachedConnection.DbTransaction != null)
                oCmd.Transaction = this.m_oCachedConnection.DbTransaction;

            // Parameters are converted in list order, matching the order used to rewrite ?
            // placeholders just above.
            foreach (IParameter iParam in oProviderCommand.Parameters)
                oCmd.Parameters.Add(ConvertParameterToSqlParameter((CSqlParameter)iParam));

            return oCmd;
        }

        /// <summary>
        /// Reads a database view; any failure is rethrown with the view-missing message, the
        /// original message appended and the original exception kept as inner exception.
        /// </summary>
        public DataTable GetForeignKeysSchema()
        {
            try
            {
                string sTableName = "FKeys";

                string sQuery = "SELECT * FROM vwBA_Sync_AllFKeys";

                return RunQuery(sQuery, sTableName).Tables[sTableName];
            }
            catch (Exception ex)
            {
                throw new Exception("View vwBA_Sync_AllFKeys doesn't exists. " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Same pattern as GetForeignKeysSchema, for the columns view.
        /// </summary>
        public DataTable GetColumnsSchema()
        {
            try
            {
                string sTableName = "Columns";

                string sQuery = "SELECT * FROM vwBA_Sync_AllColumns";

                return RunQuery(sQuery, sTableName).Tables[sTableName];
            }
            catch (Exception ex)
            {
                throw new Exception("View vwBA_Sync_AllColumns doesn't exists. " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Same pattern as GetForeignKeysSchema, for the primary-key view.
        /// </summary>
        public DataTable GetPrimaryKeysSchema()
        {
            try
            {
                string sTableName = "PKeys";

                string sQuery = "SELECT * FROM vwBA_Sync_AllPKeys";

                return RunQuery(sQuery, sTableName).Tables[sTableName];
            }
            catch (Exception ex)
            {
                throw new Exception("View vwBA_Sync_AllPKeys doesn't exists. " + ex.Message, ex);
            }
        }

        #region Connections

        /// <summary>
        ///Tries to open a connection with the database 
        /// </summary>
        /// <returns></returns>
        private CConnection<SqlConnection> Connect(
            ref CCachedConnection<SqlConnection, SqlTransaction> oCachedConnection)
        {
            // Returns the cached connection when it is still open. A cached connection found
            // closed is dropped from the reference, though not from the cache, and a standalone
            // connection is opened instead. A standalone connection is closed by Disconnect at the
            // end of the call.
            CConnection<SqlConnection> oConnection = null;

            if (oCachedConnection == null)
                oCachedConnection = m_oConnectionsCache.GetCurrentThreadConnection(m_oDatabaseConfiguration);

            if (oCachedConnection != null)
            {
                // Any state other than Closed counts as usable here.
                if (oCachedConnection.DbConnection.Connection.State != ConnectionState.Closed)
                    oConnection = oCachedConnection.DbConnection;
                else
                {
                    oConnection = null;
                    oCachedConnection = null;
                }
            }

            if (oConnection == null)
            {
                SqlConnection oCn = null;

                // The configuration's string is preferred; the fallback joins the four fields as
                // Server, User ID, Password and Database keywords.
                if (!string.IsNullOrEmpty(this.ConnectionString))
                {
                    oCn = new SqlConnection(this.ConnectionString);
                }
                else
                {
                    oCn = new SqlConnection("Server=" + m_sServer + ";User ID=" + m_sUsername + ";Password=" + m_sPassword + ";Database=" + m_sDatabase + ";");
                }

                oConnection = new CConnection<SqlConnection>(oCn);
                oConnection.Connection.Open();
            }

            // Recreates the queue after Dispose has set it to null, so the run methods can read
            // Count and Clear.
            if (m_alParams == null)
                m_alParams = new List<IParameter>();

            // The handler is attached on every Connect and removed in Disconnect, so PRINT output
            // is collected only while a call is running.
            if (this.m_bEnabledMessageInfo)
                oConnection.Connection.InfoMessage += new SqlInfoMessageEventHandler(oCn_InfoMessage);

            return oConnection;
        }

        /// <summary>
        /// Returns the string unchanged.
        /// </summary>
        public string GetConnectionStringAdapted(string sOrigConnectionString)
        {
            return sOrigConnectionString;
        }

        /// <summary>
        /// Three cases. With no cached connection the connection was opened for this call and is
        /// closed and disposed. With a cached one, only this instance's reference is dropped and
        /// the cache keeps the connection open. On the helper provider from
        /// SetAdditionalSchemaProperties even the reference is kept.
        /// </summary>
        private void Disconnect(CConnection<SqlConnection> oCn)
        {
            // Removing a newly created delegate works because delegates compare equal when target
            // and method are the same.
            if (this.m_bEnabledMessageInfo && oCn != null)
                oCn.Connection.InfoMessage -= new SqlInfoMessageEventHandler(oCn_InfoMessage);

            if (m_oCachedConnection == null)
            {
                if (oCn != null)
                {
                    if (oCn.Connection.State != ConnectionState.Closed)
                        oCn.Connection.Close();
                    oCn.Connection.Dispose();
                    oCn.Dispose();
                    oCn = null;
                }
            }
            else if (!this.m_bUseInternalPreCreatedConnection)
            {
                m_oCachedConnection = null;
            }
        }

        #endregion Connections

        #region Methods

        /// <summary>
        /// Public transactions and private ones behave the same; the flag is only carried through.
        /// </summary>
        public void BeginTransaction()
        {
            BeginTransaction(false);
        }

        /// <summary>
        /// Under a lock on this instance, gets or opens the thread's cached connection and starts a
        /// ReadCommitted transaction only if none exists yet. A nested BeginTransaction on the same
        /// thread therefore joins the existing transaction, and the first Commit or Rollback ends
        /// it.
        /// </summary>
        private void BeginTransaction(bool bIsPrivateTransaction)
        {
            CQueryLog oQueryLog = null;
            CCachedConnection<SqlConnection, SqlTransaction> oCachedConnection = null;
            try
            {
                oQueryLog = m_bLogActive ? new CQueryLog() : null;
                CChrono.Start(CChrono.prefixDB);

                bool bLock = false;
                try
                {
                    Monitor.Enter(this, ref bLock);

                    // Registers the connection in the thread cache, so later calls on this thread
                    // find it through Connect even though this instance's field is not set here.
                    oCachedConnection = RegisterConnectionInCache();

                    if (oCachedConnection.DbTransaction == null)
                    {
                        SqlTransaction oTrans = oCachedConnection.DbConnection.Connection.BeginTransaction(IsolationLevel.ReadCommitted);
                        oCachedConnection.DbTransaction = oTrans;
                    }
                }
                finally
                {
                    if (bLock)
                        Monitor.Exit(this);
                }
                CChrono.Stop(CChrono.prefixDB);

                if (m_bLogActive)
                    CDALogUtil.LogBeginTransaction(oCachedConnection.DbConnection.TransactionQueriesLog, oQueryLog);
            }
            catch (Exception ex)
            {
                if (m_bLogActive && oQueryLog != null && oCachedConnection != null)
                    CDALogUtil.LogBeginTransactionError(oCachedConnection.DbConnection.TransactionQueriesLog, oQueryLog, ex);

                throw new ProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Keeps one connection open for the thread across calls. Each call raises the thread's
        /// nesting count and marks the connection reused, so Commit and Rollback leave it open. It
        /// is not allowed in the web application context, which CDAUtil.EnsureNotInAppWeb enforces.
        /// </summary>
        public void StartReusedConnection()
        {
            CQueryLog oQueryLog = null;
            CCachedConnection<SqlConnection, SqlTransaction> oCachedConnection = null;

            CDAUtil.EnsureNotInAppWeb();

            try
            {
                oQueryLog = m_bLogActive ? new CQueryLog() : null;
                CChrono.Start(CChrono.prefixDB);

                bool bLock = false;
                try
                {
                    Monitor.Enter(this, ref bLock);

                    oCachedConnection = RegisterConnectionInCache();

                    // The counter dictionary is shared by all instances, so it is locked
                    // separately from the instance lock above.
                    lock (reuseCounter)
                    {
                        if (!reuseCounter.ContainsKey(Thread.CurrentThread.GetHashCode()))
                            reuseCounter.Add(Thread.CurrentThread.GetHashCode(), 0);

                        reuseCounter[Thread.CurrentThread.GetHashCode()]++;
                    }
                    // The flag makes UnregisterConnectionFromCache keep the connection open when a
                    // transaction ends.
                    oCachedConnection.IsConnReused = true;
                }
                finally
                {
                    if (bLock)
                        Monitor.Exit(this);
                }
                CChrono.Stop(CChrono.prefixDB);

                if (m_bLogActive)
                    CDALogUtil.LogStartReusedConnection(oCachedConnection.DbConnection.TransactionQueriesLog, oQueryLog);
            }
            catch (Exception ex)
            {
                if (m_bLogActive && oQueryLog != null && oCachedConnection != null)
                    CDALogUtil.LogStartReusedConnectionError(oCachedConnection.DbConnection.TransactionQueriesLog, oQueryLog, ex);

                throw new ProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Reuses the instance's connection, then the thread's cached one. If neither exists it
        /// opens a connection through Connect and registers it with no transaction, so
        /// BeginTransaction and StartReusedConnection share one connection per thread and
        /// configuration.
        /// </summary>
        private CCachedConnection<SqlConnection, SqlTransaction> RegisterConnectionInCache()
        {
            CCachedConnection<SqlConnection, SqlTransaction> oCachedConn =
                this.m_oCachedConnection ?? m_oConnectionsCache.GetCurrentThreadConnection(m_oDatabaseConfiguration);

            if (oCachedConn == null)
            {
                CConnection<SqlConnection> oConnection = this.Connect(ref oCachedConn);

                oCachedConn = m_oConnectionsCache.RegisterCurrentThreadConnection(
                    m_oDatabaseConfiguration, oConnection, null);
            }

            return oCachedConn;
        }

        public void Commit()
        {
            Commit(false);
        }

        /// <summary>
        /// Commit requires an open connection: committing on a connection that was closed outside
        /// raises ProviderException.
        /// </summary>
        private void Commit(bool bIsPrivateTransaction)
        {
            try
            {
                CChrono.Start(CChrono.prefixDB);

                UnregisterConnectionFromCache(true, false, false, "Commit", true);

                CChrono.Stop(CChrono.prefixDB);
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message, ex);
            }
        }

        public void Rollback()
        {
            Rollback(false);
        }

        /// <summary>
        /// Unlike Commit, a rollback on a connection that is already closed does not raise an
        /// error; the connection is still released.
        /// </summary>
        private void Rollback(bool bIsPrivateTransaction)
        {
            try
            {
                CChrono.Start(CChrono.prefixDB);

                UnregisterConnectionFromCache(false, true, false, "Rollback", false);

                CChrono.Stop(CChrono.prefixDB);
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Lowers the thread's nesting count and releases the reused connection only when the count
        /// reaches zero. Example: two StartReusedConnection calls give a count of 2. The first End
        /// leaves 1 and keeps the connection, and the second End reaches 0 and releases it.
        /// </summary>
        public void EndReusedConnection()
        {
            CDAUtil.EnsureNotInAppWeb();
            try
            {
                CChrono.Start(CChrono.prefixDB);

                lock (reuseCounter)
                {
                    // An End without a matching Start adds the key at 0 and decrements it to -1.
                    // That is not zero, so nothing is released, and the entry is removed below.
                    if (!reuseCounter.ContainsKey(Thread.CurrentThread.GetHashCode()))
                        reuseCounter.Add(Thread.CurrentThread.GetHashCode(), 0);

                    reuseCounter[Thread.CurrentThread.GetHashCode()]--;

                    if (reuseCounter[Thread.CurrentThread.GetHashCode()] == 0)
                        UnregisterConnectionFromCache(false, false, true, "EndReusedConnection", false);

                    // Removing entries at or below zero keeps the dictionary from growing with
                    // finished threads.
                    if (reuseCounter[Thread.CurrentThread.GetHashCode()] <= 0)
                        reuseCounter.Remove(Thread.CurrentThread.GetHashCode());
                }

                CChrono.Stop(CChrono.prefixDB);
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Disposes any transaction without committing, then closes, disposes and unregisters the
        /// thread's connection. Because the transaction reference is cleared first, the close runs
        /// whether or not the connection was marked reused. The reuse counter is left unchanged.
        /// </summary>
        public void ForceCloseConnection()
        {
            try
            {
                CCachedConnection<SqlConnection, SqlTransaction> oCachedConn =
                    this.m_oCachedConnection ?? m_oConnectionsCache.GetCurrentThreadConnection(m_oDatabaseConfiguration);

                if (oCachedConn == null) return;

                bool bClosedOutside = (oCachedConn.DbConnection.Connection.State == ConnectionState.Closed);

                if (oCachedConn.DbTransaction != null)
                {
                    // Release resources
                    oCachedConn.DbTransaction.Dispose();
                    oCachedConn.DbTransaction = null;
                }

                if (!oCachedConn.IsConnReused || oCachedConn.DbTransaction == null)
                {
                    if (!bClosedOutside)
                        oCachedConn.DbConnection.Connection.Close();

                    oCachedConn.DbConnection.Connection.Dispose();
                    oCachedConn.DbConnection = null;

                    m_oConnectionsCache.UnregisterCurrentThreadConnection(m_oDatabaseConfiguration);
                    m_oCachedConnection = null;
                    oCachedConn.IsConnReused = false;
                }
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Ends a transaction, ends a reused connection, or both in turn over separate calls, and
        /// decides whether the cached connection is closed. Exactly one of commit and rollback may
        /// be set with a transaction end, and ending reuse cannot be combined with ending a
        /// transaction.
        /// </summary>
        private void UnregisterConnectionFromCache(
             bool bCommit, bool bRollback, bool bEndReuse,
             string sOperationName,
             bool bEnsureNotClosedConn)
        {
            CQueryLog oQueryLog = m_bLogActive ? new CQueryLog() : null;

            bool bTransactionEnd = bCommit || bRollback;

            if (bCommit)
            {
                Debug.Assert(!bRollback);
                if (bRollback)
                    throw new ProviderException("Cannot commit and rollback a transaction simultaneously.");
            }

            if (bEndReuse)
            {
                Debug.Assert(!bTransactionEnd);
                if (bTransactionEnd)
                    throw new ProviderException("Cannot end transaction and end reused connection simultaneously.");
            }

            CCachedConnection<SqlConnection, SqlTransaction> oCachedConn =
                this.m_oCachedConnection ?? m_oConnectionsCache.GetCurrentThreadConnection(m_oDatabaseConfiguration);

            // Each operation requires a registered connection; commit and rollback also require a
            // transaction, and ending reuse requires the reuse flag.
            if (oCachedConn == null || oCachedConn.DbConnection == null)
                throw new ProviderException(string.Format("{0} not Allowed - Connection not found", sOperationName));

            if (bTransactionEnd && oCachedConn.DbTransaction == null)
                throw new ProviderException(string.Format("{0} not Allowed - Transaction not found", sOperationName));

            if (bEndReuse && !oCachedConn.IsConnReused)
                throw new ProviderException(string.Format("{0} not Allowed - There is no reused connection registered", sOperationName));

            // Read once before any work, so a connection closed from outside is neither committed
            // on nor closed again.
            bool bAlreadyClosed = (oCachedConn.DbConnection.Connection.State == ConnectionState.Closed);
            Exception oCommitError = null;
            if (bTransactionEnd)
            {
                if (!bAlreadyClosed)
                {
                    try
                    {
                        if (bCommit)
                        {
                            // Commit or rollback runs first; the transaction is disposed and
                            // cleared only when that succeeded.
                            oCachedConn.DbTransaction.Commit();
                            if (m_bLogActive)
                                CDALogUtil.LogCommit(oQueryLog, oCachedConn.DbConnection.TransactionQueriesLog);
                        }

                        if (bRollback)
                        {

                            oCachedConn.DbTransaction.Rollback();
                            if (m_bLogActive)
                                CDALogUtil.LogRollback(oQueryLog, oCachedConn.DbConnection.TransactionQueriesLog);
                        }

                        oCachedConn.DbTransaction.Dispose();
                        oCachedConn.DbTransaction = null;
                    }
                    catch (Exception ex)
                    {
                        if (bCommit && m_bLogActive)
                            CDALogUtil.LogCommitError(oQueryLog, oCachedConn.DbConnection.TransactionQueriesLog, ex);

                        if (bRollback && m_bLogActive)
                            CDALogUtil.LogRollbackError(oQueryLog, oCachedConn.DbConnection.TransactionQueriesLog, ex);

                        // A failed commit is thrown once the connection is released below.
                        if (bCommit)
                            oCommitError = ex;
                    }
                }
                else if (bEnsureNotClosedConn)
                {
                    throw new ProviderException(string.Format("{0} not Allowed - Connection is closed", sOperationName));
                }
            }

            if (bEndReuse)
            {
                if (m_bLogActive)
                    CDALogUtil.LogEndReusedConnection(oQueryLog, oCachedConn.DbConnection.TransactionQueriesLog);
            }

            // The connection is released when a transaction ends on a connection that is not
            // reused, or when reuse ends with no transaction open. Example: StartReusedConnection,
            // BeginTransaction, Commit keeps the connection, and EndReusedConnection then closes
            // it. After Start, Begin, End the connection stays open for the transaction, and
            // because the reuse flag is cleared, the later Commit closes it.
            if ((bTransactionEnd && !oCachedConn.IsConnReused) || (bEndReuse && oCachedConn.DbTransaction == null))
            {
                if (!bAlreadyClosed)
                    oCachedConn.DbConnection.Connection.Close();

                oCachedConn.DbConnection.Connection.Dispose();
                oCachedConn.DbConnection = null;

                m_oConnectionsCache.UnregisterCurrentThreadConnection(m_oDatabaseConfiguration);
                m_oCachedConnection = null;
            }

            if (bEndReuse)
            {
                // Clearing the flag here lets a transaction still open on this connection close it
                // when it ends.
                oCachedConn.IsConnReused = false;
            }

            // ExceptionDispatchInfo rethrows the commit failure with its original stack trace,
            // after the connection has been released.
            if (oCommitError != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(oCommitError).Throw();
        }

        #endregion Methods

        #endregion Private Helper Functions

        #region EncodingHelperFunctions

        /// <summary>
        /// Requires a configuration; it is called only from the constructor that receives one.
        /// </summary>
        private void LoadDbPropsFromConnString()
        {
            m_sUsername = m_oDatabaseConfiguration.Username;
            m_sPassword = m_oDatabaseConfiguration.Password;
            m_sDatabase = m_oDatabaseConfiguration.Database;
            m_sServer = m_oDatabaseConfiguration.Server;
        }

        public void LoadDbPropsFromConnString(string sConnectionString,
            out string sUsername, out string sPassword, out string sDatabase, out string sServer)
        {
            LoadDbPropsFromConnStringInternal(sConnectionString, out sUsername, out sPassword, out sDatabase, out sServer);
        }

        /// <summary>
        /// Only the exact keywords User ID, Password, Initial Catalog and Data Source are read,
        /// with case ignored. Synonyms are not mapped, so "Server=s;Database=d" gives empty server
        /// and database values. Missing keys give empty strings rather than null.
        /// </summary>
        private static void LoadDbPropsFromConnStringInternal(string sConnectionString,
            out string sUsername, out string sPassword, out string sDatabase, out string sServer)
        {
            DbConnectionStringBuilder oB = new DbConnectionStringBuilder();
            oB.ConnectionString = sConnectionString;

            sUsername = oB.ContainsKey("User ID") ? oB["User ID"].ToString() : string.Empty;
            sPassword = oB.ContainsKey("Password") ? oB["Password"].ToString() : string.Empty;
            sDatabase = oB.ContainsKey("Initial Catalog") ? oB["Initial Catalog"].ToString() : string.Empty;
            sServer = oB.ContainsKey("Data Source") ? oB["Data Source"].ToString() : string.Empty;
        }

        /// <summary>
        /// Reading the value builds the list on first use and returns the same list afterwards.
        /// </summary>
        private static ArrayList DataTypesNames
        {
            get
            {
                return _dataTypesNames.Value;
            }
        }

        /// <summary>
        /// The list is indexed by each EDataType's numeric value and sized to the value of the last
        /// enum member plus one. Members without a name here stay null, which GetDBType turns into
        /// an unknown-type error.
        /// </summary>
        private static ArrayList LoadDataTypesNames()
        {
            Array oArrTypeValues = Enum.GetValues(typeof(EDataType));
            ArrayList alNames = new ArrayList(new object[
                Convert.ToInt32(oArrTypeValues.GetValue(oArrTypeValues.Length - 1)) + 1]);

            // String and binary types
            alNames[Convert.ToInt32(EDataType.Char)] = CConfiguration.UnicodeSupportEnabled ? "NCHAR" : "CHAR";
            // Char and VarChar follow the Unicode setting read when the list is first built. The
            // list is cached for the process, so a later change of the setting is not picked up.
            // NChar, NVarChar and NText always map to Unicode names.
            alNames[Convert.ToInt32(EDataType.VarChar)] = CConfiguration.UnicodeSupportEnabled ? "NVARCHAR" : "VARCHAR";
            // Text is not affected by the Unicode setting; only Char and VarChar are.
            alNames[Convert.ToInt32(EDataType.Text)] = "TEXT";
            // Integer types
            alNames[Convert.ToInt32(EDataType.TinyInt)] = "TINYINT";
            alNames[Convert.ToInt32(EDataType.SmallInt)] = "SMALLINT";
            alNames[Convert.ToInt32(EDataType.Int)] = "INT";
            alNames[Convert.ToInt32(EDataType.BigInt)] = "BIGINT";
            // Decimal types
            alNames[Convert.ToInt32(EDataType.Decimal)] = "DECIMAL";
            alNames[Convert.ToInt32(EDataType.Numeric)] = "NUMERIC";
            alNames[Convert.ToInt32(EDataType.Float)] = "FLOAT";
            alNames[Convert.ToInt32(EDataType.Real)] = "REAL";
            alNames[Convert.ToInt32(EDataType.DateTime)] = "DATETIME";
            alNames[Convert.ToInt32(EDataType.SmallDateTime)] = "SMALLDATETIME";
            // Other types
            alNames[Convert.ToInt32(EDataType.Boolean)] = "BIT";
            alNames[Convert.ToInt32(EDataType.Money)] = "MONEY";
            // Binary and LOGSBs
            alNames[Convert.ToInt32(EDataType.Binary)] = "BINARY";
            alNames[Convert.ToInt32(EDataType.VarBinary)] = "VARBINARY";
            alNames[Convert.ToInt32(EDataType.Image)] = "IMAGE";
            // Sequences and collections,
            alNames[Convert.ToInt32(EDataType.Guid)] = "UNIQUEIDENTIFIER";
            // Unicode types 1.0 not defined types
            alNames[Convert.ToInt32(EDataType.NChar)] = "NCHAR";
            alNames[Convert.ToInt32(EDataType.NVarChar)] = "NVARCHAR";
            alNames[Convert.ToInt32(EDataType.NText)] = "NTEXT";

            return alNames;
        }

        /// <summary>
        /// A type with no name in the list raises ProviderException. A numeric value beyond the
        /// list's size raises from the ArrayList indexer instead.
        /// </summary>
        public string GetDBType(EDataType eType)
        {
            string sDbType = (string)DataTypesNames[Convert.ToInt32(eType)];

            if (sDbType == null)
                throw new ProviderException(
                    "DataProvider - Unknown data type.");

            return sDbType;
        }

        /// <summary>
        /// Reverse lookup from a SQL type name. An unknown name gives index -1, which is passed to
        /// CDAUtil.ObjectToEnum, and a null result raises the unknown-type error. Only the name is
        /// used.
        /// </summary>
        public EDataType GetProviderType(string sDbType,
            object iCharMaxLength, object iNumPrecision, object iNumScale)
        {
            EDataType eRes;
            // The name is upper-cased, so the lookup ignores case. With Unicode on, "NVARCHAR" is
            // listed for both VarChar and NVarChar, and likewise "NCHAR". IndexOf returns
            // whichever of them has the lower enum value.
            int iType = DataTypesNames.IndexOf(sDbType.ToUpper());

            object oEnum = CDAUtil.ObjectToEnum(typeof(EDataType), iType);
            if (oEnum != null)
                eRes = (EDataType)oEnum;
            else
                throw new ProviderException(
                    "DataProvider - Unknown data type.");

            return eRes;
        }

        /// <summary>
        /// Formats a value as a SQL literal chosen by its type name. Strings and chars have quotes
        /// doubled, so it's becomes 'it''s'. Booleans become 1 or 0. Numbers use the invariant
        /// culture, so 1.5m gives 1.5 on any machine. DateTime uses ToString in the current
        /// culture. Null and DBNull give NULL, and other types throw.
        /// </summary>
        public string GetQuotedValue(object oValue)
        {
            if (oValue == DBNull.Value || oValue == null)
                return "NULL";

            switch (oValue.GetType().ToString().Replace("System.", ""))
            {
                case "Char":
                case "String":
                    return "'" + oValue.ToString().Replace("'", "''") + "'";
                case "DateTime":
                    return "'" + oValue.ToString() + "'";
                case "Boolean":
                    return bool.Parse(oValue.ToString()) ? "1" : "0";
                case "Byte":
                case "Int16":
                case "Int32":
                case "Int64":
                case "Float":
                case "Double":
                case "Decimal":
                    return Convert.ToString(oValue, System.Globalization.CultureInfo.InvariantCulture);
                case "DBNull":
                case "Empty":
                    return "NULL";
                default:
                    throw new Exception("CVisionDA - Data type not supported, use only primite types.");
            }
        }

        /// <summary>
        /// Like GetQuotedValue, but some values count as empty and become NULL: an empty string,
        /// DateTime.MinValue, and numbers from -1 up to but not including 0. For example -1 and
        /// -0.5 give NULL, while 0 and -2 pass through. Numbers are returned as oValue.ToString()
        /// in the current culture.
        /// </summary>
        public string GetInsertValue(object oValue)
        {
            if (oValue == DBNull.Value || oValue == null)
                return "NULL";

            string sValue = oValue.ToString();

            switch (oValue.GetType().ToString().Replace("System.", ""))
            {
                case "Char":
                case "String":
                    if (sValue.Length <= 0)
                        return "NULL";
                    return "'" + sValue.Replace("'", "''") + "'";
                case "DateTime":
                    DateTime dtValue = (DateTime)oValue;
                    if (dtValue == DateTime.MinValue)
                        return "NULL";
                    return "'" + dtValue.ToString() + "'";
                case "Boolean":
                    return bool.Parse(sValue) ? "1" : "0";
                case "Byte":
                case "Int16":
                case "Int32":
                case "Int64":
                case "Float":
                case "Double":
                case "Decimal":
                    double dValue = double.Parse(sValue);
                    if (dValue >= 0d || dValue < -1d)
                        return sValue;
                    return "NULL";
                case "DBNull":
                case "Empty":
                    return "NULL";
                default:
                    throw new Exception("CVisionDA - Data type not supported, use only primite types.");
            }
        }

        #endregion EncodingHelperFunctions

        #region Functions relatives to reserved word handling


        /// <summary>
        /// Wraps every occurrence of the character in square brackets, the LIKE escape form. For
        /// example 50% with '%' becomes 50[%].
        /// </summary>
        public string GetEscapedStringValue(string sValue, char toEscape)
        {
            return sValue.Replace(toEscape.ToString(), "[" + toEscape + "]");
        }

        /// <summary>
        /// Only names in the reserved list are wrapped in the provider's quote characters; all
        /// other names are returned as given.
        /// </summary>
        public string GetQuotedName(string sName)
        {
            if (!IsReservedWord(sName))
                return sName;
            else
                return DatabaseProperties.QuotedNameOpenChar + sName + DatabaseProperties.QuotedNameCloseChar;
        }

        /// <summary>
        /// Case is ignored because ReservedWords is built with an ordinal case-insensitive
        /// comparer.
        /// </summary>
        public bool IsReservedWord(string sName)
        {
            return this.ReservedWords.ContainsKey(sName);
        }

        /// <summary>
        /// Loaded once per instance from the shared reserved-word definitions for the SQL client
        /// provider type.
        /// </summary>
        public CSingleSortedList<string> ReservedWords
        {
            get
            {
                if (_dataProviderReservedWords == null)
                {
                    _dataProviderReservedWords = new CSingleSortedList<string>(Prirenor.DA.Defs.ReservedWords.GetReservedWords(Prirenor.DA.Defs.EProviderType.MSSqlClient), StringComparer.OrdinalIgnoreCase);
                }

                return _dataProviderReservedWords;
            }
        }
        #endregion Functions relative to reserved word handling

        #region Other Query Functions

        private string ReplaceQueryParameters(string sQuery, List<IParameter> alParams)
        {
            if (alParams != null && alParams.Count > 0)
            {
                bool bInString = false;
                bool bInNC_QID = false;
                StringBuilder sbQuery = new StringBuilder();

                int iStart = 0;
                int iLength = sQuery.Length;
                int iParam = 0;
                int iLastAppendIndex = 0;
                while (iStart < iLength)
                {
                    // Inside a bracketed name everything is skipped up to the closing bracket.
                    if (bInNC_QID)
                    {
                        if (sQuery[iStart] == cEndParenthesis)
                            bInNC_QID = false;
                        iStart++;
                    }
                    else if (bInString)
                    {
                        if (sQuery[iStart] == cQuote)
                        {
                            // A doubled quote inside a literal is an escaped quote and does not
                            // end the literal, so both characters are skipped together.
                            if (iStart + 1 < iLength && sQuery[iStart + 1] == cQuote)
                                iStart += 2;
                            else
                            {
                                bInString = false;
                                iStart++;
                            }
                        }
                        else
                            iStart++;
                    }
                    else
                    {
                        if (sQuery[iStart] == cStartParenthesis)
                        {
                            bInNC_QID = true;
                        }
                        else if (sQuery[iStart] == cInter) //Interrogative
                        {
                            if (iParam < alParams.Count)
                            {
                                string sParamName = ((CSqlParameter)alParams[iParam]).ParameterName;

                                // Copies the text since the last replacement, then the name. The ?
                                // itself is skipped by moving the copy start one past it.
                                sbQuery.Append(sQuery.Substring(iLastAppendIndex, iStart - iLastAppendIndex));
                                sbQuery.Append(sParamName);
                                iLastAppendIndex = iStart + 1;
                                iParam++;
                            }
                            else
                                throw new ProviderException(
                                    string.Format("Parameter {0} doesn't exists in command: '{1}'", iParam, sQuery));
                        }
                        else if (sQuery[iStart] == cQuote)
                        {
                            bInString = true;
                        }

                        iStart++;
                    }
                }

                // The tail after the last placeholder is copied unchanged, including any unclosed
                // literal.
                sbQuery.Append(sQuery.Substring(iLastAppendIndex, iLength - iLastAppendIndex));

                return sbQuery.ToString();
            }
            else
            {
                // Unicode prefixing applies only to queries with no parameters, when Unicode is on
                // and deployment mode is off.
                if (UnicodeSupportEnabled && !this.DisablePropertiesForDeployment)
                {
                    MatchCollection oM = oRegExp.Matches(sQuery);
                    if (oM.Count > 0)
                    {
                        ArrayList alReplaced = new ArrayList();
                        StringBuilder sbFinalQuery = new StringBuilder(sQuery);
                        for (int i = 0; i < oM.Count; i++)
                        {
                            // Empty literals, literals already preceded by N and literals already
                            // handled are skipped. StringBuilder.Replace changes every copy of the
                            // text at once. For example, in a='x' or b='x' both become N'x' on the
                            // first match, and the second match is then skipped.
                            if (oM[i].Value != "''" && sQuery[oM[i].Index - 1] != 'N' && !alReplaced.Contains(oM[i].Value))
                            {
                                string sRep = "N" + oM[i].Value;
                                sbFinalQuery.Replace(oM[i].Value, sRep);
                                alReplaced.Add(oM[i].Value);
                            }
                        }

                        // Every occurrence of the three characters 'N' in the rewritten text is
                        // turned into an empty literal.
                        sbFinalQuery.Replace("'N'", "''");

                        return sbFinalQuery.ToString();
                    }
                }
            }
            return sQuery;
        }

        #endregion Other Query Functions

        #region Default values set methods

        /// <summary>
        /// Applies column defaults to a freshly filled table. A separate provider is given the
        /// caller's open connection and transaction, so its defaults query runs inside the same
        /// transaction and does not touch the caller's queued parameters, which are cleared only
        /// later.
        /// </summary>
        private void SetAdditionalSchemaProperties(DataSet ds, string sTableName,
            CConnection<SqlConnection> oCn, SqlTransaction oTrans)
        {
            CSqlDataProvider oQProvider
                = (CSqlDataProvider)CDatabaseFactory.getDatabaseFactory().
                    createEmptyDataProvider(this.ProviderType);

            try
            {
                // The flag makes the helper's Disconnect keep the injected connection, so it is
                // neither closed nor forgotten during the helper's own RunQuery.
                oQProvider.m_bUseInternalPreCreatedConnection = true;
                oQProvider.m_oCachedConnection = new CCachedConnection<SqlConnection, SqlTransaction>(oCn, oTrans);
                oQProvider.m_oDatabaseConfiguration = this.DatabaseConfiguration;
                oQProvider.SetDefaultsToDataColumns(ds, sTableName);
            }
            finally
            {
                // The injected reference is removed before Dispose, so the helper holds nothing of
                // the caller's connection afterwards.
                oQProvider.m_bUseInternalPreCreatedConnection = false;
                oQProvider.m_oCachedConnection = null;

                oQProvider.Dispose();
            }
        }

        private static string m_sSqlQueryToGetDefaults
            = "select t_obj.name as TABLE_NAME, " +
                "col.name as COLUMN_NAME, " +
                "com.text as COLUMN_DEFAULT " +
                "from sysobjects c_obj " +
                    "join syscomments com on c_obj.id = com.id " +
                    "join sysobjects t_obj on c_obj.parent_obj = t_obj.id " +
                    "join sysconstraints con on c_obj.id = con.constid " +
                    "join syscolumns col on t_obj.id = col.id and con.colid = col.colid " +
                "where c_obj.xtype = 'D' " +
                    "and t_obj.name = ? ";

        /// <summary>
        /// For each data column of the result table sets the default value.
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="sTableName"></param>
        private void SetDefaultsToDataColumns(DataSet ds, string sTableName)
        {
            // Starts from an empty queue so the query binds exactly one parameter to its single ?.
            if (this.m_alParams != null)
                this.m_alParams.Clear();

            DataTable oTable = ds.Tables[sTableName];
            if (oTable != null)
            {
                // Set as parameter the table name to get defaults.
                AddParameter("@table_name", EDataType.NVarChar, 100, oTable.TableName);

                // Obtain defaults and identities
                DataTable oDefaultsAndIdentitiesTable =
                    RunQuery(m_sSqlQueryToGetDefaults, "DEFAULTS").Tables[0];

                // Update defaults
                DataColumn oDefaultsTable_ColumnName = oDefaultsAndIdentitiesTable.Columns["COLUMN_NAME"];
                DataColumn oDefaultsTable_DefaultValue = oDefaultsAndIdentitiesTable.Columns["COLUMN_DEFAULT"];

                DataColumn oColumn;
                // A default is copied only to a column of the same name in the filled table that
                // has no default yet, so defaults already set on the DataTable are kept.
                foreach (DataRow row in oDefaultsAndIdentitiesTable.Rows)
                {
                    oColumn = oTable.Columns[row[oDefaultsTable_ColumnName].ToString()];
                    if (oColumn != null)
                    {
                        // Set default value parsed
                        if (oColumn.DefaultValue == null || oColumn.DefaultValue == DBNull.Value)
                        {
                            object oDefaultValue = DBNull.Value;

                            string sSqlServerDefaultValue = row[oDefaultsTable_DefaultValue].ToString();
                            if (sSqlServerDefaultValue.Length > 0)
                            {

                                // Only integer, decimal, double and boolean columns get defaults;
                                // string and date defaults such as (getdate()) are left unset.
                                if (oColumn.DataType.Equals(typeof(Byte))
                                    || oColumn.DataType.Equals(typeof(SByte))
                                    || oColumn.DataType.Equals(typeof(Int16))
                                    || oColumn.DataType.Equals(typeof(Int32))
                                    || oColumn.DataType.Equals(typeof(Int64))
                                    || oColumn.DataType.Equals(typeof(Decimal))
                                    || oColumn.DataType.Equals(typeof(Double))
                                    || oColumn.DataType.Equals(typeof(Boolean)))

                                {
                                    sSqlServerDefaultValue = sSqlServerDefaultValue.Trim();
                                    // Outer parentheses are stripped one pair at a time. For
                                    // example ((0)) becomes (0) and then 0. For (1)+(2) one pair
                                    // is removed, leaving 1)+(2, which fails to convert below.
                                    while (sSqlServerDefaultValue[0] == '('
                                        && sSqlServerDefaultValue[sSqlServerDefaultValue.Length - 1] == ')')
                                    {
                                        sSqlServerDefaultValue = sSqlServerDefaultValue.Substring(1, sSqlServerDefaultValue.Length - 2);
                                        sSqlServerDefaultValue = sSqlServerDefaultValue.Trim();
                                    }

                                    try
                                    {
                                        if (oColumn.DataType.Equals(typeof(Boolean)))
                                        {
                                            // Only the exact texts 1 and 0 become true and false;
                                            // anything else leaves the column without a default.
                                            if (sSqlServerDefaultValue == "1")
                                                oDefaultValue = true;
                                            else if (sSqlServerDefaultValue == "0")
                                                oDefaultValue = false;
                                        }
                                        else
                                        {
                                            // Invariant number format is used so the server's
                                            // text, with a dot as decimal separator, parses the
                                            // same on any machine.
                                            oDefaultValue = Convert.ChangeType(
                                                sSqlServerDefaultValue,
                                                oColumn.DataType,
                                                System.Globalization.NumberFormatInfo.InvariantInfo);
                                        }
                                    }
                                    catch
                                    {
                                        // Text that does not convert leaves the column without a
                                        // default instead of failing the whole fill.
                                        oDefaultValue = DBNull.Value;
                                    }
                                }

                                if (oDefaultValue != null && oDefaultValue != DBNull.Value)
                                    oColumn.DefaultValue = oDefaultValue;
                            }
                        }
                    }
                }
            }
            else
            {
                // The query result must contain the requested table, because the defaults are
                // keyed by its name.
                throw new ProviderException(
                    string.Format("Table {0} not found in query result", sTableName));
            }
        }

        #endregion Default values set methods

        #region Auxiliars

        /// <summary>
        /// A shallow copy; the copy keeps its items after the next run call clears the queue.
        /// </summary>
        public List<IParameter> GetParameterCollection()
        {
            List<IParameter> cl = new List<IParameter>(this.m_alParams);
            return cl;
        }

        #endregion Auxiliars

        #region SqlSpecific Auxiliar Static Methods

        /// <summary>
        /// Sets connection and transaction on each command the adapter has. Passing null for both
        /// detaches them, which is how RunQueryForUpdate leaves stored adapters.
        /// </summary>
        private static void SetAdapterConnection(SqlDataAdapter oDA, CConnection<SqlConnection> oCn, SqlTransaction oTrans)
        {
            if (oDA != null)
            {
                SqlConnection oConnection = (oCn != null) ? oCn.Connection : null;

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
        /// Detaches the builder from its adapter before disposing it, so the adapter is no longer
        /// tied to the builder.
        /// </summary>
        private static void DisposeCommandBuilder(SqlCommandBuilder oCB)
        {
            if (oCB != null)
            {
                oCB.DataAdapter = null;
                oCB.Dispose();
            }
        }

        private static void DisposeCommand(SqlCommand oCmd)
        {
        }

        /// <summary>
        /// Clears each command reference before disposing the adapter.
        /// </summary>
        private static void DisposeDataAdapter(SqlDataAdapter oDA)
        {
            if (oDA != null)
            {
                DisposeCommand(oDA.SelectCommand);
                oDA.SelectCommand = null;
                DisposeCommand(oDA.InsertCommand);
                oDA.InsertCommand = null;
                DisposeCommand(oDA.UpdateCommand);
                oDA.UpdateCommand = null;
                DisposeCommand(oDA.DeleteCommand);
                oDA.DeleteCommand = null;

                oDA.Dispose();
            }
        }

        private static void DisposeConnection(CConnection<SqlConnection> oCn)
        {
            if (oCn != null)
            {
                if (oCn.Connection.State != ConnectionState.Closed)
                    oCn.Connection.Close();
                oCn.Connection.Dispose();
                oCn.Dispose();
                oCn = null;
            }
        }

        /// <summary>
        /// Only a non-default timeout is copied; with -1 the command keeps its own timeout.
        /// </summary>
        private void ConfigureCommand(SqlCommand oCmd)
        {
            if (this.m_iCommandTimeout != -1)
                oCmd.CommandTimeout = this.m_iCommandTimeout;
        }

        #region Exception Control

        /// <summary>
        /// Always throws. Server error numbers are mapped to typed exceptions so callers can tell
        /// connection failures, logon failures and constraint violations apart; every other number
        /// becomes ProviderException. The original SqlException is kept as the inner exception.
        /// </summary>
        private static void ThrowException(SqlException sqldbEx)
        {
            switch (sqldbEx.Number)
            {
                // A connect idetifier is not valid.
                case -2:
                case -1:
                case 2:
                case 17: // Microsoft SQL Server Database Error: 17 SQL Server does not exist or access denied.
                case 10061:	// OLE DB Provider 'SQLNCLI {2B04E522-3B88-40B3-AD1A-5760BEAF5A0C}' returned message 'No connection could be made because the target machine actively refused it '. The provider supports 'SQL-92 Entry' syntax.
                case 233: // Existing connection was forcibly...
                case 223: // Timeout error supposed to map in http://msdn2.microsoft.com/en-us/library/ms191975.aspx
                    throw new ConnectIdentifierException(sqldbEx.Message, sqldbEx);

                // Logon denied.
                case 4060:
                case 18452: // Logged user is not a valid SQL server user
                case 18456:
                    throw new LogonDeniedException(sqldbEx.Message, sqldbEx);

                // Integrity constraint
                case 2601:
                    throw new IntegrityConstraintException(sqldbEx.Message, sqldbEx);

                default:
                    throw new ProviderException(sqldbEx.Message, sqldbEx);
            }
        }

        #endregion Exception Control

        #endregion SqlSpecific Auxiliar Static Methods

        #region Per-Provider Connection String Methods

        /// <summary>
        /// Delegates with the extra flag false; that flag does not change the result.
        /// </summary>
        public string GetConnString(
            string sServer,
            EDBAuthenticationType edbAuthType,
            string sUser,
            string sPassword,
            string sDatabase)
        {
            return GetConnString(sServer, edbAuthType, sUser, sPassword, sDatabase, false);
        }

        /// <summary>
        /// Integrated authentication writes SSPI and no credentials. For example server s and
        /// database d give "Persist Security Info=True;Integrated Security=SSPI;Data
        /// Source=s;Initial Catalog=d;". Specific authentication and any other value produce the
        /// same string with User ID and Password added.
        /// </summary>
        public string GetConnString(
            string sServer,
            EDBAuthenticationType edbAuthType,
            string sUser,
            string sPassword, string sDatabase,
            bool bEnableSysDba)
        {
            string sConnString;

            switch (edbAuthType)
            {
                case EDBAuthenticationType.Integrated:
                    sConnString = string.Format(
                        "Persist Security Info=True;" +
                        "Integrated Security=SSPI;" +
                        "Data Source={0};Initial Catalog={1};",
                        sServer, sDatabase);
                    break;

                case EDBAuthenticationType.Specific:
                    sConnString = string.Format(
                        "Persist Security Info=True;" +
                        "User ID={2};" +
                            "Password={3};" +
                            "Data Source={0};Initial Catalog={1};",
                        sServer, sDatabase, sUser, sPassword);
                    break;

                default:
                    sConnString = string.Format(
                        "Persist Security Info=True;" +
                        "User ID={2};" +
                            "Password={3};" +
                            "Data Source={0};Initial Catalog={1};",
                        sServer, sDatabase, sUser, sPassword);
                    break;
            }

            return sConnString;
        }

        public string GetDefaultStringFromExpression(string sDefaultExpression)
        {
            // The expression is returned unchanged.
            return sDefaultExpression; // In SQLServer Connector, never declare functions in defaults.
        }

        #endregion Per-Provider Connection String Methods

        #region Server Related Helper Methods
        /// <summary>
        /// Product version of Microsoft SQL Server
        /// 6.... -> NA
        ///	7.... -> NA
        ///	8.00.... -> 2000
        ///	9.00.... -> 2005
        /// </summary>
        /// <returns></returns>
        /// 
        private static int ProductVersion(CConfiguration oConfiguration)
        {
            // Reads the server's product version text and keeps the part before the first dot as
            // an integer. For example 10.50.1600.1 gives 10. The query runs on a separate provider
            // from the factory, which is always disposed.
            IDataProvider oQProvider = null;
            try
            {
                string sQuery = "select CONVERT(INT, SUBSTRING(ver, 1, CHARINDEX('.', ver) - 1)) ProductVersion from (select CONVERT(char(20), SERVERPROPERTY('productversion')) ver) a";
                oQProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(oConfiguration);

                return Convert.ToInt32(oQProvider.RunQueryScalar(sQuery));
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                if (oQProvider != null)
                    oQProvider.Dispose();
            }
        }

        #region LogOn Role

        /// <summary>
        /// Counts membership rows for the user and role and returns true when there is at least
        /// one. On the SqlServer2000 subtype it queries the older system tables of sDBName, with
        /// the name written into the SQL text. On other subtypes it queries the catalog views of
        /// the current database.
        /// </summary>
        public bool UserInDatabaseRole(string sDBName, string sUser, string sDatabaseRole)
        {
            string sQuery = string.Empty;

            try
            {
                // Reading ProviderSubType may run a version query first through a separate
                // provider.
                if (ProviderSubType == EProviderSubType.SqlServer2000)
                {
                    StringBuilder sbQuery = new StringBuilder();
                    sbQuery.Append(" DECLARE @LoginNamePattern sysname ");
                    sbQuery.Append(" SET @LoginNamePattern = @user_name ");
                    sbQuery.Append(" SELECT count(*) FROM ( ");
                    sbQuery.Append(" \tSELECT  l.loginname, u2.name ");
                    sbQuery.Append(" \tFROM ");
                    sbQuery.Append(sDBName);
                    sbQuery.Append(".dbo.sysmembers\tm, ");
                    sbQuery.Append(" \t\t");
                    sbQuery.Append(sDBName);
                    sbQuery.Append(".dbo.sysusers\tu1, ");
                    sbQuery.Append(" \t\t");
                    sbQuery.Append(sDBName);
                    sbQuery.Append(".dbo.sysusers\tu2, ");
                    sbQuery.Append(" \t\tmaster.dbo.syslogins  l ");
                    sbQuery.Append(" \tWHERE u1.sid = l.sid ");
                    sbQuery.Append(" \t\tand m.memberuid = u1.uid ");
                    sbQuery.Append(" \t\tand m.groupuid  = u2.uid ");
                    sbQuery.Append(" \t\tand ( l.name = @LoginNamePattern or l.loginname = @LoginNamePattern) ");
                    sbQuery.Append(" ) a ");
                    sbQuery.Append(" WHERE name = @role_name");
                    sQuery = sbQuery.ToString();
                }
                else
                {
                    sQuery = "SELECT COUNT(*) AS UserInRole " +
                            "FROM sys.database_role_members AS RoleMembers INNER JOIN " +
                              "sys.database_principals AS dbRoles ON RoleMembers.role_principal_id = dbRoles.principal_id INNER JOIN " +
                              "sys.database_principals AS dbUsers ON RoleMembers.member_principal_id = dbUsers.principal_id " +
                            "WHERE (dbRoles.name = @role_name) AND (dbUsers.name = @user_name)";
                }

                // The SQL uses named parameters and no ?, so placeholder rewriting leaves it
                // unchanged and both bind by name.
                AddParameter("@user_name", sUser);
                AddParameter("@role_name", sDatabaseRole);

                object oValue = RunQueryScalar(sQuery);

                return (oValue != null && oValue != DBNull.Value &&
                    Convert.ToInt32(oValue) > 0);
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Same count test for server roles. On the SqlServer2000 subtype any failure of the query
        /// returns false instead of throwing. On other subtypes errors propagate as
        /// ProviderException.
        /// </summary>
        public bool UserInServerRole(string sUser, string sServerRole)
        {
            string sQuery = string.Empty;
            try
            {
                if (ProviderSubType == EProviderSubType.SqlServer2000)
                {
                    StringBuilder sbQuery = new StringBuilder(" DECLARE @LoginNamePattern sysname ");
                    sbQuery.Append(" SET @LoginNamePattern = @user_name ");
                    sbQuery.Append(" SELECT count(*) FROM (  ");
                    sbQuery.Append(" \t\tSELECT\t'ServerRole' = spv.name, 'MemberName' = lgn.name, 'MemberSID' = lgn.sid ");
                    sbQuery.Append(" \t\tFROM\tmaster.dbo.spt_values spv,  ");
                    sbQuery.Append(" \t\t\tmaster.dbo.sysxlogins lgn ");
                    sbQuery.Append(" \t\tWHERE\tspv.name = @role_name  ");
                    sbQuery.Append(" \t\tand\tspv.low = 0  ");
                    sbQuery.Append(" \t\tand\tspv.type = 'SRV'  ");
                    sbQuery.Append(" \t\tand\tlgn.srvid IS NULL  ");
                    sbQuery.Append(" \t\tand\tspv.number & lgn.xstatus = spv.number ");
                    sbQuery.Append(" ) b  ");
                    sbQuery.Append(" where MemberName = @LoginNamePattern ");
                    sQuery = sbQuery.ToString();

                    AddParameter("@user_name", sUser);
                    AddParameter("@role_name", sServerRole);

                    try
                    {
                        // Returns from inside the older-server branch, so the shared query below
                        // runs only for newer subtypes.
                        return (Convert.ToInt32(RunQueryScalar(sQuery)) > 0);
                    }
                    catch
                    {
                        return false;
                    }

                }
                else
                {
                    sQuery = "SELECT COUNT(*) AS UserInRole " +
                            "FROM sys.server_role_members AS RoleMembers INNER JOIN " +
                              "sys.server_principals AS serverRoles ON RoleMembers.role_principal_id = serverRoles.principal_id INNER JOIN " +
                              "sys.server_principals AS serverUsers ON RoleMembers.member_principal_id = serverUsers.principal_id " +
                            "WHERE (serverRoles.name = @role_name) AND (serverUsers.name = @user_name)";

                    AddParameter("@role_name", sServerRole);
                    AddParameter("@user_name", sUser);
                }

                object oValue = RunQueryScalar(sQuery);

                return (oValue != null && oValue != DBNull.Value &&
                    Convert.ToInt32(oValue) > 0);
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message, ex);
            }
        }

        #endregion LogOn Role

        #region Compatitbility version
        public bool IsDbVersionSupported(out string sOutMessage)
        {
            return IsDbVersionSupported(null, out sOutMessage);
        }

        /// <summary>
        /// Compares the current database's collation with master, tempdb, the instance and every
        /// column whose collation differs from the database. The first row is the database itself,
        /// and every row is checked against it. sColumnsFilter is added to the column query as raw
        /// SQL.
        /// </summary>
        public bool IsDbVersionSupported(string sColumnsFilter, out string sOutMessage)
        {
            sOutMessage = string.Empty;
            bool bIsSupported = true;

            string[] asQuery = new string[] {
                "(select '\"' + DB_NAME() + '\" database' object, DATABASEPROPERTYEX(DB_NAME(),'Collation') collation)",
                "union all",
                "(select '\"master\" database' object, DATABASEPROPERTYEX('master', 'Collation') collation)",
                "union all",
                "(select '\"tempdb\" database' object, DATABASEPROPERTYEX('tempdb', 'Collation') collation)",
                "union all",
                "(select '\"' + cast(SERVERPROPERTY('ServerName') as varchar(256)) + '\" instance' object, SERVERPROPERTY('Collation') collation)",
                "union all",
                "(",
                "	select '\"' + table_name + '.' + column_name + '\" column' object, collation_name collation",
                "	from information_schema.columns dbcols",
                "	where collation_name is not null",
                (sColumnsFilter != null && sColumnsFilter.Length > 0) ? string.Format("	   and  ({0})", sColumnsFilter) : string.Empty,
                "	   and  collation_name <> DATABASEPROPERTYEX(DB_NAME(),'Collation')",
                ")"};
            string sQuery = string.Join(" \n", asQuery);

            DataSet oDs = null;
            try
            {
                // A failed query marks the database as unsupported and reports why, instead of
                // throwing.
                oDs = RunQuery(sQuery, "Collations");
            }
            catch (Exception ex)
            {
                oDs = null;
                bIsSupported = false;
                sOutMessage = "Could not obtain database or server collations. " + ex.Message;
            }

            if (oDs != null)
            {
                DataTable oT = oDs.Tables[0];
                string sDbName = oT.Rows[0]["object"].ToString();
                string sDbCollation = oT.Rows[0]["collation"].ToString();
                StringBuilder sbCollations = new StringBuilder();

                bool bDatabaseNotSupported = false;
                bool bColumnNotSupported = false;
                foreach (DataRow oR in oT.Rows)
                {
                    string sObject = oR["object"].ToString();
                    string sCollation = oR["collation"].ToString();
                    // Any mismatch makes the result unsupported and lists the object. Names ending
                    // in " column" mark a column mismatch; all others mark a database,
                    // system-database or instance mismatch.
                    if (!string.Equals(sDbCollation, sCollation, StringComparison.OrdinalIgnoreCase))
                    {
                        bIsSupported = false;

                        sbCollations.AppendFormat("{0} collation is \"{1}\". ", sObject, sCollation);

                        if (sObject.EndsWith(" column"))
                            bColumnNotSupported = true;
                        else // Object starts with " database" or is " instance"
                            bDatabaseNotSupported = true;
                    }
                }

                // The message has a part for each kind of mismatch found, followed by the list of
                // mismatched objects.
                if (!bIsSupported)
                {
                    StringBuilder sbOutMessage = new StringBuilder();
                    if (bDatabaseNotSupported)
                    {
                        sbOutMessage.AppendFormat("\nCollation of {0} is \"{1}\", it must be equal to collation of server, master database and temp database. ", sDbName, sDbCollation);
                        sbOutMessage.AppendFormat("\nPlease change the collation of {0} to match server collation (procedure is described in http://support.microsoft.com/kb/325335), or create a new Sql Server instance with {1} collation and restore database in this new instance. ", sDbName, sDbCollation);
                    }

                    if (bColumnNotSupported)
                    {
                        sbOutMessage.AppendFormat("\nCollation of {0} is \"{1}\", all application columns collations must be equal to it. ", sDbName, sDbCollation);
                        sbOutMessage.Append("\nPlease change the collation of wrong columns to match database application collation. ");
                    }

                    sbOutMessage.Append("\n");
                    sbOutMessage.Append(sbCollations.ToString());
                    sbOutMessage.Append("\n");

                    sOutMessage = sbOutMessage.ToString();
                }
            }

            return bIsSupported;
        }


        /// <summary>
        /// Reads version, level and edition from the server, turns them into
        /// CServerDatabaseInformation and decides whether this version is accepted. If the query
        /// fails, the information stays Invalid and the method returns false with a message.
        /// </summary>
        public bool IsServerDbVersionSupport(out CServerDatabaseInformation oServerDatabaseInformation, out string sOutMessage)
        {
            sOutMessage = string.Empty;
            bool bIsSupported = true;
            string sVersion = string.Empty;
            long lEditionId = 0;

            oServerDatabaseInformation = new CServerDatabaseInformation(EServerVersion.Invalid, (EServerLevel)(-1), (EServerEdition)(-1));
            string sQuery = @"SELECT SERVERPROPERTY('productversion') ProductVersion, 
                    SERVERPROPERTY ('productlevel') ProductLevel ,
                    SERVERPROPERTY ('edition') Edition , 
                    SERVERPROPERTY ('EditionID') EditionID ";


            DataSet oDs = null;
            try
            {
                oDs = RunQuery(sQuery, "Product");
            }
            catch (Exception ex)
            {
                oDs = null;
                bIsSupported = false;
                sOutMessage = "Could not obtain properties of SQL Server. " + ex.Message;
            }

            if (oDs != null)
            {
                DataTable oT = oDs.Tables[0];
                sVersion = oT.Rows[0]["ProductVersion"].ToString();

                // EditionID may be NULL; the edition ID then stays 0 and maps to no listed
                // edition.
                if (!Convert.IsDBNull(oT.Rows[0]["EditionID"]))
                {
                    lEditionId = long.Parse(oT.Rows[0]["EditionID"].ToString());
                }

                oServerDatabaseInformation = GetServerInformation(sVersion, lEditionId);

                bIsSupported = IsServerInformationSupportedForPrireNor(oServerDatabaseInformation, out sOutMessage);
            }

            return bIsSupported;
        }

        /// <summary>
        /// Minimum levels: SqlServer2005 needs SP2, SqlServer2008 needs SP1, and SqlServer2012 and
        /// SqlServer2014 need NinetyBuild. Invalid, 6, 7 and 2000 are refused, and only 2000 gets a
        /// message. Any other version value raises ArgumentOutOfRangeException.
        /// </summary>
        private static bool IsServerInformationSupportedForPrireNor
            (CServerDatabaseInformation serverDatabaseInformation, out string message)
        {
            message = string.Empty;
            switch (serverDatabaseInformation.ServerVersion)
            {
                case EServerVersion.Invalid:
                    return false;
                case EServerVersion.SqlServer6:
                case EServerVersion.SqlServer7:
                    return false;
                case EServerVersion.SqlServer2000:
                    message = String.Format("SQL Server Version: {0} not supported. Please install SQL Server 2005 {1} or later",
                                            serverDatabaseInformation.ServerVersionDisplayName, EServerLevel.SP2);
                    return false;
                case EServerVersion.SqlServer2005:
                    if (serverDatabaseInformation.ServerLevel < EServerLevel.SP2)
                    {
                        message = String.Format("SQL Server Version: {0} {1} {2} not supported. Please install SQL Server 2005 {3} or later",
                                                serverDatabaseInformation.ServerVersionDisplayName, serverDatabaseInformation.ServerLevel,
                                                serverDatabaseInformation.ServerEditionDisplayName, EServerLevel.SP2);
                        return false;
                    }
                    return true;
                case EServerVersion.SqlServer2008:
                    if (serverDatabaseInformation.ServerLevel < EServerLevel.SP1)
                    {
                        message = String.Format("SQL Server Version: {0} {1} {2} not supported." + Environment.NewLine +
                            "Please install SQL Server 2008 {3} or later",
                                                serverDatabaseInformation.ServerVersionDisplayName, serverDatabaseInformation.ServerLevel,
                                                serverDatabaseInformation.ServerEditionDisplayName, EServerLevel.SP1);
                        return false;
                    }
                    return true;
                case EServerVersion.SqlServer2012:
                    if (serverDatabaseInformation.ServerLevel < EServerLevel.NinetyBuild)
                    {
                        message = String.Format("SQL Server Version: {0} {1} {2} not supported." + Environment.NewLine +
                            "Please install SQL Server 2012 {3} or later",
                                                serverDatabaseInformation.ServerVersionDisplayName, serverDatabaseInformation.ServerLevel,
                                                serverDatabaseInformation.ServerEditionDisplayName, EServerLevel.NinetyBuild);
                        return false;
                    }
                    return true;
                case EServerVersion.SqlServer2014:
                    if (serverDatabaseInformation.ServerLevel < EServerLevel.NinetyBuild)
                    {
                        message = String.Format("SQL Server Version: {0} {1} {2} not supported." + Environment.NewLine +
                            "Please install SQL Server 2014 {3} or later",
                                                serverDatabaseInformation.ServerVersionDisplayName, serverDatabaseInformation.ServerLevel,
                                                serverDatabaseInformation.ServerEditionDisplayName, EServerLevel.NinetyBuild);
                        return false;
                    }
                    return true;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Parses the version text with System.Version, so malformed text throws. The major number
        /// selects the server version and the rest selects the level. For example 10.50.2500.0
        /// gives SqlServer2008 with level R2. Majors other than 8 to 12 give Invalid with no level.
        /// </summary>
        private static CServerDatabaseInformation GetServerInformation(string sVersion, long editionID)
        {
            Version version = new Version(sVersion);

            EServerVersion eServerVersion = EServerVersion.Invalid;
            EServerLevel levelServerVersion = (EServerLevel)(-1);
            switch (version.Major)
            {
                case 8:
                    eServerVersion = EServerVersion.SqlServer2000;
                    break;
                case 9:
                    eServerVersion = EServerVersion.SqlServer2005;
                    levelServerVersion = GetServerLevelSQL2005(version.Build);
                    break;
                case 10:
                    eServerVersion = EServerVersion.SqlServer2008;
                    levelServerVersion = GetServerLevelSQL2008(version);
                    break;
                case 11:
                    eServerVersion = EServerVersion.SqlServer2012;
                    levelServerVersion = GetServerLevelSQL2012(version);
                    break;
                case 12:
                    eServerVersion = EServerVersion.SqlServer2014;
                    levelServerVersion = GetServerLevelSQL2014(version);
                    break;
                default:
                    eServerVersion = EServerVersion.Invalid;
                    break;
            }
            return new CServerDatabaseInformation(eServerVersion, levelServerVersion, GetServerEdition(editionID));
        }

        /// <summary>
        /// Exact builds 1399 and 2047 give Release and SP1. Builds 3042 to 3370 give SP2 and 4035
        /// or more give SP3. Any other build, for example 3500, stays at -1.
        /// </summary>
        private static EServerLevel GetServerLevelSQL2005(int build)
        {
            EServerLevel eLevel = (EServerLevel)(-1);
            switch (build)
            {
                case 1399:
                    eLevel = EServerLevel.Release;
                    break;
                case 2047:
                    eLevel = EServerLevel.SP1;
                    break;
                default:
                    if (3042 <= build && build <= 3370)
                        eLevel = EServerLevel.SP2;
                    else if (4035 <= build)
                        eLevel = EServerLevel.SP3;
                    break;
            }
            return eLevel;
        }

        /// <summary>
        /// With minor 0, builds 1600 to 2530 give Release, 2531 to 3999 give SP1, and 4000 or more
        /// give SP2. Minor 50 always gives R2. Other minors, and builds below 1600, stay at -1.
        /// </summary>
        private static EServerLevel GetServerLevelSQL2008(Version version)
        {
            EServerLevel eLevel = (EServerLevel)(-1);

            switch (version.Minor)
            {
                case 0:
                    switch (version.Build)
                    {
                        case 1600:
                            eLevel = EServerLevel.Release;
                            break;
                        case 2531:
                        case 2723:
                            eLevel = EServerLevel.SP1;
                            break;
                        case 4000:
                            eLevel = EServerLevel.SP2;
                            break;
                        default:
                            if (version.Build > 1600 && version.Build < 2531)
                            {
                                eLevel = EServerLevel.Release;
                            }
                            else if (version.Build > 2531 && version.Build < 4000)
                            {
                                eLevel = EServerLevel.SP1;
                            }
                            else if (version.Build > 4000)
                            {
                                eLevel = EServerLevel.SP2;
                            }
                            break;
                    }
                    break;
                case 50:
                    eLevel = EServerLevel.R2;
                    break;
            }
            return eLevel;
        }

        /// <summary>
        /// With minor 0, builds 2100 to 2999 give NinetyBuild and 3000 or more give SP1. Earlier
        /// builds and other minors stay at -1.
        /// </summary>
        private static EServerLevel GetServerLevelSQL2012(Version version)
        {
            EServerLevel eLevel = (EServerLevel)(-1);

            switch (version.Minor)
            {
                case 0:
                    switch (version.Build)
                    {
                        case 2100:
                            eLevel = EServerLevel.NinetyBuild;
                            break;
                        case 3000:
                            eLevel = EServerLevel.SP1;
                            break;
                        default:
                            if (version.Build > 2100 && version.Build < 3000)
                            {
                                eLevel = EServerLevel.NinetyBuild;
                            }
                            else if (version.Build > 3000)
                            {
                                eLevel = EServerLevel.SP1;
                            }
                            break;
                    }
                    break;
            }
            return eLevel;
        }

        /// <summary>
        /// With minor 0, build 2000 or later gives NinetyBuild; everything else stays at -1.
        /// </summary>
        private static EServerLevel GetServerLevelSQL2014(Version version)
        {
            EServerLevel eLevel = (EServerLevel)(-1);

            switch (version.Minor)
            {
                case 0:
                    switch (version.Build)
                    {
                        case 2000:
                            eLevel = EServerLevel.NinetyBuild;
                            break;
                        default:
                            if (version.Build > 2000)
                            {
                                eLevel = EServerLevel.NinetyBuild;
                            }
                            break;
                    }
                    break;
                
            }
            return eLevel;
        }
        /// <summary>
        /// Maps the server's EditionID to the edition enum; IDs not listed give
        /// (EServerEdition)(-1). The parameter is a long so that the value above the int range can
        /// match.
        /// </summary>
        private static EServerEdition GetServerEdition(long editionID)
        {
            EServerEdition eServerEdition;
            switch (editionID)
            {
                case 284895786L:
                    eServerEdition = EServerEdition.SqlServerBusinessIntelligence;
                    break;
                case -1534726760L:
                    eServerEdition = EServerEdition.SqlServerStandard;
                    break;
                case -2117995310L:
                    eServerEdition = EServerEdition.SqlServerDeveloper;
                    break;
                case -1592396055L:
                case -133711905L:
                    eServerEdition = EServerEdition.SqlServerEnterprise;
                    break;
                case 1293598313L:
                    eServerEdition = EServerEdition.SqlServerManagementStudio;
                    break;
                case -1253826760L:
                    eServerEdition = EServerEdition.SqlServerEvaluation;
                    break;
                case 1333529388L:
                    eServerEdition = EServerEdition.SqlServerEnterpriseEvaluation;
                    break;
                case -323382091L:
                    eServerEdition = EServerEdition.SqlServerWorkGroup;
                    break;
                case 610778273L:
                    eServerEdition = EServerEdition.SqlServerExpressEdition;
                    break;
                case 1044790755L:
                    eServerEdition = EServerEdition.SqlServerWebEdition;
                    break;
                case 1804890536L:
                    eServerEdition = EServerEdition.SqlServerEmbededEdition;
                    break;
                case 4161255391L:
                    eServerEdition = EServerEdition.SqlServerEnterprise;
                    break;
                case 1872460670L:
                    eServerEdition = EServerEdition.SqlServerStandardEvaluationVersion;
                    break;
                default:
                    eServerEdition = (EServerEdition)(-1);
                    break;
            }
            return eServerEdition;
        }
        #endregion Compatitbility version

        #endregion Server Related Helper Methods

        #region ClearADONetPool

        /// <summary>
        /// Refuses while any thread holds a cached connection, for every configuration or only this
        /// one. It then clears all ADO.NET pools, or only the pool of this provider's connection
        /// string, reached through a connection opened for the purpose.
        /// </summary>
        public void ClearADONetPool(bool bClearAllPools)
        {
            string sConnections;
            if (bClearAllPools)
            {
                if (m_oConnectionsCache.ExistsConnectionCachedInAnyThread(out sConnections))
                    throw new Exception(string.Format("Cannot clear ADO.net pool:\n{0}", sConnections));

                SqlConnection.ClearAllPools();
            }
            else
            {
                if (m_oConnectionsCache.ExistsConnectionCachedInAnyThread(this.m_oDatabaseConfiguration, out sConnections))
                    throw new Exception(string.Format("Cannot clear ADO.net pool:\n{0}", sConnections));

                CConnection<SqlConnection> oCn = null;
                try
                {
                    // No cached connection exists for this configuration at this point, so Connect
                    // opens a standalone connection, and Disconnect closes it afterwards.
                    oCn = Connect(ref this.m_oCachedConnection);

                    // ClearPool in ADO.net.
                    SqlConnection.ClearPool(oCn.Connection);
                }
                catch (Exception ex)
                {
                    throw new ProviderException(ex.Message, ex);
                }
                finally
                {
                    Disconnect(oCn);
                    oCn = null;
                }
            }
        }

        #endregion

        #region RunInsertOrUpdateConcurrentSafe

        /// <summary>
        /// Uses the table name as the lock name.
        /// </summary>
        public bool RunInsertOrUpdateConcurrentSafe(
            string sTableName,
            string sUniqueWhereForExistsRowTest,
            string sInsertCommand,
            string sUpdateCommand)
        {
            return RunInsertOrUpdateConcurrentSafe(sTableName, sUniqueWhereForExistsRowTest, 
                sInsertCommand, sUpdateCommand, sTableName);
        }

        /// <summary>
        /// Runs the caller's insert or update under an exclusive application lock named sLockName,
        /// so concurrent callers on the same name run one at a time. The batch counts the rows
        /// matching the where text: 0 runs the insert, 1 the update, and more raises an error. It
        /// returns true when a row was inserted.
        /// </summary>
        public bool RunInsertOrUpdateConcurrentSafe(
            string sTableName,
            string sUniqueWhereForExistsRowTest,
            string sInsertCommand,
            string sUpdateCommand,
            string sLockName)
        {
            string strQuery = string.Join(" \n", new string[] {
                "begin",
                "   ",
                "   declare @iCount_RIUVar integer;",
                "   declare @iNewRow_RIUVar integer;",
                "   ",
                "   declare @sLockResource_RIUVar varchar(255);",
                "   declare @iLockResp_RIUVar int;",
                "   ",
                "   set @sLockResource_RIUVar = '<sLockName>';",
                "   ",
                "   -- Request lock to serialize callings",
                "   exec @iLockResp_RIUVar = sp_getapplock @Resource = @sLockResource_RIUVar, @LockMode = 'Exclusive';",
                "   ",
                "   if (@iLockResp_RIUVar not in (0, 1)) begin",
                "      RAISERROR('Unable to acquire Lock', 16, 1);",
                "   end",
                "   else begin",
                "      begin try",
                "         select @iCount_RIUVar = count(1) from <sTableName> where (<sUniqueWhereForExistsRowTest>);",
                "         if (@iCount_RIUVar = 0) begin",
                "            <sInsertCommand>;",
                "            set @iNewRow_RIUVar = 1;",
                "         end",
                "         else if (@iCount_RIUVar = 1) begin",
                "            <sUpdateCommand>;",
                "            set @iNewRow_RIUVar = 0;",
                "         end",
                "         else begin",
                "            RAISERROR('Duplicate key', 16, 1);",
                "         end",
                "         set @bIsNewRow_RIUPar = @iNewRow_RIUVar;",
                "      end try",
                "      begin catch",
                "         -- Release lock",
                "         exec @iLockResp_RIUVar = sp_releaseapplock @Resource = @sLockResource_RIUVar;",
                "         ",
                "         -- raise",
                "         declare @ErrorMessage_RIUVar NVARCHAR(4000);",
                "         declare @ErrorSeverity_RIUVar INT;",
                "         declare @ErrorState_RIUVar INT;",
                "         ",
                "         SELECT @ErrorMessage_RIUVar = ERROR_MESSAGE(),",
                "            @ErrorSeverity_RIUVar = ERROR_SEVERITY(),",
                "            @ErrorState_RIUVar = ERROR_STATE();",
                "         ",
                "         RAISERROR (@ErrorMessage_RIUVar, @ErrorSeverity_RIUVar, @ErrorState_RIUVar);",
                "      end catch;",
                "      ",
                "      -- Release lock",
                "      exec @iLockResp_RIUVar = sp_releaseapplock @Resource = @sLockResource_RIUVar;",
                "   end",
                "end"});


            bool bTranCommit = false;
            try
            {
                // sp_getapplock holds its lock for the transaction by default, so a private
                // transaction is opened when the caller has none and is committed or rolled back
                // here.
                if (!this.InTransaction)
                {
                    this.BeginTransaction(true);
                    bTranCommit = true;
                }

                // Set query params.
                strQuery = strQuery.Replace("<sTableName>", sTableName);
                strQuery = strQuery.Replace("<sUniqueWhereForExistsRowTest>", sUniqueWhereForExistsRowTest);
                strQuery = strQuery.Replace("<sInsertCommand>", sInsertCommand);
                strQuery = strQuery.Replace("<sUpdateCommand>", sUpdateCommand);
                // The lock name is placed inside a string literal, so it is upper-cased and its
                // quotes are doubled. For example Orders becomes ORDERS, so names that differ only
                // in case share one lock.
                strQuery = strQuery.Replace("<sLockName>", sLockName.ToUpper().Replace("'", "''"));

                // Set output parameter
                this.AddParameter("bIsNewRow_RIUPar", EDataType.Int, 4, 0, EParamDirection.Output);

                // Execute query
                this.ExecuteQuery(strQuery, true);

                // Get output
                object oNewBA_IDOutput = this.ldOutParams["bIsNewRow_RIUPar"];
                // A missing or null output means the batch ended without choosing insert or
                // update.
                if (UtilCommons.IsNull(oNewBA_IDOutput))
                    throw new ApplicationException("Invalid IsNewRow output parameter value");

                int iNewRow = Convert.ToInt32(oNewBA_IDOutput);

                if (bTranCommit)
                    this.Commit(true);

                return (iNewRow == 1);
            }
            catch (Exception)
            {
                // Rollback is done only for a private transaction; a caller's transaction is left
                // for the caller, who also gets the exception.
                if (bTranCommit)
                    this.Rollback(true);

                throw;
            }
        }

        #endregion

        #region GetSpecialDBConfiguration methods

        public CConfiguration GetSpecialDBConfiguration(CConfiguration oDBCong, int iSpecialDbConfId, string sSpecialDbConfName)
        {
            return GetSpecialDBConfigurationInternal(oDBCong, iSpecialDbConfId, sSpecialDbConfName);
        }

        /// <summary>
        /// Copies the configuration's connection string with Application Name set to
        /// sSpecialDbConfName, and keeps the provider type. For example "Data Source=s" with name X
        /// gains an Application Name entry of X.
        /// </summary>
        internal static CConfiguration GetSpecialDBConfigurationInternal(
            CConfiguration oDBCong, int iSpecialDbConfId, string sSpecialDbConfName)
        {
            DbConnectionStringBuilder oB = new DbConnectionStringBuilder();
            oB.ConnectionString = oDBCong.ConnectionString;

            oB["Application Name"] = sSpecialDbConfName;

            CConfiguration oNewConf
                = new CConfiguration(oDBCong.ProviderType, oB.ConnectionString);
            return oNewConf;
        }
        #endregion GetSpecialDBConfiguration methods

        #region Propiedades para captura de errores

        /// <summary>
        /// Limpia la coleccion de mensajes de salida de la conexion.
        /// </summary>
        public void ClearMessageInfo()
        {
            // Drops all collected messages; MessageInfoCollection then returns null until a new
            // message arrives.
            m_oArrayMessage = null;
        }

        /// <summary>
        /// Indica si habilitan los mensajes de salida de la conexion.
        /// </summary>
        public bool EnabledMessageInfo
        {
            get
            {
                return m_bEnabledMessageInfo;
            }
            set
            {
                // Not allowed in the web application context. The change takes effect from the
                // next Connect, where the InfoMessage handler is attached.
                CDAUtil.EnsureNotInAppWeb();
                m_bEnabledMessageInfo = value;
            }
        }

        /// <summary>
        /// Indica si se habilita el soporte de unicode.
        /// </summary>
        public bool UnicodeSupportEnabled
        {
            get
            {
                // A process-wide setting from CConfiguration. It drives the VarChar to NVarChar
                // change in ConvertParameterToSqlParameter and the N prefixing of literals.
                return CConfiguration.UnicodeSupportEnabled;
            }
        }

        /// <summary>
        /// Indica si se habilitan las propiedades para deployment, necesario para la
        /// creacion masiva de tablas. Cuando este modo esta habilitado este proveedor no ejecutara
        /// consultas para obtener los defaults de tablas, ni modificara las consultas para habilitar 
        /// unicode.
        /// </summary>
        public bool DisablePropertiesForDeployment
        {
            get
            {
                // In the shown code this flag affects only the N prefixing in
                // ReplaceQueryParameters.
                return m_bDisableForDeployment;
            }

            set
            {
                m_bDisableForDeployment = value;
            }
        }

        /// <summary>
        /// InfoMessage handler; it records the server's message text through the string overload.
        /// </summary>
        private void oCn_InfoMessage(object sender, SqlInfoMessageEventArgs e)
        {
            oCn_InfoMessage(e.Message);
        }

        /// <summary>
        /// Also called from error paths with the failing query text. The list is created on the
        /// first message.
        /// </summary>
        private void oCn_InfoMessage(string sMessage)
        {
            if (m_oArrayMessage == null)
                m_oArrayMessage = new List<string>();

            m_oArrayMessage.Add(sMessage);
        }

        /// <summary>
        /// Recupera todos los mensajes "PRINT" que se han ejecutado mediante 
        /// las conexiones de este proveedor
        /// </summary>
        public List<string> MessageInfoCollection
        {
            get
            {
                // Returns a copy, or null when nothing was collected, so callers must check for
                // null before reading it.
                if (m_oArrayMessage == null)
                    return null;

                return new List<string>(m_oArrayMessage);
            }
        }

        #endregion Propiedades para captura de errores
    }
}

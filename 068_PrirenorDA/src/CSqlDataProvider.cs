/*
 * Runs SQL Server work for the data layer: text queries, stored procedures, updatable DataSets,
 * chunked blob uploads, bulk copies with merges, version, collation and role checks, and
 * transactions. Callers queue parameters with AddParameter, then call one execution method; it
 * gets a connection from Connect, turns '?' placeholders into parameter names with
 * ReplaceQueryParameters, runs the command under a retry policy, and in its finally clears the
 * queue and calls Disconnect. Connections and transactions sit in a static cache per thread and
 * configuration, so providers on one thread share them. RunQueryForUpdate stores a DataSet and
 * adapters that Update later writes back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel; 
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Text;
using Prirenor.UtilCommon.Thread;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using System.IO;
using System.Data.Common;
using Prirenor.Diagnostics.Collector;
using System.Text.RegularExpressions;
using Polly;
using Prirenor.DA.HighAvailability.Retry;
using Prirenor.Settings;
using Prirenor.UtilCommon;

namespace Prirenor.DA
{
    /// <summary>
    /// Implements IDataProvider for SQL Server. Instance state (queued parameters, output values,
    /// the update DataSet and its adapters, command timeout) belongs to one provider and is not
    /// locked, while connections and transactions come from the static thread cache, so two
    /// providers on the same thread and configuration share them. Typical use is a few AddParameter
    /// calls, one execution, then reading ldOutParams; or RunQueryForUpdate per table, row edits,
    /// then Update.
    /// </summary>
    public class CSqlDataProvider : IDataProvider
    {
		#region Fields

        /// <summary>
        /// Stores an unique Id for each object (utilised for tracing purposes).
        /// </summary>
        private string m_sProviderID = string.Empty;

        /// <summary>
        /// Stores an available connection to share with objects that use the same page object (in the same thread)
        /// </summary>
        private static readonly CConnectionsCache<SqlConnection, SqlTransaction> m_oConnectionsCache = 
            new CConnectionsCache<SqlConnection, SqlTransaction>();

        /// <summary>
        /// Instance's service identification
        /// </summary>
        protected string m_sUsername;

        /// <summary>
        /// Instance's service password
        /// </summary>
        protected string m_sPassword;

        /// <summary>
        /// Instance's service
        /// </summary>
        protected string m_sServer;

        /// <summary>
        /// Instance's database
        /// </summary>
        protected string m_sDatabase;

        /// <summary>
        /// Stores database information according to connection string
        /// </summary>
        protected CConfiguration m_oDatabaseConfiguration;

        /// <summary>
        /// Stores provider sub-type (server version)
        /// </summary>
        private EProviderSubType m_eProviderSubType = EProviderSubType.Undefined;

        /// <summary>
        /// Stores service session object
        /// </summary>
        private CCachedConnection<SqlConnection, SqlTransaction> m_oCachedConnection;        
        
        /// <summary>
        /// Stores whether is in LOG mode or not
        /// </summary>
        protected static bool m_bLogActive = CDALogUtil.LogDAQueries;
        
        /// <summary>
        /// Stores DataSet intended to be used on updates
        /// </summary>
        protected DataSet m_dsUpdate;

        /// <summary>
        /// Stores DataAdapters intended to be used on updates
        /// </summary>
        protected Dictionary<string, SqlDataAdapter> m_htDataAdapterUpdate;

        /// <summary>
        /// Collection of parameters to run query
        /// </summary>
        protected List<IParameter> m_alParams;
        
        /// <summary>
        /// To lock internal counter that stores unique IDs
        /// </summary>
        private static object m_oToLockProviderID = new object();
        
        /// <summary>
        /// Internal counter that stores unique IDs
        /// </summary>
        private static int m_iProviderIdCounter = 0;

        /// <summary>
        /// Stores db output parameters
        /// </summary>
        protected Dictionary<string, object> m_ldOutParams = null;

        //All version less than this, is SQL 2000
        private const int SQL2005_PRODUCT_VERSION = 9;

        /// <summary>
        /// Command timeout
        /// </summary>
        private int m_iCommandTimeout = -1;

        /// <summary>
        /// Property for register a list of messages executed for de SqlProvider internal log
        /// </summary>
        private bool m_bEnabledMessageInfo = false;
      
        /// <summary>
        /// If is true, then the connection used in the data provider will be "m_oCachedConnection"
        /// </summary>
        private bool m_bUseInternalPreCreatedConnection = false;

        /// <summary>
        /// If is true, then the object value "COM+ Context" will be disable in the data provider and the reference database is ignored
        /// </summary>
        private bool m_bDisableForDeployment = false;

        // High Availability
        private static readonly Action<string, Action> s_connRetry;
        /// <summary>
        /// Both retry wrappers take a label (usually the command text) and an action, and run the
        /// action under the policy RetryDA built for connections or for queries. ExecuteNonQuery,
        /// ExecuteScalar, Fill, FillSchema, adapter Update and transaction begin, commit and
        /// rollback go through s_queryRetry; opening a new connection in Connect goes through
        /// s_connRetry.
        /// </summary>
        private static readonly Action<string, Action> s_queryRetry;

        /// <summary>
        /// Regular expression that finds string literals in a query
        /// </summary>
        private const string sRegularExpression = "'([%\\w\\s\\[\\]\\.]+'')*[%\\w\\s\\[\\]\\.]*'";
        /// <summary>
        /// Compiled once and used only in ReplaceQueryParameters when no parameters are queued. A
        /// match is a single-quoted literal whose content is word characters, whitespace, %, square
        /// brackets or dots, with doubled quotes allowed inside; a literal holding any other
        /// character, such as a dash or a comma, is not matched and so gets no N prefix.
        /// </summary>
        private static readonly Regex oRegExp = new Regex(sRegularExpression, RegexOptions.Compiled | RegexOptions.Singleline);

        private const char cInter = '?';
        private const char cQuote = '\'';
        private const char cStartParenthesis = '[';
        private const char cEndParenthesis = ']';

        /// <summary>
        /// Query that retrieves the default values of the columns of a table
        /// </summary>
        private static readonly string m_sSqlQueryToGetDefaults = "select t_obj.name as TABLE_NAME, col.name as COLUMN_NAME, com.text as COLUMN_DEFAULT from sysobjects c_obj join syscomments com on c_obj.id = com.id \tjoin sysobjects t_obj on c_obj.parent_obj = t_obj.id \tjoin sysconstraints con on c_obj.id = con.constid \tjoin syscolumns col on t_obj.id = col.id and con.colid = col.colid where c_obj.xtype = 'D' \tand t_obj.name = ? ";

        /// <summary>
        /// Collection of info messages
        /// </summary>
        private List<string> m_oArrayMessage;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Builds the two retry delegates once per process, before any instance runs, so every
        /// provider shares the same connection and query policies.
        /// </summary>
        static CSqlDataProvider()
        {
            RetryDA retry = new RetryDA(new SqlProviderPolicy(), true, 4);
            s_connRetry = retry.Execute(POLICY_TYPE.Connection);
            s_queryRetry = retry.Execute(POLICY_TYPE.Query);
        }

		/// <summary>
		/// Empty constructor
		/// </summary>
        public CSqlDataProvider()
		{
			// With no configuration, ConnectionString is empty, so Connect builds its connection
			// string from Server, Username, Password and Database, which the caller has to set
			// before the first query.
			initProps();
		}

        /// <summary>
        /// Wraps the raw connection string in a CConfiguration for the MSSqlClient provider type
        /// and continues through the configuration constructor, which also fills Server, Database,
        /// Username and Password from it.
        /// </summary>
        public CSqlDataProvider(string sConnectionString)
            : this(new CConfiguration(EProviderType.MSSqlClient, sConnectionString))
        {
        }

        /// <summary>
        /// Returns an independent instance with its own parameter list and update state; only the
        /// static connection cache is shared with this one.
        /// </summary>
        public IDataProvider CreateNewProvider(CConfiguration oConfiguration)
        {
            return new CSqlDataProvider(oConfiguration);
        }

		public CSqlDataProvider(CConfiguration oConfiguration)
        {
			m_oDatabaseConfiguration = oConfiguration;
            // Copies credentials and names out of the configuration so the properties agree with
            // ConnectionString; Connect itself uses ConnectionString whenever it is not empty.
            LoadDbPropsFromConnString();
            initProps();
        }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="m_sUsername" >Service identification</param>
		/// <param name="m_sPassword" >Service password</param>
		/// <param name="m_sServer" >Service</param>
		/// <param name="m_sDatabase" >Database</param>
        public CSqlDataProvider(string m_sServer,string m_sDatabase,string m_sUsername,string m_sPassword)
        {
            // No CConfiguration is stored here, so ConnectionString stays empty and Connect
            // composes "Server=..;User ID=..;Password=..;Database=..;" from these four values. The
            // connection cache methods then receive a null configuration.
            this.Server=m_sServer;
            this.Database=m_sDatabase;
            this.Username=m_sUsername;
            this.Password=m_sPassword;
            initProps();
        }

        /// <summary>
        /// Assigns the tracing id and creates the parameter list and output dictionary; every
        /// constructor calls it as its last step.
        /// </summary>
        private void initProps()
        {
            // The counter is static and shared by all instances, so the lock keeps constructors on
            // different threads from taking the same number; the first instance gets "Sql1", the
            // next "Sql2".
            lock (m_oToLockProviderID)
            {
                m_iProviderIdCounter++;
                // Creates a unique based id
                m_sProviderID = "Sql" + m_iProviderIdCounter.ToString();
            }
            // Creates the params array
            m_alParams = new List<IParameter>();
            // Creates a ouput parameters dictionary
            m_ldOutParams = new Dictionary<string, object>();
        }

        #endregion Constructors

        #region Disposable Impl. http://msdn.microsoft.com/en-us/library/b1yfkh5e(VS.80).aspx

        /// <summary>
        /// Implements IDisposable
        /// </summary>
        public void Dispose()
        {
            // Does nothing while the thread's connection (or this instance's cached one) holds an
            // open transaction, so disposing a provider mid-transaction leaves its update state in
            // place; finalization is then not suppressed and the finalizer later runs
            // Dispose(false).
            if (!InTransaction)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Implements Dispose pattern (protected if not sealed)
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            // Managed state is released only on an explicit Dispose. The cached connection
            // reference is dropped but the connection itself is not closed here; closing is left
            // to Disconnect, Commit, Rollback, EndReusedConnection and ForceCloseConnection.
            if (disposing)
            {
                // Frees managed and unmanaged resources

                // --- Free params array
                if (m_alParams != null)
                {
                    m_alParams.Clear();
                    m_alParams = null;
                }

                // --- Free Output parameters
                if (m_ldOutParams != null)
                {
                    m_ldOutParams.Clear();
                    m_ldOutParams = null;
                }

                // Free DataSet used to make updates
                if (m_dsUpdate != null)
                {
                    ((IDisposable)m_dsUpdate).Dispose();
                    m_dsUpdate = null;
                }

                // Clear cached connection
                m_oCachedConnection = null;
            }

            // Free DataAdapters used to make updates
            if (m_htDataAdapterUpdate != null)
            {
                // Releases each adapter stored by RunQueryForUpdate that no Update or CancelUpdate
                // has already freed; this part runs from the finalizer as well.
                foreach (SqlDataAdapter oDA in m_htDataAdapterUpdate.Values)
                {
                    DisposeDataAdapter(oDA);
                }
                m_htDataAdapterUpdate.Clear();
                m_htDataAdapterUpdate = null;
            }
        }

        /// <summary>
        /// Finalizer (if need)
        /// </summary>
        ~CSqlDataProvider()
        {
            // Runs only when Dispose was skipped or found the thread in a transaction; through
            // Dispose(false) it releases just the stored adapters.
            Dispose(false);
        }
		#endregion Disposable

		#region Propertys and Accessors

        /// <summary>
        /// Gets the intrinsic connection string used to connect to data provider
        /// </summary>
        public string ConnectionString
        {
            get
            {
                // A null configuration (four-string or empty constructor) reports an empty string,
                // which is what makes Connect fall back to the composed connection string.
                if(m_oDatabaseConfiguration==null)
                {
                    return string.Empty;
                }
                return m_oDatabaseConfiguration.ConnectionString;
            }
        } 


        public EProviderType ProviderType
        {
            get
            {
                return EProviderType.MSSqlClient;
            }
        }

        public String ProviderTypeName
        {
            get
            {
                return EProviderTypeNames.GetProviderTypeName(ProviderType);
            }
        }

        public CConfiguration DatabaseConfiguration
        {
            get
            {
                return m_oDatabaseConfiguration;
            }
        }
        public EProviderSubType ProviderSubType
        {
            get
            {
                // Resolved once per instance: the first read asks the server through
                // ProductVersion, which uses a separate provider, and the answer is kept in
                // m_eProviderSubType for later reads. A failing query throws and leaves the value
                // Undefined, so the next read asks again.
                if (m_eProviderSubType == EProviderSubType.Undefined)
                {
                    
                    int iProductVersion = ProductVersion(m_oDatabaseConfiguration);
                    // Major versions map one to one: 8 gives SQLServer, 9 SQLServer2005, and so on
                    // up to 15 giving SQLServer2019; anything below 8 or above 15 throws
                    // ProviderException and nothing is cached.
                    if (iProductVersion < 8)
                    {
                        throw new ProviderException(string.Format("DataProvider - Database Product Version {0} not supported.", iProductVersion));
                    }
                    else if (iProductVersion == 8)
                    {
                        m_eProviderSubType = EProviderSubType.SQLServer;
                    }
                    else if (iProductVersion == 9)
                    {
                        m_eProviderSubType = EProviderSubType.SQLServer2005;
                    }
                    else if (iProductVersion == 10)
                    {
                        m_eProviderSubType = EProviderSubType.SQLServer2008;
                    }
                    else if (iProductVersion == 11)
                    {
                        m_eProviderSubType = EProviderSubType.SQLServer2012;
                    }
                    else if (iProductVersion == 12)
                    {
                        m_eProviderSubType = EProviderSubType.SQLServer2014;
                    }
                    else if (iProductVersion == 13)
                    {
                        m_eProviderSubType = EProviderSubType.SQLServer2016;
                    }
                    else if (iProductVersion == 14)
                    {
                        m_eProviderSubType = EProviderSubType.SQLServer2017;
                    }
                    else if (iProductVersion == 15)
                    {
                        m_eProviderSubType = EProviderSubType.SQLServer2019;
                    }
                    else
                    {
                        throw new ProviderException(string.Format("DataProvider - Database Product Version {0} not supported.", iProductVersion));

                    }
                }
                return m_eProviderSubType;
            }
        }

        public String ProviderSubTypeName
        {
            get
            {
                return EProviderSubTypeNames.GetProviderSubTypeName(ProviderSubType);
            }
        }

        /// <summary>
        /// Gets or sets instance's service identification
        /// </summary>
        public String Username
        {
            get{return m_sUsername;}
            set{m_sUsername=value;}
		}

		/// <summary>
		/// Gets or sets instance's service password
		/// </summary>
        public String Password
        {
            get{return m_sPassword;}
            set{m_sPassword=value;}
        }

        /// <summary>
        /// Gets or sets instance's service
        /// </summary>
        public String Server
        {
            get{return m_sServer;}
            set{m_sServer=value;}
        }
        /// <summary>
        /// Gets or sets instance's database
        /// </summary>
        public String Database
        {
            get{return m_sDatabase;}
            set{m_sDatabase=value;}
        }

        /// <summary>
        /// Retrieves db output parameters
        /// </summary>
        public Dictionary<string,object> ldOutParams
        {
            get{return m_ldOutParams;}
        }

		/// <summary>
		/// Retorna una propiedad que indica si el objeto esta actualmente en alguna transaccion
		/// </summary>
		public bool InTransaction
		{
			get
            {
                // Without an instance-held connection, asks the static cache whether this thread
                // has an open transaction for this configuration; with one (stored by Connect or
                // by SetAdditionalSchemaProperties) the answer comes from its DbTransaction.
                if (m_oCachedConnection == null)
                {
                    return m_oConnectionsCache.IsCurrentThreadInTransaction(m_oDatabaseConfiguration);
                }
                return (m_oCachedConnection.DbTransaction != null);                
            }
        }

        public bool InReusedConnection
        {
            get
            {
                // True when this instance holds a cached connection or the thread cache reports a
                // reused connection for this configuration.
                return (m_oCachedConnection != null || m_oConnectionsCache.IsCurrentThreadInReusedConnection(m_oDatabaseConfiguration));
            }
        }

        /// <summary>
        /// Retrieves object's unique ID for tracing purposes
        /// </summary>
        public String ProviderID
        {
            get{return m_sProviderID;}
        }

        /// <summary>
        /// Retrieves array of params
        /// </summary>
        public List<IParameter> Parameters
        {
            get{return m_alParams;}
        }

        public int CommandTimeout
        {
            get
            {
                return m_iCommandTimeout;
            }
            set
            {
                // Negative values collapse to -1, which ConfigureCommand treats as "leave the
                // SqlCommand default"; 0 and positive values are kept. Example: -5 stores -1, 30
                // stores 30.
                m_iCommandTimeout = value < 0 ? -1 : value;
            }
        }

           #region SPECIAL PROPERTIES   

        /// <summary>
        /// Retrieves provider specific database constants
        /// </summary>
        public IDatabaseConstants DatabaseProperties
        {
            get{return CSqlDatabaseConstants.Instance;}
        }

        /// <summary>
        /// Stores provider specific identity db sentence
        /// </summary>
        public String IdentityDbVar
        {
            // SCOPE_IDENTITY only sees identities generated in the same batch and scope, which is
            // why RunInsertIdentity appends its SELECT to the insert text instead of running it
            // separately.
            get{return "SCOPE_IDENTITY()";}
        }

        private SortedSet<string> _dataProviderReservedWords;

        public SortedSet<string> ReservedWords
        {
            get
            {
                // Loaded on first use and kept per instance; GetQuotedName and IsReservedWord read
                // it.
                if (_dataProviderReservedWords == null)
                {
                    _dataProviderReservedWords = Defs.ReservedWords.GetReservedWords(EProviderType.MSSqlClient);
                }
                return _dataProviderReservedWords;
            }
        }

        #endregion SPECIAL PROPERTIES

		#endregion Propertys and Accessors

        #region Query Methods

        public void ExecuteBulkInsert(DataTable dataTable, string tableIdColumn = null)
        {
            // Copies all rows into the table named by DataTable.TableName through BulkCopy, with
            // no truncation first.
            BulkCopy(dataTable, dataTable.TableName);
        }

        public void ExecuteMasiveInsertWithClob(DataTable dataTable, string tableIdColumn)
        {
            throw new NotImplementedException();
        }

        public DataSet RunQuery(string sQuery,string sTableName,bool bFillSchema,DataSet oDs)
        {
            return RunQuery(sQuery, sTableName, bFillSchema, oDs, null);
        }

        /// <summary>
        /// Shared path of the DataSet-returning RunQuery overloads. Order: open or borrow a
        /// connection, rewrite '?' placeholders from the queued parameters, substitute
        /// table-parameter names, apply the timeout and any open transaction, attach the
        /// parameters, then FillSchema and Fill through ExecuteStatementFillingSchema. The finally
        /// clears the queued parameters whether or not the query succeeded, so they serve exactly
        /// one call.
        /// </summary>
        private DataSet RunQuery(string sQuery, string sTableName, bool bFillSchema, DataSet oDs, params TableParameter[] tableParameters)
        {
            // The DBTime scope times the whole call, connection time included, under the query
            // text.
            using (new DBTime().Define("Sql", sQuery))
            {
                SqlCommand oCmd=new SqlCommand();
                CConnection<SqlConnection> _oCn=null;
                SqlDataAdapter oDA=new SqlDataAdapter();
                CQueryLog oQueryLog = null;
				// A null DataSet gets a fresh one; a caller-supplied DataSet is filled in place
				// and returned, so it gains rows under sTableName.
				if(oDs == null)
				{
					oDs = new DataSet();
				}
                try
                {
                    // Log Start Time
                    CChrono.Start(CChrono.prefixDB);
                    // Connect
                    _oCn = Connect(ref m_oCachedConnection);
                    oCmd.Connection=_oCn.Connection;

                    // Build query
                    oCmd.CommandText = ReplaceQueryParameters(sQuery, m_alParams);

                    // Table-parameter names are substituted after the '?' rewrite, so placeholders
                    // and table names in the same text are both resolved.
                    if (tableParameters != null)
                    {
                        oCmd.CommandText = TableParameter.ReplaceTableParameters(oCmd.CommandText, tableParameters);
                    }

                    oCmd.CommandType=CommandType.Text;
                    ConfigureCommand(oCmd);
                    // Commands on a connection with a pending local transaction must carry that
                    // transaction explicitly; SqlClient refuses to run them otherwise.
                    if(m_oCachedConnection != null && m_oCachedConnection.DbTransaction != null)
                    {
                        oCmd.Transaction = m_oCachedConnection.DbTransaction;
                    }

                    // Set params
                    getParameters(oCmd);

                    // Init Data Adapter
                    oDA.SelectCommand=oCmd;

                    // Execute
                    oQueryLog=ExecuteStatementFillingSchema(sTableName, oDA, bFillSchema, _oCn, oDs);
                }
                catch(InvalidOperationException ex)
                {
                    LogError(sQuery,_oCn,oQueryLog,ex);
                    // InvalidOperationException propagates unwrapped; every other exception is
                    // wrapped in ProviderException with the original as inner exception.
                    throw;
                }
                catch(Exception ex)
                {
                    LogError(sQuery,_oCn,oQueryLog,ex);
                    throw new ProviderException(ex.Message,ex);
                }
                finally
                {
                    oCmd=null;
                    DisposeDataAdapter(oDA);
                    oDA=null;
                    // Parameters are cleared before Disconnect so even a failure leaves the list
                    // empty for the next call; Disconnect closes the connection only when no
                    // cached one is held.
                    if(m_alParams!=null)
                        m_alParams.Clear();
                    Disconnect(_oCn);
                    _oCn=null;
                    CChrono.Stop(CChrono.prefixDB);
                }
                return oDs;
            }
        }
        /// <summary>
        /// Defaults to no schema fill and a new DataSet.
        /// </summary>
        public DataSet RunQuery(string sQuery,string sTableName)
        {
            return RunQuery(sQuery, sTableName, false);
        }

        /// <summary>
        /// Passes a null DataSet, which the private overload replaces with a new one.
        /// </summary>
        public DataSet RunQuery(string sQuery,string sTableName,bool bFillSchema)
        {
            return RunQuery(sQuery, sTableName,bFillSchema,null);
        }

        public DataSet RunQuery(string sQuery, string sTableName,string sFromTableName, bool bFillSchema)
        {
            return RunQuery(sQuery, sTableName, bFillSchema);
        }

        public DataSet RunQuery(string sQuery, string sTableName,string sFromTableName, bool bFillSchema, DataSet oDs)
        {
            return RunQuery(sQuery, sTableName, bFillSchema,oDs);
        }

        /// <summary>
        /// Round trip for table parameters: each TableParameter's creation script runs inside
        /// EXEC('...'), its DataTable is bulk-copied into the new table, the query runs with
        /// table-parameter names replaced, and the finally drops each table by its DataTable name.
        /// Returns the first table of the result. Null or empty tableParameters throws before
        /// anything reaches the database.
        /// </summary>
        public DataTable RunQueryWithTableParameters(string sQuery, params TableParameter[] tableParameters)
        {
            if (tableParameters == null || tableParameters.Length == 0)
            {
                throw new ArgumentException("You cannot invoke this method with any tableParameter");
            }

            try
            {
                //Creating table
                foreach (TableParameter tableParameter in tableParameters)
                {
                    // The creation script is embedded between single quotes, so any quote inside
                    // it must already be doubled by whoever built the script.
                    ExecuteQuery("EXEC('" + tableParameter.CreationScript  + "')");
                    BulkCopy(tableParameter.DataTable);
                }

                //Executing query
                return RunQuery(sQuery, "DefaultName", false, null, tableParameters).Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                //Deleting tables
                foreach (TableParameter tableParameter in tableParameters)
                {
                    // BulkCopy above also targets DataTable.TableName, so the creation script has
                    // to create a table with exactly that name for the copy and this DROP to find
                    // it.
                    ExecuteQuery("DROP TABLE " + tableParameter.DataTable.TableName);
                }
            }
        }
        /// <summary>
        /// Same create, bulk-copy and drop cycle as RunQueryWithTableParameters, but runs a
        /// non-query and returns its affected-row count.
        /// </summary>
        public int ExecuteQueryWithTableParameters(string sQuery, params TableParameter[] tableParameters)
        {
            if (tableParameters == null || tableParameters.Length == 0)
            {
                throw new ArgumentException("You cannot invoke this method with any tableParameter");
            }

            try
            {
                //Creating table
                foreach (TableParameter tableParameter in tableParameters)
                {
                    ExecuteQuery("EXEC('" + tableParameter.CreationScript + "')");
                    BulkCopy(tableParameter.DataTable);
                }

                //Executing query
                return ExecuteQuery(sQuery, false, tableParameters);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                //Deleting tables
                foreach (TableParameter tableParameter in tableParameters)
                {
                    ExecuteQuery("DROP TABLE " + tableParameter.DataTable.TableName);
                }
            }
        }

        /// <summary>
        /// Discards the affected-row count that ExecuteQuery returns.
        /// </summary>
        public void RunQuery(string sQuery)
        {
            ExecuteQuery(sQuery);
        }

		/// <summary>
		/// Runs without collecting output parameters; ExecuteQueryWithOutputParameters is the
		/// variant that fills ldOutParams.
		/// </summary>
		public int ExecuteQuery(string sQuery)
		{
            return ExecuteQuery(sQuery, false);
		}

        /// <summary>
        /// After execution ldOutParams is cleared and refilled from every Output, InputOutput or
        /// ReturnValue parameter.
        /// </summary>
        public int ExecuteQueryWithOutputParameters(string query)
        {
            return ExecuteQuery(query, true);
        }

        /// <summary>
        /// Non-query counterpart of the private RunQuery, returning ExecuteNonQuery's affected-row
        /// count. Output parameters are read only when asked, and inside the try, before the
        /// finally clears the queued list that getOutputParameters pairs with the command's
        /// parameters by index.
        /// </summary>
        private int ExecuteQuery(string sQuery, bool bGetOutputParameters, params TableParameter[] tableParameters)
        {
            using (new DBTime().Define("Sql", sQuery))
            {
                int iResult = -1;
                SqlCommand oCmd = new SqlCommand();
                CConnection<SqlConnection> _oCn = null;
                CQueryLog oQueryLog = null;
                try
                {
                    // Log Start Time
                    CChrono.Start(CChrono.prefixDB);
                    // Connect
                    _oCn = Connect(ref m_oCachedConnection);
                    // Formatt query with params
                    oCmd.CommandText = ReplaceQueryParameters(sQuery, m_alParams);
                    // Init Command
                    oCmd.Connection = _oCn.Connection;

                    if (tableParameters != null)
                    {
                        oCmd.CommandText = TableParameter.ReplaceTableParameters(oCmd.CommandText, tableParameters);
                    }

                    oCmd.CommandType = CommandType.Text;
                    ConfigureCommand(oCmd);
                    if (m_oCachedConnection != null && m_oCachedConnection.DbTransaction != null)
                    {
                        oCmd.Transaction = m_oCachedConnection.DbTransaction;
                    }

                    // Set params
                    getParameters(oCmd);
                    // Set parameters, if any, if not prepare causes the provider executes sp_prepexec for each query
                    if (m_alParams.Count > 0)
                    {
                        oCmd.Prepare();
                    }
                    // The log entry exists only with DA logging on; LogError skips logging when it
                    // is null, so failures before this point (connecting, the placeholder rewrite)
                    // are not written to the DA log.
                    oQueryLog = m_bLogActive ? new CQueryLog() : null;
                    iResult = ExecuteNonQuery(oCmd);

                    LogExecuteQuery(sQuery, _oCn, oQueryLog);
                    if (bGetOutputParameters)
                    {
                        getOutputParameters(oCmd);
                    }
                }
                catch (SqlException ex)
                {
                    LogError(sQuery, _oCn, oQueryLog, ex);
                    // With info-message capture on, the failure text plus the query joins
                    // MessageInfoCollection before the exception is raised.
                    if (m_bEnabledMessageInfo)
                        oCn_InfoMessage(ex.Message + " in sql Query: " + sQuery);
                    // ThrowException maps the SqlException number to a typed exception and throws
                    // in every case, so a failed command never reaches the return.
                    ThrowException(ex);
                }
                catch (Exception ex)
                {
                    LogError(sQuery, _oCn, oQueryLog, ex);
                    if (m_bEnabledMessageInfo)
                        oCn_InfoMessage(ex.Message + " in sql Query: " + sQuery);
                    throw new ProviderException(ex.Message, ex);
                }
                finally
                {
                    oCmd = null;
                    if (m_alParams != null)
                        m_alParams.Clear();
                    // Disconnect
                    Disconnect(_oCn);
                    _oCn = null;
                    // Log End time
                    CChrono.Stop(CChrono.prefixDB);
                }
                return iResult;
            }
        }

        #region Blob methods

        /// <summary>
        /// Uploads a file into the blob column of the one row where sPKColumnName equals sId.
        /// _sCommand is only a description used in logs; the real statements come from
        /// ExecuteBlobUpdateQuery_AuxSqlServer. Queued parameters are rejected with
        /// ProviderException because the helper builds its own, and the list is cleared either way.
        /// </summary>
        public void ExecuteBlobUpdateQuery(string sTableName, string sPKColumnName, string sBlobColumnName, string sId, string sPath)
        {   
                SqlCommand oCmd=new SqlCommand();
                CConnection<SqlConnection> _oCn=null;
                CQueryLog oQueryLog = null;
                string _sCommand = string.Format("-- ExecuteBlobUpdateQuery (with shunking): update {0} set {1} = @buffer where {2} = {3}", sTableName, sBlobColumnName, sPKColumnName, sId);
                try
                {
                    // Log Start Time
                    CChrono.Start(CChrono.prefixDB);
                    // Connect
                    _oCn = Connect(ref m_oCachedConnection);
                    // Init Command
                    oCmd.Connection=_oCn.Connection;

                    oCmd.CommandType=CommandType.Text;
                    ConfigureCommand(oCmd);
                    if(m_oCachedConnection != null && m_oCachedConnection.DbTransaction != null)
                    {
                        oCmd.Transaction = m_oCachedConnection.DbTransaction;
                    }

                    // Checks params
                    if (m_alParams.Count > 0)
                    {
                        throw new ProviderException("ExecuteBlobUpdateQuery invoke cannot has parameters.");
                    }
                    oQueryLog = m_bLogActive ? new CQueryLog() : null;
                    ExecuteBlobUpdateQuery_AuxSqlServer(oCmd, sTableName, sPKColumnName, sBlobColumnName, sId, sPath);

                    LogExecuteQuery(_sCommand, _oCn, oQueryLog);
                }
                catch ( SqlException ex )
                {
                    LogError(_sCommand,_oCn,oQueryLog,ex);
                    if (m_bEnabledMessageInfo)
                        oCn_InfoMessage(ex.Message + " in sql Query: " + _sCommand);
                    ThrowException(ex);
                }
                catch(Exception ex)
                {
                    LogError(_sCommand,_oCn,oQueryLog,ex);
                    if (m_bEnabledMessageInfo)
                        oCn_InfoMessage(ex.Message + " in sql Query: " + _sCommand);
                    throw new ProviderException(ex.Message,ex);
                }
                finally
                {
                    oCmd=null;
                    if(m_alParams!=null)
                        m_alParams.Clear();
                    // Disconnect
                    Disconnect(_oCn);
                    _oCn=null;
                    // Log End time
                    CChrono.Stop(CChrono.prefixDB);
                }
            }

        /// <summary>
        /// Stream variant of the blob upload: the same checks, logging and cleanup, with the bytes
        /// read from byteStream instead of a file.
        /// </summary>
        public void ExecuteBlobUpdateQuery(string sTableName, string sPKColumnName, string sBlobColumnName, string sId, Stream byteStream)
            {
                SqlCommand oCmd=new SqlCommand();
                CConnection<SqlConnection> _oCn=null;
                CQueryLog oQueryLog = null;
                string _sCommand = string.Format("-- ExecuteBlobUpdateQuery (with shunking): update {0} set {1} = @buffer where {2} = {3}", sTableName, sBlobColumnName, sPKColumnName, sId);
                try
                {
                    // Log Start Time
                    CChrono.Start(CChrono.prefixDB);
                    // Connect
                    _oCn = Connect(ref m_oCachedConnection);
                    // Init Command
                    oCmd.Connection=_oCn.Connection;

                    oCmd.CommandType=CommandType.Text;
                    ConfigureCommand(oCmd);
                    if(m_oCachedConnection != null && m_oCachedConnection.DbTransaction != null)
                    {
                        oCmd.Transaction = m_oCachedConnection.DbTransaction;
                    }

                    // Checks params
                    if (m_alParams.Count > 0)
                    {
                        throw new ProviderException("ExecuteBlobUpdateQuery invoke cannot has parameters.");
                    }
                    oQueryLog = m_bLogActive ? new CQueryLog() : null;
                    ExecuteBlobUpdateQuery_AuxSqlServer(oCmd, sTableName, sPKColumnName, sBlobColumnName, sId, byteStream);

                    LogExecuteQuery(_sCommand, _oCn, oQueryLog);
                }
                catch ( SqlException ex )
                {
                    LogError(_sCommand,_oCn,oQueryLog,ex);
                    if (m_bEnabledMessageInfo)
                        oCn_InfoMessage(ex.Message + " in sql Query: " + _sCommand);
                    ThrowException(ex);
                }
                catch(Exception ex)
                {
                    LogError(_sCommand,_oCn,oQueryLog,ex);
                    if (m_bEnabledMessageInfo)
                        oCn_InfoMessage(ex.Message + " in sql Query: " + _sCommand);
                    throw new ProviderException(ex.Message,ex);
                }
                finally
                {
                    oCmd=null;
                    if(m_alParams!=null)
                        m_alParams.Clear();
                    // Disconnect
                    Disconnect(_oCn);
                    _oCn=null;
                    // Log End time
                    CChrono.Stop(CChrono.prefixDB);
                }
            }

        /// <summary>
        /// Writes a file into a text or image blob in chunks with UPDATETEXT. Steps: check that
        /// exactly one row matches, make the column non-null so it has a text pointer, empty it,
        /// read the 16-byte pointer through an output parameter, then append the file in
        /// 804000-byte pieces at growing offsets. Every step uses the caller's command, so all run
        /// on its connection and transaction.
        /// </summary>
        private static void ExecuteBlobUpdateQuery_AuxSqlServer(SqlCommand oCmd, string sTableName, string sPKColumnName, string sBlobColumnName, string sId, string sPath)
        {
            // Format the id to string if is a guid
            sId = FormatGuidToStringWithQuotes(sId);

            if (!File.Exists(sPath))
                throw new ProviderException(string.Format("Error in ExecuteBlobUpdateQuery: File does not exists ({0})", sPath));

            // Check that row id is unique and already exists
            oCmd.CommandText = string.Format("select count({1}) from {0} where {1} = {2}", sTableName, sPKColumnName, sId);
            // The key column is both counted and filtered on; 0 rows and more than 1 row each
            // raise ProviderException naming the table, column and id.
            int iExistsRow = Convert.ToInt32(ExecuteScalar(oCmd));
            if (iExistsRow != 1)
            {
                if (iExistsRow == 0)
                    throw new ProviderException(string.Format("Error in ExecuteBlobUpdateQuery: Row does not exists (TableName: '{0}', PKColumnName: '{1}', Id: {2})", sTableName, sPKColumnName, sId));
                else if (iExistsRow > 1)
                    throw new ProviderException(string.Format("Error in ExecuteBlobUpdateQuery: Filter return more than one row (#Rows: {3}, TableName: '{0}', PKColumnName: '{1}', Id: {2})", sTableName, sPKColumnName, sId, iExistsRow));
                else
                    System.Diagnostics.Trace.Assert(false);
            }

            // Force insert blob in non-null blob value
            oCmd.CommandText = string.Join(" \n",
            "if exists (select 1 from {0} where ({2} = {3})  and  ({1} is null)  and  (TEXTPTR({1}) is null) ) "
            , "begin "
            , "	update {0} set {1} = 0x00 where ({2} = {3}) "
            , "end "

            , "if exists (select 1 from {0} where ({2} = {3})  and  ({1} is not null) ) "
            , "begin "
            , "	declare @ptrval binary(16) "
            , "	select @ptrval = TEXTPTR({1}) from {0} where ({2} = {3}) "
            , "	UPDATETEXT {0}.{1} @ptrval 0 null "
            , "	update {0} set {1} = 0x where ({2} = {3}) "
            , "end "

            );
            // The first block writes 0x00 into a NULL column so TEXTPTR has something to point at;
            // the second empties any non-null value with UPDATETEXT ... 0 null and then sets it to
            // 0x, so the chunks below are written into an empty value from offset 0.
            oCmd.CommandText = string.Format(oCmd.CommandText, sTableName, sBlobColumnName, sPKColumnName, sId);
            ExecuteNonQuery(oCmd);

            // Get textptr
            oCmd.Parameters.Clear();
            // Parameters are cleared because the same command object is reused for every step.
            oCmd.CommandText = string.Format(
            "select @Pointer = TEXTPTR({1}) from {0} where ({2} = {3})"
            , sTableName, sBlobColumnName, sPKColumnName, sId);
            SqlParameter ojb_Pointer = oCmd.Parameters.Add("@Pointer", SqlDbType.Binary, 16);
            ojb_Pointer.Direction = ParameterDirection.Output;
            ExecuteNonQuery(oCmd);

            oCmd.Parameters.Clear();
            // A NULL pointer would make each UPDATETEXT fail, so the upload stops here with the
            // table, key column and id in the message.
            if ((ojb_Pointer.Value == null) || (ojb_Pointer.Value == System.DBNull.Value))
            {
                throw new ProviderException(string.Format("Error in ExecuteBlobUpdateQuery: Cannot obtain a valid (not null) TextPtr (TableName: '{0}', PKColumnName: '{1}', Id: {2})", sTableName, sPKColumnName, sId));
            }

            // Update blob using updatetext proc
            oCmd.CommandText = string.Format(
                "UPDATETEXT {0}.{1} @Pointer @Offset 0 @Bytes"
                , sTableName, sBlobColumnName);
            // The pointer, offset and byte parameters are created once and the command prepared
            // once; each loop pass only changes their values.
            SqlParameter oParam_Pointer = oCmd.Parameters.Add("@Pointer", SqlDbType.Binary, 16);
            SqlParameter oParam_Offset = oCmd.Parameters.Add("@Offset", SqlDbType.Int);
            SqlParameter oParam_Bytes = oCmd.Parameters.Add("@Bytes", SqlDbType.Binary, 804000);
            oParam_Pointer.Value = ojb_Pointer.Value;
            oParam_Offset.Value = 0;
            oCmd.Prepare();
            // Open File
            using (FileStream fsbs = new FileStream(sPath, FileMode.Open, FileAccess.Read))
            {
                using (BinaryReader br = new BinaryReader(fsbs, System.Text.Encoding.Default))
                {
                    int iBlobSize;
                    int iOffset = 0;
                    byte[] abBlob = new byte[804000];
                    // Example: a 2,000,000-byte file is sent as 804000 bytes at offset 0, 804000
                    // at offset 804000 and 392000 at offset 1608000. Setting Size to the bytes
                    // actually read keeps the reused buffer's leftover tail out of the last piece.
                    while ((iBlobSize = br.Read(abBlob, 0, 804000)) > 0)
                    {
                        oParam_Bytes.Value = abBlob;
                        oParam_Bytes.Size = iBlobSize;
                        ExecuteNonQuery(oCmd);
                        iOffset += iBlobSize;
                        oParam_Offset.Value = iOffset;
                    }
                }
            }
        }

        /// <summary>
        /// Text that parses as a Guid is wrapped in single quotes so it can sit in the generated
        /// SQL as a literal; anything else comes back unchanged, so a numeric id such as 42 stays
        /// 42.
        /// </summary>
        private static string FormatGuidToStringWithQuotes(string sId)
        {
            Guid guidAux;
            if (Guid.TryParse(sId, out guidAux))
            {
                sId = "'" + sId + "'";
            }
            return sId;
        }

        /// <summary>
        /// Same steps as the file overload, except the id goes into the SQL exactly as given with
        /// no Guid quoting, so a Guid id must arrive already quoted.
        /// </summary>
        private static void ExecuteBlobUpdateQuery_AuxSqlServer(SqlCommand oCmd, string sTableName, string sPKColumnName, string sBlobColumnName, string sId, Stream byteStream)
        {
            // Check that row id is unique and already exists
            oCmd.CommandText = string.Format("select count({1}) from {0} where {1} = {2}", sTableName, sPKColumnName, sId);
            int iExistsRow = Convert.ToInt32(ExecuteScalar(oCmd));
            if (iExistsRow != 1)
            {
                if (iExistsRow == 0)
                    throw new ProviderException(string.Format("Error in ExecuteBlobUpdateQuery: Row does not exists (TableName: '{0}', PKColumnName: '{1}', Id: {2})", sTableName, sPKColumnName, sId));
                else if (iExistsRow > 1)
                    throw new ProviderException(string.Format("Error in ExecuteBlobUpdateQuery: Filter return more than one row (#Rows: {3}, TableName: '{0}', PKColumnName: '{1}', Id: {2})", sTableName, sPKColumnName, sId, iExistsRow));
                else
                    System.Diagnostics.Trace.Assert(false);
            }

            // Force insert blob in non-null blob value
            oCmd.CommandText = string.Join(" \n",
            "if exists (select 1 from {0} where ({2} = {3})  and  ({1} is null)  and  (TEXTPTR({1}) is null) ) "
            , "begin "
            , "	update {0} set {1} = 0x00 where ({2} = {3}) "
            , "end "

            , "if exists (select 1 from {0} where ({2} = {3})  and  ({1} is not null) ) "
            , "begin "
            , "	declare @ptrval binary(16) "
            , "	select @ptrval = TEXTPTR({1}) from {0} where ({2} = {3}) "
            , "	UPDATETEXT {0}.{1} @ptrval 0 null "
            , "	update {0} set {1} = 0x where ({2} = {3}) "
            , "end "

            );

            oCmd.CommandText = string.Format(oCmd.CommandText, sTableName, sBlobColumnName, sPKColumnName, sId);
            ExecuteNonQuery(oCmd);

            // Get textptr
            oCmd.Parameters.Clear();
            oCmd.CommandText = string.Format(
            "select @Pointer = TEXTPTR({1}) from {0} where ({2} = {3})"
            , sTableName, sBlobColumnName, sPKColumnName, sId);
            SqlParameter ojb_Pointer = oCmd.Parameters.Add("@Pointer", SqlDbType.Binary, 16);
            ojb_Pointer.Direction = ParameterDirection.Output;
            ExecuteNonQuery(oCmd);

            oCmd.Parameters.Clear();
            if ((ojb_Pointer.Value == null) || (ojb_Pointer.Value == System.DBNull.Value))
            {
                throw new ProviderException(string.Format("Error in ExecuteBlobUpdateQuery: Cannot obtain a valid (not null) TextPtr (TableName: '{0}', PKColumnName: '{1}', Id: {2})", sTableName, sPKColumnName, sId));
            }

            // Update blob using updatetext proc
            oCmd.CommandText = string.Format(
                "UPDATETEXT {0}.{1} @Pointer @Offset 0 @Bytes"
                , sTableName, sBlobColumnName);
            SqlParameter oParam_Pointer = oCmd.Parameters.Add("@Pointer", SqlDbType.Binary, 16);
            SqlParameter oParam_Offset = oCmd.Parameters.Add("@Offset", SqlDbType.Int);
            SqlParameter oParam_Bytes = oCmd.Parameters.Add("@Bytes", SqlDbType.Binary, 804000);
            oParam_Pointer.Value = ojb_Pointer.Value;
            oParam_Offset.Value = 0;
            // Prepared once for the loop below. The using around the BinaryReader that follows
            // closes byteStream when it ends, so the caller's stream cannot be read afterwards.
            oCmd.Prepare();
            // Read blob
            using (BinaryReader br = new BinaryReader(byteStream, System.Text.Encoding.Default))
            {
                int iBlobSize;
                int iOffset = 0;
                byte[] abBlob = new byte[804000];
                while ((iBlobSize = br.Read(abBlob, 0, 804000)) > 0)
                {
                    oParam_Bytes.Value = abBlob;
                    oParam_Bytes.Size = iBlobSize;
                    ExecuteNonQuery(oCmd);
                    iOffset += iBlobSize;
                    oParam_Offset.Value = iOffset;
                }
            }
        }
        #endregion

		/// <summary>
		/// Run query and prepare db to update
		/// </summary>
        /// <param name="sQuery" > Query to run </param>
    	/// <returns>Result DataSet
		/// </returns>
        public DataSet RunQueryForUpdate(string sQuery,string tableName)
		{
            // Starts or extends an update session: fills the shared m_dsUpdate with the query
            // result plus schema and column defaults under tableName, and remembers its adapter in
            // m_htDataAdapterUpdate, keyed case-insensitively, for a later Update. Calling it
            // again for the same table replaces the stored adapter; both collections live until a
            // final Update, CancelUpdate or Dispose.
            using (new DBTime().Define("Sql", sQuery))
            {
                CConnection<SqlConnection> _oCn = null;
                SqlCommand oCmd = null;
                SqlDataAdapter oDA = null;
                CQueryLog oQueryLog = null;
                // Schema is always filled here so the DataTable gets the primary key and column
                // defaults that the Update overloads rely on.
                bool bFillSchema = true;

                // Init DataSet if it's the first call
                if (m_dsUpdate == null)
                {
                    m_dsUpdate = new DataSet();
                }

                // Init Data Adapter Array
                if (m_htDataAdapterUpdate == null)
                {
                    m_htDataAdapterUpdate = new Dictionary<string, SqlDataAdapter>(StringComparer.OrdinalIgnoreCase);
                }

                try
                {
                    // Log Start Time
                    CChrono.Start(CChrono.prefixDB);
                    // Connect
                    _oCn = Connect(ref m_oCachedConnection);

                    // Init objects
                    oCmd = new SqlCommand();
                    oDA = new SqlDataAdapter();

                    // Build query
                    oCmd.Connection = _oCn.Connection;
                    oCmd.CommandText = ReplaceQueryParameters(sQuery, m_alParams);
                    oCmd.CommandType = CommandType.Text;

                    if (m_oCachedConnection != null && m_oCachedConnection.DbTransaction != null)
                    {
                        oCmd.Transaction = m_oCachedConnection.DbTransaction;
                    }

                    // Set parameters
                    getParameters(oCmd);

                    // Init Data Adapter
                    oDA.SelectCommand = oCmd;
                    oQueryLog = ExecuteStatementFillingSchema(tableName, oDA, bFillSchema, _oCn, m_dsUpdate);

                    // Save the adapter
                    m_htDataAdapterUpdate[tableName] = oDA;
                }
                catch (Exception ex)
                {
                    LogError(sQuery, _oCn, oQueryLog, ex);
                    throw new ProviderException(ex.Message, ex);
                }
                finally
                {
                    // --- Make this possible the pooling
                    if (oCmd != null)
                    {
                        // The command keeps its text and parameters for the adapter but lets go of
                        // the connection; the next Update attaches the right connection and
                        // transaction through SetAdapterConnection.
                        oCmd.Connection = null;
                    }

                    if (m_alParams != null)
                    {
                        m_alParams.Clear();
                    }

                    // Disconnect
                    Disconnect(_oCn);
                    _oCn = null;

                    // Log End time
                    CChrono.Stop(CChrono.prefixDB);
                }

                return m_dsUpdate;
            }
		}

        /// <summary>
        /// Run a query for know if exists data in the table
        /// </summary>
        public bool CheckIfExists(string sTableName, string sKey, object oValue)
        {
            // Builds "SELECT TOP 1 1 FROM table WHERE key = @key", so the scalar is null when no
            // row matches and 1 otherwise. The value is bound through @key directly, and the text
            // has no '?' for ReplaceQueryParameters to rewrite.
            StringBuilder queryBuilder = new StringBuilder();
            queryBuilder.AppendFormat("SELECT TOP 1 1 FROM {0} WHERE {1} = @key", sTableName, sKey);
            AddParameter("@key", oValue);
            return RunQueryScalar(queryBuilder.ToString()) != null;
        }

		/// <summary>
		/// Run update 
		/// </summary>
        public void Update()
        {
            // Final update of every stored table; the update session is gone afterwards.
            Update(true);
        }
		
		/// <summary>
		/// Run update 
		/// </summary>
		public void Update(bool bFinalUpdate)
		{
            // Pushes every stored table through the refresh-command overload Update(table, false,
            // true) inside one transaction. A private transaction is begun only when none is open,
            // and only that one is committed or rolled back here; an outer transaction is left to
            // its owner.
            if (m_htDataAdapterUpdate == null || m_htDataAdapterUpdate.Count == 0 || m_dsUpdate == null)
			{
				throw new ProviderException("Update not allowed");
			}

            CChrono.Start(CChrono.prefixDB);

            bool bSuccessfulFinalUpdate = false;
            bool bRequestedPrivate = false;

            try
            {
                if (!InTransaction)
                {
                    BeginTransaction(true);
                    bRequestedPrivate = true;
                }

                // The keys are copied so the loop does not enumerate the dictionary that the inner
                // Update calls may change.
                List<string> keys = new List<string>(m_htDataAdapterUpdate.Keys);
                foreach (string sTable in keys)
                {
                    Update(sTable, false, true);
                }

                if (bRequestedPrivate)
                {
                    Commit(true);                    
                }

                bSuccessfulFinalUpdate = true;
            }
            catch (Exception ex)
            {
                if (m_bEnabledMessageInfo)
                    oCn_InfoMessage(ex.Message + " in Update");

                if (bRequestedPrivate)
                {
                    Rollback(true);
                }

                throw;
            }
            finally
            {
                // State is kept only after a successful non-final call; a final call or any
                // failure frees all adapters and the DataSet. After a failure the inner call may
                // already have set both to null, hence the null checks.
                if (bFinalUpdate || !bSuccessfulFinalUpdate)
                {
                    if (m_htDataAdapterUpdate != null)
                    {
                        m_htDataAdapterUpdate.Clear();
                        m_htDataAdapterUpdate = null;
                    }

                    if (m_dsUpdate != null)
                    {
                        ((IDisposable)m_dsUpdate).Dispose();
                        m_dsUpdate = null;
                    }
                }
            }

            CChrono.Stop(CChrono.prefixDB);
        }

		/// <summary>
		/// Run update 
		/// </summary>
		public void Update(string tableName)
		{
            // Final update of one table using all current rows.
            Update(tableName, true);
		}
		
		/// <summary>
		/// Run update with a given table
		/// </summary>
		public void Update(string tableName,bool bFinalUpdate)
        {
            // CurrentRows makes the adapter update the whole table rather than a filtered set of
            // rows.
            Update(tableName,bFinalUpdate, DataViewRowState.CurrentRows);
		}

		/// <summary>
		/// Run update 
		/// </summary>
		public void Update(string tableName,DataViewRowState eRowState)
		{
            // Final update limited to the rows in eRowState.
            Update(tableName, true, eRowState);
        }

		/// <summary>
		/// Run update with a given table
		/// </summary>
		public void Update(string tableName,bool bFinalUpdate,DataViewRowState eRowState)
		{
            // Updates one stored table with insert, update and delete commands generated by
            // SqlCommandBuilder from the adapter's select. None and Unchanged return at once
            // without touching any state, since there is nothing to send.
            if (eRowState == DataViewRowState.None || eRowState == DataViewRowState.Unchanged)
            {
                return;
            }

            // The table must have been loaded by RunQueryForUpdate in the current session.
            if (m_htDataAdapterUpdate == null || m_htDataAdapterUpdate.Count==0 || m_dsUpdate == null || !m_htDataAdapterUpdate.ContainsKey(tableName))
            {
                throw new ProviderException("Update not allowed");
            }

            bool bSuccessfulFinalUpdate = false;
            bool bRequestedPrivate = false;
            CConnection<SqlConnection> _oCn = null;
            SqlDataAdapter oDA = null;
            SqlCommandBuilder oCB = null;
			CChrono.Start(CChrono.prefixDB);

            try
			{
                // A private transaction starts only when the thread has none; Commit or Rollback
                // then closes the connection, which is why the finally skips Disconnect in that
                // case.
                if (!InTransaction)
                {
                    BeginTransaction(true);
                    bRequestedPrivate = true;
                }

                // ReConnect
                _oCn = Connect(ref m_oCachedConnection);

                // Get Data Adapter
                oDA = m_htDataAdapterUpdate[tableName] as SqlDataAdapter;

                // Creates SqlCommandBuilder to obtain insert, update and delete commands with parameters.
                oCB = new SqlCommandBuilder(oDA);

                // Set connection and transaction in the SqlDataAdapter
                SetAdapterConnection(oDA, m_oCachedConnection.DbConnection, m_oCachedConnection.DbTransaction);
                // Run Updates
                if (eRowState == DataViewRowState.CurrentRows)
                {
                    UpdateWithDA(oDA, m_dsUpdate, tableName);
                }
                else
                {
                    // Any other state sends only the rows that match it, for example just the
                    // Added rows.
                    UpdateWithDA(oDA, m_dsUpdate.Tables[tableName].Select(null, null, eRowState));
                }

                if (bRequestedPrivate)
                {
                    Commit(true);
                }

                bSuccessfulFinalUpdate = true;
            }
            catch (Exception ex)
            {
                if (m_bEnabledMessageInfo)
                    oCn_InfoMessage(ex.Message + " in Update");

                if (bRequestedPrivate)
                {
                    Rollback(true);
                }

                throw;
            }
            finally
            {
                // With a private transaction the connection was already closed and unregistered by
                // Commit or Rollback; under an outer transaction Disconnect just drops this
                // instance's reference.
                if (!bRequestedPrivate)
                {
                    // Disconnect using other transaction, that must survive transaction change
                    Disconnect(_oCn);
                    _oCn = null;
                }

                // Example: a successful final update removes only this table's adapter, and the
                // DataSet is freed once no adapters remain. Any failure clears all adapters, so
                // the whole session has to be rebuilt with RunQueryForUpdate.
                if (bFinalUpdate || !bSuccessfulFinalUpdate)
                {
                    // Frees resources
                    if (bSuccessfulFinalUpdate)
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
                        ((IDisposable)m_dsUpdate).Dispose();
                        m_dsUpdate = null;
                    }
                }

                CChrono.Stop(CChrono.prefixDB);
			}
		}

        /// <summary>
        /// Run update without use SqlCommandBuilder, 
        /// but first get the update commands with primary and foreign keys, that need to done in the previous query
        /// to avoid problems in the insert for tables
        /// with identity columns
        /// </summary>
        public void Update(string tableName, bool bFinalUpdate, bool bDataRefresh)
        {
            // With bDataRefresh the commands come from GlobalDataAdapter, built on the table's
            // single primary key column, instead of from SqlCommandBuilder. Tables with no key or
            // with a key of more than one column are refused. Without bDataRefresh the call falls
            // through to the SqlCommandBuilder path.
            if (bDataRefresh)
            {
                if (m_htDataAdapterUpdate == null || m_htDataAdapterUpdate.Count == 0 || m_dsUpdate == null || !m_htDataAdapterUpdate.ContainsKey(tableName))
                {
                    throw new ProviderException("Update not allowed");
                }

                CChrono.Start(CChrono.prefixDB);

                bool bSuccessfulWithTransaction = false;
                bool bRequestedPrivate = false;
                CConnection<SqlConnection> _oCn = null;
                SqlDataAdapter oDA = null;

                try
                {
                    if (!InTransaction)
                    {
                        BeginTransaction(true);
                        bRequestedPrivate = true;
                    }

                    // ReConnect
                    _oCn = Connect(ref m_oCachedConnection);

                    // Gets Data Adapter
                    oDA = m_htDataAdapterUpdate[tableName] as SqlDataAdapter;

                    // --- Gets Table settings
                    DataTable dtbSelected = m_dsUpdate.Tables[tableName];
                    // --- Checks existence of at least one primary key column
                    if (dtbSelected.PrimaryKey == null || dtbSelected.PrimaryKey.Length == 0)
                    {
                        throw new ProviderException(string.Format("Table {0} doesn't have primary key.", dtbSelected.TableName));
                    }

                    // Check commands requirements (select command required for DataSetProvider)
                    // --- Only one primary key column supported
                    if (dtbSelected.PrimaryKey != null && dtbSelected.PrimaryKey.Length > 1)
                    {
                        // Past this check the table has exactly one key column, whose name drives
                        // the generated commands.
                        throw new ProviderException(string.Format("Primary key with multiple columns (table {0}) are not supported.", dtbSelected.TableName));
                    }

                    // Load setting structure
                    string sPKColumnName = dtbSelected.PrimaryKey[0].ColumnName;
                    string sFilterForSelect = string.Empty;

                    // Gets Update, Insert and Delete commands from the current selectcommand
                    ProviderAdapter oDSAdapter = GlobalDataAdapter.CreateDataAdapter(new GlobalDataAdapter.sConfigurationTable(dtbSelected, sPKColumnName, sFilterForSelect), true, true);
                    getCommands(oDA, m_oCachedConnection.DbConnection, oDSAdapter);

                    // Set connection and transaction in the SqlDataAdapter
                    SetAdapterConnection(oDA, m_oCachedConnection.DbConnection, m_oCachedConnection.DbTransaction);

                    // Run Updates
                    bool bEnforceConstraints = m_dsUpdate.EnforceConstraints;
                    // Constraint checking is off while the adapter writes and is set back to its
                    // previous value afterwards.
                    m_dsUpdate.EnforceConstraints = false;
                    UpdateWithDA(oDA, m_dsUpdate, tableName);
                    m_dsUpdate.EnforceConstraints = bEnforceConstraints;

                    if (bRequestedPrivate)
                    {
                        Commit(true);
                    }

                    bSuccessfulWithTransaction = true;
                }
                catch (Exception ex)
                {
                    if (m_bEnabledMessageInfo)
                        oCn_InfoMessage(ex.Message + " in Update");

                    if (bRequestedPrivate)
                    {
                        Rollback(true);
                    }

                    throw;
                }
                finally
                {
                    if (!bRequestedPrivate)
                    {
                        // Disconnect using other transaction, that must survive transaction change
                        Disconnect(_oCn);
                        _oCn = null;
                    }

                    if (bFinalUpdate || !bSuccessfulWithTransaction)
                    {
                        // Frees resources
                        if (bSuccessfulWithTransaction)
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
                            ((IDisposable)m_dsUpdate).Dispose();
                            m_dsUpdate = null;
                        }
                    }

                    CChrono.Stop(CChrono.prefixDB);

                }
            }
            else
            {
                // Without data refresh this is the SqlCommandBuilder update over all current rows.
                Update(tableName, bFinalUpdate);
            }
        }

		/// <summary>
		/// Run update 
		/// </summary>
		public void Update(string tableName,ProviderAdapter oAdapter,DataViewRowState eRowState)
		{
            // Final update with caller-supplied commands.
            Update(tableName, true, oAdapter, eRowState);
		}
		/// <summary>
		/// Run update with a given table
		/// </summary>
		public void Update(string tableName,bool bFinalUpdate,ProviderAdapter oAdapter,DataViewRowState eRowState)
		{
            // Like the SqlCommandBuilder overload, but the insert, update and delete commands come
            // from oAdapter and are converted by getCommands onto the current connection and
            // transaction.
            if (eRowState==DataViewRowState.None || eRowState==DataViewRowState.Unchanged)
            {
                return;
            }
            if (m_htDataAdapterUpdate==null || m_htDataAdapterUpdate.Count == 0 || m_dsUpdate==null || !m_htDataAdapterUpdate.ContainsKey(tableName)) 
			{
				throw new ProviderException("Update not allowed");
			}

            CChrono.Start(CChrono.prefixDB);

            bool bSuccessfulWithTransaction = false;
            bool bRequestedPrivate = false;
            CConnection<SqlConnection> _oCn = null;
            SqlDataAdapter oDA = null;

			try
			{
                // Gets Data Adapter
                oDA = m_htDataAdapterUpdate[tableName] as SqlDataAdapter;

                if (!InTransaction)
                {
                    BeginTransaction(true);
                    bRequestedPrivate = true;
                }

                // Gets new connection
                _oCn = Connect(ref m_oCachedConnection);

                // Populates commandsconversor
                getCommands(oDA, m_oCachedConnection.DbConnection, oAdapter); 

                // Set connection and transaction in the SqlDataAdapter
                SetAdapterConnection(oDA, m_oCachedConnection.DbConnection, m_oCachedConnection.DbTransaction);

                // Run Updates
                if (eRowState == DataViewRowState.CurrentRows)
                {
                    // Passing the DataTable itself makes the adapter write that table's changed
                    // rows directly.
                    UpdateWithDA(oDA, m_dsUpdate.Tables[tableName]);
                }
                else
                {
                    UpdateWithDA(oDA, m_dsUpdate.Tables[tableName].Select(null, null, eRowState));
                }
                
                if (bRequestedPrivate)
                {
                    Commit(true);
                }

                bSuccessfulWithTransaction = true;
			}
			catch (Exception ex)
			{
                if (m_bEnabledMessageInfo)
                    oCn_InfoMessage(ex.Message + " in Update");

                if (bRequestedPrivate)
                {
                    Rollback(true);
                }

                throw;
			}
			finally
			{
                if (!bRequestedPrivate)
                {
                    // Disconnect using other transaction, that must survive transaction change
                    Disconnect(_oCn);
                    _oCn = null;
                }

                if (bFinalUpdate || !bSuccessfulWithTransaction)
                {
                    // Frees resources
                    if (bSuccessfulWithTransaction)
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
                        ((IDisposable)m_dsUpdate).Dispose();
                        m_dsUpdate = null;
                    }
                }

                CChrono.Stop(CChrono.prefixDB);
            }
        }

        /// <summary>
        /// Execute a query with a update paramenter 
        /// </summary>
        public void Update(string tableName, DataSet dsUpdate, ProviderAdapter oAdapter, DataViewRowState eRowState)
        {
            //If the DataViewRowState is unchanged; there is no need to create a dataView,
            //nor make a Update
            if (eRowState == DataViewRowState.None || eRowState == DataViewRowState.Unchanged)
            {
                // None and Unchanged return before any validation, since no rows would be sent.
                return;
            }
            // Updates a caller-owned DataSet with commands from oAdapter, apart from the
            // RunQueryForUpdate session: nothing in m_dsUpdate or m_htDataAdapterUpdate is read or
            // changed.
            if (oAdapter == null || dsUpdate == null)
            {
                throw new ProviderException("Update not allowed");
            }

            CChrono.Start(CChrono.prefixDB);

            bool bIsWithTransaction = false;
            CConnection<SqlConnection> _oCn = null;
            SqlDataAdapter oDA = null;

            try
            {
                if (!InTransaction)
                {
                    BeginTransaction(true);
                    bIsWithTransaction = true;
                }

                _oCn = Connect(ref m_oCachedConnection);
                // A fresh adapter for this call only; the finally disposes it on success and on
                // failure.
                oDA = new SqlDataAdapter();
                getCommands(oDA, m_oCachedConnection.DbConnection, oAdapter); // Populates commands

                // Set connection and transaction in the SqlDataAdapter
                SetAdapterConnection(oDA, m_oCachedConnection.DbConnection, m_oCachedConnection.DbTransaction);

                if (eRowState == DataViewRowState.CurrentRows)
                {
                    UpdateWithDA(oDA, dsUpdate.Tables[tableName]);
                }
                else
                {
                    UpdateWithDA(oDA, dsUpdate.Tables[tableName].Select(null, null, eRowState));
                }

                if (bIsWithTransaction)
                {
                    Commit(true);
                }
            }
            catch (Exception ex)
            {
                if (m_bEnabledMessageInfo)
                    oCn_InfoMessage(ex.Message + " in Update");

                if (bIsWithTransaction)
                {
                    Rollback(true);
                }

                throw;
            }
            finally
            {
                // Under a private transaction, Commit or Rollback has already closed the
                // connection; otherwise Disconnect releases this call's use of it.
                if (!bIsWithTransaction)
                {
                    Disconnect(_oCn);
                    _oCn = null;
                }
                // Frees resources 
                DisposeDataAdapter(oDA);
                oDA = null;
            }

            CChrono.Stop(CChrono.prefixDB);
		}

        /// <summary>
        /// Runs a query and set a updatable dataset
        /// </summary>
        /// <param name="oDs"></param>
        /// <param name="tableName"></param>
        /// <param name="oAdapter"></param>
        /// <returns></returns>
        public DataSet RunQueryForUpdate(DataSet oDs, string tableName, ProviderAdapter oAdapter)
        {
            // Variant of RunQueryForUpdate that takes the select from oAdapter. The first call in
            // a session adopts oDs itself as m_dsUpdate; later calls fill the existing m_dsUpdate
            // and use oDs only to decide whether schema is needed.
            CConnection<SqlConnection> _oCn = null;
            SqlDataAdapter oDA = null;
            CQueryLog oQueryLog = null;
            // Schema is loaded only when the table is not yet in oDs; for a known table Fill uses
            // the existing columns.
            bool bFillSchema = oDs.Tables.Contains(tableName) ? false : true;
            
            // Init DataSet if it's the first call
            if (m_dsUpdate == null)
            {
                m_dsUpdate = oDs;
            }
            
            // Init Data Adapter Array
            if (m_htDataAdapterUpdate == null)
            {
                m_htDataAdapterUpdate = new Dictionary<string,SqlDataAdapter>(StringComparer.OrdinalIgnoreCase);
            }

            // Log Start Time
            CChrono.Start(CChrono.prefixDB);

            try
            {
                // Connect
                _oCn = Connect(ref m_oCachedConnection);

                // Init Data Adapter
                oDA = new SqlDataAdapter();
                // ConvertCommandToSqlCommand rewrites '?' placeholders from oAdapter's own
                // parameters, not from the queued list.
                oDA.SelectCommand = ConvertCommandToSqlCommand(oAdapter.SelectCommand, _oCn);
                SetAdapterConnection(oDA, _oCn, m_oCachedConnection != null ? m_oCachedConnection.DbTransaction : null);

                // Execute
                oQueryLog = ExecuteStatementFillingSchema(tableName, oDA, bFillSchema, _oCn, m_dsUpdate);

                // Save the adapter
                m_htDataAdapterUpdate[tableName] = oDA;
            }
            catch (Exception ex)
            {
                LogError(oDA.SelectCommand.CommandText, _oCn, oQueryLog, ex);
                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                // Detaches the stored adapter's commands from the connection, as the other
                // RunQueryForUpdate does, leaving Update to reattach them; a null adapter from an
                // early failure is ignored.
                SetAdapterConnection(oDA, null, null);

                if (m_alParams != null)
                {
                    m_alParams.Clear();
                }

                // Disconnect
                Disconnect(_oCn);
                _oCn = null;
            }

            // Log End time
            CChrono.Stop(CChrono.prefixDB);

            return m_dsUpdate;
        }

        /// <summary>
        /// Runs Fill under the query retry policy and returns the log entry, which is null when DA
        /// logging is off. The row count goes to the current diagnostic event in every case, and
        /// with logging on the filled table is written to the transaction's query log.
        /// </summary>
        private CQueryLog ExecuteStatement(string tableName, SqlDataAdapter oDa, CConnection<SqlConnection> oCn, DataSet oDs)
        {
            CQueryLog oQueryLog = m_bLogActive ? new CQueryLog() : null;

            int iFillResult = 0;

            // The lambda writes into iFillResult so the count from the attempt that finished is
            // the one reported.
            s_queryRetry(oDa?.SelectCommand?.CommandText, () => {
                iFillResult = oDa.Fill(oDs, tableName);
            });

            // Add Attribute to DiagnosticEvent even if DALog is not enabled
            DiagnosticEvent.Current?.Define("NumRows", iFillResult);

            if (m_bLogActive)
            {
                CDALogUtil.LogResultSet(oDs, tableName, oDa.SelectCommand.CommandText, this, oQueryLog, oCn.TransactionQueriesLog);
            }

            return oQueryLog;
        }

        /// <summary>
        /// Adds columns, key and constraints for tableName before Fill when requested, so the table
        /// comes back with its primary key.
        /// </summary>
        private void FillSchema(SqlDataAdapter oDa, DataSet oDs, string tableName, bool bFillSchema)
        {
            if (bFillSchema)
                s_queryRetry(oDa?.SelectCommand?.CommandText, () => {
                    oDa.FillSchema(oDs, SchemaType.Mapped, tableName);
                });
        }

        /// <summary>
        /// Order matters: schema first so Fill loads rows into typed, keyed columns, then Fill,
        /// then column defaults read from the server for the schema just built.
        /// </summary>
        private CQueryLog ExecuteStatementFillingSchema(string tableName, SqlDataAdapter oDa, bool bFillSchema, CConnection<SqlConnection> oCn, DataSet oDs)
        {
            FillSchema(oDa, oDs, tableName, bFillSchema);
            CQueryLog oQueryLog = ExecuteStatement(tableName, oDa, oCn, oDs);

            if (bFillSchema)
            {
                // Defaults are read over the same connection and transaction, so a table created
                // inside the open transaction is still visible.
                SetAdditionalSchemaProperties(oDs, tableName, oCn, m_oCachedConnection != null ? m_oCachedConnection.DbTransaction : null);
            }

            return oQueryLog;
        }

        /// <summary>
        /// Deletes all arrays of the data provider ("Update" features)
        /// </summary>
        public void CancelUpdate()
        {
            // Ends an update session without writing anything: every stored adapter is disposed,
            // and the dictionary and DataSet are released even if a disposal throws. Calling it
            // with no open session throws.
            if (m_htDataAdapterUpdate == null || m_htDataAdapterUpdate.Count == 0 || m_dsUpdate == null)
            {
                throw new ProviderException("Cancel Update not allowed");
            }

            try
            {
                foreach (string sKey in new List<string>(m_htDataAdapterUpdate.Keys))
                {
                    SqlDataAdapter oDA = m_htDataAdapterUpdate[sKey] as SqlDataAdapter;
                    try
                    {
                        // Frees resources 
                        DisposeDataAdapter(oDA);
                    }
                    finally
                    {
                        m_htDataAdapterUpdate[sKey] = null;
                    }
                }
            }
            finally
            {
                m_htDataAdapterUpdate.Clear();
                m_htDataAdapterUpdate = null;
                ((IDisposable)m_dsUpdate).Dispose();
                m_dsUpdate = null;
            }
		}

		#endregion Query Methods

		#region RunStatement

		/// <summary>
        /// Retrieves a scalar that is the result of a selection query.
		/// </summary>
		/// <param name="sQuery" > The query to be executed</param>
		/// <returns></returns>
        public Object RunQueryScalar(string sQuery)
        {
            // Returns the first column of the first row, or null when the query returns no rows.
            // Follows the same connect, rewrite, execute, clear-parameters and disconnect sequence
            // as ExecuteQuery and maps SqlException through ThrowException.
            using (new DBTime().Define("Sql", sQuery))
            {
                Object oResult = null;
                SqlCommand oCmd = new SqlCommand();
                CConnection<SqlConnection> _oCn = null;
                CQueryLog oQueryLog = null;
                try
                {
                    // Log Start Time
                    CChrono.Start(CChrono.prefixDB);
                    // Connect
                    _oCn = Connect(ref m_oCachedConnection);
                    // Format query with params
                    oCmd.CommandText = ReplaceQueryParameters(sQuery, m_alParams);
                    // Init Command 
                    oCmd.Connection = _oCn.Connection;
                    oCmd.CommandType = CommandType.Text;
                    ConfigureCommand(oCmd);
                    if (m_oCachedConnection != null && m_oCachedConnection.DbTransaction != null)
                    {
                        oCmd.Transaction = m_oCachedConnection.DbTransaction;
                    }

                    // Set params
                    getParameters(oCmd);
                    // Set parameters, if any, if not prepare causes the provider executes sp_prepexec for each query
                    if (m_alParams.Count > 0)
                    {
                        oCmd.Prepare();
                    }
                    oQueryLog = m_bLogActive ? new CQueryLog() : null;
                    oResult = ExecuteScalar(oCmd);

                    // Log
                    LogExecuteQuery(sQuery, _oCn, oQueryLog);
                }
                catch (SqlException ex)
                {
                    LogError(sQuery, _oCn, oQueryLog, ex);
                    ThrowException(ex);
                }
                catch (Exception ex)
                {
                    LogError(sQuery, _oCn, oQueryLog, ex);
                    throw new ProviderException(ex.Message, ex);
                }
                finally
                {
                    oCmd = null;
                    if (m_alParams != null)
                    {
                        m_alParams.Clear();
                    }

                    // Disconnect
                    Disconnect(_oCn);
                    _oCn = null;

                    // Log End time
                    CChrono.Stop(CChrono.prefixDB);
                }

                return oResult;
            }
        }

        /// <summary>
        /// RunBlobQueryScalar
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="sPath"></param>
        /// <returns></returns>
        public void RunBlobQueryScalar(string sQuery, string sPath)
        {
            // Runs a query that yields one blob value and writes it to sPath through
            // CDAUtil.SaveBlobQueryScalarToFile, passing the same 804000 value the blob upload
            // methods use for their buffers.
            SqlCommand oCmd = new SqlCommand();
            CConnection<SqlConnection> _oCn = null;
            CQueryLog oQueryLog = null;
            try
            {
                // Log Start Time
                CChrono.Start(CChrono.prefixDB);
                // Connect
                _oCn = Connect(ref m_oCachedConnection);
                // Format query with params
                oCmd.CommandText = ReplaceQueryParameters(sQuery, m_alParams);
                // Init Command 
                oCmd.Connection = _oCn.Connection;
                oCmd.CommandType = CommandType.Text;
                ConfigureCommand(oCmd);
                if (m_oCachedConnection != null && m_oCachedConnection.DbTransaction != null)
                {
                    oCmd.Transaction = m_oCachedConnection.DbTransaction;
                }

                // Set params
                getParameters(oCmd);
                // Set parameters, if any, if not prepare causes the provider executes sp_prepexec for each query
                if (m_alParams.Count > 0)
                {
                    oCmd.Prepare();
                }
                oQueryLog = m_bLogActive ? new CQueryLog() : null;
                CDAUtil.SaveBlobQueryScalarToFile(oCmd, sPath, 804000);

                // Log
                LogExecuteQuery(sQuery, _oCn, oQueryLog);
            }
            catch (SqlException ex)
            {
                if (m_bLogActive && oQueryLog != null)
                {
                    LogError(sQuery, _oCn, oQueryLog, ex);
                }
                ThrowException(ex);
            }
            catch (Exception ex)
            {
                LogError(sQuery, _oCn, oQueryLog, ex);
                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                oCmd = null;
                if (m_alParams != null)
                {
                    m_alParams.Clear();
                }

                // Disconnect
                Disconnect(_oCn);
                _oCn = null;

                // Log End time
                CChrono.Stop(CChrono.prefixDB);
            }
        }

        /// <summary>
        /// Retrieves the identity value of an INSERT statement
        /// </summary>
        /// <param name="sQuery" > The INSERT query to be executed</param>
        /// <returns></returns>
        public int RunInsertIdentity(String sQuery, Prirenor.DA.AppTablesSchema.AppTableIdentity oIdentityColumn)
        {
            // The insert and SELECT SCOPE_IDENTITY() run as one batch, so the identity read is the
            // one this insert generated. A NULL or missing result (no identity column, nothing
            // inserted) returns 0; Convert.ToInt32 throws OverflowException for an identity beyond
            // the int range.
            Object oResult = RunQueryScalar(sQuery + " " + "SELECT SCOPE_IDENTITY()");

            if (oResult == null || oResult == DBNull.Value)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt32(oResult);
            }
        }

        public int RunInsertIdentity(String sQuery, Prirenor.DA.AppTablesSchema.AppTableIdentity oIdentityColumn, bool bExplicitKey)
        {
			// With an explicit key the insert is wrapped in SET IDENTITY_INSERT on the table named
			// by oIdentityColumn.Table so the caller's key value is written; since that key is
			// already known, 0 is returned.
			if (bExplicitKey)
			{
                RunQuery(string.Format(
                    "SET IDENTITY_INSERT {1} ON\n{0}\nSET IDENTITY_INSERT {1} OFF"
                    , sQuery
                    , oIdentityColumn.Table));
				return 0;
			}
        	return RunInsertIdentity(sQuery, oIdentityColumn);

        }

		/// <summary>
		/// Run a batch with declared variables (variablenames preceeded or not with @), with no output.
		/// </summary>
		/// <param name="asVariablesNames">Variables names</param>
		/// <param name="aeVariablesTypes">Variables types</param>
		/// <param name="aiVariablesLengths">Variables lengths in bytes</param>
		/// <param name="asStatements">Sentences to be run</param>
		/// <param name="abStatementInExec">Specific sentences to be run under dinamic query (ex. for alter table)</param>
		/// <returns></returns>
		public void RunStatementBlock(String[] asVariablesNames, EDataType[] aeVariablesTypes, int[] aiVariablesLengths, String[] asStatements, Boolean[] abStatementInExec)
		{
			// Names and types must both be null or both given with equal lengths, and lengths,
			// when given, must match too. Statements are required, and exec flags, when given,
			// need one entry per statement.
			if ( (asVariablesNames == null) != (aeVariablesTypes == null) ||
				asVariablesNames!=null  && (  asVariablesNames.Length != aeVariablesTypes.Length || aiVariablesLengths!=null && asVariablesNames.Length != aiVariablesLengths.Length ) )
			{
				throw new ProviderException("Inconsistence between variables names and types.");
			}
			if (asStatements == null || abStatementInExec != null && asStatements.Length != abStatementInExec.Length)
			{
				throw new ProviderException("Inconsistence between statements and EXEC statements flags.");
			}

			// Creates variables declaration
			StringBuilder oVariablesDeclaration = new StringBuilder ();
			if (asVariablesNames != null)
				for (int i=0; i<asVariablesNames.Length; i++)
				{
					// Example: name @n with a type that has a length and length 50 gives "DECLARE
					// @n <CDAUtil type name>(50)"; types without a length get no parentheses and
					// their length entry is not read.
					oVariablesDeclaration.Append ( string.Format( "DECLARE {0} {1}{2}"+CDAUtil.CRLF, asVariablesNames[i], CDAUtil.GetDBType(aeVariablesTypes[i]), CDAUtil.TypeHasLength(aeVariablesTypes[i])?"(" + aiVariablesLengths[i].ToString() + ")":"" ) );
				}

			// Creates Sentences
			StringBuilder oSentences = new StringBuilder ();
			for (int i=0; i<asStatements.Length; i++)
			{
				// A flagged statement runs as dynamic SQL with its quotes doubled: ALTER TABLE t
				// ADD c CHAR(1) DEFAULT 'x' becomes EXEC('ALTER TABLE t ADD c CHAR(1) DEFAULT
				// ''x'''). Statements are joined with CRLF and the whole batch runs through
				// RunQuery, so queued parameters apply to it as well.
				oSentences.Append ( ((abStatementInExec != null && abStatementInExec[i]) ? "EXEC(\'"+asStatements[i].Replace("'","''")+"')" : asStatements[i])+ CDAUtil.CRLF );
			}

			// Concat both parts
			string sQuery = string.Format("{0}\n{1}",oVariablesDeclaration.ToString(), oSentences.ToString());

			// Runs query
            RunQuery ( sQuery );
        }


		#region PL/TSQL Store Procedures

		/// <summary>
        /// Run PL/TSQL Store Procedure returning a DataSet
		/// </summary>
		/// <param name="sProcName">Store procedure name</param>
		/// <param name="sTableName">Result table name</param>
		public DataSet RunProc(string sProcName,string sTableName, DataSet oDs, string unusedParam)
		{
			// Runs a stored procedure and fills oDs, or a new DataSet when it is null, under
			// sTableName without schema; output parameters are not collected by this overload.
			SqlCommand oCmd=new SqlCommand();
			CConnection<SqlConnection> _oCn=null;
			SqlDataAdapter oDA=new SqlDataAdapter();
			CQueryLog oQueryLog = null;
			if(oDs == null)
			{
				oDs = new DataSet();
			}
			try
			{
                // Log Start Time
                CChrono.Start(CChrono.prefixDB);
                // Connect
                _oCn = Connect(ref m_oCachedConnection);
				// Build query
				oCmd.CommandText=sProcName;
				oCmd.Connection=_oCn.Connection;
				oCmd.CommandType=CommandType.StoredProcedure;
				ConfigureCommand(oCmd);
                if(m_oCachedConnection != null && m_oCachedConnection.DbTransaction != null)
                {
                    oCmd.Transaction = m_oCachedConnection.DbTransaction;
                }
				
				// Set params
				getParameters(oCmd);

				// Init Data Adapter
				oDA.SelectCommand=oCmd;

				// Execute
				oQueryLog = ExecuteStatement(sTableName, oDA, _oCn, oDs);
			}
			catch(Exception ex)
			{
				LogError(sProcName,_oCn,oQueryLog,ex);
				throw new ProviderException(ex.Message,ex);

			}
			finally
			{
				oCmd=null;
                DisposeDataAdapter(oDA);
				oDA=null;
				if(m_alParams!=null)
					m_alParams.Clear();
				Disconnect(_oCn);
				_oCn=null;
                CChrono.Stop(CChrono.prefixDB);
            }
			return oDs;
		}

        /// <summary>
        /// Run PL/TSQL Store Procedure returning a DataSet
        /// </summary>
        /// <param name="sProcName">Store procedure name</param>
        /// <param name="sTableName">Result table name</param>
        public DataSet RunProc(string sProcName, string sTableName, string unusedParam)
        {
            // Passes a null DataSet, so a new one is returned.
            return RunProc(sProcName, sTableName, null, null);
        }

		/// <summary>
		/// Run PL/TSQL Store Procedure NOT returning value (just execution)
		/// </summary>
		/// <param name="sProcName">Store procedure name</param>
        public void RunProc(string sProcName)
        {
            // Runs a stored procedure for its effects and then fills ldOutParams from its output,
            // input-output and return-value parameters. Every exception, SqlException included, is
            // wrapped in ProviderException here rather than mapped by ThrowException.
            using (new DBTime().Define("@ProcedureName", sProcName))
            {
                SqlCommand oCmd = new SqlCommand();
                CConnection<SqlConnection> _oCn = null;
                CQueryLog oQueryLog = null;
                try
                {
                    // Log Start Time
                    CChrono.Start(CChrono.prefixDB);
                    // Connect
                    _oCn = Connect(ref m_oCachedConnection);
                    //Build query
                    oCmd.CommandText = sProcName;
                    // Init Command
                    oCmd.Connection = _oCn.Connection;
                    oCmd.CommandType = CommandType.StoredProcedure;
                    ConfigureCommand(oCmd);
                    if (m_oCachedConnection != null && m_oCachedConnection.DbTransaction != null)
                    {
                        oCmd.Transaction = m_oCachedConnection.DbTransaction;
                    }

                    // Set params
                    getParameters(oCmd);
                    // Set parameters, if any, if not prepare causes the provider executes sp_prepexec for each query
                    if (m_alParams.Count > 0)
                    {
                        oCmd.Prepare();
                    }
                    oQueryLog = m_bLogActive ? new CQueryLog() : null;
                    // Runs the proccess
                    ExecuteNonQuery(oCmd);

                    // Log
                    LogExecuteQuery(sProcName, _oCn, oQueryLog);

                    // Gets output parameters
                    getOutputParameters(oCmd);
                }
                catch (Exception ex)
                {
                    LogError(sProcName, _oCn, oQueryLog, ex);
                    throw new ProviderException(ex.Message, ex);
                }
                finally
                {
                    oCmd = null;
                    if (m_alParams != null)
                    {
                        m_alParams.Clear();
                    }

                    // Disconnect
                    Disconnect(_oCn);
                    _oCn = null;

                    // Log End time
                    CChrono.Stop(CChrono.prefixDB);
                }
            }
        }

		#endregion PL/TSQL Store Procedures

		#endregion RunStatement

        #region Parameters
		/// <summary>
		/// Add a parameter to the Sql Query
		/// </summary>
		/// <param name="oParameter">Parameter to Add</param>
		public void AddParameter(IParameter oParameter)
		{
            // Only CSqlParameter instances are accepted; any other IParameter fails this cast with
            // InvalidCastException.
            m_alParams.Add((CSqlParameter)oParameter);
        }

		/// <summary>
		/// Add a parameter to the Sql Query
		/// </summary>
		/// <param name="sParameterName">Parameter name</param>
		/// <param name="oValue">Parameter value</param>
		public void AddParameter(string sParameterName,Object oValue)
		{
			// Chooses the SQL type from the runtime type: Int16 and Int32 become Int, Int64
			// BigInt, String VarChar sized to its length, and every other type (decimal, DateTime,
			// bool, Guid) stays VarChar with size 0. Example: AddParameter("@id", 5L) queues a
			// BigInt.
			EDataType eDataType = EDataType.VarChar; // In any other case use var char
			int iSize=0;
			if(oValue!=null)
            {
			switch (Type.GetTypeCode(oValue.GetType()))
			{
				case TypeCode.Int16:
				case TypeCode.Int32:
                        eDataType = EDataType.Int;
					break;

				case TypeCode.Int64:
                        eDataType = EDataType.BigInt;
					break;
                       
				case TypeCode.String:
                        eDataType = EDataType.VarChar;
					iSize=((String)oValue).Length;
					break;
			}
                m_alParams.Add(new CSqlParameter(sParameterName, eDataType, iSize, oValue));
			}
			else
			{
                // Null is sent as an empty VarChar string, not as DBNull; the overload with
                // bNullValue queues a real NULL.
                m_alParams.Add(new CSqlParameter(sParameterName, EDataType.VarChar, 0, ""));
			}
		}

		/// <summary>
		/// Add a parameter to Sql Query
		/// </summary>
		/// <param name="sParameterName">Parameter name</param>
		/// <param name="eDataType">Parameter type</param>
		/// <param name="iSize">Parameter size length</param>
		/// <param name="oValue">Parameter value</param>
		public void AddParameter(string sParameterName,EDataType eDataType,int iSize, Object oValue)
		{
            m_alParams.Add(new CSqlParameter(sParameterName, eDataType, iSize, oValue));
		}

		/// <summary>
		/// Add a parameter to Sql Query
		/// </summary>
		/// <param name="sParameterName">Parameter name</param>
		/// <param name="eDataType">Parameter type</param>
		/// <param name="iSize">Parameter size length</param>
		/// <param name="bNullValue">True if is a DBNull Object</param>
		/// <param name="oValue">Parameter value</param>
		public void AddParameter(string sParameterName,EDataType eDataType,int iSize,bool bNullValue, Object oValue)
		{
            // With bNullValue set, oValue is ignored and DBNull.Value is queued with the given
            // type and size.
            if (!bNullValue)
            {
                m_alParams.Add(new CSqlParameter(sParameterName, eDataType, iSize, oValue));
            }
            else
            {
                m_alParams.Add(new CSqlParameter(sParameterName, eDataType, iSize, DBNull.Value));
            }
		}

		/// <summary>
		/// Add a parameter to Sql Query
		/// </summary>
		/// <param name="sParameterName">Parameter name</param>
		/// <param name="eDataType">Parameter type</param>
		/// <param name="iSize">Parameter size length</param>
		/// <param name="oValue">Parameter value</param>
		/// <param name="eDirection">Parameter direction</param>
		public void AddParameter(string sParameterName,EDataType eDataType,int iSize,  Object oValue, EParamDirection eDirection)
		{
            m_alParams.Add(new CSqlParameter(sParameterName, eDataType, iSize, oValue, eDirection));
		}

		/// <summary>
		/// Add a parameter to Sql Query
		/// </summary>
		/// <param name="sParameterName">Parameter name</param>
		/// <param name="eDataType">Parameter type</param>
		/// <param name="iSize">Parameter size length</param>
		/// <param name="iPrecision">Parameter precision</param>
		/// <param name="iScale">Parameter scale</param>
		/// <param name="oValue">Parameter value</param>
		/// <param name="eDirection">Parameter direction</param>
		public void AddParameter(string sParameterName,EDataType eDataType,int iSize, byte iPrecision, byte iScale, Object oValue, EParamDirection eDirection)
		{
            m_alParams.Add(new CSqlParameter(sParameterName, eDataType, iSize, iPrecision, iScale, oValue, eDirection));
		}

        /// <summary>
        /// Add a parameter to a query
        /// </summary>
        /// <param name="sParameterName">Parameter name</param>
        public void AddRefCursorParameter(string sParameterName, EParamDirection eDirection)
        {
            throw new NotImplementedException();
        }

		/// <summary>
		/// Clear parameter collection
		/// </summary>
		public void ClearParameters()
		{
			// Drops queued parameters without running anything; every execution method also does
			// this in its finally.
			if(m_alParams!=null)
				m_alParams.Clear();
		}
        #endregion Parameters

        #region IParameter creation methods

        /// <summary>
        /// Create parameter object
        /// </summary>
        /// <param name="sParameterName">Parameter's name</param>
        /// <param name="eDataType">Parameter's type</param>
        /// <param name="iSize">Parameter's size length</param>
        /// <param name="oValue">Parameter's value</param>
        public IParameter CreateParameterObject(string sParameterName, EDataType eDataType, int iSize, object oValue)
		{
            // Builds a parameter without queuing it, for ProviderCommand.Parameters lists that
            // getCommands and ConvertCommandToSqlCommand later convert.
            return new CSqlParameter(sParameterName, eDataType, iSize, oValue);
		}

        /// <summary>
        /// Create parameter object
        /// </summary>
        /// <param name="sParameterName">Parameter's name</param>
        /// <param name="eDataType">Parameter's type</param>
        /// <param name="iSize">Parameter's size length</param>
        /// <param name="iPrecision">Parameter's precision</param>
        /// <param name="iScale">Parameter's scale</param>
        /// <param name="oValue">Parameter's value</param>
        /// <param name="eDirection">Parameter's direction</param>
        public IParameter CreateParameterObject(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, object oValue, EParamDirection eDirection)
		{
            return new CSqlParameter(sParameterName, eDataType, iSize, iPrecision, iScale, oValue, eDirection);
		}

        /// <summary>
        /// Create parameter object
        /// </summary>
        /// <param name="sParameterName">Parameter's name</param>
        /// <param name="eDataType">Parameter's type</param>
        /// <param name="iSize">Parameter's size length</param>
        /// <param name="iPrecision">Parameter's precision</param>
        /// <param name="iScale">Parameter's scale</param>
        /// <param name="sSourceColumn">Columna from which to obtain a value</param>
        /// <param name="bUseCurrentSourceColumnValue">Status of use current value in the source column for the query</param>
        public IParameter CreateParameterObject(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, string sSourceColumn, bool bUseCurrentSourceColumnValue)
        {
            // Creates a source-column parameter for adapter commands: its value comes from
            // sSourceColumn of each row, the current version when bUseCurrentSourceColumnValue is
            // true and the original version otherwise (see ConvertParameterToSqlParameter).
            return new CSqlParameter(sParameterName, eDataType, iSize, iPrecision, iScale, null, EParamDirection.Input, sSourceColumn, bUseCurrentSourceColumnValue);
		}
		#endregion IParameter creation methods

		#region Query Parameters
        /// <summary>
        /// Converts and add parameters in Sql syntax
        /// </summary>
        /// <param name="oCmdSql">Sql command to get the parameters</param>
        private void getParameters(SqlCommand oCmdSql)
        {
            // Adds the queued parameters to the command in queue order; getOutputParameters relies
            // on that order to pair command parameters with queued ones by index.
            IEnumerator _oEnum = m_alParams.GetEnumerator();
            while (_oEnum.MoveNext())
            {
                oCmdSql.Parameters.Add(ConvertParameterToSqlParameter((CSqlParameter)_oEnum.Current));
            }
        }

        /// <summary>
        /// Do get parameters out
        /// </summary>
        /// <param name="oCmd">Command with the parameters</param>
        private void getOutputParameters(SqlCommand oCmd)
        {
            // Rebuilds ldOutParams after execution: it is cleared first, so values from an earlier
            // call disappear, and each output-like command parameter is stored under its queued
            // parameter's OriginalName. Two such parameters with the same OriginalName make
            // Dictionary.Add throw.
            if(m_ldOutParams==null)
            {
                m_ldOutParams=new Dictionary<string, object>(); 
            }
            m_ldOutParams.Clear();
            for (int i = 0; i < oCmd.Parameters.Count; i++)
            {
                if (oCmd.Parameters[i].Direction == ParameterDirection.Output || oCmd.Parameters[i].Direction == ParameterDirection.InputOutput || oCmd.Parameters[i].Direction == ParameterDirection.ReturnValue)
                {
                    // Index i matches because command parameter i came from m_alParams[i]; table
                    // parameters added afterwards by RunCustomTypesProc are inputs and fail the
                    // direction test above.
                    CSqlParameter oMyParam = (CSqlParameter)m_alParams[i];
                    m_ldOutParams.Add(oMyParam.OriginalName, oCmd.Parameters[i].Value);
                }
            }
        }

        /// <summary>
        /// Convert Parameter from IParameter to a sql acceptable value
        /// </summary>
        /// <param name="oP">IParameter to convert</param>
        private SqlParameter ConvertParameterToSqlParameter(CSqlParameter oP)
        {
            // With Unicode support, VarChar is sent as NVarChar. Sizes above 4000 are sent as
            // nvarchar(max) because nvarchar(n) allows at most 4000 characters. Size 100 gives
            // NVarChar(100); size 5000 gives NVarChar(max).
            SqlDbType eDbType = (oP.DataType == SqlDbType.VarChar && UnicodeSupportEnabled) ? SqlDbType.NVarChar : oP.DataType;
            var iSize = oP.Size;
            if (UnicodeSupportEnabled && eDbType == SqlDbType.NVarChar && oP.Size > 4000)
            {
                iSize = -1;
            }

            // String to compare
            if (oP.DataType == SqlDbType.DateTime && !(oP.Value is DBNull) && oP.Value != null)
            {
                // Dates outside the SqlDateTime range are clamped to its MinValue or MaxValue so
                // SqlClient accepts them; the clamp writes back into the queued parameter's Value.
                DateTime dtValue = (DateTime)oP.Value;

                // Var that will be compare with the other parameters
                System.Data.SqlTypes.SqlDateTime sysDateVarTemp = System.Data.SqlTypes.SqlDateTime.MinValue;

                //Validation the date just accepts the min value date
                if (dtValue.CompareTo(sysDateVarTemp.Value) < 0)
                {
                    oP.Value = System.Data.SqlTypes.SqlDateTime.MinValue.Value;

                }
                else
                {
                    dtValue = (DateTime)oP.Value;
                    sysDateVarTemp = System.Data.SqlTypes.SqlDateTime.MaxValue;
                    if (dtValue.CompareTo(sysDateVarTemp.Value) > 0)
                    {
                        oP.Value = System.Data.SqlTypes.SqlDateTime.MaxValue.Value;

                    }
                }
            }

            // A size of -1 here is the nvarchar(max) case chosen above.
            SqlParameter oParam = new SqlParameter(oP.ParameterName, eDbType, iSize);
            oParam.Value = oP.Value;
            oParam.Direction = (ParameterDirection)oP.Direction;
            oParam.Precision = oP.Precision;
            oParam.Scale = oP.Scale;
            oParam.SourceColumn = oP.SourceColumn;
            // Unless the parameter asks for current values it reads the row's Original version, so
            // generated update and delete commands match rows on the values as loaded.
            oParam.SourceVersion = oP.UseCurrentSourceColumnValue ? DataRowVersion.Current : DataRowVersion.Original;
            oParam.TypeName = oP.SqlType;

            // Structured (table-valued) parameters need the user-defined type name, which replaces
            // the SqlType name assigned just above.
            if (eDbType == SqlDbType.Structured)
            {
                oParam.TypeName = oP.TypeName;
            }
            return oParam;
        }


		#endregion Query Parameters

		#region Other

		/// <summary>
		/// Do get commands
		/// </summary>
        /// <param name="oDA">Sql data adapter</param>
        /// <param name="oConnection">Sql connection</param>
        /// <param name="oAdapter">Provider Data adapter </param>
		private void getCommands(SqlDataAdapter oDA,CConnection<SqlConnection> oConnection,ProviderAdapter oAdapter)
		{
			// Copies over only the commands oAdapter defines; a missing one leaves whatever the
			// SqlDataAdapter already had, such as the select stored by RunQueryForUpdate.
			if(oAdapter.SelectCommand!=null) oDA.SelectCommand=ConvertCommandToSqlCommand(oAdapter.SelectCommand, oConnection);
			if(oAdapter.UpdateCommand!=null) oDA.UpdateCommand=ConvertCommandToSqlCommand(oAdapter.UpdateCommand, oConnection);
			if(oAdapter.InsertCommand!=null) oDA.InsertCommand=ConvertCommandToSqlCommand(oAdapter.InsertCommand, oConnection);
			if(oAdapter.DeleteCommand!=null) oDA.DeleteCommand=ConvertCommandToSqlCommand(oAdapter.DeleteCommand, oConnection);
		}

        /// <summary>
        /// Do convert command to Sql command
        /// </summary>
        /// <param name="oProviderCommand">Provider Command</param>
        /// <param name="oConnection">Sql connection</param>
        private SqlCommand ConvertCommandToSqlCommand(ProviderCommand oProviderCommand, CConnection<SqlConnection> oConnection)
        {
            // Converts one provider command into a text SqlCommand on the given connection,
            // rewriting its '?' placeholders from its own parameter list and attaching the
            // thread's transaction when one is open.
            SqlCommand oSqlCommand = new SqlCommand();
            oSqlCommand.CommandType = CommandType.Text;
            oSqlCommand.CommandText = ReplaceQueryParameters(oProviderCommand.CommandText, oProviderCommand.Parameters);
            oSqlCommand.Connection = oConnection.Connection;
            // Connection.Transaction is from other class, It has to create from transaction by sqlcommand
            if (m_oCachedConnection != null && m_oCachedConnection.DbTransaction != null)
            {
                oSqlCommand.Transaction = m_oCachedConnection.DbTransaction;
            }
            foreach(IParameter oParam in oProviderCommand.Parameters)
            {
                oSqlCommand.Parameters.Add(ConvertParameterToSqlParameter((CSqlParameter)oParam));
            }
            return oSqlCommand;
        }
        
        /// <summary>
        /// Retrieves the compatible ADO.NET Schema collection object
        /// </summary>
        /// <returns>DataTable with the foreign keys defined in the SQL Server database</returns>
        public DataTable GetForeignKeysSchema()
        {
            // Retrieve Names
            DataTable result;
            try
            {
                // Each schema method reads a fixed view with RunQuery; any failure is rethrown as
                // a plain Exception whose message names the view.
                const string sTableName = "FKeys";
                const string sQueryRetrieveDBSchemes = "SELECT * FROM vwBA_Sync_AllFKeys";
                result = RunQuery(sQueryRetrieveDBSchemes, sTableName).Tables[sTableName];
            }
            catch (Exception ex)
            {
                throw new Exception("View vwBA_Sync_AllFKeys doesn't exists. " + ex.Message, ex);
            }
            return result;
        }

        /// <summary>
        /// Retrieves the compatible ADO.NET Schema collection object
        /// </summary>
        /// <returns>DataTable with the columns defined in the SQL Server database</returns>
        public DataTable GetColumnsSchema()
        {
            DataTable result;
            try
            {
                const string sTableName = "Columns";
                const string sQueryRetrieveDBSchemes = "SELECT * FROM vwBA_Sync_AllColumns";
                result = RunQuery(sQueryRetrieveDBSchemes, sTableName).Tables[sTableName];
            }
            catch (Exception ex)
            {
                throw new Exception("View vwBA_Sync_AllColumns doesn't exists. " + ex.Message, ex);

            }
            return result;
        }
        
        /// <summary>
        /// Retrieves the compatible ADO.NET Schema collection object
        /// </summary>
        /// <returns>DataTable with the primary keys defined in the SQL Server database</returns>
        public DataTable GetPrimaryKeysSchema()
        {
            DataTable result;
            try
            {
                const string sTableName = "PKeys";
                const string sQueryRetrieveDBSchemes = "SELECT * FROM vwBA_Sync_AllPKeys";
                result = RunQuery(sQueryRetrieveDBSchemes, sTableName).Tables[sTableName];
            }
            catch (Exception ex)
            {
                throw new Exception("View vwBA_Sync_AllPKeys doesn't exists. " + ex.Message, ex);

            }
            return result;
        }

		#endregion Other

		#region Connect-Disconnect

        /// <summary>
        /// Connects to database
        /// </summary>
        private CConnection<SqlConnection> Connect(ref CCachedConnection<SqlConnection, SqlTransaction> oCachedConnection)
        {
            // Returns an open connection: this instance's cached one, else the one registered for
            // this thread and configuration (stored into the ref argument), else a new
            // SqlConnection opened under the connection retry policy. A cached connection found
            // closed is dropped and replaced by a new, uncached one. Also recreates the parameter
            // list if needed and, with info-message capture on, subscribes to InfoMessage.
            CConnection<SqlConnection> _oCn = null;
            if (oCachedConnection == null)
            {
                oCachedConnection = m_oConnectionsCache.GetCurrentThreadConnection(m_oDatabaseConfiguration);
            }

            // Verify if the connection for the sql data provider object there's been closed
            if (oCachedConnection != null)
            {
                // Any state other than Closed counts as usable here.
                if (oCachedConnection.DbConnection.Connection.State != ConnectionState.Closed)
                {
                    _oCn = oCachedConnection.DbConnection;
                }
                else
                {
                    _oCn = null;
                    // Clearing the ref argument makes this call's connection uncached, so
                    // Disconnect will close it.
                    oCachedConnection = null;
                }
            }

            // If the connection is closed the provider will create the connection
            if (_oCn == null)
            {
                // Creates the connection object to database
                SqlConnection _oSqlCn = null;

                // The configuration's connection string wins; the string composed from the four
                // properties is used only when it is empty.
                if (!string.IsNullOrEmpty(ConnectionString))
                {
                    _oSqlCn = new SqlConnection(ConnectionString);
                }
                else
                {
                    // Adjust the ip configuration and parts relating
                    string sConnectionString = String.Format(
                        "Server={0};User ID={1};Password={2};Database={3};",
                        m_sServer, m_sUsername, m_sPassword, m_sDatabase
                        );

                    _oSqlCn = new SqlConnection(sConnectionString);
                }
                _oCn = new CConnection<SqlConnection>(_oSqlCn);

                // Opens connection
                s_connRetry("Connect2", () => {
                    _oCn.Connection.Open();
                });
            }

            // Dispose nulls the list, so recreating it here lets a disposed instance run queries
            // again.
            if (m_alParams == null)
            {
                m_alParams = new List<IParameter>();
            }

            // Disconnect removes the same handler; delegates built from the same instance and
            // method compare equal, so the pair leaves no subscription behind.
            if (m_bEnabledMessageInfo == true)
            {
                _oCn.Connection.InfoMessage += new SqlInfoMessageEventHandler(oCn_InfoMessage);
            }

            return _oCn;
        }

        /// <summary>
        /// Returns the input unchanged.
        /// </summary>
        public string GetConnectionStringAdapted(string sOrigConnectionString)
        {
            return sOrigConnectionString;
        }

        /// <summary>
        /// Disconnects database
        /// </summary>
        /// <param name="oCn">Object with the sql connection data</param>
        private void Disconnect(CConnection<SqlConnection> oCn)
        {
            // Counterpart of Connect. An uncached connection is closed and disposed so it returns
            // to the ADO.NET pool. A cached one stays open for its transaction or reuse scope and
            // only this instance's reference is dropped, unless m_bUseInternalPreCreatedConnection
            // pins it for the helper built by SetAdditionalSchemaProperties.
            if (m_bEnabledMessageInfo == true && oCn != null)
            {
                oCn.Connection.InfoMessage -= new SqlInfoMessageEventHandler(oCn_InfoMessage);
            }

            if (m_oCachedConnection == null)
            {
                if (oCn != null)
                {
                    // --- Make this possible the pooling
                    if (oCn.Connection.State != ConnectionState.Closed)
                    {
                        oCn.Connection.Close();
                    }
                    oCn.Connection.Dispose();
                    oCn.Dispose();
                    oCn = null;
                }
            }
            else
            {
                if (!m_bUseInternalPreCreatedConnection)
                {
                    m_oCachedConnection = null;
                }
            }
        }

        #endregion Connect-Disconnect

        #region Transaction Support
        /// <summary>
        /// Begins a transaction
        /// </summary>
        public void BeginTransaction()
        {
            // Public entry; the Update methods call the private overload directly and remember
            // whether they started the transaction themselves.
            BeginTransaction(false);
        }

        /// <summary>
        /// Makes sure the thread has a registered, open connection for this configuration and
        /// starts a ReadCommitted transaction on it when none exists. If the thread already has
        /// one, that transaction is kept, so nested BeginTransaction calls join the outer one and a
        /// single Commit ends it.
        /// </summary>
        private void BeginTransaction(bool bIsPrivateTransaction)
        {
            CQueryLog oQueryLog = null;
            SqlTransaction _oTrans;
            CCachedConnection<SqlConnection, SqlTransaction> _oCachedConnection = null;

            try
            {
                oQueryLog = m_bLogActive ? new CQueryLog() : null;
                
                // Log Start Time
                CChrono.Start(CChrono.prefixDB);

                // Locks this instance while the connection is registered and the transaction
                // stored on it.
                lock (this)
                {
                    _oCachedConnection = RegisterConnectionInCache();

                    if (_oCachedConnection.DbTransaction == null)
                    {
                        _oTrans = null;
                        using (DBTime _event = new DBTime("BeginTransaction"))
                        {
                            // Begins under the query retry policy; the transaction's hash code is
                            // recorded as TID on the timing event and appears again on commit and
                            // rollback events.
                            s_queryRetry("BeginTransaction", () => {
                                // Begins a transaction w/ ReadCommitted isolation level
                                _oTrans = _oCachedConnection.DbConnection.Connection.BeginTransaction(IsolationLevel.ReadCommitted);
                            });

                            _event.Define("TID", _oTrans.GetHashCode().ToString());
                        }

                        // Stores generated transaction object for posterior access
                        _oCachedConnection.DbTransaction = _oTrans;
                    }
                }

                // Log End Time
                CChrono.Stop(CChrono.prefixDB);
                if (m_bLogActive)
                {
                    CDALogUtil.LogBeginTransaction(_oCachedConnection.DbConnection.TransactionQueriesLog, oQueryLog);
                }
            }
            catch (Exception ex)
            {
                if (m_bLogActive && oQueryLog != null && _oCachedConnection != null)
                {
                    CDALogUtil.LogBeginTransactionError(_oCachedConnection.DbConnection.TransactionQueriesLog, oQueryLog, ex);
                }
                throw new ProviderException(ex.Message,ex);
            }
        }

        /// <summary>
        /// Starts a reused connection for the current thread
        /// </summary>
        public void StartReusedConnection()
        {
            // Marks the thread's connection for this configuration as reused so it stays open
            // across provider calls without a transaction. Calls nest: a per-thread counter
            // records them, and EndReusedConnection closes the connection only when the count
            // returns to zero.
            CQueryLog oQueryLog = null;
            CCachedConnection<SqlConnection, SqlTransaction> _oCachedConnection = null;

            CDAUtil.EnsureNotInAppWeb();

            try
            {
                oQueryLog = m_bLogActive ? new CQueryLog() : null;
                
                // Log Start Time
                CChrono.Start(CChrono.prefixDB);

                lock (this)
                {
                    _oCachedConnection = RegisterConnectionInCache();

                    // reuseCounter is static and shared by all threads, so it is locked; the key
                    // is the current thread's hash code.
                    lock (reuseCounter)
                    {
                    // Counts the reuses of the current thread
                    if (!reuseCounter.ContainsKey(System.Threading.Thread.CurrentThread.GetHashCode()))
                    {
                        reuseCounter.Add(System.Threading.Thread.CurrentThread.GetHashCode(), 0);
                    }

                    reuseCounter[System.Threading.Thread.CurrentThread.GetHashCode()] += 1;
                    }
                    // With IsConnReused set, Commit and Rollback keep the connection open after
                    // ending a transaction.
                    _oCachedConnection.IsConnReused = true;
                }

                // Log End Time
                CChrono.Stop(CChrono.prefixDB);
                if (m_bLogActive)
                {
                    CDALogUtil.LogStartReusedConnection(_oCachedConnection.DbConnection.TransactionQueriesLog, oQueryLog);
                }
            }
            catch (Exception ex)
            {
                if (m_bLogActive && oQueryLog != null && _oCachedConnection != null)
                {
                    CDALogUtil.LogStartReusedConnectionError(_oCachedConnection.DbConnection.TransactionQueriesLog, oQueryLog, ex);
                }
                throw new ProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns the connection this instance or thread already holds for the configuration, or
        /// opens and registers a new one with no transaction. A registered connection found closed
        /// is unregistered first, so on success the caller gets an open, registered connection.
        /// </summary>
        private CCachedConnection<SqlConnection, SqlTransaction> RegisterConnectionInCache()
        {
            CCachedConnection<SqlConnection, SqlTransaction> _oCachedConnection = 
                m_oCachedConnection ?? m_oConnectionsCache.GetCurrentThreadConnection(m_oDatabaseConfiguration);

            // Verify if the connection for the sql data provider object there's been closed
            if (_oCachedConnection != null)
            {
                if (_oCachedConnection.DbConnection.Connection.State == ConnectionState.Closed)
                {
                    m_oConnectionsCache.UnregisterCurrentThreadConnection(m_oDatabaseConfiguration);
                    _oCachedConnection = null;
                }
            }

            // Register connection if not registered
            if (_oCachedConnection == null)
            {
                // Connect and begins transaction
                CConnection<SqlConnection> _oCn = Connect(ref _oCachedConnection);
                // With nothing registered for the thread, Connect has opened a new connection, and
                // this registration makes it the thread's cached one.
                _oCachedConnection = m_oConnectionsCache.RegisterCurrentThreadConnection(
                    m_oDatabaseConfiguration, _oCn, null);
            }

            return _oCachedConnection;
        }

        /// <summary>
        /// Commit transactions
        /// </summary>
        public void Commit()
        {
            Commit(false);
        }

        private void Commit(bool bIsPrivateTransaction)
        {
            try
            {
                // Log Start Time
                CChrono.Start(CChrono.prefixDB);
                // Commit passes true for bEnsureNotClosedConn, so committing on a connection that
                // has been closed throws instead of quietly dropping the transaction.
                UnregisterConnectionFromCache(true, false, false, "Commit", true);
                
                // Log End Time
                CChrono.Stop(CChrono.prefixDB);
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// RollBacks transactions
        /// </summary>
        public void Rollback(bool throwOnError = true)
        {
            // With throwOnError false a missing connection is ignored, but a connection without a
            // transaction still throws.
            Rollback(false, throwOnError);
        }

        private void Rollback(bool bIsPrivateTransaction, bool throwOnError)
        {
            try
            {
                // Log Start Time
                CChrono.Start(CChrono.prefixDB);
                // Rollback passes false for bEnsureNotClosedConn, so on a closed connection it
                // just forgets the transaction.
                UnregisterConnectionFromCache(false, true, false, "Rollback", false, throwOnError);
                
                // Log End Time
                CChrono.Stop(CChrono.prefixDB);
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message, ex);
            }
        }
        // Contador de hilos con duplicado de conexión
        private static Dictionary<int, int> reuseCounter = new Dictionary<int, int>();

        /// <summary>
        /// Ends reused connection, if this connection was marked in TransactionBegan, it's needed to Commit/Rollback before calling this method.
        /// </summary>
        public void EndReusedConnection()
        {
            // Ends one StartReusedConnection level. Example: two Start calls set the count to 2;
            // the first End lowers it to 1 and keeps the connection, the second lowers it to 0 and
            // unregisters it. An End with no matching Start takes the count to -1, unregisters
            // nothing and removes the entry.
            CDAUtil.EnsureNotInAppWeb();

            try
            {
                // Log Start Time
                CChrono.Start(CChrono.prefixDB);

                lock (reuseCounter)
                {
                // Counts the reuses of the current thread
                if (!reuseCounter.ContainsKey(System.Threading.Thread.CurrentThread.GetHashCode()))
                {
                    reuseCounter.Add(System.Threading.Thread.CurrentThread.GetHashCode(), 0);
                }

                reuseCounter[System.Threading.Thread.CurrentThread.GetHashCode()] -= 1;
                if (reuseCounter[System.Threading.Thread.CurrentThread.GetHashCode()] == 0)
                {
                    // If a transaction is still open the connection stays open and only
                    // IsConnReused is reset; the later Commit or Rollback then closes it.
                    UnregisterConnectionFromCache(false, false, true, "EndReusedConnection", false);
                }

                if (reuseCounter[System.Threading.Thread.CurrentThread.GetHashCode()] <= 0)
                {
                    reuseCounter.Remove(System.Threading.Thread.CurrentThread.GetHashCode());
                }
                }
                
                // Log End Time
                CChrono.Stop(CChrono.prefixDB);
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message, ex);
            }
		}

        /// <summary>
        /// Ends conexion only if is necessary (in progress connection or 
        /// connection with transaction) and ends the reused
        /// </summary>
        public void ForceCloseConnection()
        {
            // Disposes any pending transaction without committing or rolling it back, then closes,
            // disposes and unregisters the connection as the condition below allows. Returns
            // quietly when neither this instance nor the thread holds a connection.
            try
            {
                CCachedConnection<SqlConnection, SqlTransaction> cachedConnection =
                    m_oCachedConnection ?? m_oConnectionsCache.GetCurrentThreadConnection(m_oDatabaseConfiguration);

                if (cachedConnection == null)
                {
                    return;
                }

                bool bClosed = cachedConnection.DbConnection.Connection.State == ConnectionState.Closed;

                if (cachedConnection.DbTransaction != null)
                {
                    cachedConnection.DbTransaction.Dispose();
                    cachedConnection.DbTransaction = null;
                }

                //We don't close the connection in case that the connection has been reused previously
                if (!cachedConnection.IsConnReused || cachedConnection.DbTransaction == null)
                {
                    if (!bClosed)
                    {
                        cachedConnection.DbConnection.Connection.Close();
                    }
                    cachedConnection.DbConnection.Connection.Dispose();
                    cachedConnection.DbConnection = null;
                    m_oConnectionsCache.UnregisterCurrentThreadConnection(m_oDatabaseConfiguration);
                    m_oCachedConnection = null;
                    cachedConnection.IsConnReused = false;
                }
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Common end of Commit, Rollback and EndReusedConnection. After validation it commits or
        /// rolls back on an open connection and disposes the transaction, then closes and
        /// unregisters the connection when a transaction ends on a non-reused connection or reuse
        /// ends with no transaction left. A commit failure is held and rethrown after that cleanup;
        /// rollback failures are only logged.
        /// </summary>
        private void UnregisterConnectionFromCache(bool bCommit, bool bRollback, bool bEndReuse, string sOperationName, bool bEnsureNotClosedConn, bool throwOnError = true)
        {
            CQueryLog oQueryLog = m_bLogActive ? new CQueryLog() : null;

            bool bEndTransaction = bCommit | bRollback;
            CCachedConnection<SqlConnection, SqlTransaction> _oCachedConnection = 
                ValidateUnregisterConnectionFromCacheAndReturnConnection(bCommit, bRollback, bEndReuse, sOperationName, bEndTransaction, throwOnError);

            if (_oCachedConnection == null)
                return;

            bool bClosed = _oCachedConnection.DbConnection.Connection.State == ConnectionState.Closed;
            Exception oCommitError = null;

            if (bEndTransaction)
            {
                //Closing and committing or rollbacking a transaction
                //I cannot make a polymorphism call because in that way I lose de "using" instruction

                if (!bClosed)
                {
                    try
                    {
                        if (bCommit)
                        {
                            using (new DBTime("CommitTransaction")["TID", _oCachedConnection.DbTransaction.GetHashCode().ToString()])
                            {
                                s_queryRetry("Commit", () => {
                                    _oCachedConnection.DbTransaction.Commit();
                                });
                            }

                            if (m_bLogActive)
                            {
                                CDALogUtil.LogCommit(oQueryLog, _oCachedConnection.DbConnection.TransactionQueriesLog);
                            }
                        }

                        if (bRollback)
                        {
                            using (new DBTime("RollbackTransaction")["TID", _oCachedConnection.DbTransaction.GetHashCode().ToString()])
                            {
                                s_queryRetry("Rollback", () => {
                                    _oCachedConnection.DbTransaction.Rollback();
                                });
                            }

                            if (m_bLogActive)
                            {
                                CDALogUtil.LogRollback(oQueryLog, _oCachedConnection.DbConnection.TransactionQueriesLog);
                            }
                        }

                        _oCachedConnection.DbTransaction.Dispose();
                    }
                    catch (Exception ex)
                    {
                        // Only a commit failure is kept for rethrowing; either failure is logged
                        // when DA logging is on.
                        if (bCommit)
                        {
                            oCommitError = ex;
                        }

                        if (bCommit && m_bLogActive)
                        {
                            CDALogUtil.LogCommitError(oQueryLog, _oCachedConnection.DbConnection.TransactionQueriesLog, ex);                            
                        }
                        
                        if (bRollback && m_bLogActive)
                        {
                            CDALogUtil.LogRollbackError(oQueryLog, _oCachedConnection.DbConnection.TransactionQueriesLog, ex);
                        }
                    }
                    finally
                    {
                        // The transaction is cleared whether the commit or rollback worked, so a
                        // failed one is not attempted again by a later call.
                        _oCachedConnection.DbTransaction = null;
                    }

                }
                else
                {
                    _oCachedConnection.DbTransaction = null;

                    if (bEnsureNotClosedConn)
                    {
                        throw new ProviderException(string.Format(
                            "{0} not Allowed - Connection is closed", sOperationName));
                    }
                }
            }

            if (bEndReuse)
            {
                if (m_bLogActive)
                {
                    CDALogUtil.LogEndReusedConnection(oQueryLog, _oCachedConnection.DbConnection.TransactionQueriesLog);
                }
            }

            // Example: Commit on a reused connection ends the transaction but leaves the
            // connection open for the reuse scope; EndReusedConnection with no transaction closes
            // it.
            if ((bEndTransaction && !_oCachedConnection.IsConnReused) || (bEndReuse && _oCachedConnection.DbTransaction == null))
            {
                if (!bClosed)
                {
                    _oCachedConnection.DbConnection.Connection.Close();
                }

                _oCachedConnection.DbConnection.Connection.Dispose();
                _oCachedConnection.DbConnection = null;
                m_oConnectionsCache.UnregisterCurrentThreadConnection(m_oDatabaseConfiguration);
                m_oCachedConnection = null;
            }

            if (bEndReuse)
            {
                _oCachedConnection.IsConnReused = false;
            }

            if (oCommitError != null)
            {
                // Capture keeps the commit failure's original stack trace when it is rethrown;
                // Commit then wraps it in ProviderException.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(oCommitError).Throw();
            }
        }

        /// <summary>
        /// Rejects commit together with rollback and ending a transaction together with ending
        /// reuse. A missing connection throws or returns null depending on throwOnError; a missing
        /// transaction for commit or rollback, or ending reuse on a connection not marked reused,
        /// throws in both modes.
        /// </summary>
        private CCachedConnection<SqlConnection, SqlTransaction> ValidateUnregisterConnectionFromCacheAndReturnConnection(bool bCommit, bool bRollback, bool bEndReuse, string sOperationName, bool _bEndTransaction, bool throwOnError = true)
        {
            if ((bCommit && bRollback))
            {
                throw new ProviderException("Cannot commit and rollback a transaction simultaneously.");
            }

            if (bEndReuse && _bEndTransaction)
            {
                throw new ProviderException("Cannot end transaction and end reused connection simultaneously.");
            }

            CCachedConnection<SqlConnection, SqlTransaction> _oCachedConnection =
                m_oCachedConnection ?? m_oConnectionsCache.GetCurrentThreadConnection(m_oDatabaseConfiguration);

            if (_oCachedConnection == null || _oCachedConnection.DbConnection == null)
            {
                if (throwOnError)
                {
                    throw new ProviderException(string.Format(
                        "{0} not Allowed - Connection not found", sOperationName));
                }
                return null;
            }

            if (_bEndTransaction && _oCachedConnection.DbTransaction == null)
            {
                throw new ProviderException(string.Format(
                    "{0} not Allowed - Transaction not found", sOperationName));
            }


            if (bEndReuse && !_oCachedConnection.IsConnReused)
            {
                throw new ProviderException(string.Format(
                    "{0} not Allowed - There is no reused connection registered", sOperationName));
            }
            return _oCachedConnection;
        }

        private void LoadDbPropsFromConnString()
        {
            m_sUsername = m_oDatabaseConfiguration.Username;
            m_sPassword = m_oDatabaseConfiguration.Password;
            m_sDatabase = m_oDatabaseConfiguration.Database;
            m_sServer = m_oDatabaseConfiguration.Server;
        }

        public void LoadDbPropsFromConnString(string sConnectionString, out string sUsername, out string sPassword, out string sDatabase, out string sServer)
        {
            LoadDbPropsFromConnStringInternal(sConnectionString, out sUsername, out sPassword, out sDatabase, out sServer);
        }

        private static void LoadDbPropsFromConnStringInternal(string sConnectionString, out string sUsername, out string sPassword, out string sDatabase, out string sServer)
        {
            // The generic DbConnectionStringBuilder matches keys case-insensitively but knows no
            // SqlClient synonyms, so only "User ID", "Password", "Initial Catalog" and "Data
            // Source" are read; a string written with "Server=" or "Database=" yields empty
            // values. Missing keys also give empty strings.
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = sConnectionString;

            sUsername = builder.ContainsKey("User ID") ? builder["User ID"].ToString() : string.Empty;
            sPassword = builder.ContainsKey("Password") ? builder["Password"].ToString() : string.Empty;
            sDatabase = builder.ContainsKey("Initial Catalog") ? builder["Initial Catalog"].ToString() : string.Empty;
            sServer = builder.ContainsKey("Data Source") ? builder["Data Source"].ToString() : string.Empty;
        }

        #endregion Transaction Support

        #region Utility
        private static ArrayList DataTypesNames
        {
            get { return _dataTypesNames.Value; }
        }

        /// <summary>
        /// Built on first access and shared by all instances.
        /// </summary>
        private static readonly LazyThreadSafe<ArrayList> _dataTypesNames = new LazyThreadSafe<ArrayList>(LoadDataTypesNames);
        
        private static ArrayList LoadDataTypesNames()
        {
            Array enums = Enum.GetValues(typeof(EDataType));
            // The list is sized by the last value Enum.GetValues returns plus one and indexed by
            // the EDataType number; members not assigned below stay null.
            ArrayList dataTypesNames = new ArrayList(new object[Convert.ToInt32(enums.GetValue(enums.Length - 1)) + 1]);
            // Char and NChar share NCHAR, and VarChar and NVarChar share NVARCHAR, which matters
            // for the reverse lookup in GetProviderType.
            dataTypesNames[(int)EDataType.Char] = "NCHAR";
            dataTypesNames[(int)EDataType.VarChar] = "NVARCHAR";
            dataTypesNames[(int)EDataType.Text] = "TEXT";
            dataTypesNames[(int)EDataType.TinyInt] = "TINYINT";
            dataTypesNames[(int)EDataType.SmallInt] = "SMALLINT";
            dataTypesNames[(int)EDataType.Int] = "INT";
            dataTypesNames[(int)EDataType.BigInt] = "BIGINT";
            dataTypesNames[(int)EDataType.Decimal] = "DECIMAL";
            dataTypesNames[(int)EDataType.Numeric] = "NUMERIC";
            dataTypesNames[(int)EDataType.Float] = "FLOAT";
            dataTypesNames[(int)EDataType.Real] = "REAL";
            dataTypesNames[(int)EDataType.DateTime] = "DATETIME";
            dataTypesNames[(int)EDataType.SmallDateTime] = "SMALLDATETIME";
            dataTypesNames[(int)EDataType.Boolean] = "BIT";
            dataTypesNames[(int)EDataType.Money] = "MONEY";
            dataTypesNames[(int)EDataType.Binary] = "BINARY";
            dataTypesNames[(int)EDataType.VarBinary] = "VARBINARY";
            dataTypesNames[(int)EDataType.Image] = "IMAGE";
			dataTypesNames[(int)EDataType.Guid] = "UNIQUEIDENTIFIER";
			dataTypesNames[(int)EDataType.NChar] = "NCHAR";
			dataTypesNames[(int)EDataType.NVarChar] = "NVARCHAR";
			dataTypesNames[(int)EDataType.NText] = "NTEXT";
            return dataTypesNames;
        }

        /// <summary>
        /// Implement CDAUtil.GetDBType for this provider
        /// </summary>
        /// <param name="eType">Prirenor data type</param>
        /// <returns>Database type in string format to be used in sentences generation</returns>
        public string GetDBType(EDataType eType)
        {
            // Looks up the SQL type name by enum number; a member without a name in
            // LoadDataTypesNames throws ProviderException.
            string sDataType=(string)DataTypesNames[Convert.ToInt32(eType)];
            if(sDataType==null)
                throw new ProviderException("DataProvider - Unknown data type.");
            return sDataType;
        }

		/// <summary>
		/// Implement CDAUtil.ObjectToEnum for this provider 
		/// </summary>
		/// <param name="sDbType">String with database type, this string is case-insensitive</param>
		/// <returns>An EDataType proper the database type passed</returns>
        public EDataType GetProviderType(string sDbType, object iCharMaxLength, object iNumPrecision, object iNumScale)
        {
            // Reverse lookup: the index of the upper-cased name's first occurrence in the list.
            // Because NCHAR and NVARCHAR each appear twice, they resolve to the lower-numbered of
            // their two members. Length, precision and scale take no part.
            int iType = DataTypesNames.IndexOf(sDbType.ToUpper());
            object oEnumData = CDAUtil.ObjectToEnum(typeof(EDataType), iType);

			if (oEnumData!=null)
				return (EDataType) (oEnumData);

			throw new ProviderException("DataProvider - Unknown data type.");

		}

        /// <summary>
        /// Corrects a value to be used in a Sql Query
        /// </summary>
        /// <param name="oValue">Object with the value</param>
        /// <returns>The value formated in string</returns>
        public string GetQuotedValue(Object oValue)
        {
            // Formats a value as a SQL literal by its type name without the "System." prefix.
            // Example: "O'Neil" becomes 'O''Neil', true becomes 1, 2.5m becomes 2.5 in invariant
            // culture. DateTime uses ToString in the current culture, null and DBNull give NULL,
            // and unlisted types throw.
            if (oValue != DBNull.Value && oValue != null)
            {
                string strReturn;
                switch (oValue.GetType().ToString().Replace("System.", ""))
                {
                    case "Char":
                    case "String":
                        strReturn = oValue.ToString().Replace("'", "''");
                        return "'" + strReturn + "'";

                    case "DateTime":
                        return "'" + oValue.ToString() + "'";

                    case "Boolean":
                        if (Boolean.Parse(oValue.ToString()) == false)
                            return "0";
                        return "1";

                    case "Byte":
                    case "Int16":
                    case "Int32":
                    case "Int64":
                    case "Float":
                    case "Double":
                    case "Decimal":
                        return Convert.ToString(oValue, CultureInfo.InvariantCulture);

                    case "DBNull":
                    case "Empty":
                        return "NULL";

                    default:
                        throw new Exception("CVisionDA - Data type not supported, use only primite types.");
                }
            }
            else
            {
                return "NULL";
            }
        }

        /// <summary>
        /// Corrects a value to be used in a Sql Query referent to insertion query
        /// </summary>
        /// <param name="oValue">Object with the value</param>
        /// <returns>The value formated in string</returns>
        public string GetInsertValue(Object oValue)
        {
            // Like GetQuotedValue, but empty strings and DateTime.MinValue become NULL, and
            // numbers are written with ToString in the current culture.
            if (oValue != System.DBNull.Value && oValue != null)
            {
                string m_strValue = oValue.ToString();
                switch (oValue.GetType().ToString().Replace("System.", ""))
                {
                    case "Char":
                    case "String":
                        if (m_strValue.Length <= 0)
                        {
                            return "NULL";
                        }
                        else
                        {
                            return "'" + m_strValue.Replace("'", "''") + "'";
                        }

                    case "DateTime":
                        DateTime m_DateVal = (DateTime)oValue;
                        if (m_DateVal != DateTime.MinValue)
                        {
                            return "'" + m_DateVal.ToString() + "'";
                        }
                        else
                        {
                            return "NULL";
                        }

                    case "Boolean":
                        if (Boolean.Parse(m_strValue) == false)
                            return "0";
                        return "1";

                    case "Byte":
                    case "Int16":
                    case "Int32":
                    case "Int64":
                    case "Float":
                    case "Double":
                    case "Decimal":
                        // Values from -1 inclusive up to 0 exclusive become NULL: -1 and -0.5 give
                        // NULL, while -2 gives -2 and 0 gives 0.
                        double m_numberValue = Double.Parse(m_strValue);

                        //Check logical number value
                        if ((m_numberValue >= 0) || (m_numberValue < -1)) 
                        {
                            return m_strValue;
                        }
                        else
                        {
                            return "NULL";
                        }

                    case "DBNull":
                    case "Empty":
                        return "NULL";

                    default:
                        throw new Exception("CVisionDA - Data type not supported, use only primite types.");

                }
            }
            else
            {
                return "NULL";
            }
        }
        //Scape Brackets
        public string GetEscapedStringValue(string sValue, char toEscape)
        {
            // Wraps each occurrence in brackets, e.g. '%' in "50%" gives "50[%]", the LIKE form
            // for a literal character.
            return sValue.Replace(toEscape.ToString(), "[" + toEscape.ToString() + "]");
        }

        /// <summary>
        /// Get quoted name in the current provider
        /// </summary>
        /// <param name="sName">Name to ve quoted</param>
        /// <returns>Quoted name</returns>
        public string GetQuotedName(string sName)
        {
            // Only reserved words are wrapped, using the open and close characters from
            // CSqlDatabaseConstants; other names pass through unchanged.
            return IsReservedWord(sName) ? DatabaseProperties.QuotedNameOpenChar + sName + DatabaseProperties.QuotedNameCloseChar : sName;
        }


        public bool IsReservedWord(string sName)
        {
            return ReservedWords.Contains(sName);
        }
        
		/// <summary>
		/// Prepare and replace parameters 
        /// </summary>
		private string ReplaceQueryParameters(string sQuery,List<IParameter> alParams)
		{
			// Turns positional '?' placeholders into the queued parameters' names, left to right.
			// Text inside single quotes (with '' as an escaped quote) and inside [brackets] is
			// copied untouched. Example with @a and @b queued: "select * from [t?] where x = '?'
			// and y = ? and z = ?" becomes "... y = @a and z = @b". More '?' than parameters
			// throws ProviderException.
			if (alParams != null && alParams.Count > 0)
			{
                // Table-parameter names are swapped in first, on the raw text.
                sQuery = TableParameter.ReplaceTableParameterName(sQuery, alParams);
                bool bInQuotes = false, bInBrackets = false;
                StringBuilder sb = new StringBuilder();
                int iSource = 0;
                int iSourceLength = sQuery.Length;
                int totalParametersPosition = 0;
                int iDest = 0;

                while (iSource < iSourceLength)
                {
                    if (bInBrackets)
                    {
                        // --- IN BRACKETS - Wait for ']' that ends brackets
                        if (sQuery[iSource] == ']')
                        {
                            bInBrackets = false;
                        }
                        iSource++;
                    }
                    else if (bInQuotes)
                    {
                        // --- IN QUOTES - Wait for "'" that ends quotes
                        if (sQuery[iSource] == '\'')
                        {
                            // Check for quotes within quotes (e.g. 'it''s')
                            if (iSource + 1 < iSourceLength && sQuery[iSource + 1] == '\'')
                            {
                                iSource += 2;
                            }
                            else
                            {
                                bInQuotes = false;
                                iSource++;
                            }
                        }
                        else
                        {
                            iSource++;
                        }
                    }
                    else
                    {
                        // --- Check for a useful character
                        if (sQuery[iSource] == '[')
                        {
                            // --- Start brackets
                            bInBrackets = true;
                        }
                        else if (sQuery[iSource] == '?')
                        {
                            if (totalParametersPosition >= alParams.Count)
                            {
                                throw new ProviderException(
                                    String.Format("Parameter {0} doesn't exists in command: '{1}'", totalParametersPosition, sQuery));
                            }

                            // --- Process a parameter
                            string sParamName = ((CSqlParameter)alParams[totalParametersPosition]).ParameterName;
                            // Copies the text since the previous placeholder and then the name;
                            // iDest marks the first character not yet copied.
                            sb.Append(sQuery.Substring(iDest, iSource - iDest));
                            sb.Append(sParamName);
                            iDest = iSource + 1;

                            totalParametersPosition ++;
                        }
                        else if (sQuery[iSource] == '\'')
                        {
                            // --- Start quotes
                            bInQuotes = true;
                        }

                        iSource++;
                    }
                }

                // Append the last section
                sb.Append(sQuery.Substring(iDest, iSourceLength - iDest));

                // Returns result
                return sb.ToString();
            }
            else
            {
                // Checks whether or not UnicodeSupport is enabled
                if (UnicodeSupportEnabled && !DisablePropertiesForDeployment)
                {
                    // Adds required unicode sql server identifier
                    MatchCollection visitorContollerSentecenForQueryMatches = oRegExp.Matches(sQuery);
                    // Reached only when no parameters are queued, Unicode support is on and
                    // deployment mode is off. Each matched literal that is not empty and not
                    // already preceded by N gets the prefix. Example: "where a = 'x' and b = N'y'
                    // and c = ''" becomes "where a = N'x' and b = N'y' and c = ''".
                    if (visitorContollerSentecenForQueryMatches.Count > 0)
                    {
                        StringBuilder sb = new StringBuilder(sQuery);
                        int iMarks = 0;
                        // Changes the unicode parameters for sql server
                        for (int i = 0; i < visitorContollerSentecenForQueryMatches.Count; i++)
                        {
                            // Adds the N prefix to every non-empty string literal that doesn't have it yet
                            if (visitorContollerSentecenForQueryMatches[i].Value != "''" && sQuery[visitorContollerSentecenForQueryMatches[i].Index - 1] != 'N')
                            {
                                string sValue = "N" + visitorContollerSentecenForQueryMatches[i].Value;
                                // Match positions refer to the original text, so every earlier
                                // insertion shifts the target right by one; iMarks carries that
                                // shift, e.g. the second literal is replaced at its index plus 1
                                // after one N was added.
                                sb.Replace(visitorContollerSentecenForQueryMatches[i].Value, sValue, visitorContollerSentecenForQueryMatches[i].Index + iMarks, visitorContollerSentecenForQueryMatches[i].Value.Length);
                                iMarks++;
                            }
                        }
                        return sb.ToString();
                    }
                }
            }
            return sQuery;
		}

		/// <summary>
		/// Call to aux connection and set defaults to data columns
		/// </summary>
		/// <param name="ds">DataSet</param>
		/// <param name="sTableName">Table name to set defaults</param>
        /// <param name="oCn">Sql connection</param>
        /// <param name="oTrans">Sql transaction</param>
        private void SetAdditionalSchemaProperties(DataSet ds, string sTableName, CConnection<SqlConnection> oCn, SqlTransaction oTrans)
        {
            // Loads column defaults through a second provider from the factory that borrows this
            // call's open connection and transaction. The pinning flag makes its Disconnect keep
            // the borrowed connection instead of closing it, and the finally clears the borrowed
            // references before disposing it.
            CSqlDataProvider oProvider = (CSqlDataProvider)CDatabaseFactory.getDatabaseFactory().createEmptyDataProvider(this.ProviderType);
            try
            {
                oProvider.m_bUseInternalPreCreatedConnection = true;
                oProvider.m_oCachedConnection = new CCachedConnection<SqlConnection, SqlTransaction>(oCn, oTrans);
                oProvider.m_oDatabaseConfiguration = DatabaseConfiguration;

                oProvider.SetDefaultsToDataColumns(ds, sTableName);
            }
            finally
            {
                oProvider.m_bUseInternalPreCreatedConnection = false;
                oProvider.m_oCachedConnection = null;
                oProvider.Dispose();
            }
        }

		/// <summary>
		/// Gets defaults from sysobjects and sets to data columns
		/// </summary>
		/// <param name="ds">DataSet</param>
		/// <param name="sTableName">Table name to set defaults</param>
		private void SetDefaultsToDataColumns( DataSet ds, string sTableName )
        {
            // Reads the table's DEFAULT constraints and copies them into DataColumn.DefaultValue,
            // only for columns present in the DataTable that have no default yet. Leftover queued
            // parameters are cleared first because the defaults query needs exactly one.
            if ( m_alParams != null )
            {
                m_alParams.Clear();
            }

            DataTable dt = ds.Tables[ sTableName ];
            if ( dt != null )
            {
				// Run sentence that should be used only this information source
                AddParameter( "@table_name", EDataType.VarChar, 100, dt.TableName );
                // The '?' in the defaults query is replaced by @table_name, which carries the
                // DataTable's name.
                DataTable dtbDefaults = RunQuery( m_sSqlQueryToGetDefaults, "DEFAULTS" ).Tables[ 0 ];
				
				// Gets column references
                DataColumn dcName = dtbDefaults.Columns[ "COLUMN_NAME" ];
                DataColumn dcDefault = dtbDefaults.Columns[ "COLUMN_DEFAULT" ];

				// Fills default values in DataTable columns
                foreach ( DataRow dr in dtbDefaults.Rows )
                {
                    // Initialize column
                    DataColumn dc = dt.Columns[ dr[ dcName ].ToString( ) ];
					if (dc != null)
					{
                        if (dc.DefaultValue == null || dc.DefaultValue == DBNull.Value)
                        {
                            object oDefault = System.DBNull.Value;
                            string sDefault = dr[dcDefault].ToString();

                            // Apply only if is not DBNull (No length as proof)
                            if (sDefault.Length > 0)
                            {
                                // Sets default value to DataColumn (with scalar type casting) only for value types
                                if (
                                    dc.DataType.Equals(typeof(Byte))
                                    || dc.DataType.Equals(typeof(sbyte))
                                    || dc.DataType.Equals(typeof(Int16))
                                    || dc.DataType.Equals(typeof(Int32))
                                    || dc.DataType.Equals(typeof(Int64))
                                    || dc.DataType.Equals(typeof(Decimal))
                                    || dc.DataType.Equals(typeof(Double))
                                    || dc.DataType.Equals(typeof(Boolean))
                                    )
                                {
                                    // Discard brackets
                                    sDefault = sDefault.Trim();
                                    // Server defaults come wrapped in parentheses, peeled off pair
                                    // by pair: "((0))" becomes "0" and "(('1'))" becomes "'1'".
                                    while (sDefault[0] == '(' && sDefault[sDefault.Length - 1] == ')')
                                    {
                                        sDefault = sDefault.Substring(1, sDefault.Length - 2);
                                        sDefault = sDefault.Trim();
                                    }

                                    // Casting
                                    try
                                    {
                                        // For bit columns only "1" and "0" are accepted; any other
                                        // text leaves no default.
                                        if (dc.DataType.Equals(typeof(bool)))
                                        {
                                            // Only Insert if default if true or false
                                            if (sDefault == "1")
                                            {
                                                oDefault = true;
                                            }
                                            else if (sDefault == "0")
                                            {
                                                oDefault = false;
                                            }
                                        }
                                        else
                                        {
                                            // Parses with invariant culture; text that does not
                                            // convert, such as a function call, is caught below
                                            // and leaves no default.
                                            oDefault = Convert.ChangeType(sDefault, dc.DataType, NumberFormatInfo.InvariantInfo);
                                        }
                                    }
                                    catch
                                    {
                                        oDefault = System.DBNull.Value;
                                    }
                                }

                                // Asign value
                                if (oDefault != null && oDefault != DBNull.Value)
                                {
                                    // Columns of other types (strings, dates) keep DBNull in
                                    // oDefault and are left unchanged.
                                    dc.DefaultValue = oDefault;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // A tableName missing from the DataSet raises ProviderException instead of being
                // skipped.
                throw new ProviderException(String.Format("Table {0} not found in query result", sTableName));
            }
		}

        /// <summary>
        /// Retrieves a copy of the current parameter collection
        /// </summary>
        public List<IParameter> GetParameterCollection()
        {
            // A new list holding the same parameter objects: changes to the list do not reach the
            // queue, changes to a parameter do.
            return new List<IParameter>(m_alParams);
        }

        private static void SetAdapterConnection(SqlDataAdapter oDA, CConnection<SqlConnection> oCn, SqlTransaction oTrans)
        {
            // Points every command the adapter has at one connection and transaction; passing null
            // for both detaches them.
            SqlConnection oConnection = oCn != null ? oCn.Connection : null;
            if (oDA != null)
            {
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

        private static void DisposeCommandBuilder(SqlCommandBuilder oCB)
        {
            // Detaching the builder from the adapter first stops it generating commands for that
            // adapter any further.
            if (oCB != null)
            {
                // Make garbage possible, detach DataAdapter
                oCB.DataAdapter = null;

                // Frees resources 
                oCB.Dispose();
            }
        }

        private static void DisposeDataAdapter(SqlDataAdapter oDA)
        {
            if (oDA != null)
            {
                // Frees resources 
                oDA.Dispose();
            }
        }

        private void ConfigureCommand(SqlCommand oCmd)
        {
            // -1 leaves SqlCommand's own default timeout; any other value, including 0, is
            // applied.
            if (m_iCommandTimeout != -1)
            {
                oCmd.CommandTimeout = m_iCommandTimeout;
            }
        }

        private static void ThrowException(SqlException sqldbEx)
        {
            // Converts a SqlException into the layer's exception types by error number: several
            // numbers become LogonDeniedException, one IntegrityConstraintException, a group
            // ConnectIdentifierException, one a ProviderException with a size-quota message, and
            // any other number a ProviderException with the server message. The SqlException is
            // the inner exception in each case.
            switch (sqldbEx.Number)
            {
                case 18456:
                case 4060: // login failed
                    throw new LogonDeniedException(sqldbEx.Message, sqldbEx);

                case 2601:
                    throw new IntegrityConstraintException(sqldbEx.Message, sqldbEx);

                case 18452:
                    throw new LogonDeniedException(sqldbEx.Message, sqldbEx);

                case -2: // timeout expired
                case -1:
                case 2:
                case 10061: // connection refused
                    throw new ConnectIdentifierException(sqldbEx.Message, sqldbEx);

                case 223:
                    throw new ConnectIdentifierException(sqldbEx.Message, sqldbEx);

                case 233: // [Named Pipes Provider, error: 40 - Could not open a connection to SQL Server] 
                case 17: // [Named Pipes Provider, error: 40 - Could not open a connection to SQL Server] 
                    throw new ConnectIdentifierException(sqldbEx.Message, sqldbEx);

                case 40544:
                    throw new ProviderException("The database has reached its size quota. Partition or delete data, drop indexes, or consult the documentation for possible resolutions", sqldbEx);

                default:
                    throw new ProviderException(sqldbEx.Message, sqldbEx);
            }
        }

		/// <summary>
		/// Gets the connection string from the server and authentication type specified
		/// </summary>
		/// <param name="sServer">SQL Server Name.</param>
		/// <param name="edbAuthType">Authentication type.</param>
		/// <param name="sUser">User Name to authenticate agains the SQL Server Database.</param>
		/// <param name="sPassword">Password associated with User Name property to authenticate against the SQL Server Database.</param>
		/// <param name="sDatabase">Database name.</param>
		/// <returns>The connection string configured with the given properties.</returns>
		public string GetConnString(string sServer, EDBAuthenticationType edbAuthType, string sUser, string sPassword, string sDatabase)
		{
			return GetConnString(sServer, edbAuthType, sUser, sPassword, sDatabase, false); 
		}
		
		/// <summary>
		/// Gets the connection string from the server and authentication type specified
		/// </summary>
		/// <param name="sServer">SQL Server Name.</param>
		/// <param name="edbAuthType">Authentication type.</param>
		/// <param name="sUser">User Name to authenticate against the SQL Server Database.</param>
		/// <param name="sPassword">Password associated with User Name property to authenticate against the SQL Server Database.</param>
		/// <param name="sDatabase">Database name.</param>
		/// <param name="bEnableSysDba">Enable system Data Base Administrator rights.</param>
		/// <returns>The connection string configured with the given properties.</returns>
		public string GetConnString(string sServer, EDBAuthenticationType edbAuthType, string sUser, string sPassword, string sDatabase, Boolean bEnableSysDba)
		{
			String connectionString;
			// Windows builds an integrated-security string; SQLServer and any other value build a
			// user-and-password string. Example: server S, database D, user u gives "Persist
			// Security Info=True;User ID=u;Password=...;Data Source=S;Initial Catalog=D;".
			switch (edbAuthType)
			{
				case EDBAuthenticationType.Windows:
					// Build Sql Server Windows Authentication connection string
					connectionString = String.Format( 
						"Persist Security Info=True;Integrated Security=SSPI;Data Source={0};Initial Catalog={1};"
						, sServer, sDatabase);
					break;

				case EDBAuthenticationType.SQLServer:
					// Build Sql Server Authentication connection string
					connectionString = String.Format( 
						"Persist Security Info=True;User ID={2};Password={3};Data Source={0};Initial Catalog={1};"
						, sServer, sDatabase, sUser, sPassword);
					break;

				default: 
					// By default Sql Server Authentication 
					connectionString = String.Format( 
						"Persist Security Info=True;User ID={2};Password={3};Data Source={0};Initial Catalog={1};"
						, sServer, sDatabase, sUser, sPassword);
					break;
			}
			return connectionString;
		}

		/// <summary>
        /// Gets the corresponding default expression from database
		/// </summary>
		/// <param name="sDefaultExpression">Definition expression string to convert</param>
		/// <returns>Default Expression string that corresponds to the definition expression.</returns>
		public string GetDefaultStringFromExpression(string sDefaultExpression)
		{
			// Returns the expression unchanged.
			return sDefaultExpression;
        }

        private static int ProductVersion(CConfiguration oConfiguration)
        {
            // Asks the server for its major version through a separate provider from the factory,
            // so this instance's queue and connection are not touched. The query keeps the part of
            // productversion before the first dot: "15.0.2000.5" yields 15.
            IDataProvider oCDP = null;
            try
            {
                string sSqlQuery = "select CONVERT(INT, SUBSTRING(ver, 1, CHARINDEX('.', ver) - 1)) ProductVersion from (select CONVERT(char(20), SERVERPROPERTY('productversion')) ver) a";
                oCDP = CDatabaseFactory.getDatabaseFactory().createDataProvider(oConfiguration);

                return Convert.ToInt32(oCDP.RunQueryScalar(sSqlQuery));
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                if (oCDP != null)
                {
                    oCDP.Dispose();
                }
            }
        }

		/// <summary>
		/// Indicate if the logging user login is in a specific database role.
		/// </summary>
		/// <param name="sDBName">Database name.</param>
		/// <param name="sUser">User to check if is in the specified database role.</param>
		/// <param name="sDatabaseRole">Database Role to check if the user is in.</param>
		/// <returns>A Boolean value indicating if the logging user is in the specified database role.</returns>
		public Boolean UserInDatabaseRole(string sDBName, string sUser, string sDatabaseRole)
        {
            //Variable que almacena el query a ejecutar
            string sSql = string.Empty;

            try
            {
                // Placeholders are positional, so parameters must be queued in the order their '?'
                // appears: in the older query the first '?' is the login pattern, so @UserName
                // goes before @RoleName; the catalog-view query compares the role first, so the
                // order is reversed.
                if (ProviderSubType == EProviderSubType.SQLServer)
                {
                    StringBuilder oSentenceBuilder = new StringBuilder();

                    oSentenceBuilder.Append(" DECLARE @LoginNamePattern sysname ");
                    oSentenceBuilder.Append(" SET @LoginNamePattern = ? ");
                    oSentenceBuilder.Append(" SELECT count(*) FROM ( ");
                    oSentenceBuilder.Append(" 	SELECT  l.loginname, u2.name ");
                    oSentenceBuilder.Append(" 	FROM ");
                    oSentenceBuilder.Append(sDBName);
                    oSentenceBuilder.Append(".dbo.sysmembers	m, ");
                    oSentenceBuilder.Append(" 		");
                    oSentenceBuilder.Append(sDBName);
                    oSentenceBuilder.Append(".dbo.sysusers	u1, ");
                    oSentenceBuilder.Append(" 		");
                    oSentenceBuilder.Append(sDBName);
                    oSentenceBuilder.Append(".dbo.sysusers	u2, ");
                    oSentenceBuilder.Append(" 		master.dbo.syslogins  l ");

                    oSentenceBuilder.Append(" 	WHERE u1.sid = l.sid ");
                    oSentenceBuilder.Append(" 		and m.memberuid = u1.uid ");
                    oSentenceBuilder.Append(" 		and m.groupuid  = u2.uid ");
                    oSentenceBuilder.Append(" 		and ( l.name = @LoginNamePattern or l.loginname = @LoginNamePattern) ");
                    oSentenceBuilder.Append(" ) a ");
                    oSentenceBuilder.Append(" WHERE name = ?");

                    sSql = oSentenceBuilder.ToString();
                    // A null user or role becomes an empty string, which matches no member.
                    AddParameter("@UserName", EDataType.VarChar, 128, sUser ?? string.Empty);
                    AddParameter("@RoleName", EDataType.VarChar, 128, sDatabaseRole ?? string.Empty);
                }
                else
                {
                    sSql = "SELECT COUNT(*) AS UserInRole FROM sys.database_role_members AS RoleMembers INNER JOIN sys.database_principals AS dbRoles ON RoleMembers.role_principal_id = dbRoles.principal_id INNER JOIN sys.database_principals AS dbUsers ON RoleMembers.member_principal_id = dbUsers.principal_id WHERE (dbRoles.name = ?) AND (dbUsers.name = ?)";
                    AddParameter("@RoleName", EDataType.VarChar, 128, sDatabaseRole ?? string.Empty);
                    AddParameter("@UserName", EDataType.VarChar, 128, sUser ?? string.Empty);
                }
                // Run the generated query
                object oQueryResult = RunQueryScalar(sSql);
                // Any count above zero means membership.
                return oQueryResult != null && oQueryResult != DBNull.Value && Convert.ToInt32(oQueryResult) > 0;
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message, ex);
            }
        }


        public Boolean UserInServerRole(string sUser, string sServerRole)
        {
            //Variable que almacena el query a ejecutar
            string sSql = string.Empty;
            Boolean bIsMember;

            try
            {
                // Same version split as UserInDatabaseRole. On the older server any query failure
                // counts as not a member; on newer servers failures are rethrown as
                // ProviderException.
                if (ProviderSubType == EProviderSubType.SQLServer)
                {
                    StringBuilder oSentenceBuilder = new StringBuilder(" DECLARE @LoginNamePattern sysname ");
                    oSentenceBuilder.Append(" SET @LoginNamePattern = ? ");
                    oSentenceBuilder.Append(" SELECT count(*) FROM (  ");
                    oSentenceBuilder.Append(" 		SELECT	'ServerRole' = spv.name, 'MemberName' = lgn.name, 'MemberSID' = lgn.sid ");
                    oSentenceBuilder.Append(" 		FROM	master.dbo.spt_values spv,  ");
                    oSentenceBuilder.Append(" 			master.dbo.sysxlogins lgn ");
                    oSentenceBuilder.Append(" 		WHERE	spv.name = ?  ");
                    oSentenceBuilder.Append(" 		and	spv.low = 0  ");
                    oSentenceBuilder.Append(" 		and	spv.type = 'SRV'  ");
                    oSentenceBuilder.Append(" 		and	lgn.srvid IS NULL  ");
                    oSentenceBuilder.Append(" 		and	spv.number & lgn.xstatus = spv.number ");
                    oSentenceBuilder.Append(" ) b  ");
                    oSentenceBuilder.Append(" where MemberName = @LoginNamePattern ");
                    sSql = oSentenceBuilder.ToString();
                    int iCountMember;
                    try
                    {
                        AddParameter("@UserName", EDataType.VarChar, 128, sUser ?? string.Empty);
                        AddParameter("@RoleName", EDataType.VarChar, 128, sServerRole ?? string.Empty);
                        iCountMember = Convert.ToInt32(RunQueryScalar(sSql));
                    }
                    catch
                    {
                        iCountMember = 0;
                    }
                    bIsMember = iCountMember > 0;
                }
                else
                {
                    sSql = "SELECT COUNT(*) AS UserInRole FROM sys.server_role_members AS RoleMembers INNER JOIN sys.server_principals AS serverRoles ON RoleMembers.role_principal_id = serverRoles.principal_id INNER JOIN sys.server_principals AS serverUsers ON RoleMembers.member_principal_id = serverUsers.principal_id WHERE (serverRoles.name = ?) AND (serverUsers.name = ?)";
                    AddParameter("@RoleName", EDataType.VarChar, 128, sServerRole ?? string.Empty);
                    AddParameter("@UserName", EDataType.VarChar, 128, sUser ?? string.Empty);

                    // Run the generated query
                    object oQueryResult = RunQueryScalar(sSql);
                    bIsMember = oQueryResult != null && oQueryResult != DBNull.Value && Convert.ToInt32(oQueryResult) > 0;
                }
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message, ex);
            }
            return bIsMember;
        }

        /// <summary>
        /// Check the database version and its collation and give back the information of compatibility for a specific database.
        /// </summary>
        /// <param name="sOutMessage">The error message resulted from the execution of the function.</param>
        /// <returns></returns>
        public bool IsDbVersionSupported(out string sOutMessage)
        {
            return IsDbVersionSupported(null, out sOutMessage);
        }

        /// <summary>
        /// Check the database version and its collation and give back the information of compatibility for a specific database.
        /// </summary>
        /// <param name="sColumnsFilter">Additional filter applied to the checked columns.</param>
        /// <param name="sOutMessage">The error message resulted from the execution of the function.</param>
        /// <returns></returns>
        public bool IsDbVersionSupported(string sColumnsFilter, out string sOutMessage)
        {
            // Compares the collations of the current database, master, tempdb, the instance and
            // every column whose collation differs from the database's (narrowed by sColumnsFilter
            // when given). The first row, the current database, is the reference. A failed query
            // returns false with the error in sOutMessage.
            sOutMessage = string.Empty;
            bool bIsSupported = true;

            // Retrieves the database configuration
            string[] asSql = { 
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
					")"
            };

            string sSql = string.Join(" \n", asSql);

            DataSet dsQueryResult = null;
            try
            {
                dsQueryResult = this.RunQuery(sSql, "Collations");
            }
            catch (Exception ex)
            {
                dsQueryResult = null;
                bIsSupported = false;
                sOutMessage = "Could not obtain database or server collations. " + ex.Message;
            }

            if (dsQueryResult != null)
            {
                DataTable oTableResult = dsQueryResult.Tables[0];
                string sDataSourceName = oTableResult.Rows[0]["object"].ToString();
                string sDataSourceCollation = oTableResult.Rows[0]["collation"].ToString();

                StringBuilder sbUnmatchCollations = new StringBuilder();
                
                bool bHasMajorErrors = false;
                bool bHasMinorErrors = false;
                foreach (DataRow drCurrentRow in oTableResult.Rows)
                {
                    string sCheckedDataSourceName = drCurrentRow["object"].ToString();
                    string sCheckedDataSourceCollation = drCurrentRow["collation"].ToString();

                    // Comparison ignores case. Example: database collation A and tempdb collation
                    // B mark the result unsupported with a major error; a column row with B only
                    // adds a minor one.
                    if (!String.Equals(sDataSourceCollation, sCheckedDataSourceCollation, StringComparison.OrdinalIgnoreCase))
                    {
                        bIsSupported = false;
                        sbUnmatchCollations.AppendFormat("{0} collation is \"{1}\". ", sCheckedDataSourceName, sCheckedDataSourceCollation);

                        // Rows are told apart by the suffix the query put on the object name: "
                        // column" rows are minor, database and instance rows are major.
                        if (sCheckedDataSourceName.EndsWith(" column"))
                        {
                            bHasMinorErrors = true;
                        }
                        else
                        {
                            bHasMajorErrors = true;
                        }
                    }
                }

                if (!bIsSupported)
                {
                    StringBuilder sbAdvice = new StringBuilder();

                    if (bHasMajorErrors)
                    {
                        sbAdvice.AppendFormat("\nCollation of {0} is \"{1}\", it must be equal to collation of server, master database and temp database. ",
                            sDataSourceName, sDataSourceCollation);

                        sbAdvice.AppendFormat("\nPlease change the collation of {0} to match server collation (procedure is described in http://support.microsoft.com/kb/325335), or create a new Sql Server instance with {1} collation and restore database in this new instance. ",
                            sDataSourceName, sDataSourceCollation);
                    }

                    if (bHasMinorErrors)
                    {
                        sbAdvice.AppendFormat("\nCollation of {0} is \"{1}\", all application columns collations must be equal to it. ",
                            sDataSourceName, sDataSourceCollation);

                        sbAdvice.Append("\nPlease change the collation of wrong columns to match database application collation. ");
                    }

                    sbAdvice.Append("\n");
                    sbAdvice.Append(sbUnmatchCollations.ToString());
                    sbAdvice.Append("\n");

                    sOutMessage = sbAdvice.ToString();
                }
            }

            return bIsSupported;

        }


        /// <summary>
        /// Retrieves whether the server version is supported by Prirenor
        /// </summary>
        /// <returns></returns>
        public bool IsServerDbVersionSupport( out CServerDatabaseInformation oServerDatabaseInformation, out string sOutMessage)
        {
            // Reads version, level, edition and EditionID from SERVERPROPERTY, turns them into a
            // CServerDatabaseInformation and checks it against the supported minimums. A failed
            // query returns false with the error text and an information object that is Undefined
            // throughout.
            sOutMessage = String.Empty;
            bool bIsSupported = true;
            string sVersion = String.Empty;
            long nLEDitionID = 0;
            oServerDatabaseInformation = new CServerDatabaseInformation(EServerVersion.Undefined, EServerLevel.Undefined, EServerEdition.Undefined);
            string sSql = @"SELECT SERVERPROPERTY('productversion') ProductVersion, 
                    SERVERPROPERTY ('productlevel') ProductLevel ,
                    SERVERPROPERTY ('edition') Edition , 
                    SERVERPROPERTY ('EditionID') EditionID ";

            DataSet dsQueryResult = null;
            try
            {
                dsQueryResult = this.RunQuery(sSql, "Product");
            }
            catch (Exception ex)
            {
                dsQueryResult = null;
                bIsSupported = false;
                sOutMessage = "Could not obtain properties of SQL Server. " + ex.Message;
            }

            if (dsQueryResult != null)
            {
                DataTable oTableResult = dsQueryResult.Tables[0];

                sVersion = oTableResult.Rows[0]["ProductVersion"].ToString();
                // EditionID is not supported in EXPRESS editions -- The column name will not exist so we can't use it to detect if is express or not.
                if (!Convert.IsDBNull(oTableResult.Rows[0]["EditionID"]))
                {
                    // A DBNull EditionID leaves 0, which GetServerEdition maps to Undefined.
                    nLEDitionID = long.Parse(oTableResult.Rows[0]["EditionID"].ToString());
                }

                oServerDatabaseInformation = GetServerInformation(sVersion, nLEDitionID);
                bIsSupported = IsServerInformationSupportedForPrireNor(oServerDatabaseInformation, out sOutMessage);
            }

            return bIsSupported;
        }

        /// <summary>
        /// Determines whether the specified server version is supported by Prirenor.
        /// </summary>
        /// <param name="serverDatabaseInformation">The server version.</param>
        /// <param name="message">The message.</param>
        /// <returns>
        ///   <c>true</c> if the specified server version is supported by Prirenor; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsServerInformationSupportedForPrireNor(CServerDatabaseInformation serverDatabaseInformation, out string message)
        {
            // Minimum levels: 2005 needs ServicePack2, 2008 ServicePack1, 2012 and later RTM,
            // compared with '<' on EServerLevel so the result follows that enum's order.
            // Undefined, 6.5 and 7.0 return false with an empty message; 2000 returns false with a
            // message.
            message = String.Empty;
            switch (serverDatabaseInformation.ServerVersion)
            {
                case EServerVersion.Undefined:
                    return false;

                // SQL SERVER 6.5 and 7.0
                case EServerVersion.SQLServer65:
                    return false;
                case EServerVersion.SQLServer70:
                    return false;

                // SQL Server 2000.
                case EServerVersion.SQLServer2000:
                    message = string.Format("SQL Server Version: {0} not supported. Please install SQL Server 2005 {1} or later", serverDatabaseInformation.ServerVersionDisplayName, EServerLevel.ServicePack2);
                    return false;

                // SQL Server 2005.
                case EServerVersion.SQLServer2005:
                    if (serverDatabaseInformation.ServerLevel < EServerLevel.ServicePack2)
                    {
                        message = String.Format("SQL Server Version: {0} {1} {2} not supported. Please install SQL Server 2005 {3} or later", serverDatabaseInformation.ServerVersionDisplayName, serverDatabaseInformation.ServerLevel, serverDatabaseInformation.ServerEditionDisplayName, EServerLevel.ServicePack2);
                        return false;
                    }
                    return true;

                // SQl Server 2008.
                case EServerVersion.SQLServer2008:
                    if (serverDatabaseInformation.ServerLevel < EServerLevel.ServicePack1)
                    {
                        message = String.Format("SQL Server Version: {0} {1} {2} not supported." + Environment.NewLine + "Please install SQL Server 2008 {3} or later", serverDatabaseInformation.ServerVersionDisplayName, serverDatabaseInformation.ServerLevel, serverDatabaseInformation.ServerEditionDisplayName, EServerLevel.ServicePack1);
                        return false;
                    }
                    return true;

                // SQl Server 2012.
                case EServerVersion.SQLServer2012:
                    if (serverDatabaseInformation.ServerLevel < EServerLevel.RTM)
                    {
                        message = String.Format("SQL Server Version: {0} {1} {2} not supported." + Environment.NewLine + "Please install SQL Server 2012 {3} or later", serverDatabaseInformation.ServerVersionDisplayName, serverDatabaseInformation.ServerLevel, serverDatabaseInformation.ServerEditionDisplayName, EServerLevel.RTM);
                        return false;
                    }
                    return true;

                // SQl Server 2014 and later.
                case EServerVersion.SQLServer2014:
                case EServerVersion.SQLServer2016:
                case EServerVersion.SQLServer2017:
                case EServerVersion.SQLServer2019:
                    if (serverDatabaseInformation.ServerLevel < EServerLevel.RTM)
                    {
                        message = String.Format("SQL Server Version: {0} {1} {2} not supported." + Environment.NewLine + "Please install SQL Server 2014 {3} or later", serverDatabaseInformation.ServerVersionDisplayName, serverDatabaseInformation.ServerLevel, serverDatabaseInformation.ServerEditionDisplayName, EServerLevel.RTM);
                        return false;
                    }
                    return true;
            }

            // Reached only for an EServerVersion member the switch does not list.
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Retrieve the server configuration from the version.
        /// </summary>
        /// <param name="sVersion"></param>
        /// <param name="editionID"></param>
        /// <returns></returns>
        private static CServerDatabaseInformation GetServerInformation(string  sVersion, long editionID)
        {
            // productversion is parsed as a Version: "15.0.2000.5" gives Major 15, Minor 0, Build
            // 2000. A malformed string throws. Majors outside 8 to 15 give Undefined, which
            // IsServerInformationSupportedForPrireNor rejects.
            Version version = new Version(sVersion);
            EServerVersion eServerVersion = EServerVersion.Undefined;
            EServerLevel eServerLevel = EServerLevel.Undefined;

            // Example: "9.00.3042.00" gives Major 9, so SQLServer2005, and Build 3042, which
            // GetServerLevelSQL2005 reports as ServicePack2. Major 8 is recognized but gets no
            // level.
            switch (version.Major)
            {
                case 8:
                    {
                        // Unsupported version for prirenor.
                        eServerVersion = EServerVersion.SQLServer2000;
                        break;
                    }
                case 9:
                    {
                        eServerVersion = EServerVersion.SQLServer2005;
                        eServerLevel = GetServerLevelSQL2005(version.Build);
                        break;
                    }

                case 10:
                    {
                        eServerVersion = EServerVersion.SQLServer2008;
                        // 10.0 => RTM
                        eServerLevel = GetServerLevelSQL2008(version);

                        break;
                    }
                case 11:
                    {
                        eServerVersion = EServerVersion.SQLServer2012;
                        // 11.0 => RTM
                        eServerLevel = GetServerLevelSQL2012(version);
                        break;
                    }

                case 12:
                    {
                        eServerVersion = EServerVersion.SQLServer2014;
                        // 12.0 => RTM
                        eServerLevel = GetServerLevelSQL2014(version);
                        break;
                    }

                case 13:
                    {
                        eServerVersion = EServerVersion.SQLServer2016;
                        // 13.0 => 2016
                        eServerLevel = GetServerLevelSQL2016(version);
                        break;
                    }

                case 14:
                    {
                        eServerVersion = EServerVersion.SQLServer2017;
                        // 14.0 => 2017
                        eServerLevel = GetServerLevelSQL2017(version);
                        break;
                    }

                case 15:
                    {
                        eServerVersion = EServerVersion.SQLServer2019;
                        // 15.0 => 2019
                        eServerLevel = GetServerLevelSQL2019(version);
                        break;
                    }

                default:
                    {
                        // Undefined explains the unsupported version.
                        eServerVersion = EServerVersion.Undefined;
                        break;
                    }
            }

            EServerEdition eServerEdition = GetServerEdition(editionID);
            return new CServerDatabaseInformation(eServerVersion, eServerLevel, eServerEdition);
        }

        /// <summary>
        /// Retrieves the SQL server 2005 level of the specified build version.
        /// </summary>
        /// <param name="build"></param>
        /// <returns></returns>
        private static EServerLevel GetServerLevelSQL2005(int build)
        {
            // Builds 1399 and 2047 give RTM and ServicePack1; builds 3042 to 3370 give
            // ServicePack2 and 4035 or higher ServicePack3; any other build, such as 3500, stays
            // Undefined.
            EServerLevel eServerLevel = EServerLevel.Undefined;
            switch (build)
            {
                // RTM => 2005
                case 1399: eServerLevel = EServerLevel.RTM; break;
                // SP1 => 2005
                case 2047: eServerLevel = EServerLevel.ServicePack1; break;
                default:
                    // SP2 => 2005
                    if (build >= 3042 && build <= 3370)
                        eServerLevel = EServerLevel.ServicePack2;
                    // SP3 => 2005
                    else if (build >= 4035)
                        eServerLevel = EServerLevel.ServicePack3;
                    break;
            }
            return eServerLevel;
        }

        /// <summary>
        /// Retrieves the SQL server 2008 level of the specified build version.
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        private static EServerLevel GetServerLevelSQL2008(Version version)
        {
            // 10.0 => 2008

            EServerLevel eServerLevel = EServerLevel.Undefined;

            // 10.0 => RTM
            // 10.50 => R2

            switch (version.Minor)
            {
                // Minor 0: builds 1600 to 2530 are RTM, 2531 to 3999 ServicePack1, 4000 and above
                // ServicePack2, lower builds Undefined. Minor 50 is R2 whatever the build; other
                // minors stay Undefined.
                case 0: // RTM Line => 2008
                    switch (version.Build)
                    {
                        case 1600:
                            eServerLevel = EServerLevel.RTM;
                            break;
                        case 2531:
                        case 2723:
                            eServerLevel = EServerLevel.ServicePack1;
                            break;
                        case 4000:
                            eServerLevel = EServerLevel.ServicePack2;
                            break;
                        default:
                            if (version.Build > 1600 && version.Build < 2531)
                            {
                                eServerLevel = EServerLevel.RTM;
                            }
                            else if (version.Build > 2531 && version.Build < 4000)
                            {
                                eServerLevel = EServerLevel.ServicePack1;
                            }
                            else if (version.Build > 4000)
                            {
                                eServerLevel = EServerLevel.ServicePack2;
                            }
                            break;
                    }
                    break;
                case 50: // R2 Line
                    eServerLevel = EServerLevel.R2;
                    break;
            }

            return eServerLevel;
        }

        /// <summary>
        /// Retrieves the SQL server 2012 level of the specified build version.
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        private static EServerLevel GetServerLevelSQL2012(Version version)
        {
            // Only minor 0 is recognized: builds 2100 to 2999 are RTM, 3000 and above
            // ServicePack1, lower builds stay Undefined.
            EServerLevel eServerLevel = EServerLevel.Undefined;

            // 11.0 => RTM
            // SP1 => 11.03000

            if (version.Minor == 0)
            {
                switch (version.Build)
                {
                    // RTM Line => 2012
                    case 2100:
                        eServerLevel = EServerLevel.RTM; 
                        break;
                    // SP1 Line => 2012
                    case 3000: 
                        eServerLevel = EServerLevel.ServicePack1; 
                        break;
                    default:
                        // RTM Line => 2012
                        if (version.Build > 2100 && version.Build < 3000)
                        {
                            eServerLevel = EServerLevel.RTM;
                        }
                        // SP1 Line => 2012
                        else if (version.Build > 3000)
                        {
                            eServerLevel = EServerLevel.ServicePack1;
                        }
                        break;
                }
            }

            return eServerLevel;
        }

        /// <summary>
        /// Retrieves the SQL server 2014 level of the specified build version.
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        private static EServerLevel GetServerLevelSQL2014(Version version)
        {
            // 12.0 => 2014

            EServerLevel eServerLevel = EServerLevel.Undefined;

            // Minor 0 with build 2000 or higher is RTM; everything else stays Undefined.
            switch (version.Minor)
            {
                case 0:
                    switch (version.Build)
                    {
                        // RTM Line => 2014
                        case 2000:
                            eServerLevel = EServerLevel.RTM;
                            break;
                        default:
                            // RTM Line => 2014
                            if (version.Build > 2000)
                            {
                                eServerLevel = EServerLevel.RTM;
                            }
                            break;
                    }
                    break;
            }

            return eServerLevel;
        }

        /// <summary>
        /// Retrieves the SQL server 2016 level of the specified build version.
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        private static EServerLevel GetServerLevelSQL2016(Version version)
        {
            // 13.0 => 2016
            // 13.0.1601   => RTM
            // 13.0.4001 => SP1

            EServerLevel eServerLevel = EServerLevel.Undefined;

            // Minor 0: build 4001 is ServicePack1, and 1601 or any other build above it is RTM;
            // lower builds and other minors stay Undefined.
            if (version.Minor == 0)
            {
                switch (version.Build)
                {
                    // RTM Line => 2016
                    case 1601:
                        eServerLevel = EServerLevel.RTM;
                        break;
                    // SP1 Line => 2016
                    case 4001:
                        eServerLevel = EServerLevel.ServicePack1;
                        break;

                    default:
                    
                        // RTM Line => 2016
                        if (version.Build > 1601)
                        {
                            eServerLevel = EServerLevel.RTM;
                        }
                        break;
                }
            }

            return eServerLevel;
        }

        /// <summary>
        /// Retrieves the SQL server 2017 level of the specified build version.
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        private static EServerLevel GetServerLevelSQL2017(Version version)
        {
            // Every 2017 build is reported as RTM; the version is not inspected.
            EServerLevel eServerLevel = EServerLevel.RTM;
            return eServerLevel;
        }

        /// <summary>
        /// Retrieves the SQL server 2019 level of the specified build version.
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        private static EServerLevel GetServerLevelSQL2019(Version version)
        {
            // Every 2019 build is reported as RTM; the version is not inspected.
            EServerLevel eServerLevel = EServerLevel.RTM;
            return eServerLevel;
        }

        /// <summary>
        /// Retrieves the server edition based on the given edition id.
        /// </summary>
        /// <param name="editionID"></param>
        /// <returns></returns>
        private static EServerEdition GetServerEdition(long editionID)
        {
            // Maps EditionID numbers from SERVERPROPERTY to EServerEdition members; any unlisted
            // id, including the 0 used for a missing EditionID, gives Undefined. The parameter is
            // long so a case value above the int range fits.
            EServerEdition serverEdition = EServerEdition.Undefined;
            switch (editionID)
            {
                case -133711905:
                case -1592396055: // Express
                case 4161255391:
                    serverEdition = EServerEdition.Express;
                    break;
                case -1253826760:
                    serverEdition = EServerEdition.Desktop;
                    break;
                case -323382091:
                    serverEdition = EServerEdition.Standard;
                    break;
                case -1534726760:
                    serverEdition = EServerEdition.Developer;
                    break;
                case 284895786:
                    serverEdition = EServerEdition.Enterprise;
                    break;
                case 1872460670:
                    serverEdition = EServerEdition.ExpressAdvanced;
                    break;
                case 610778273:
                    serverEdition = EServerEdition.Enterprise64;
                    break;
                case -2117995310:
                    serverEdition = EServerEdition.Evaluation;
                    break;
                case 1044790755:
                    serverEdition = EServerEdition.EnterpriseEvaluation;
                    break;                 
                case 1293598313:
                    serverEdition = EServerEdition.Web;
                    break;
                case 1333529388:
                    serverEdition = EServerEdition.EnterpriseEdition;
                    break;
                case 1804890536:
                    serverEdition = EServerEdition.BusinessIntelligence;
                    break;
            }
            return serverEdition;
        }

        /// <summary>
        /// Clears SqlClient pool
        /// </summary>
        /// <param name="bClearAllPools">
        /// If it's false, the data provider must use the current Configuration Data Base to clear pool of a single server, 
        /// otherwise, It's necessary clear all pools that are no using by another thread.
        /// </param>
        public void ClearADONetPool(bool bClearAllPools)
        {
            // Refuses to clear while any thread holds a cached connection (all pools) or one for
            // this configuration (single pool), putting the text from
            // ExistsConnectionCachedInAnyThread in the message. For a single pool it opens a
            // connection only to identify that pool and releases it in the finally.
            string m_sUsers;

            if (bClearAllPools)
            {
                if (m_oConnectionsCache.ExistsConnectionCachedInAnyThread(out m_sUsers))
                    throw new Exception(string.Format("Cannot clear ADO.net pool:\n{0}", m_sUsers));

                SqlConnection.ClearAllPools();
                return;
            }

            if (m_oConnectionsCache.ExistsConnectionCachedInAnyThread(m_oDatabaseConfiguration, out m_sUsers))
                throw new Exception(string.Format("Cannot clear ADO.net pool:\n{0}", m_sUsers));

            CConnection<SqlConnection> oCn = null;
            try
            {
                oCn = Connect(ref m_oCachedConnection);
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

        /// <summary>
        /// Runs update or insert respecting concurrency
        /// </summary>
        /// <param name="sTableName">Name of the table to update or insert</param>
        /// <param name="sUniqueWhereForExistsRowTest">Unique condition used in the WHERE clause in In the SELECT statement to find existance</param>
        /// <param name="sInsertCommand">Command to insert when SELECT doesn't return rows</param>
        /// <param name="sUpdateCommand">Command to update when SELECT return a row</param>
        /// <returns>Boolean value to know if the operation resulted in a row addition or update</returns>
        public bool RunInsertOrUpdateConcurrentSafe(string sTableName, string sUniqueWhereForExistsRowTest, string sInsertCommand, string sUpdateCommand)
        {
            // Uses the table name as the application lock name.
            return RunInsertOrUpdateConcurrentSafe(sTableName, sUniqueWhereForExistsRowTest, sInsertCommand, sUpdateCommand, sTableName);
        }

        /// <summary>
        /// Runs update or insert respecting concurrency
        /// </summary>
        /// <param name="sTableName">Name of the table to update or insert</param>
        /// <param name="sUniqueWhereForExistsRowTest">Unique condition used in the WHERE clause in In the SELECT statement to find existance</param>
        /// <param name="sInsertCommand">Command to insert when SELECT doesn't return rows</param>
        /// <param name="sUpdateCommand">Command to update when SELECT return a row</param>
        /// <param name="sLockName">Name of the lock that performs operations</param>
        /// <returns>Boolean value to know if the operation resulted in a row addition or update</returns>
        public bool RunInsertOrUpdateConcurrentSafe(string sTableName, string sUniqueWhereForExistsRowTest, string sInsertCommand, string sUpdateCommand, string sLockName)
        {
            // Runs an insert-or-update as one batch serialized by an exclusive application lock
            // named after sLockName (upper-cased), so callers using the same name take turns.
            // Inside the lock the row count for the condition picks the branch: 0 inserts, 1
            // updates, more raises "Duplicate key". The outcome comes back through the
            // @bIsNewRow_RIUPar output parameter.
            string sScriptTemplate = string.Join(" \n",
            "begin",
            "   ",
            "   declare @iCount_RIUVar integer;",
            "   declare @iNewRow_RIUVar bigint;",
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
            "end");


            bool bIsNewRow;
            bool bRequestedPrivate = false;

            try
            {
                if (!InTransaction)
                {
                    // sp_getapplock is requested without a lock owner, which defaults to the
                    // transaction, so a transaction has to be open; one is begun privately when
                    // the caller has none.
                    BeginTransaction(true);
                    bRequestedPrivate = true;
                }

                // Replace simple words
                sScriptTemplate = sScriptTemplate.Replace("<sTableName>", sTableName);
                sScriptTemplate = sScriptTemplate.Replace("<sUniqueWhereForExistsRowTest>", sUniqueWhereForExistsRowTest);
                sScriptTemplate = sScriptTemplate.Replace("<sInsertCommand>", sInsertCommand);
                sScriptTemplate = sScriptTemplate.Replace("<sUpdateCommand>", sUpdateCommand);
                // Placeholders are replaced by plain text substitution, so the caller's condition
                // and commands enter the batch exactly as written.
                sScriptTemplate = sScriptTemplate.Replace("<sLockName>", sLockName.ToUpper());

                // Create and execute script
                AddParameter("bIsNewRow_RIUPar", EDataType.Int, 4, 0, EParamDirection.Output);

                string sScriptPopulated = sScriptTemplate;
                // Runs with output collection on so ldOutParams holds the flag; 1 means a row was
                // inserted, 0 that one was updated.
                ExecuteQuery(sScriptPopulated, true);

                // Retrieves bIsNewRow_RIUPar output parameter
                object oIsNewRow = ldOutParams["bIsNewRow_RIUPar"];
                if (UtilCommons.IsNull(oIsNewRow))
                {
                    throw new ApplicationException("Invalid IsNewRow output parameter value");
                }
                else
                {
                    bIsNewRow = Convert.ToInt32(oIsNewRow) == 1;
                }

                if (bRequestedPrivate)
                {
                    Commit(true);
                }
            }
            catch (Exception)
            {
                // Only a transaction begun here is rolled back; an outer one is left to its owner.
                if (bRequestedPrivate)
                    Rollback(true);

                throw;
            }

            return bIsNewRow;
        }

        /// <summary>
        /// Provides synchronous execution of stored procedures that use user-defined types
        /// </summary>
        /// <param name="procName">Stored procedure name</param>
        /// <param name = "dataset">DataSet whose tables are sent to DB as user-defined types</param>
        public void RunCustomTypesProc(string procName, DataSet dataset)
        {
            // Runs a stored procedure that takes table-valued parameters: each DataTable in
            // dataset with an "attributeName" extended property becomes a parameter of that name
            // whose value is the table, and tables without it are not sent. Output parameters are
            // collected afterwards.
            SqlCommand oCmd = new SqlCommand();
            CConnection<SqlConnection> _oCn = null;
            CQueryLog oQueryLog = null;
            try
            {
                // Log Start Time
                CChrono.Start(CChrono.prefixDB);
                // Connect
                _oCn = Connect(ref m_oCachedConnection);
                //Build query
                oCmd.CommandText = procName;
                // Init Command
                oCmd.Connection = _oCn.Connection;

                oCmd.CommandType = CommandType.StoredProcedure;
                ConfigureCommand(oCmd);
                if (m_oCachedConnection != null && m_oCachedConnection.DbTransaction != null)
                {
                    oCmd.Transaction = m_oCachedConnection.DbTransaction;
                }

                // Set params
                getParameters(oCmd);
                foreach (DataTable dtb in dataset.Tables)
                {
                    Object oAttributeName = dtb.ExtendedProperties["attributeName"];
                    if (oAttributeName != null)
                    {
                        // AddWithValue infers the type from the DataTable value, which SqlClient
                        // sends as a structured parameter.
                        oCmd.Parameters.AddWithValue(Convert.ToString(oAttributeName), dtb);
                    }
                }

                // Set parameters, if any, if not prepare causes the provider executes sp_prepexec for each query
                if (m_alParams.Count > 0)
                {
                    oCmd.Prepare();
                }
                oQueryLog = m_bLogActive ? new CQueryLog() : null;
                // Runs the proccess
                ExecuteNonQuery(oCmd);

                // Log
                LogExecuteQuery(procName, _oCn, oQueryLog);

                // Gets output parameters
                getOutputParameters(oCmd);
            }
            catch (Exception ex)
            {
                LogError(procName, _oCn, oQueryLog, ex);
                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                oCmd = null;
                if (m_alParams != null)
                {
                    m_alParams.Clear();
                }

                // Disconnect
                Disconnect(_oCn);
                _oCn = null;

                // Log End time
                CChrono.Stop(CChrono.prefixDB);
            }
        }

        /// <summary>
        /// Provides synchronous execution of stored procedures that use user-defined types and returns a DataSet
        /// </summary>
        /// <param name="procName">Stored procedure name</param>
        /// <param name = "dataset">DataSet whose tables are sent to DB as user-defined types</param>
        public DataSet RunCustomTypesProcWithResult(string procName, DataSet dataset, string sTableName)
        {
            // Same as RunCustomTypesProc, but the procedure's result set is filled into dataset
            // under sTableName without schema, and dataset is returned.
            SqlCommand oCmd = new SqlCommand();
            CConnection<SqlConnection> _oCn = null;
            CQueryLog oQueryLog = null;
            try
            {
                // Log Start Time
                CChrono.Start(CChrono.prefixDB);
                // Connect
                _oCn = Connect(ref m_oCachedConnection);
                //Build query
                oCmd.CommandText = procName;
                // Init Command
                oCmd.Connection = _oCn.Connection;

                oCmd.CommandType = CommandType.StoredProcedure;
                ConfigureCommand(oCmd);
                if (m_oCachedConnection != null && m_oCachedConnection.DbTransaction != null)
                {
                    oCmd.Transaction = m_oCachedConnection.DbTransaction;
                }

                // Set params
                getParameters(oCmd);
                foreach (DataTable dtb in dataset.Tables)
                {
                    Object oAttributeName = dtb.ExtendedProperties["attributeName"];
                    if (oAttributeName != null)
                    {
                        oCmd.Parameters.AddWithValue(Convert.ToString(oAttributeName), dtb);
                    }
                }

                // Set parameters, if any, if not prepare causes the provider executes sp_prepexec for each query
                if (m_alParams.Count > 0)
                {
                    oCmd.Prepare();
                }
                oQueryLog = m_bLogActive ? new CQueryLog() : null;

                SqlDataAdapter oDA = new SqlDataAdapter();
                oDA.SelectCommand = oCmd;

                // Run the procedure.
                oQueryLog = ExecuteStatementFillingSchema(sTableName, oDA, false, _oCn, dataset);

                // Gets output parameters
                getOutputParameters(oCmd);

                // The same dataset carries both the input tables and the result table.
                return dataset;
            }
            catch (Exception ex)
            {
                LogError(procName, _oCn, oQueryLog, ex);
                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                oCmd = null;
                if (m_alParams != null)
                {
                    m_alParams.Clear();
                }

                // Disconnect
                Disconnect(_oCn);
                _oCn = null;

                // Log End time
                CChrono.Stop(CChrono.prefixDB);
            }
        }

        /// <summary>
        /// Logs only when DA logging is on and a log entry was created, which happens just before
        /// the command runs.
        /// </summary>
        private void LogError(string sQuery, CConnection<SqlConnection> oCn, CQueryLog oQueryLog, Exception ex)
        {
            if (m_bLogActive && oQueryLog != null)
            {
                CDALogUtil.LogError(sQuery, this, oQueryLog, ex, oCn.TransactionQueriesLog);
            }
        }

        /// <summary>
        /// Needs a non-null connection whenever logging is on; each caller passes the connection it
        /// used.
        /// </summary>
        private void LogExecuteQuery(string procName, CConnection<SqlConnection> oCn, CQueryLog oQueryLog)
        {
            if (m_bLogActive)
            {
                CDALogUtil.LogExecuteQuery(procName, this, oQueryLog, oCn.TransactionQueriesLog);
            }
        }

        /// <summary>
        /// Each of these wrappers runs the ADO.NET call inside the query retry policy and returns
        /// the value from the attempt that finished; fixed labels name the call site when there is
        /// no command text.
        /// </summary>
        private static int ExecuteNonQuery(SqlCommand oCmd)
        {
            int result = 0;
            s_queryRetry(oCmd.CommandText, () => {
                result = oCmd.ExecuteNonQuery();
            });
            return result;
            
        }

        private static object ExecuteScalar(SqlCommand oCmd)
        {
            object result = null;
            s_queryRetry(oCmd.CommandText, () => {
                result = oCmd.ExecuteScalar();
            });
            return result;
        }

        private static int UpdateWithDA(SqlDataAdapter oDA, DataTable dataTable)
        {
            int result = 0;
            s_queryRetry("UpdateWithDA", () => {
                result = oDA.Update(dataTable);
            });
            return result;
        }

        private static int UpdateWithDA(SqlDataAdapter oDA, DataSet ds, string tableName)
        {
            int result = 0;
            s_queryRetry("UpdateWithDA2", () => {
                result = oDA.Update(ds, tableName);
            });
            return result;
        }

        private static int UpdateWithDA(SqlDataAdapter oDA, DataRow[] dataRow)
        {
            int result = 0;
            s_queryRetry("UpdateWithDA3", () => {
                result = oDA.Update(dataRow);
            });
            return result;
        }

        #endregion UTILITY

        #region DataBase Configuration Methods

        /// <summary>
        /// Retrieves the database configuration of the special database referenced with name and id
        /// </summary>
        /// <param name="oDBCong">Current database configuration</param>
        /// <param name="iSpecialDbConfId">Unique identifier for the special database configuration (defined in vision instalation).  Use negative values for undefined values</param>
        /// <param name="sSpecialDbConfName">Name of the special database configuration (defined in vision instalation)</param>
        /// <returns></returns>
        public CConfiguration GetSpecialDBConfiguration(CConfiguration oDBCong, int iSpecialDbConfId, string sSpecialDbConfName)
        {
            return GetSpecialDBConfigurationInternal(oDBCong, iSpecialDbConfId, sSpecialDbConfName);
        }

        /// <summary>
        /// Copies the configuration's connection string with "Application Name" set to
        /// sSpecialDbConfName and returns a new CConfiguration of the same provider type.
        /// </summary>
        internal static CConfiguration GetSpecialDBConfigurationInternal(CConfiguration oDBCong, int iSpecialDbConfId, string sSpecialDbConfName)
        {
            DbConnectionStringBuilder oConBuilder = new DbConnectionStringBuilder();
            oConBuilder.ConnectionString = oDBCong.ConnectionString;

            oConBuilder["Application Name"] = sSpecialDbConfName;

            return new CConfiguration(oDBCong.ProviderType, oConBuilder.ConnectionString);
        }
        #endregion
        #region Bulk Copy Methods

        /// <summary>
        /// Copies an existing Datatable to the <paramref name = "targetTable" />.
        /// </summary>
        /// <param name = "originTable">The origin table from where to get the data from.</param>
        /// <param name = "targetTable">The target table where to copy the data into, if it is null will use the originTable.TableName.</param>
        /// <param name = "deleteExistentData">If the data has to be truncated before inserting.</param>
        public void BulkCopy(DataTable originTable, string targetTable = null, bool deleteExistentData = false)
        {
            // Bulk-inserts every row of originTable into targetTable (default: its own TableName),
            // keeping source identity values, inside the thread's transaction when one is open.
            // With no column mappings, columns are matched by position. Timeout and batch size
            // come from settings and are 0 when unset, which SqlBulkCopy treats as no time limit
            // and one batch.
            targetTable = targetTable == null ? originTable.TableName : targetTable;

            //Delete memory tables if necessary
            if (deleteExistentData)
            {
                // TRUNCATE runs as its own RunQuery call before the copy, inside the open
                // transaction if there is one.
                RunQuery("TRUNCATE TABLE " + targetTable);
            }

            CConnection<SqlConnection> _oCn = null;
            try
            {
                // Connect
                _oCn = Connect(ref m_oCachedConnection);
                if (this.InTransaction)
                {
                    using (SqlBulkCopy myBulkCopy = new SqlBulkCopy(_oCn.Connection, SqlBulkCopyOptions.KeepIdentity, m_oCachedConnection.DbTransaction))
                    {
                        myBulkCopy.BulkCopyTimeout = UtilCommons.NullToInt(CSettingsFactory.Settings["SqlBatchTimeout"], 0);
                        myBulkCopy.BatchSize = UtilCommons.NullToInt(CSettingsFactory.Settings["SqlBatchSize"], 0);
                        myBulkCopy.DestinationTableName = targetTable;
                        myBulkCopy.WriteToServer(originTable);
                    }
                    
                }
                else
                {
                    SqlBulkCopy myBulkCopy = new SqlBulkCopy(_oCn.Connection, SqlBulkCopyOptions.KeepIdentity, null);

                    myBulkCopy.BulkCopyTimeout = UtilCommons.NullToInt(CSettingsFactory.Settings["SqlBatchTimeout"], 0);
                    myBulkCopy.BatchSize = UtilCommons.NullToInt(CSettingsFactory.Settings["SqlBatchSize"], 0);
                    myBulkCopy.DestinationTableName = targetTable;

                    myBulkCopy.WriteToServer(originTable);
                    myBulkCopy.Close();
                }
                
            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                // Disconnect
                Disconnect(_oCn);
                _oCn = null;
            }
        }


        /// <summary>
        /// Copies an existing Datatable to the <paramref name = "targetTable" /> with mapping. works for databases with indetity columns that requires explicit insert.
        /// </summary>
        /// <param name = "originTable">The origin table from where to get the data from.</param>
        /// <param name = "targetTable">The target table where to copy the data into, if it is null will use the originTable.TableName.</param>
        /// <param name = "deleteExistentData">If the data has to be truncated before inserting.</param>
        public void BulkCopyWithMapping(DataTable originTable, string targetTable = null, bool deleteExistentData = false)
        {
            // Like BulkCopy, but maps each DataTable column to the target column of the same name,
            // so column order may differ from the target's; a DataTable column missing from the
            // target makes WriteToServer fail.
            targetTable = targetTable == null ? originTable.TableName : targetTable;

            //Delete memory tables if necessary
            if (deleteExistentData)
            {
                RunQuery("TRUNCATE TABLE " + targetTable);
            }

            CConnection<SqlConnection> _oCn = null;
            try
            {
                // Connect
                _oCn = Connect(ref m_oCachedConnection);
                var transaction = InTransaction ? m_oCachedConnection.DbTransaction : null;
                using (SqlBulkCopy myBulkCopy = new SqlBulkCopy(_oCn.Connection, SqlBulkCopyOptions.KeepIdentity, transaction))
                {
                    myBulkCopy.BulkCopyTimeout = UtilCommons.NullToInt(CSettingsFactory.Settings["SqlBatchTimeout"], 0);
                    myBulkCopy.BatchSize = UtilCommons.NullToInt(CSettingsFactory.Settings["SqlBatchSize"], 0);
                    myBulkCopy.DestinationTableName = targetTable;
                    foreach (DataColumn column in originTable.Columns)
                    {
                        var map = new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName);
                        myBulkCopy.ColumnMappings.Add(map);    
                    }

                    myBulkCopy.WriteToServer(originTable);
                }

            }
            catch (Exception ex)
            {
                throw new ProviderException(ex.Message, ex);
            }
            finally
            {
                // Disconnect
                Disconnect(_oCn);
                _oCn = null;
            }
        }

        /// <summary>
        /// Copies an existing Datatable to the <paramref name = "targetTable" />.  Performs a BulkCopy using a temporary table and then performing a merge with the origin table.
        /// <param name="mergeOnlyOriginTableColumns">If this value is equal to true, then merge will be performed only on te columns of the origin table.</param>
        /// </summary>
        public void BulkCopyAndMergeFull(DataTable originTable, bool mergeOnlyOriginTableColumns = false)
        {
            // Merges a DataTable into its like-named database table in four steps: create an empty
            // temp table shaped like the target, bulk-copy the rows into it by column name, run
            // the MERGE built by MergeSqlScriptValidatingPKs, drop the temp table. The temp table
            // name comes from TableParameter.
            string temporaryTable = TableParameter.GetNewTemporalDataTableName();

            CreateTemporaryTableSql(originTable, temporaryTable, mergeOnlyOriginTableColumns);
            BulkCopyWithMapping(originTable, temporaryTable);
            ExecuteQuery(MergeSqlScriptValidatingPKs(originTable, temporaryTable));

            DropTemporaryTableSql(temporaryTable);
        }

        /// <summary>
        /// Copies an existing Datatable to the <paramref name = "targetTable" />.  Performs a BulkCopy using a temporary table and then performing a merge with the origin table.
        /// <param name="mergeOnlyOriginTableColumns">If this value is equal to true, then merge will be performed only on te columns of the origin table.</param>
        /// </summary>
        public void BulkCopyAndMerge(DataTable originTable, bool mergeOnlyOriginTableColumns = false)
        {
            // Same four steps with the older update-then-insert script from MergeSqlScript and a
            // positional bulk copy.
            string temporaryTable = TableParameter.GetNewTemporalDataTableName();

            CreateTemporaryTableSql(originTable, temporaryTable, mergeOnlyOriginTableColumns);
            BulkCopy(originTable, temporaryTable);
            MergeSql(originTable, temporaryTable);
            DropTemporaryTableSql(temporaryTable);
        }

        /// <summary>
        /// Copies an existing Datatable to the <paramref name = "targetTable" />.  Performs a BulkCopy using a temporary table and then performing a merge with the origin table.
        /// <param name="targetUpdateCondition">This parameter is for adding an additional condition to update the target record</param>
        /// <param name="mergeOnlyOriginTableColumns">If this value is equal to true, then merge will be performed only on te columns of the origin table.</param>
        /// </summary>
        public void BulkCopyAndMerge(DataTable originTable, string targetUpdateCondition, bool mergeOnlyOriginTableColumns = false)
        {
            // MERGE variant with an extra condition on matched rows; the temp table is dropped
            // even when the copy or merge throws.
            string temporaryTable = TableParameter.GetNewTemporalDataTableName();

            CreateTemporaryTableSql(originTable, temporaryTable, mergeOnlyOriginTableColumns);

            try
            {
                BulkCopy(originTable, temporaryTable);
                MergeSql(originTable, temporaryTable, targetUpdateCondition);
            }
            finally
            {
                DropTemporaryTableSql(temporaryTable);
            }
        }

        /// <summary>
        /// Copies an existing Datatable to a temporary table and returns the merge and drop scripts.
        /// <param name="mergeOnlyOriginTableColumns">If this value is equal to true, then merge will be performed only on te columns of the origin table. Warning for special columns like TEXT IMAGE, please set this value to false</param>
        /// </summary>
        public List<string> BulkCopyAndMergeOnlyScripts(DataTable originTable, bool mergeOnlyOriginTableColumns = false)
        {
            // Creates and fills the temp table now but returns the merge and drop statements for
            // the caller to run, in that order; the temp table stays until the drop script runs.
            string temporaryTable = TableParameter.GetNewTemporalDataTableName();

            CreateTemporaryTableSql(originTable, temporaryTable, mergeOnlyOriginTableColumns);

            BulkCopy(originTable, temporaryTable);
            var mergeScript = MergeSqlScript(originTable, temporaryTable);
            var dropScript = DropTemporaryTableSqlScript(temporaryTable);

            return new List<string>() { mergeScript, dropScript };
        }

        /// <summary>
        /// Copies an existing Datatable to a temporary table and returns the merge and drop scripts.
        /// <param name="targetUpdateCondition">This parameter is for adding an additional condition to update the target record</param>
        /// <param name="mergeOnlyOriginTableColumns">If this value is equal to true, then merge will be performed only on te columns of the origin table.</param>
        /// </summary>
        public List<string> BulkCopyAndMergeOnlyScripts(DataTable originTable, bool mergeOnlyOriginTableColumns = false, string targetUpdateCondition = null)
        {
            // Same as the other scripts-only overload, with targetUpdateCondition passed to the
            // MERGE form of MergeSqlScript.
            string temporaryTable = TableParameter.GetNewTemporalDataTableName();
            CreateTemporaryTableSql(originTable, temporaryTable, mergeOnlyOriginTableColumns);

            BulkCopy(originTable, temporaryTable);
            var mergeScript = MergeSqlScript(originTable, temporaryTable, targetUpdateCondition);
            var dropScript = DropTemporaryTableSqlScript(temporaryTable);

            return new List<string>() { mergeScript, dropScript };
        }

        private string DropTemporaryTableSqlScript(string temporaryTableName)
        {
            return string.Format("DROP TABLE {0}", temporaryTableName);
        }

        private void DropTemporaryTableSql(string temporaryTableName)
        {
            ExecuteQuery(DropTemporaryTableSqlScript(temporaryTableName));
        }

        private string MergeSqlScript(DataTable dataTable, string temporaryTableName)
        {
            // Builds the older merge: updates target rows whose first primary key matches the temp
            // table, records their keys with OUTPUT into #tbl<table>MERGE, then inserts temp rows
            // whose key is not in that list. IDENTITY_INSERT is on while this runs when that key
            // column is an identity. The whole text runs inside EXECUTE('...'), hence the doubled
            // quotes.
            string newTableName = dataTable.TableName;

            List<string> primaryKey = GetPrimariKeysSql(dataTable);
            List<string> columns = GetColumnsNameSql(dataTable, primaryKey);
            // Example with non-key columns Name and Qty and temp table T: "[Name] = T.[Name],[Qty]
            // = T.[Qty]".
            string templateNotMatchComparison = GetTemplateSql("[{0}] = " + temporaryTableName + ".[{0}]", columns);

            // From here primaryKey also holds the non-key columns after the keys, so
            // FirstOrDefault still returns the first key while the column lists cover every
            // column.
            primaryKey.AddRange(columns);

            var columnsJoin = GetTemplateSql("[{0}]", primaryKey);
            var columnsInsertJoin = GetTemplateSql(temporaryTableName + ".[{0}]", primaryKey);
            // The #tbl key column is uniqueidentifier when the first key is named guidObject,
            // otherwise int.
            var primaryKeyType = GetPrimaryKeyDataType(primaryKey);
            
            return string.Format( string.Format(@"
                                EXECUTE ('CREATE TABLE #tbl{0}MERGE   
                                ({1} {5})  
                                DECLARE @isIdentity bit

                                CREATE CLUSTERED INDEX PK_tbl{0}MERGE ON #tbl{0}MERGE([{1}] ASC)

                                SELECT @isIdentity= is_identity FROM  SYS.COLUMNS WHERE OBJECT_NAME(OBJECT_ID) = ''{0}'' and name = ''{1}''
                                IF (@isIdentity !=0)
                                BEGIN
                                    SET IDENTITY_INSERT {0} ON
                                END                                

                                UPDATE {0}  
                                SET 
                                     {2}  
                                OUTPUT {6}.[{1}] into #tbl{0}MERGE  
                                FROM {0}    
                                INNER JOIN {6}    
                                ON {0}.[{1}] = {6}.[{1}]  

                                INSERT INTO {0} (
                                     {3}
                                    )   
                                SELECT 
                                     {4}  
                                FROM   {6}    
                                LEFT JOIN #tbl{0}MERGE ON #tbl{0}MERGE.{1} = {6}.{1}   
                                WHERE #tbl{0}MERGE.{1} is null ;

                                IF (@isIdentity !=0)
                                BEGIN
                                    SET IDENTITY_INSERT {0} OFF
                                END')", newTableName, primaryKey.FirstOrDefault(), templateNotMatchComparison, columnsJoin, columnsInsertJoin, primaryKeyType, temporaryTableName)
                                );
        }

        private string MergeSqlScriptValidatingPKs(DataTable dataTable, string temporaryTableName)
        {
            // Builds a MERGE that joins on every key column; the template text runs inside
            // EXECUTE('...'), so its inner quotes are doubled.
            string newTableName = dataTable.TableName;
            // Special case for update for PK and non-PK columns
            List<string> primaryKey = GetPrimariKeysSql(dataTable);
            // Rows match on every key column joined with AND: keys A and B give PrirenorReg.[A] =
            // Tmp.[A] AND PrirenorReg.[B] = Tmp.[B]. WHEN MATCHED is left out when every column is
            // a key, since UPDATE SET needs at least one column. IDENTITY_INSERT is switched on
            // only for tables that have an identity column.
            List<string> columns = GetColumnsNameSql(dataTable, primaryKey);
            // totalColumns lists key columns first and then the rest, and feeds both the INSERT
            // column list and the Tmp. values. Example: Id and Name give INSERT (Id, Name) VALUES
            // (Tmp.Id, Tmp.Name).
            List<string> totalColumns = new List<string>();
            totalColumns.AddRange(primaryKey);
            totalColumns.AddRange(columns);

            // PK Validator clause
            string templateMatchComparison = GetTemplateSql(@"PrirenorReg.[{0}] = Tmp.[{0}]", primaryKey, " AND ");

            // UPDATE part, if exists some in columns within posible changes
            string sUpdatePart = !columns.Any() ? string.Empty :string.Format(@"
                                 WHEN MATCHED THEN
                                    UPDATE SET {0} ", GetTemplateSql(@"PrirenorReg.[{0}] = Tmp.[{0}]", columns, ", "));


            // Store logic
            return string.Format(string.Format(@"EXECUTE ('
                                IF EXISTS(SELECT 1 FROM SYS.IDENTITY_COLUMNS WHERE OBJECT_NAME(OBJECT_ID) = ''{0}'')
	                                BEGIN SET IDENTITY_INSERT {0} ON; 
                                END;

                                MERGE {0} AS PrirenorReg USING {1} Tmp ON {2}
                                {3}
                                WHEN NOT MATCHED THEN
                                    INSERT ({4}) VALUES ({5})
                                OPTION(LOOP JOIN);
                                
                                IF EXISTS(SELECT 1 FROM SYS.IDENTITY_COLUMNS WHERE OBJECT_NAME(OBJECT_ID) = ''{0}'')
	                                BEGIN SET IDENTITY_INSERT {0} OFF; 
                                END;
                                
                                ')", newTableName, temporaryTableName, templateMatchComparison, sUpdatePart, string.Join(", ", totalColumns), "Tmp." + string.Join(", Tmp.", totalColumns))
                                );
        }

        private void MergeSql(DataTable dataTable, string temporaryTableName)
        {
            ExecuteQuery(MergeSqlScript(dataTable, temporaryTableName));
        }

        private string MergeSqlScript(DataTable dataTable, string temporaryTableName, string targetUpdateCondition)
        {
            List<string> primaryKey = GetPrimariKeysSql(dataTable);

            // This form matches rows on the first primary key column only.
            string templateMatchComparison = string.Format("A.{0} = B.{0}", primaryKey.FirstOrDefault());
            List<string> columns = GetColumnsNameSql(dataTable, primaryKey);
            string templateNotMatchComparison = GetTemplateSql("[{0}] = B.[{0}]", columns);

            // Example: "Version < B.Version" becomes "AND A.Version < B.Version", so a matched row
            // is updated only when it holds; null or empty adds nothing.
            targetUpdateCondition = (!string.IsNullOrEmpty(targetUpdateCondition)) ? "AND A." + targetUpdateCondition : string.Empty;

            StringBuilder insertSubPartBase = new StringBuilder();
            BuildInsertSubPartBase(dataTable, insertSubPartBase);
            // insertSubPartBase holds "{0}Id,{0}Name"; formatting with an empty string gives the
            // column list, and with "B." the values B.Id,B.Name.
            return string.Format("MERGE {0} A USING {1} B ON ({2}) WHEN MATCHED {3} THEN UPDATE SET {4} WHEN NOT MATCHED THEN INSERT ({5}) VALUES ({6}); ",
                                    dataTable.TableName, temporaryTableName, templateMatchComparison, targetUpdateCondition, templateNotMatchComparison,
                                    string.Format(insertSubPartBase.ToString(), ""),
                                    string.Format(insertSubPartBase.ToString(), "B.")
            );
        }



        private void MergeSql(DataTable dataTable, string temporaryTableName, string targetUpdateCondition)
        {
            ExecuteQuery(MergeSqlScript(dataTable, temporaryTableName, targetUpdateCondition));
		}

        /// <summary>
        /// Appends each column name preceded by a {0} slot, comma separated, for the two
        /// string.Format calls in MergeSqlScript.
        /// </summary>
        private void BuildInsertSubPartBase(DataTable dt, StringBuilder insertSubPartBase)
		{
            bool first = true;

            foreach (DataColumn column in dt.Columns)
            {
                if (!first)
                    insertSubPartBase.Append(",");
                else
                    first = false;

                insertSubPartBase
                    .Append("{0}").Append(column.ColumnName)
                    ;
            }
		}

        private static string GetPrimaryKeyDataType(List<string> primaryKeys)
        {
            return GetPrimaryKeyDataType(primaryKeys.FirstOrDefault());
        }

        private static string GetPrimaryKeyDataType(string primaryKey)
        {
            // The comparison ignores case; any other key name is treated as int.
            return primaryKey.Equals("guidObject", StringComparison.OrdinalIgnoreCase) ? "uniqueidentifier" : "int";
        }

        /// <summary>
        /// Formats the template once per column and joins the pieces with separator; an empty list
        /// gives an empty string.
        /// </summary>
        private string GetTemplateSql(string template, List<string> columns, string separator)
        {
            var queryTemplate = new string[columns.Count];

            for (int i = 0; i < columns.Count; i++)
            {
                queryTemplate[i] = string.Format(template, columns[i]);
            }
			
            return string.Join(separator, queryTemplate);
        }

        private string GetTemplateSql(string template, List<string> columns)
        {
            var queryTemplate = new string[columns.Count];
			
            for (int i = 0; i < columns.Count; i++)
            {
                queryTemplate[i] = string.Format(template, columns[i]);
            }

            return string.Join(",", queryTemplate);
        }

        /// <summary>
        /// Keeps DataTable column order and skips key columns, matched by exact name.
        /// </summary>
        private List<string> GetColumnsNameSql(DataTable dataTable, List<string> primaryKey)
        {
            var columns = new List<string>();

            foreach (DataColumn column in dataTable.Columns)
            {
                if (!primaryKey.Contains(column.ColumnName))
                {
                    columns.Add(column.ColumnName);
                }
            }
            return columns;
        }

        /// <summary>
        /// Empty when the DataTable has no PrimaryKey set; the merge scripts need at least one key.
        /// </summary>
        private List<string> GetPrimariKeysSql(DataTable dataTable)
        {
            return dataTable.PrimaryKey.Select(col => col.ColumnName).ToList();
        }

        private void CreateTemporaryTableSql(DataTable originTable, string temporaryTableName, bool mergeOnlyOriginTableColumns = false)
        {
            var columns = originTable.Columns.Cast<DataColumn>().Select(x => x.ColumnName).ToArray();
            // Example: columns A and B of table T with the flag set give "SELECT A,B INTO tmp FROM
            // T WHERE 1 = 2", and WHERE 1 = 2 copies the structure without rows; without the flag
            // every target column is copied.
            var fields = mergeOnlyOriginTableColumns ? string.Join(",", columns) : "*";

            var sqlTable = string.Format("SELECT {0} INTO {2} FROM {1} WHERE 1 = 2", fields, originTable.TableName, temporaryTableName);
            ExecuteQuery(sqlTable);
        }
        /// <summary>
        /// Runs the scriptText in the database specifying a timeout command
        /// </summary>
        /// <param name="scriptText">Script to execute</param>
        /// <param name="timeoutSeconds">Timeout in seconds</param>
        public void ExecuteScriptText(string scriptText, int timeoutSeconds)
        {
            // The previous timeout is restored in the finally even when the script fails, so later
            // calls on this instance keep their setting.
            int iCurrentTimeout = CommandTimeout;
            try
            {
                CommandTimeout = timeoutSeconds;
                RunQuery(scriptText);
            }
            finally
            {
                CommandTimeout = iCurrentTimeout;
            }
        }

        #endregion

        #region MessageInfo

        /// <summary>
        /// Clean the collection of messages
        /// </summary>

        public void ClearMessageInfo()
        {
            // The next captured message starts a new list.
            m_oArrayMessage = null;
        }

        /// <summary>
        /// Property to set and get the state of the message
        /// </summary>
        public bool EnabledMessageInfo
        {
            get
            {
                return m_bEnabledMessageInfo;
            }
            set
            {
                // Setting requires CDAUtil.EnsureNotInAppWeb to pass; Connect and Disconnect
                // attach and detach the InfoMessage handler only while this is true.
                CDAUtil.EnsureNotInAppWeb();
                m_bEnabledMessageInfo = value;
            }
        }

        /// <summary>
        /// This property indicate whether or not the provider will use unicode strings
        /// </summary>
        public bool UnicodeSupportEnabled
        {
            get
            {
                // Read from the static CConfiguration setting, so it applies to every provider in
                // the process.
                return CConfiguration.UnicodeSupportEnabled;
            }
        }

        /// <summary>
        /// Property to set and get the variable that control the use 
        /// of the com+ transactions and the reference database
        /// </summary>
        public bool DisablePropertiesForDeployment
        {
            get
            {
                // When true, ReplaceQueryParameters adds no N prefix to string literals.
                return m_bDisableForDeployment;
            }
            set
            {
                m_bDisableForDeployment = value;
            }
        }

        /// <summary>
        /// Server info messages on a subscribed connection arrive here and join the message list.
        /// </summary>
        private void oCn_InfoMessage(object sender, SqlInfoMessageEventArgs e)
        {
            oCn_InfoMessage(e.Message);
        }

        private void oCn_InfoMessage(string sMessage)
        {
            if (m_oArrayMessage == null)
            {
                m_oArrayMessage = new List<String>();
            }
            m_oArrayMessage.Add(sMessage);
        }

        public void AddParameter(string sParamenterName, string dbType, object table)
        {
            // Queues a table-valued parameter: the EDataType given to the constructor is replaced
            // by Structured, and dbType becomes the SQL type name.
            var parameter = new CSqlParameter(sParamenterName, EDataType.Int, 0, table);
            parameter.DataType = System.Data.SqlDbType.Structured;
            parameter.SqlType = dbType;
            this.m_alParams.Add(parameter);
        }

        /// <summary>
        /// Get the list of messages in the collection
        /// </summary>
        public List<String> MessageInfoCollection
        {

            get
            {
                // Returns a copy, so callers can keep it after ClearMessageInfo; null when nothing
                // has been captured.
                if (m_oArrayMessage == null)
                {
                    return null;
                }
                return new List<String>(m_oArrayMessage);
            }
        }
        #endregion MessageInfo
    }
}

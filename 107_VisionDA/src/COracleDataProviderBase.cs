namespace Vision.DA
{
	using System;
	using System.IO;
	using System.Data;
	using System.Data.Common;
	using System.Diagnostics;
	using System.Collections;
	using System.Collections.Generic;
	using System.Text;
	using System.Runtime.InteropServices;
	using Oracle.DataAccess.Client;
	using Oracle.DataAccess.Types;
	using System.Threading;
	using PrireNor.Commons;
	using PrireNor.Commons.Collections;
	using Prirenor.UtilCommon;
	using Vision.Defs.OracleSpecific;
	using Vision.Defs;
	using Vision.DA.OracleUtil;
	using Vision.DA.Exceptions;
	using Vision.Settings;
	using vCommons = PrireNor.Commons;

	/// <summary>
	/// Summary description for COracleDataProvider. 
	/// </summary>
	public abstract class COracleDataProviderBase : IDataProvider, IDisposable
	{
		#region Attributes

		#region Protected members

		/// <summary>
		/// Shared by every instance and looked up per thread and configuration. This is how
		/// separate provider instances on one thread join the same transaction or reused
		/// connection.
		/// </summary>
		private static readonly CConnectionsCache<OracleConnection, OracleTransaction> m_oConnectionsCache = new CConnectionsCache<OracleConnection, OracleTransaction>();

		protected string m_sProviderID = string.Empty;

		protected string m_sUsername;
		protected string m_sPassword;
		protected string m_sServer;
		protected string m_sDatabase;

		protected CConfiguration m_oDatabaseConfiguration;

		/// <summary>
		/// Filled from the thread cache by Connect, or set directly by
		/// SetAdditionalSchemaProperties. null means this instance holds no cached connection.
		/// </summary>
		internal CCachedConnection<OracleConnection, OracleTransaction> m_oCachedConnection;

		protected DataSet m_dsUpdate;

		protected CDictionary<string, OracleDataAdapter> m_htDataAdapterUpdate;
		protected Dictionary<string, bool> m_lsColumnsState;

		/// <summary>
		/// Read once when the type is initialized, so a later change to the log setting does not
		/// reach this class.
		/// </summary>
		protected static bool m_bLogActive = CDALogUtil.LogDAQueries;

		protected List<IParameter> m_alParams;
		protected Dictionary<string, object> m_ldOutParams;

		private bool m_bEnabledMessageInfo = false;

		private List<string> m_oArrayMessage;

		protected static object m_oToLockProviderID = new object();
		protected static int m_iProviderIdCounter = 0;

		private bool m_bUseInternalPreCreatedConnection;

		/// <summary>
		/// Counts nested StartReusedConnection calls per thread, keyed by the thread's hash code,
		/// across all instances.
		/// </summary>
		private static Dictionary<int, int> reuseCounter = new Dictionary<int, int>();

		/// <summary>
		/// -1 means the value has not yet been read from the database.
		/// </summary>
		private EProviderSubType _providerSubType = (EProviderSubType)(-1);
		private bool m_bDisableForDeployment;

		private int m_iCommandTimeout = -1;

		private CSingleSortedList<string> _dataProviderReservedWords;

		#endregion

		#region Private members

		/// <summary>
		/// Gets a collection of data types names (sorted by EDataType) supported by this data provider.
		/// </summary>
		private static ArrayList DataTypesNames
		{
			// Built once on first use and kept for the life of the process.
			get { return _dataTypesNames.Value; }
		}

		private static LazyThreadSafe<ArrayList> _dataTypesNames = new LazyThreadSafe<ArrayList>(LoadDataTypesNames);

		/// <summary>
		/// Gets the data types names collection (sorted by EDataType).
		/// </summary>
		/// <returns>a collection of data types names (sorted by EDataType)</returns>
		private static ArrayList LoadDataTypesNames()
		{
			// Generate enumeration according to length
			Array enumValues = Enum.GetValues(typeof(EDataType));

			// Calculate enumeration length (greatest tag value)
			int iLengthEnum = Convert.ToInt32(enumValues.GetValue(enumValues.Length - 1)) + 1;

			// Create array list
			ArrayList alReturn = new ArrayList(new Object[iLengthEnum]);

			// Assign the elements on the desired places
			alReturn[Convert.ToInt32(EDataType.Char)] = CConfiguration.UnicodeSupportEnabled ? "NCHAR" : "CHAR";
			// Char and VarChar follow CConfiguration.UnicodeSupportEnabled as read when the list
			// is first built. A later change of that setting is not reflected.
			alReturn[Convert.ToInt32(EDataType.VarChar)] = CConfiguration.UnicodeSupportEnabled ? "NVARCHAR2" : "VARCHAR2";
			alReturn[Convert.ToInt32(EDataType.Text)] = "CLOB";
			alReturn[Convert.ToInt32(EDataType.TinyInt)] = "NUMBER(3)";
			alReturn[Convert.ToInt32(EDataType.SmallInt)] = "NUMBER(6)";
			alReturn[Convert.ToInt32(EDataType.Int)] = "NUMBER(10)";
			alReturn[Convert.ToInt32(EDataType.BigInt)] = "NUMBER(19)";
			alReturn[Convert.ToInt32(EDataType.Decimal)] = "NUMBER(18,4)";
			alReturn[Convert.ToInt32(EDataType.Money)] = "NUMBER(17,4)";
			alReturn[Convert.ToInt32(EDataType.Real)] = "FLOAT";
			alReturn[Convert.ToInt32(EDataType.Float)] = "REAL";
			// DATE, RAW and NCHAR each appear under two entries. GetProviderType uses IndexOf, so
			// reading such a name back yields the entry with the lower enum value.
			alReturn[Convert.ToInt32(EDataType.SmallDateTime)] = "DATE";
			alReturn[Convert.ToInt32(EDataType.DateTime)] = "DATE";
			alReturn[Convert.ToInt32(EDataType.Boolean)] = "NUMBER(1)";
			alReturn[Convert.ToInt32(EDataType.Numeric)] = "NUMBER(19,4)";
			alReturn[Convert.ToInt32(EDataType.Binary)] = "RAW";
			alReturn[Convert.ToInt32(EDataType.VarBinary)] = "RAW";
			alReturn[Convert.ToInt32(EDataType.Image)] = "BLOB";
			alReturn[Convert.ToInt32(EDataType.Guid)] = "CHAR(36)";
			alReturn[Convert.ToInt32(EDataType.NChar)] = "NCHAR";
 			alReturn[Convert.ToInt32(EDataType.NVarChar)] = "NVARCHAR2";
			alReturn[Convert.ToInt32(EDataType.NText)] = "NCLOB";

			alReturn[Convert.ToInt32(EDataType.OracleNumber)] = "NUMBER";

			return alReturn;
		}

		#endregion

		#endregion

		#region Constructors and Destructors

		//***********************************
		/// <summary>
		/// Default Constructor
		/// </summary>
		public COracleDataProviderBase()
		{
			initProps();
		} //COracleDataProviderBase

		/// <summary>
		/// Constructor
		/// </summary>
		public COracleDataProviderBase(string sConnectionString) : this(new CConfiguration(EProviderType.Oracle, sConnectionString))
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public COracleDataProviderBase(CConfiguration oConfiguration)
		{
			this.m_oDatabaseConfiguration = oConfiguration;
			this.LoadDbPropsFromConnString();
			initProps();
		}

		//***********************************
		/// <summary>
		/// Custom Constructor
		/// </summary>
		/// <param name="m_sServer">A string name or IP </param>
		/// <param name="m_sDatabase">A string with the database name</param>
		/// <param name="m_sUsername">A string with the username</param>
		/// <param name="m_sPassword">A string with the password</param>
		public COracleDataProviderBase(string m_sServer, string m_sDatabase, string m_sUsername, string m_sPassword)
		{
			//This func set data provider variables!
			this.Server = m_sServer;
			this.Database = m_sDatabase;
			this.Username = m_sUsername;
			this.Password = m_sPassword;
			initProps();
		} //COracleDataProviderBase

		private void initProps()
		{
			// The counter is shared by all instances, so IDs are unique within the process:
			// "Ora1", "Ora2", and so on.
			lock (m_oToLockProviderID)
			{
				m_iProviderIdCounter++;
				this.m_sProviderID = "Ora" + m_iProviderIdCounter;
			}

			this.m_alParams = new List<IParameter>();
			this.m_ldOutParams = new Dictionary<string, object>();
		}

		/// <summary>
		/// Finalizes an instance of the <see cref="COracleDataProvider"/> class.
		/// </summary>
		~COracleDataProviderBase()
		{
			Dispose(false);
		}
		#endregion

		#region IDataProvider Members

		public abstract IDataProvider CreateNewProvider(CConfiguration oConfiguration);

		#region Properties

		/// <summary>
		/// Gets the connection string for this provider
		/// </summary>
		public string ConnectionString
		{
			get
			{
				return m_oDatabaseConfiguration == null ? string.Empty : m_oDatabaseConfiguration.ConnectionString;
			}
		}

		/// <summary>
		/// Gets the type of the provider.
		/// </summary>
		/// <value>The type of the provider.</value>
		public EProviderType ProviderType
		{
			get { return EProviderType.Oracle; }
		}
		/// <summary>
		/// Gets the provider type name.
		/// </summary>
		/// <value>The provider type name.</value>
		public string ProviderTypeName
		{
			get { return EProviderTypeNames.GetProviderTypeName(ProviderType); }
		}

		/// <summary>
		/// Gets the database configuration.
		/// </summary>
		/// <value>The database configuration.</value>
		public CConfiguration DatabaseConfiguration
		{
			get { return this.m_oDatabaseConfiguration; }
		}

		/// <summary>
		/// Gets the type of the provider.
		/// </summary>
		/// <value>The type of the provider.</value>
		public EProviderSubType ProviderSubType
		{
			get
			{
				// Read from the database once and then cached. Versions below 9 throw and leave
				// the value unset, so the next call queries again. Versions above 11 are treated
				// as Oracle_11.
				if (_providerSubType == (EProviderSubType)(-1))
				{
					var productVersion = GetProductVersion(m_oDatabaseConfiguration);

					if (productVersion < 9)
						throw new ProviderException(string.Format("DataProvider - Database Product Version {0} not supported.", productVersion));

					if (productVersion == 9)
						_providerSubType = EProviderSubType.Oracle_9;
					else if (productVersion == 10)
						_providerSubType = EProviderSubType.Oracle_10;
					else if (productVersion == 11)
						_providerSubType = EProviderSubType.Oracle_11;
					else
						_providerSubType = EProviderSubType.Oracle_11;
				}

				return _providerSubType;
			}
		}

		/// <summary>
		/// Gets the provider subtype name.
		/// </summary>
		/// <value>The provider subtype name.</value>
		public string ProviderSubTypeName
		{
			get { return EProviderSubTypeNames.GetProviderSubTypeName(ProviderSubType); }
		}

		/// <summary>
		/// Database user identification
		/// </summary>
		public string Username
		{
			get
			{
				return this.m_sUsername;
			}
			set
			{
				this.m_sUsername = value;
			}

		} //Username


		/// <summary>
		/// Database user password
		/// </summary>
		public string Password
		{
			get
			{
				return this.m_sPassword;
			}
			set
			{
				this.m_sPassword = value;
			}

		} //Password


		/// <summary>
		/// Server name or IP
		/// </summary>
		public string Server
		{
			get
			{
				return this.m_sServer;
			}
			set
			{
				this.m_sServer = value;
			}

		} //Server


		/// <summary>
		/// Database name
		/// </summary>
		public string Database
		{
			get
			{
				return this.m_sDatabase;
			}
			set
			{
				this.m_sDatabase = value;
			}

		} //Database


		public Dictionary<string, object> ldOutParams
		{
			get
			{
				return this.m_ldOutParams;
			}
		}

		/// <summary>
		/// Indicates whether the current object has a transaction in progress.
		/// </summary>
		public bool InTransaction
		{
			// When this instance holds no connection, the answer comes from the thread cache. A
			// transaction begun by another instance on the same thread with the same configuration
			// therefore counts as well.
			get
			{
				//If this provider instance started the transation.
				if (this.m_oCachedConnection == null)
				{
					//If there is a connection cached in current thread.
					return m_oConnectionsCache.IsCurrentThreadInTransaction(m_oDatabaseConfiguration);
				}
				//If this provider instance got the transaction from the cache. 
				return this.m_oCachedConnection.DbTransaction != null;
			}
		}

		/// <summary>
		/// Indicates whether the current object has a reused connection in progress.
		/// </summary>
		public bool InReusedConnection
		{
			get
			{
				return this.m_oCachedConnection != null || m_oConnectionsCache.IsCurrentThreadInReusedConnection(m_oDatabaseConfiguration);
			}
		}

		/// <summary>
		/// Gets the unique identifier of this instance.
		/// </summary>
		public string ProviderID
		{
			get
			{
				return m_sProviderID;
			}
		}


		/// <summary>
		/// Gets parameters associated to this data provider instance.
		/// </summary>
		public List<IParameter> Parameters
		{
			get
			{
				return this.m_alParams;
			}
		}

		/// <summary>
		/// Gets or sets the command timeout (in seconds).
		/// </summary>
		public int CommandTimeout
		{
			get
			{
				return this.m_iCommandTimeout;
			}
			set
			{
				// Any negative value is normalized to -1, the "not set" marker.
				this.m_iCommandTimeout = value < 0 ? -1 : value;
			}
		}

		/// <summary>
		/// Gets the database constants implementation for Oracle
		/// </summary>
		public IDatabaseConstants DatabaseProperties
		{
			get
			{
				return COracleDatabaseConstants.Instance;
			}
		}

		/// <summary>
		/// Gets the SQL sentence that forces the identity value of the previously executed
		/// INSERT sentence in a new row of a table, only for tables with identity columns.
		/// In this context the Identity column could be stored procedure the database specific value.
		/// </summary>
		/// <value></value>
		public string IdentityDbVar
		{
			get
			{
				throw new ProviderException("SCOPE_IDENTITY is not supported in Oracle");
			}
		}

		/// <summary>
		/// Gets the reserved words of the Oracle database.
		/// </summary>
		public CSingleSortedList<string> ReservedWords
		{
			get
			{
				if (_dataProviderReservedWords == null)
				{
					_dataProviderReservedWords = new CSingleSortedList<string>(Prirenor.DA.Defs.ReservedWords.GetReservedWords(Prirenor.DA.Defs.EProviderType.Oracle), StringComparer.OrdinalIgnoreCase);
				}
				return _dataProviderReservedWords;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Dispose logic. Dispose itself, extending classes must implement 
		/// Dispose(bool) method to handle dispose.
		/// </summary>
		public void Dispose()
		{
			// While a transaction is open nothing is released and finalization is not suppressed,
			// so the instance stays usable for Commit or Rollback.
			if (!InTransaction)
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Dispose logic. Must be implemented by extending classes
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				//Clean list of parameters
				if (this.m_alParams != null)
				{
					this.m_alParams.Clear();
					this.m_alParams = null;
				}

				//Clean list of Outparameters
				if (this.m_ldOutParams != null)
				{
					this.m_ldOutParams.Clear();
					this.m_ldOutParams = null;
				}


				//Clear dataset
				if (this.m_dsUpdate != null)
				{
					this.m_dsUpdate.Dispose();
					this.m_dsUpdate = null;
				}
				// Only the reference is dropped; the connection itself stays with the thread
				// cache.
				this.m_oCachedConnection = null;

			}

			// Adapters are released on both paths, including from the finalizer.
			if (this.m_htDataAdapterUpdate != null)
			{
				foreach (OracleDataAdapter oda in this.m_htDataAdapterUpdate.Values)
				{
					DisposeDataAdapter(oda);
				}
				this.m_htDataAdapterUpdate.Clear();
				this.m_htDataAdapterUpdate = null;
			}


		} //Dispose

		#region Queries


		/// <summary>
		/// Fills and returns a dataset with the result of executing the specified query with a new instance of DataSet
		/// </summary>
		/// <param name="sQuery">A string with query</param>
		/// <param name="sTableName">A table name representative of result</param>
		/// <returns>A DataSet with information result</returns>
		public DataSet RunQuery(string sQuery, string sTableName)
		{

			return RunQuery(sQuery, sTableName, false);

		}//RunQuery

		/// <summary>
		/// Fills and returns a dataset with the result of executing the specified query with the specified instance of DataSet
		/// </summary>
		/// <param name="sQuery">A string with query</param>
		/// <param name="sTableName">A table name representative of result</param>
		/// <param name="bFillSchema">True if you need fill schema</param>
		/// <returns>A DataSet with information result</returns>
		public DataSet RunQuery(string sQuery, string sTableName, bool bFillSchema)
		{
			return RunQuery(sQuery, sTableName, bFillSchema, null);
		}//RunQuery

		/// <summary>
		/// Fills and returns a dataset with the result of executing the specified query with a new instance of DataSet
		/// </summary>
		/// <param name="sQuery">A string with query</param>
		/// <param name="sFromTableName">A string with the name of result set</param>
		/// <param name="sTableName">A table name representative of result</param>
		/// <param name="bFillSchema">A boolean value that indicates it set fill schema</param>
		/// <returns>A DataSet with information result</returns>
		public DataSet RunQuery(string sQuery, string sTableName, string sFromTableName, bool bFillSchema)
		{
			// The result is filled under sFromTableName and renamed afterwards. sTableName must
			// not already name another table in the DataSet, or the rename throws
			// DuplicateNameException.
			DataSet oResultDS = RunQuery(sQuery, sFromTableName, bFillSchema);
			//hack to client side process caused by oledb data provider bad behaviour

			oResultDS.Tables[sFromTableName].TableName = sTableName;
			return oResultDS;
		}//RunQuery

		/// <summary>
		/// Fills and returns a dataset with the result of executing the specified query with the specified instance of DataSet
		/// </summary>
		/// <param name="sQuery">A string with query</param>
		/// <param name="sFromTableName">A string with the name of result set</param>
		/// <param name="sTableName">A table name representative of result</param>
		/// <param name="bFillSchema">True if you need fill schema</param>
		/// <param name="oDs">An instance of DataSet to be filled</param>
		/// <returns>A DataSet with information result</returns>
		public DataSet RunQuery(string sQuery, string sTableName, string sFromTableName, bool bFillSchema, DataSet oDs)
		{
			DataSet oResultDS = RunQuery(sQuery, sFromTableName, bFillSchema, oDs);
			//hack to client side process caused by oledb data provider bad behaviour

			oResultDS.Tables[sFromTableName].TableName = sTableName;
			return oResultDS;
		}//RunQuery


		/// <summary>
		/// Fills and returns a dataset with the result of executing the specified query with the specified instance of DataSet
		/// </summary>
		/// <param name="sQuery">A string with query</param>
		/// <param name="sTableName">A table name representative of result</param>
		/// <param name="bFillSchema">True if need fill schema</param>
		/// <param name="oDs">An instance of DataSet to be filled</param>
		/// <returns>A DataSet with information result</returns>
		public DataSet RunQuery(string sQuery, string sTableName, bool bFillSchema, DataSet oDs)
		{

			OracleCommand oCmd = null;
			CConnection<OracleConnection> oCn = null;
			OracleDataAdapter oDA = null;
			CQueryLog oQueryLog = null;

			// A null argument gets a new DataSet, so a DataSet is always returned.
			if (oDs == null)
			{
				oDs = new DataSet();
			}
			try
			{
				//Increment chrono counter
				CChrono.Start(CChrono.prefixDB);

				oCmd = new OracleCommand();
				oDA = new OracleDataAdapter();

				// Uses the instance's or the thread's cached connection when present, so the query
				// runs inside an active transaction or reused connection.
				oCn = this.Connect(ref this.m_oCachedConnection);
				oCmd.Connection = oCn.Connection;
				oCmd.CommandText = ReplaceQueryParameters(sQuery, m_alParams);
				oCmd.CommandType = CommandType.Text;
				//Support ODP .net BindByName attribute, if it is set to be false when it's assigned, Oracle will bound all the parameters
				//using position bounding (we are using named parameters all the time).
				oCmd.BindByName = true;
				//http://docs.oracle.com/cd/E18283_01/win.112/e17716/oraclelongsupport.htm#BCGJJHDB
				oCmd.InitialLONGFetchSize = -1;

				ConfigureCommand(oCmd);

				if (this.m_oCachedConnection != null && this.m_oCachedConnection.DbTransaction != null)
				{
					oCmd.Transaction = this.m_oCachedConnection.DbTransaction;
				}

				getParameters(oCmd);

				oDA.SelectCommand = oCmd;

				oDA.SelectCommand.Connection = oCn.Connection;


				if (bFillSchema)
				{
					// FillSchema supplies the key that a later Update needs. A table still without
					// a primary key after this is rejected.
					SaveOldColumnState(oDs.Tables[sTableName]);
					oDA.FillSchema(oDs, SchemaType.Mapped, sTableName);
					RestoreOldColumnState(oDs.Tables[sTableName]);
					if (oDs.Tables[sTableName].PrimaryKey.Length < 1)
					{
						throw new ProviderException("FillSchema not support primary key in table: " + sTableName + ".");
					}
				}

				// The log object is created only after Connect has succeeded. The error handlers
				// read oCn.TransactionQueriesLog, so they run only when oCn exists.
				oQueryLog = m_bLogActive ? new CQueryLog() : null;

				this.Fill(oDs, oCmd, sTableName);

				if (m_bLogActive)
				{
					CDALogUtil.LogResultSet(oDs, sTableName, sQuery, this, oQueryLog, oCn.TransactionQueriesLog);
				}

				if (bFillSchema)
				{
					SetAdditionalSchemaProperties(oDs, sTableName, oCn, this.m_oCachedConnection == null ? null : this.m_oCachedConnection.DbTransaction);
				}
			}
			catch (InvalidOperationException e)
			{
				if (m_bLogActive && oQueryLog != null)
				{
					CDALogUtil.LogError(sQuery, this, oQueryLog, e, oCn.TransactionQueriesLog);
				}

				// InvalidOperationException passes through unwrapped; every other error is wrapped
				// in ProviderException.
				throw;
			}
			catch (Exception e)
			{
				if (m_bLogActive && oQueryLog != null)
				{
					CDALogUtil.LogError(sQuery, this, oQueryLog, e, oCn.TransactionQueriesLog);
				}

				throw new ProviderException(e.Message, e);
			}
			finally
			{
				DisposeCommand(oCmd);
				oCmd = null;

				DisposeDataAdapter(oDA);
				oDA = null;

				// Every call consumes the parameter list, whether it succeeds or fails, so
				// parameters must be added again before each query.
				if (this.m_alParams != null)
				{
					this.m_alParams.Clear();
				}

				this.Disconnect(oCn);
				oCn = null;

				//Decrement chrono counter
				CChrono.Stop(CChrono.prefixDB);
			}
			//finally

			return oDs;
		}//RunQuery


		/// <summary>
		/// Runs a SQL query that does not return an answer set.
		/// This method is only compatible with EXEC and INSERT, DELETE and UPDATE SQL clauses.
		/// </summary>
		/// <param name="sQuery">The SQL query statement</param>
		public void RunQuery(string sQuery)
		{

			this.ExecuteQuery(sQuery);

		}//RunQuery



		/// <summary>
		/// Runs a SQL query that does not return an answer set.
		/// </summary>
		/// <param name="sQuery">The SQL query statement</param>
		public int ExecuteQuery(string sQuery)
		{
			return ExecuteQuery(sQuery, false);
		}//ExecuteQuery(string sQuery)      


		/// <summary>
		/// Runs a SQL query that does not return an answer set.
		/// </summary>
		/// <param name="sQuery">The SQL query statement</param>
		private int ExecuteQuery(string sQuery, bool bGetOutputParameters)
		{
			int iRecs = -1;
			OracleCommand oCmd = null;
			CConnection<OracleConnection> oCn = null;
			CQueryLog oQueryLog = null;
			try
			{
				//Increment chrono counter
				CChrono.Start(CChrono.prefixDB);

				oCmd = new OracleCommand();
				oCn = this.Connect(ref this.m_oCachedConnection);

				oCmd.CommandText = ReplaceQueryParameters(sQuery, m_alParams);
				oCmd.Connection = oCn.Connection;
				oCmd.CommandType = CommandType.Text;
				//Support ODP .net BindByName attribute, if it is set to be false when it's assigned, Oracle will bound all the parameters
				//using position bounding (we are using named parameters all the time).
				oCmd.BindByName = true;
				//http://docs.oracle.com/cd/E18283_01/win.112/e17716/oraclelongsupport.htm#BCGJJHDB
				oCmd.InitialLONGFetchSize = -1;

				// Provider's specific command configuration
				ConfigureCommand(oCmd);

				// If execution is in a transaction then -> assign command transaction
				if (this.m_oCachedConnection != null && this.m_oCachedConnection.DbTransaction != null)
				{
					oCmd.Transaction = this.m_oCachedConnection.DbTransaction;
				}

				// Get command parameters
				getParameters(oCmd);

				// Prepare command execution
				if (m_alParams.Count > 0)
				{
					oCmd.Prepare();
				}

				oQueryLog = m_bLogActive ? new CQueryLog() : null;

				// Actual command execution
				iRecs = oCmd.ExecuteNonQuery();

				// Log query execution if required
				if (m_bLogActive)
				{
					CDALogUtil.LogExecuteQuery(sQuery, this, oQueryLog, oCn.TransactionQueriesLog);
				}

				// Get output parameters if required
				if (bGetOutputParameters)
					getOutputParameters(oCmd);
			}

			catch (OracleException oradbEx)
			{
				if (m_bLogActive && oQueryLog != null)
				{
					CDALogUtil.LogError(sQuery, this, oQueryLog, oradbEx, oCn.TransactionQueriesLog);
				}

				if (m_bEnabledMessageInfo)
				{
					oCn_InfoMessage(oradbEx.Message + " in sql Query: " + sQuery);
				}

				ThrowException(oradbEx);
			}
			catch (Exception e)
			{
				if (m_bLogActive && oQueryLog != null)
				{
					CDALogUtil.LogError(sQuery, this, oQueryLog, e, oCn.TransactionQueriesLog);
				}
				if (m_bEnabledMessageInfo)
				{
					oCn_InfoMessage(e.Message + " in sql Query: " + sQuery);
				}
				throw new ProviderException(e.Message, e);
			}
			finally
			{
				DisposeCommand(oCmd);
				oCmd = null;

				if (this.m_alParams != null)
				{
					this.m_alParams.Clear();
				}

				this.Disconnect(oCn);
				oCn = null;

				//Decrement chrono counter
				CChrono.Stop(CChrono.prefixDB);
			}
			//finally

			return iRecs;
		}//ExecuteQuery(string sQuery)

		/// <summary>
		/// Runs an Update query that does not return an answer set and should set blob data (larger than 64Kb).
		/// </summary>
		/// <param name="sQuery">The SQL query statement</param>
		public void ExecuteBlobUpdateQuery(string sTableName, string sPKColumnName, string sBlobColumnName, string sId, string sPath)
		{
			OracleCommand oCmd = null;
			CConnection<OracleConnection> oCn = null;
			CQueryLog oQueryLog = null;

			// This text is only used as the log label. The statements actually run are built in
			// ExecuteBlobUpdateQuery_AuxOracle, which overwrites CommandText.
			string sQuery = string.Format("-- ExecuteBlobUpdateQuery (with shunking): update {0} set {1} = :buffer where {2} = {3}", sTableName, sBlobColumnName, sPKColumnName, sId); //Must match the in Interface function

			bool bPrivateTransaction = false;
			try
			{
				//Increment chrono counter
				CChrono.Start(CChrono.prefixDB);

				oCmd = new OracleCommand();

				// A transaction is opened only if none is active, because the row lock from SELECT
				// ... FOR UPDATE and the LOB write must share one. A private transaction is
				// committed or rolled back here; an outer one is left to the caller.
				if (!this.InTransaction)
				{
					this.BeginTransaction(true);
					bPrivateTransaction = true;
				}

				oCn = this.Connect(ref this.m_oCachedConnection);

				oCmd.CommandText = ReplaceQueryParameters(sQuery, m_alParams);
				oCmd.Connection = oCn.Connection;
				oCmd.CommandType = CommandType.Text;
				//Support ODP .net BindByName attribute, if it is set to be false when it's assigned, Oracle will bound all the parameters
				//using position bounding (we are using named parameters all the time).
				oCmd.BindByName = true;
				//http://docs.oracle.com/cd/E18283_01/win.112/e17716/oraclelongsupport.htm#BCGJJHDB
				oCmd.InitialLONGFetchSize = -1;

				// Provider's specific command configuration
				ConfigureCommand(oCmd);

				// If execution is in a transaction then -> assign command transaction
				if (this.m_oCachedConnection != null && this.m_oCachedConnection.DbTransaction != null)
				{
					oCmd.Transaction = this.m_oCachedConnection.DbTransaction;
				}

				// This check runs after the transaction has started. So when parameters are
				// present, the catch blocks below roll the private transaction back.
				if (this.m_alParams.Count > 0)
				{
					throw new ProviderException("ExecuteBlobUpdateQuery invoke cannot has parameters.");
				}

				oQueryLog = m_bLogActive ? new CQueryLog() : null;

				// Actual command execution
				this.ExecuteBlobUpdateQuery_AuxOracle(
					oCmd, sTableName, sPKColumnName, sBlobColumnName, sId, sPath);

				// Log query execution if required
				if (m_bLogActive)
				{
					CDALogUtil.LogExecuteQuery(sQuery, this, oQueryLog, oCn.TransactionQueriesLog);
				}

				if (bPrivateTransaction)
				{
					this.Commit(true);
				}
			}
			catch (OracleException oradbEx)
			{
				if (m_bLogActive && oQueryLog != null)
				{
					CDALogUtil.LogError(sQuery, this, oQueryLog, oradbEx, oCn.TransactionQueriesLog);
				}

				if (bPrivateTransaction)
				{
					this.Rollback(true);
				}

				if (m_bEnabledMessageInfo)
				{
					oCn_InfoMessage(oradbEx.Message + " in sql Query: " + sQuery);
				}

				ThrowException(oradbEx);
			}
			catch (Exception e)
			{
				if (m_bLogActive && oQueryLog != null)
				{
					CDALogUtil.LogError(sQuery, this, oQueryLog, e, oCn.TransactionQueriesLog);
				}

				if (bPrivateTransaction)
				{
					this.Rollback(true);
				}

				if (m_bEnabledMessageInfo)
				{
					oCn_InfoMessage(e.Message + " in sql Query: " + sQuery);
				}

				throw new ProviderException(e.Message, e);
			}
			finally
			{
				if (!bPrivateTransaction)
				{
					this.Disconnect(oCn);
					oCn = null;
				}

				DisposeCommand(oCmd);
				oCmd = null;

				if (this.m_alParams != null)
				{
					this.m_alParams.Clear();
				}

				//Decrement chrono counter
				CChrono.Stop(CChrono.prefixDB);
			}
			//finally
		}//ExecuteBlobUpdateQuery

		private void ExecuteBlobUpdateQuery_AuxOracle(OracleCommand oCmd,
			string sTableName, string sPKColumnName, string sBlobColumnName, string sId, string sPath)
		{
			// Both checks are needed. InTransaction can be true through the thread cache even when
			// this command was not given the transaction.
			if (this.InTransaction == false || oCmd.Transaction == null)
				throw new ProviderException("Error in ExecuteBlobUpdateQuery: Update is being executed without transaction");

			if (File.Exists(sPath) == false)
				throw new ProviderException(string.Format("Error in ExecuteBlobUpdateQuery: File does not exists ({0})", sPath));

			oCmd.CommandText = string.Format("select count(*) from {0} where {1} = {2}",
				sTableName, sPKColumnName, sId);

			// Exactly one row must match. Zero rows and more than one row are reported with
			// separate messages.
			int iCountRows = Convert.ToInt32(oCmd.ExecuteScalar());
			if (iCountRows != 1)
			{
				if (iCountRows == 0)
					throw new ProviderException(string.Format("Error in ExecuteBlobUpdateQuery: Row does not exists (TableName: '{0}', PKColumnName: '{1}', Id: {2})",
						sTableName, sPKColumnName, sId));

				if (iCountRows > 1)
					throw new ProviderException(string.Format("Error in ExecuteBlobUpdateQuery: Filter return more than one row (#Rows: {3}, TableName: '{0}', PKColumnName: '{1}', Id: {2})",
						sTableName, sPKColumnName, sId, iCountRows));

				// Must do not run
				Trace.Assert(false);
			}
			// Remove data from blob
			oCmd.CommandText = string.Format("update {0} set {1} = to_blob(hextoraw('00')) where {2} = {3}",
				sTableName, sBlobColumnName, sPKColumnName, sId);

			// Setting the column to a single zero byte gives it a non-null, non-empty LOB. The
			// assertion after the select expects that, and GetOracleBlob then returns something
			// writable. The byte is overwritten or trimmed below.
			oCmd.ExecuteNonQuery();

			// Get blob data
			oCmd.CommandText = string.Format("select {1} from {0} where {2} = {3} FOR UPDATE",
					sTableName, sBlobColumnName, sPKColumnName, sId);

			// FOR UPDATE keeps the row locked until the transaction ends, which is why a
			// transaction is required above.
			OracleDataReader oResultReader = oCmd.ExecuteReader();
			try
			{
				// Set blob stream
				if (oResultReader.Read())
				{
					Trace.Assert(oResultReader.FieldCount == 1);

					OracleBlob oBlob = oResultReader.GetOracleBlob(0);
					try
					{
						Trace.Assert(oBlob != OracleBlob.Null && oBlob.Length > 0);	// Bounded to select with empty blob

						long iTotalLength = 0;
						// Chunk write mode stays open only for the copy and is closed before the
						// length is set.
						oBlob.BeginChunkWrite();
						{
							using (FileStream fsFile = new FileStream(sPath, FileMode.Open, FileAccess.Read))
							using (BinaryReader brFile = new BinaryReader(fsFile, Encoding.Default))
							{								
								// Copy to blob
								int iReadedBytes; 

								// This solution allows to copy bloks of about 1MB
								//    then is possible has more performace copying bloks with the size multiple of OptimumChunkSize (8k ~ 32K)
								// http://docs.oracle.com/cd/E18283_01/win.112/e10927/featOraCommand.htm (ODP.Net Developer's Gide.pdf)
								int iOptimumBlobsData = Convert.ToInt32(Math.Floor((double)(1000000 / oBlob.OptimumChunkSize)) * oBlob.OptimumChunkSize);
								// The buffer is the largest multiple of OptimumChunkSize not above
								// 1,000,000 bytes. The division is integer division, done before
								// Math.Floor. With a chunk size of 8192: 1000000 / 8192 = 122, and
								// 122 * 8192 = 999,424 bytes.
								byte[] bufferBlob = new byte[iOptimumBlobsData];
								while ((iReadedBytes = brFile.Read(bufferBlob, 0, iOptimumBlobsData)) > 0)
								{
									oBlob.Write(bufferBlob, 0, iReadedBytes);
									iTotalLength += iReadedBytes;
								}
							}
						}
						// The length is then cut to the bytes actually read. A 5-byte file ends at
						// 5 bytes, and an empty file trims the one-byte placeholder to 0.
						oBlob.EndChunkWrite();
						// Update length and flush
						oBlob.SetLength(iTotalLength);	// We don't known the file length before read it
						oBlob.Flush();
					}
					finally
					{
						if (oBlob != null)
							oBlob.Dispose();
					}

					Trace.Assert(!oResultReader.Read());
				}
				else
				{
					throw new ProviderException(string.Format("Error in ExecuteBlobUpdateQuery: No row returned ({0})", oCmd.CommandText));
				}
			}
			finally
			{
				if (oResultReader != null)
					oResultReader.Dispose();
			}
		}


		/// <summary>
		/// Runs a pure SQL query that returns an answer set. Then the query is used to update the data in the Dataset 
		/// </summary>
		/// <param name="sQuery">The SQL query statement</param>
		/// <returns>The dataset</returns>
		public DataSet RunQueryForUpdate(string sQuery, AppTablesSchema.AppTable oTable)
		{
			CConnection<OracleConnection> oCn = null;
			OracleCommand oCmd = null;
			OracleDataAdapter oDA = null;
			CQueryLog oQueryLog = null;

			// Always true here, so every call reloads the schema of the target table.
			bool bIsFirstTime = true;

			if (this.m_dsUpdate == null)
			{
				this.m_dsUpdate = new DataSet();
			}

			if (this.m_htDataAdapterUpdate == null)
			{
				this.m_htDataAdapterUpdate = new CDictionary<string, OracleDataAdapter>(StringComparer.OrdinalIgnoreCase);
			}

			try
			{
				//Increment chrono counter
				CChrono.Start(CChrono.prefixDB);

				oCn = this.Connect(ref this.m_oCachedConnection);
				oCmd = new OracleCommand();
				oDA = new OracleDataAdapter();
				oCmd.Connection = oCn.Connection;
				oCmd.CommandText = ReplaceQueryParameters(sQuery, this.m_alParams);
				oCmd.CommandType = CommandType.Text;
				//Support ODP .net BindByName attribute, if it is set to be false when it's assigned, Oracle will bound all the parameters
				//using position bounding (we are using named parameters all the time).
				oCmd.BindByName = true;
				//http://docs.oracle.com/cd/E18283_01/win.112/e17716/oraclelongsupport.htm#BCGJJHDB
				oCmd.InitialLONGFetchSize = -1;

				if (this.m_oCachedConnection != null && this.m_oCachedConnection.DbTransaction != null)
				{
					oCmd.Transaction = this.m_oCachedConnection.DbTransaction;
				}

				getParameters(oCmd);

				oDA.SelectCommand = oCmd;
				oDA.SelectCommand.Connection = oCn.Connection;

				if (bIsFirstTime)
				{
					// FillSchema may change ReadOnly on columns that already exist. Their previous
					// flags are saved and restored, and a missing primary key is filled from
					// CTablesPrimaryKeysCache.
					SaveOldColumnState(m_dsUpdate.Tables[oTable.TableName]);
					oDA.FillSchema(m_dsUpdate, SchemaType.Mapped, oTable.TableName);
					RestoreOldColumnState(m_dsUpdate.Tables[oTable.TableName]);
					if (m_dsUpdate.Tables[oTable.TableName].PrimaryKey.Length < 1)
					{
						throw new ProviderException("FillSchema not support primary key in table: " + oTable.TableName + ".");
					}
				}

				oQueryLog = m_bLogActive ? new CQueryLog() : null;

				this.Fill(m_dsUpdate, oCmd, oTable.TableName);

				if (m_bLogActive)
				{
					CDALogUtil.LogResultSet(m_dsUpdate, oTable.TableName, sQuery, this, oQueryLog, oCn.TransactionQueriesLog);
				}

				//set ReadOnly and AutoIncrement properties to identity columns
				//and default values to the columns that have them.
				if (bIsFirstTime)
				{
					SetAdditionalSchemaProperties(m_dsUpdate, oTable.TableName, oCn, this.m_oCachedConnection == null ? null : this.m_oCachedConnection.DbTransaction);
				}

				// One adapter is kept per table name, compared case-insensitively. A later call
				// for the same table replaces the entry.
				this.m_htDataAdapterUpdate[oTable.TableName] = oDA;

			}
			catch (Exception e)
			{
				if (m_bLogActive && oQueryLog != null)
				{
					CDALogUtil.LogError(sQuery, this, oQueryLog, e, oCn.TransactionQueriesLog);
				}

				throw new ProviderException(e.Message, e);
			}
			finally
			{
				// The command stays alive inside the stored adapter for the later Update. Only its
				// connection is detached, and Update attaches the current one again.
				if (oCmd != null)
					oCmd.Connection = null;
				oCmd = null;

				if (this.m_alParams != null)
				{
					this.m_alParams.Clear();
				}

				//The best way to work against a pooled connection is to open it just before we need it, and close it  
				//as soon as we are done. If the provider determines that the connection is not currently enlisted  
				//in a transaction, it will return the connections to the pool. This doesn't actually close the physical  
				//connection to the server. Instead, it allows it to be reused the next time someone does an Open. 

				this.Disconnect(oCn);

				oCn = null;

				//Decrement chrono counter
				CChrono.Stop(CChrono.prefixDB);
			}
			//finally

			return m_dsUpdate;

		}//RunQueryForUpdate


		/// <summary>
		/// Checks if a record exists
		/// </summary>
		/// <param name="sTableName">A string with entity name</param>
		/// <param name="sKey">A string with column name</param>
		/// <param name="oValue">Value to find</param>
		/// <returns>If exist return true when not return false</returns>
		public bool CheckIfExists(string sTableName, string sKey, object oValue)
		{
			StringBuilder strSelect = new StringBuilder();

			// ROWNUM=1 stops at the first match. "@key" is turned into ":key" because a parameter
			// is added.
			strSelect.AppendFormat("SELECT 1 FROM {0} WHERE {1} = @key AND ROWNUM=1", sTableName, sKey);
			AddParameter("@key", oValue);
			object oScalarValue = RunQueryScalar(strSelect.ToString());

			// ExecuteScalar returns null when no row is found, which is the "does not exist" case.
			return !(oScalarValue == null);
		}//CheckIfExists

		/// <summary>
		/// Updates all the updatable tables inside the DataSet, the update  
		/// is based on the RunQueryForUpdate command called previously
		/// </summary>
		public void Update()
		{

			this.Update(true);

		}

		/// <summary>
		/// Updates all the updatable tables inside the DataSet, the update  
		/// is based on the RunQueryForUpdate command called previously
		/// </summary>
		/// <param name="bFinalUpdate">Resets the update environment</param>
		public void Update(bool bFinalUpdate)
		{
			if ((this.m_htDataAdapterUpdate == null) || (this.m_htDataAdapterUpdate.Count == 0) || (this.m_dsUpdate == null))
			{
				throw new ProviderException("Update not allowed");
			}

			CChrono.Start(CChrono.prefixDB);

			bool bSuccess = false;
			bool bPrivateTransaction = false;

			try
			{
				ConvertEmptyStringsToNulls(m_dsUpdate);

				// A private transaction is begun here only when none is active, and it is
				// committed or rolled back in this method. Inside a caller's transaction nothing
				// is committed here, so the caller's Rollback also undoes these rows.
				if (!this.InTransaction)
				{
					this.BeginTransaction(true);
					bPrivateTransaction = true;
				}

				// The keys are copied because the per-table Update clears the dictionary when it
				// fails.
				CList<string> arrTableNames = new CList<string>(m_htDataAdapterUpdate.Keys);

				foreach (string sTableName in arrTableNames)
				{
					// Passing false keeps each table's adapter until the loop ends. The finally
					// below releases them all at once when bFinalUpdate is true.
					this.Update(AppTables.Factory.GetTable(sTableName), false, true);
				}

				if (bPrivateTransaction)
				{
					this.Commit(true);
				}

				bSuccess = true;
			}
			catch (Exception e)
			{
				if (m_bEnabledMessageInfo)
				{
					oCn_InfoMessage(e.Message + " in Update");
				}

				if (bPrivateTransaction)
				{
					this.Rollback(true);
				}

				throw;
			}
			finally
			{
				// After a failure the whole update environment is dropped regardless of
				// bFinalUpdate, so RunQueryForUpdate must be called again before retrying.
				if (bFinalUpdate || !bSuccess)
				{
					if (this.m_htDataAdapterUpdate != null)
					{
						this.m_htDataAdapterUpdate.Clear();
						this.m_htDataAdapterUpdate = null;
					}
					if (this.m_dsUpdate != null)
					{
						this.m_dsUpdate.Dispose();
						this.m_dsUpdate = null;
					}
				}
			}

			CChrono.Stop(CChrono.prefixDB);

		}//Update


		/// <summary>
		/// Updates a table inside the DataSet, the update is based on the RunQueryForUpdate 
		/// command called previously
		/// </summary>
		/// <param name="oTable">The table</param>
		public void Update(AppTablesSchema.AppTable oTable)
		{

			this.Update(oTable, true);

		}

		/// <summary>
		/// Updates a table inside the DataSet, the update is based on the RunQueryForUpdate 
		/// command called previously
		/// </summary>
		/// <param name="oTable">The table</param>
		/// <param name="bFinalUpdate">Resets the update environment</param>
		public void Update(AppTablesSchema.AppTable oTable, bool bFinalUpdate)
		{

			this.Update(oTable, bFinalUpdate, DataViewRowState.CurrentRows);

		}

		/// <summary>
		/// Updates a table inside the DataSet, the update is based on the RunQueryForUpdate 
		/// command called previously
		/// </summary>
		/// <param name="oTable">The Table definition</param>
		/// <param name="eRowState">The rows state</param>
		public void Update(AppTablesSchema.AppTable oTable, DataViewRowState eRowState)
		{
			this.Update(oTable, true, eRowState);
		}

		/// <summary>
		/// Updates a table inside the DataSet, the update is based on the RunQueryForUpdate 
		/// command called previously
		/// </summary>
		/// <param name="oTable">The Table definition</param>
		/// <param name="bFinalUpdate">Resets the update environment</param>
		/// <param name="eRowState">The rows state</param>
		public void Update(AppTablesSchema.AppTable oTable, bool bFinalUpdate, DataViewRowState eRowState)
		{

			// DataViewRowState 0 or Unchanged selects no rows to send, so the call returns before
			// any checks.
			if (eRowState == 0 || eRowState == DataViewRowState.Unchanged)
			{
				return;
			}

			if ((this.m_htDataAdapterUpdate == null) || (this.m_htDataAdapterUpdate.Count == 0) ||
				(this.m_dsUpdate == null) || (!this.m_htDataAdapterUpdate.ContainsKey(oTable.TableName)))
			{
				throw new ProviderException("Update not allowed");
			}

			bool bSuccess = false;
			bool bPrivateTransaction = false;

			CConnection<OracleConnection> oCn = null;
			OracleDataAdapter oDA = null;
			OracleCommandBuilder oCB = null;

			CChrono.Start(CChrono.prefixDB);

			try
			{
				ConvertEmptyStringsToNulls(m_dsUpdate);

				if (!this.InTransaction)
				{
					this.BeginTransaction(true);
					bPrivateTransaction = true;
				}

				oCn = this.Connect(ref this.m_oCachedConnection);

				oDA = this.m_htDataAdapterUpdate[oTable.TableName];

				// Convert app commands to oracle commands and set missing columns (this must assign: Update, Insert and Delete)
				//  Modified in order to fit new table identity load strategy (assign sequence names if needed)
				DataTable dtTable = this.m_dsUpdate.Tables[oTable.TableName];
				if (dtTable.PrimaryKey.Length > 0)
				{
					GlobalDataAdapter.sConfigurationTable oConfigurationTable =
						new GlobalDataAdapter.sConfigurationTable(dtTable, dtTable.PrimaryKey[0].ColumnName, string.Empty);

					ProviderAdapter oAdapter = GlobalDataAdapter.CreateDataAdapter(oConfigurationTable,
						true, true);

					this.getCommands(oDA, this.m_oCachedConnection.DbConnection, oAdapter);
				}

				// The command builder supplies any Insert, Update or Delete command the adapter
				// still lacks, for example when the table has no primary key and getCommands was
				// skipped.
				oCB = new OracleCommandBuilder(oDA);
				SetAdapterConnection(oDA, this.m_oCachedConnection.DbConnection, this.m_oCachedConnection.DbTransaction);
				if (eRowState == DataViewRowState.CurrentRows)
				{
					oDA.Update(this.m_dsUpdate, oTable.TableName);
				}
				else
				{
					// Only rows in the given state are sent: Deleted sends only deletions, Added
					// only inserts.
					oDA.Update(this.m_dsUpdate.Tables[oTable.TableName].Select(null, null, eRowState));
				}

				if (bPrivateTransaction)
				{
					this.Commit(true);
				}

				bSuccess = true;
			}
			catch (Exception e)
			{
				if (m_bEnabledMessageInfo)
				{
					oCn_InfoMessage(e.Message + " in Update");
				}

				if (bPrivateTransaction)
				{
					this.Rollback(true);
				}

				throw;
			}
			finally
			{
				// With a private transaction, Commit or Rollback has already released the
				// connection. Disconnect runs only when the connection belongs to a caller's
				// transaction.
				if (!bPrivateTransaction)
				{
					this.Disconnect(oCn);
					oCn = null;
				}

				if (bFinalUpdate || !bSuccess)
				{
					if (bSuccess)
					{
						// On success only this table's adapter is released; on failure every
						// pending table is dropped. When none remain, the update DataSet is
						// disposed, including a DataSet the caller passed to RunQueryForUpdate.
						this.m_htDataAdapterUpdate.Remove(oTable.TableName);
					}
					else
					{
						this.m_htDataAdapterUpdate.Clear();
					}

					DisposeCommandBuilder(oCB);
					oCB = null;

					DisposeDataAdapter(oDA);
					oDA = null;

					if (this.m_htDataAdapterUpdate.Count == 0)
					{
						this.m_htDataAdapterUpdate = null;
						this.m_dsUpdate.Dispose();
						this.m_dsUpdate = null;
					}
				}

				CChrono.Stop(CChrono.prefixDB);
			}

		}//Update


		/// <summary>
		/// Updates a table inside the DataSet, this is a direct update, the update is based on the RunQueryForUpdate 
		/// command called previously
		/// </summary>
		/// <param name="oTable">The Table definition</param>
		/// <param name="bDataRefresh">update for server cycle (true) or update by transaction(false)?</param>
		/// <param name="bFinalUpdate">Resets the update environment</param>
		public void Update(AppTablesSchema.AppTable oTable, bool bFinalUpdate, bool bDataRefresh)
		{

			if (bDataRefresh)
			{
				if ((this.m_htDataAdapterUpdate == null) || (this.m_htDataAdapterUpdate.Count == 0) ||
					(this.m_dsUpdate == null) || (!this.m_htDataAdapterUpdate.ContainsKey(oTable.TableName)))
				{
					throw new ProviderException("Update not allowed");
				}

				bool bSuccess = false;
				bool bPrivateTransaction = false;

				CConnection<OracleConnection> oCn = null;
				OracleDataAdapter oDA = null;

				CChrono.Start(CChrono.prefixDB);

				try
				{
					ConvertEmptyStringsToNulls(m_dsUpdate);

					if (!this.InTransaction)
					{
						this.BeginTransaction(true);
						bPrivateTransaction = true;
					}

					oCn = this.Connect(ref this.m_oCachedConnection);

					oDA = this.m_htDataAdapterUpdate[oTable.TableName];

					// Convert app commands to oracle commands and set missing columns (this must assign: Update, Insert and Delete)
					//  Modified in order to fit new table identity load strategy (assign sequence names if needed)
					DataTable dtTable = this.m_dsUpdate.Tables[oTable.TableName];

					// This path needs exactly one key column, because OracleRowUpdated reloads
					// each row by a single key value.
					if (dtTable.PrimaryKey == null || dtTable.PrimaryKey.Length == 0)
						throw new ProviderException(string.Format("Table {0} doesn't have primary key.", dtTable.TableName));

					if (dtTable.PrimaryKey != null && dtTable.PrimaryKey.Length > 1)
					{
						throw new ProviderException(string.Format("Primary key with multiple columns (table {0}) are not supported.", dtTable.TableName));
					}

					GlobalDataAdapter.sConfigurationTable oConfigurationTable =
						new GlobalDataAdapter.sConfigurationTable(dtTable, dtTable.PrimaryKey[0].ColumnName, string.Empty);

					ProviderAdapter oAdapter = GlobalDataAdapter.CreateDataAdapter(oConfigurationTable,
						true, true);

					this.getCommands(oDA, this.m_oCachedConnection.DbConnection, oAdapter);

					// With this handler, every inserted or updated row is read back from the
					// database right after it is sent.
					oDA.RowUpdated += new OracleRowUpdatedEventHandler(OracleRowUpdated);

					SetAdapterConnection(oDA, this.m_oCachedConnection.DbConnection, this.m_oCachedConnection.DbTransaction);

					bool previousRelationsEnforceConstraints = this.m_dsUpdate.EnforceConstraints;
					// Constraints are off while the handler rewrites rows, for example replacing a
					// negative placeholder key with the real one, which could break constraints
					// and relations midway. The previous setting is restored after a successful
					// update.
					this.m_dsUpdate.EnforceConstraints = false;
					oDA.Update(this.m_dsUpdate, oTable.TableName);
					this.m_dsUpdate.EnforceConstraints = previousRelationsEnforceConstraints;

					if (bPrivateTransaction)
					{
						this.Commit(true);
					}

					bSuccess = true;
				}
				catch (Exception e)
				{
					if (m_bEnabledMessageInfo)
					{
						oCn_InfoMessage(e.Message + " in Update");
					}

					if (bPrivateTransaction)
					{
						this.Rollback(true);
					}

					throw;
				}
				finally
				{
					if (!bPrivateTransaction)
					{
						this.Disconnect(oCn);
						oCn = null;
					}

					if (bFinalUpdate || !bSuccess)
					{
						if (bSuccess)
						{
							this.m_htDataAdapterUpdate.Remove(oTable.TableName);
						}
						else
						{
							this.m_htDataAdapterUpdate.Clear();
						}

						DisposeDataAdapter(oDA);
						oDA = null;

						if (this.m_htDataAdapterUpdate.Count == 0)
						{
							this.m_htDataAdapterUpdate = null;
							this.m_dsUpdate.Dispose();
							this.m_dsUpdate = null;
						}
					}

					CChrono.Stop(CChrono.prefixDB);
				}
			}
			else
			{
				this.Update(oTable, bFinalUpdate);
			}
		}//Update



		/// <summary>
		/// Updates a table inside the DataSet, this is a direct update, the update is based on the oAdapter paramter
		/// </summary>
		/// <param name="oTable">The Table definition</param>
		/// <param name="oAdapter">The adapter definition</param>
		public void Update(AppTablesSchema.AppTable oTable, ProviderAdapter oAdapter, DataViewRowState eRowState)
		{
			this.Update(oTable, true, oAdapter, eRowState);
		}

		/// <summary>
		/// Updates a table inside the DataSet, this is a direct update, the update is based on the oAdapter paramter
		/// </summary>
		/// <param name="oTable">The Table definition</param>
		/// <param name="oAdapter">The adapter definition</param>
		/// <param name="bFinalUpdate">Resets the update environment</param>
		public void Update(AppTablesSchema.AppTable oTable, bool bFinalUpdate, ProviderAdapter oAdapter, DataViewRowState eRowState)
		{

			if (eRowState == 0 || eRowState == DataViewRowState.Unchanged)
			{
				return;
			}

			if ((this.m_htDataAdapterUpdate == null) || (this.m_htDataAdapterUpdate.Count == 0) ||
				(this.m_dsUpdate == null) || (!this.m_htDataAdapterUpdate.ContainsKey(oTable.TableName)))
			{
				throw new ProviderException("Update not allowed");
			}

			CChrono.Start(CChrono.prefixDB);

			bool bSuccess = false;
			bool bPrivateTransaction = false;

			CConnection<OracleConnection> oCn = null;
			OracleDataAdapter oDA = null;

			try
			{
				ConvertEmptyStringsToNulls(m_dsUpdate);

				if (!this.InTransaction)
				{
					this.BeginTransaction(true);
					bPrivateTransaction = true;
				}

				oCn = this.Connect(ref this.m_oCachedConnection);

				oDA = this.m_htDataAdapterUpdate[oTable.TableName];

				// Convert app commands to oracle commands and set missing columns (this must assign: Update, Insert and Delete)
				getCommands(oDA, this.m_oCachedConnection.DbConnection, oAdapter);

				oDA.RowUpdated += new OracleRowUpdatedEventHandler(OracleRowUpdated);

				SetAdapterConnection(oDA, this.m_oCachedConnection.DbConnection, this.m_oCachedConnection.DbTransaction);
				if (eRowState == DataViewRowState.CurrentRows)
				{
					oDA.Update(this.m_dsUpdate.Tables[oTable.TableName]);
				}
				else
				{
					oDA.Update(this.m_dsUpdate.Tables[oTable.TableName].Select(null, null, eRowState));
				}

				if (bPrivateTransaction)
				{
					this.Commit(true);
				}

				bSuccess = true;
			}
			catch (Exception e)
			{
				if (m_bEnabledMessageInfo)
				{
					oCn_InfoMessage(e.Message + " in Update");
				}

				if (bPrivateTransaction)
				{
					this.Rollback(true);
				}

				throw;
			}
			finally
			{
				if (!bPrivateTransaction)
				{
					this.Disconnect(oCn);
					oCn = null;
				}

				if (bFinalUpdate || !bSuccess)
				{
					if (bSuccess)
					{
						this.m_htDataAdapterUpdate.Remove(oTable.TableName);
					}
					else
					{
						this.m_htDataAdapterUpdate.Clear();
					}

					DisposeDataAdapter(oDA);
					oDA = null;

					if (this.m_htDataAdapterUpdate.Count == 0)
					{
						this.m_htDataAdapterUpdate = null;
						this.m_dsUpdate.Dispose();
						this.m_dsUpdate = null;
					}
				}

				CChrono.Stop(CChrono.prefixDB);
			}
		}//Update


		/// <summary>
		/// Updates a table inside the DataSet, this is a direct update, the update is based on the oAdapter paramter
		/// </summary>
		/// <param name="oTable">The Table definition</param>
		/// <param name="dsUpdate">The global dataset</param>
		/// <param name="oAdapter">The adapter definition</param>
		public void Update(AppTablesSchema.AppTable oTable, DataSet dsUpdate, ProviderAdapter oAdapter, DataViewRowState eRowState)
		{
			if (eRowState == 0 || eRowState == DataViewRowState.Unchanged)
			{
				return;
			}

			if ((oAdapter == null) || (dsUpdate == null))
			{
				throw new ProviderException("Update not allowed");
			}

			CChrono.Start(CChrono.prefixDB);

			bool bPrivateTransaction = false;

			CConnection<OracleConnection> oCn = null;
			OracleDataAdapter oDA = null;

			try
			{
				ConvertEmptyStringsToNulls(dsUpdate);

				if (!this.InTransaction)
				{
					this.BeginTransaction(true);
					bPrivateTransaction = true;
				}

				oCn = this.Connect(ref this.m_oCachedConnection);
				oDA = new OracleDataAdapter();

				// Convert app commands to oracle commands and set missing columns (this must assign: Update, Insert and Delete)
				getCommands(oDA, this.m_oCachedConnection.DbConnection, oAdapter);

				oDA.RowUpdated += new OracleRowUpdatedEventHandler(OracleRowUpdated);

				SetAdapterConnection(oDA, this.m_oCachedConnection.DbConnection, this.m_oCachedConnection.DbTransaction);
				if (eRowState == DataViewRowState.CurrentRows)
				{
					oDA.Update(dsUpdate.Tables[oTable.TableName]);
				}
				else
				{
					oDA.Update(dsUpdate.Tables[oTable.TableName].Select(null, null, eRowState));
				}

				if (bPrivateTransaction)
				{
					this.Commit(true);
				}
			}
			catch (Exception e)
			{
				if (m_bEnabledMessageInfo)
				{
					oCn_InfoMessage(e.Message + " in Update");
				}

				if (bPrivateTransaction)
				{
					this.Rollback(true);
				}

				throw;
			}
			finally
			{
				if (!bPrivateTransaction)
				{
					this.Disconnect(oCn);
					oCn = null;
				}

				DisposeDataAdapter(oDA);
				oDA = null;
			}

			CChrono.Stop(CChrono.prefixDB);

		}//Update


		/// <summary>
		/// Sets the schema for identity columns (AutoIncrement, ReadOnly)
		/// </summary>
		/// <param name="ds">DataSet to be processed.</param>
		private void SetIdentityColumnsSchema(DataSet ds, string sTableName)
		{
			#region  Apply some cleaning in order to avoid possible issues not already observed...
			// This runs on the helper provider's own queries, so any parameter left in its list
			// would be bound to them.
			if (m_alParams != null)
			{
				m_alParams.Clear();
			}
			#endregion

			//set databasecolumn properties, ReadOnly & AutoIncrement
			DataTable dtTable = ds.Tables[sTableName];
			// A table missing from the result throws at the end. Otherwise, only a single-column
			// numeric key that is not already AutoIncrement is considered; composite and string
			// keys keep what FillSchema set.
			if (dtTable != null)
			{

				// It should use AppTables.Factory.GetTable(oPKTable.ForeignTable);
				//   to get the table definition, but it would return null reference exception since
				//   NativeODBC_Data_Provider_Test uses 'fake' names for those tables as an example to test these tables.
				if (dtTable.PrimaryKey != null
					&& dtTable.PrimaryKey.Length == 1
					&& !dtTable.PrimaryKey[0].AutoIncrement
					&& (dtTable.PrimaryKey[0].DataType == typeof(decimal)
						|| dtTable.PrimaryKey[0].DataType == typeof(Int16)
						|| dtTable.PrimaryKey[0].DataType == typeof(Int32)
						|| dtTable.PrimaryKey[0].DataType == typeof(Int64)))
				{

					// Set identity using TableIdentityCache 
					if (CTablesIdentitiesCache.TableHasIdentity(DatabaseConfiguration, dtTable.TableName))
					{
						// Client-side keys count down from -1 (-1, -2, -3, ...), so new rows stay
						// apart from the non-negative keys loaded from the database. The real key
						// is read back after the insert in OracleRowUpdated.
						DataColumn dataColumn = dtTable.PrimaryKey[0];
						dataColumn.AutoIncrement = true;
						dataColumn.AutoIncrementSeed = -1;
						dataColumn.AutoIncrementStep = -1;
						dataColumn.ReadOnly = true;
						return;
					}

					// A table that is neither marked as identity nor known to the cache must at
					// least be one of the current user's tables. Otherwise this throws a
					// ProviderException.
					if (!CTablesIdentitiesCache.CacheContainsTable(DatabaseConfiguration, dtTable.TableName))
					{
						AddParameter("@sTableName", EDataType.VarChar, 100, dtTable.TableName);
						//User must be the same under which the scheme was explicitely created...
						string sSql = "select count(*) from user_tables where table_name = upper(@sTableName)";
						int iCount = Convert.ToInt32(RunQueryScalar(sSql));
						if (iCount == 0)
						{
							throw new ProviderException(string.Format(
								"Unable to found identity seed for table {0}", dtTable.TableName));
						}
					}
				}
			}
			else
				throw new ProviderException(string.Format("Table {0} not found in query result", sTableName));
		}//SetIdentityColumnsSchema

		/// <summary>
		/// Called after each row the adapter sends. Only successful inserts and updates are
		/// reloaded, which copies server-side values such as generated keys and defaults into the
		/// DataRow. Deletes and failed rows are left alone.
		/// </summary>
		private void OracleRowUpdated(object sender, OracleRowUpdatedEventArgs e)
		{
			if (e.Errors == null)
			{
				if ((e.StatementType == StatementType.Insert) || (e.StatementType == StatementType.Update))
				{
					// Reload the updated row using the select command of the adapter
					OracleCommand oCmdSelect = ((OracleDataAdapter)sender).SelectCommand;
					// Reuses the adapter's select text, connection and transaction. The select
					// must take the key as its first parameter. Every column it returns must exist
					// in the DataTable under the same name.
					OracleCommand oCmdNew = new OracleCommand(oCmdSelect.CommandText, oCmdSelect.Connection);
					oCmdNew.Transaction = oCmdSelect.Transaction;

					// Create update by pk command
					bool bUsePkEqualFunction;

					// Only the first select parameter's DbType decides whether the key is treated
					// as a string.
					bool bIsStrPK = (((OracleParameter)oCmdSelect.Parameters[0]).DbType == DbType.String ||
						((OracleParameter)oCmdSelect.Parameters[0]).DbType == DbType.StringFixedLength);
					if (bIsStrPK || e.StatementType == StatementType.Update)
					{
						bUsePkEqualFunction = true;
					}
					else
					{
						// An insert into a table whose single key column is AutoIncrement reloads
						// by the generated key. Every other insert reloads by the key value
						// already in the row.
						bUsePkEqualFunction = e.Row.Table.PrimaryKey.Length != 1 || !e.Row.Table.PrimaryKey[0].AutoIncrement;
					}

					OracleParameter oPrmTemp;
					OracleParameter oPrmTemp2;
					if (bUsePkEqualFunction)
					{
						oPrmTemp = (OracleParameter)oCmdSelect.Parameters[0];
						oCmdNew.Parameters.Add(oPrmTemp.ParameterName, oPrmTemp.OracleDbType, oPrmTemp.Size);
						oCmdNew.Parameters[0].Value = e.Row[oPrmTemp.SourceColumn];

					}
					else
					{
						oPrmTemp = (OracleParameter)oCmdSelect.Parameters[0];	// Return identity
						oPrmTemp2 = new OracleParameter(oPrmTemp.ParameterName, oPrmTemp.OracleDbType, oPrmTemp.Size);
						// The insert command must declare an output parameter named
						// "Out_Scope_Identity". Its value is the key the database assigned, and it
						// replaces the negative placeholder key in the row.
						oPrmTemp2.Value = e.Command.Parameters["Out_Scope_Identity"].Value;		// The parameter returned by OUT option (not a function return type)
						oCmdNew.Parameters.Add(oPrmTemp2);
					}
					OracleDataReader odrRow = oCmdNew.ExecuteReader();

					// Proc should return always one row		
					odrRow.Read();

					DataColumnCollection dccRow = e.Row.Table.Columns;
					for (int iFieldIdx = 0, iFieldCount = odrRow.FieldCount; iFieldIdx < iFieldCount; iFieldIdx++)
					{
						DataColumn dcTempColumn = dccRow[odrRow.GetName(iFieldIdx)];
						// Only values that differ are written, so unchanged columns are not
						// touched.
						bool isEquals = e.Row[dcTempColumn].Equals(odrRow[iFieldIdx]);
						if (!isEquals)
						{
							if (dcTempColumn.ReadOnly)
							{
								// ReadOnly columns, such as the identity key set up by
								// SetIdentityColumnsSchema, are opened only for this assignment.
								// The adapter accepts the row's changes after this event, so the
								// reloaded values also become the row's original values.
								dcTempColumn.ReadOnly = false;
								e.Row[dcTempColumn] = odrRow[iFieldIdx];
								dcTempColumn.ReadOnly = true;
							}
							else
							{
								e.Row[dcTempColumn] = odrRow[iFieldIdx];
							}
						}
					}
					odrRow.Close();
				}
			}
		}//OracleRowUpdated


		/// <summary>
		/// Runs a pure SQL query that returns an answer set. Then the query and the given dataset are used to update the 
		/// data in the tables. The dataset must correspond to the sql query received.
		/// </summary>
		/// <param name="oDs">The dataset to fill</param>
		/// <param name="oTable">The sql query statement</param>
		/// <param name="oAdapter">The ProviderAdapter to use</param>
		/// <returns>The same dataset received filled/updated with data</returns>
		/// <remarks>UpdateDB method should be called before releasing the dataset to ensure the database is informed about the changes</remarks>
		public DataSet RunQueryForUpdate(DataSet oDs, AppTablesSchema.AppTable oTable, ProviderAdapter oAdapter)
		{
			CConnection<OracleConnection> oCn = null;
			OracleDataAdapter oDA = null;
			CQueryLog oQueryLog = null;

			// The caller's DataSet becomes the update DataSet only on the first call. Later calls
			// fill the DataSet already held, and the schema is loaded only when oDs lacks the
			// table.
			bool bIsFirstTime = !oDs.Tables.Contains(oTable.TableName);

			if (this.m_dsUpdate == null)
			{
				// From here on the provider owns oDs: a final Update, a failed Update or
				// CancelUpdate disposes it.
				this.m_dsUpdate = oDs;
			}

			if (this.m_htDataAdapterUpdate == null)
			{
				this.m_htDataAdapterUpdate = new CDictionary<string, OracleDataAdapter>(StringComparer.OrdinalIgnoreCase);
			}

			CChrono.Start(CChrono.prefixDB);

			try
			{
				oCn = this.Connect(ref this.m_oCachedConnection);

				oDA = new OracleDataAdapter();

				oDA.SelectCommand = ConvertCommandToOracleCommand(oAdapter.SelectCommand, oCn);
				oDA.SelectCommand.Connection = oCn.Connection;
				//Support ODP .net BindByName attribute, if it is set to be false when it's assigned, Oracle will bound all the parameters
				//using position bounding (we are using named parameters all the time).
				oDA.SelectCommand.BindByName = true;
				//http://docs.oracle.com/cd/E18283_01/win.112/e17716/oraclelongsupport.htm#BCGJJHDB
				oDA.SelectCommand.InitialLONGFetchSize = -1;

				if (bIsFirstTime)
				{
					SaveOldColumnState(m_dsUpdate.Tables[oTable.TableName]);
					oDA.FillSchema(m_dsUpdate, SchemaType.Mapped, oTable.TableName);
					RestoreOldColumnState(m_dsUpdate.Tables[oTable.TableName]);
					if (oDs.Tables[oTable.TableName].PrimaryKey.Length < 1)
					{
						throw new ProviderException("FillSchema not support primary key in table: " + oTable.TableName + ".");
					}
				}

				SetAdapterConnection(oDA, oCn, this.m_oCachedConnection == null ? null : this.m_oCachedConnection.DbTransaction);

				oQueryLog = m_bLogActive ? new CQueryLog() : null;

				this.Fill(m_dsUpdate, oDA.SelectCommand, oTable.TableName);

				if (m_bLogActive)
				{
					CDALogUtil.LogResultSet(m_dsUpdate, oTable.TableName, oDA.SelectCommand.CommandText, this, oQueryLog, oCn.TransactionQueriesLog);
				}

				if (bIsFirstTime)
				{
					SetAdditionalSchemaProperties(m_dsUpdate, oTable.TableName, oCn, this.m_oCachedConnection == null ? null : this.m_oCachedConnection.DbTransaction);
				}

				this.m_htDataAdapterUpdate[oTable.TableName] = oDA;
			}
			catch (Exception e)
			{
				if (m_bLogActive && oQueryLog != null)
				{
					CDALogUtil.LogError(oDA.SelectCommand.CommandText, this, oQueryLog, e, oCn.TransactionQueriesLog);
				}

				throw new ProviderException(e.Message, e);
			}
			finally
			{
				// The adapter keeps its commands for Update but is detached from the connection,
				// which Disconnect below may release.
				SetAdapterConnection(oDA, null, null);

				if (this.m_alParams != null)
				{
					this.m_alParams.Clear();
				}

				//The best way to work against a pooled connection is to open it just before we need it, and close it  
				//as soon as we are done. If the provider determines that the connection is not currently enlisted  
				//in a transaction, it will return the connections to the pool. This doesn't actually close the physical  
				//connection to the server. Instead, it allows it to be reused the next time someone does an Open. 

				this.Disconnect(oCn);

				oCn = null;
			}

			CChrono.Stop(CChrono.prefixDB);

			return m_dsUpdate;

		}//RunQueryForUpdate


		/// <summary>
		/// Cancels all the pending updates
		/// </summary>
		public void CancelUpdate()
		{

			// Throws when nothing is pending. All adapters and the update DataSet are released
			// even if disposing one of the adapters fails.
			if ((this.m_htDataAdapterUpdate == null) || (this.m_htDataAdapterUpdate.Count == 0) || (this.m_dsUpdate == null))
			{
				throw new ProviderException("Cancel Update not allowed");
			}

			try
			{
				OracleDataAdapter oda;
				foreach (string sTableName in new List<string>(this.m_htDataAdapterUpdate.Keys))
				{
					oda = this.m_htDataAdapterUpdate[sTableName];
					try
					{
						DisposeDataAdapter(oda);
					}
					finally
					{
						this.m_htDataAdapterUpdate[sTableName] = null;
					}
				}
			}
			finally
			{
				this.m_htDataAdapterUpdate.Clear();
				this.m_htDataAdapterUpdate = null;
				this.m_dsUpdate.Dispose();
				this.m_dsUpdate = null;
			}

		}//CancelUpdate


		/// <summary>
		/// Executes a SQL query that returns only one result (first column of 
		/// the first row of a result set)
		/// </summary>
		/// <param name="sQuery">The SQL query statement</param>
		public object RunQueryScalar(string sQuery)
		{
			object oReturn = null;
			OracleCommand oCmd = null;
			CConnection<OracleConnection> oCn = null;
			CQueryLog oQueryLog = null;

			try
			{
				//Increment chrono counter
				CChrono.Start(CChrono.prefixDB);

				oCmd = new OracleCommand();

				oCn = this.Connect(ref this.m_oCachedConnection);

				oCmd.CommandText = ReplaceQueryParameters(sQuery, m_alParams);
				oCmd.Connection = oCn.Connection;
				oCmd.CommandType = CommandType.Text;
				oCmd.BindByName = true;
				oCmd.InitialLONGFetchSize = -1;

				ConfigureCommand(oCmd);

				if (this.m_oCachedConnection != null && this.m_oCachedConnection.DbTransaction != null)
				{
					oCmd.Transaction = this.m_oCachedConnection.DbTransaction;
				}

				getParameters(oCmd);

				if (this.m_alParams.Count > 0)
				{
					oCmd.Prepare();
				}

				oQueryLog = m_bLogActive ? new CQueryLog() : null;

				oReturn = oCmd.ExecuteScalar();

				if (m_bLogActive)
				{
					CDALogUtil.LogExecuteQuery(sQuery, this, oQueryLog, oCn.TransactionQueriesLog);
				}

			}
			catch (OracleException oradbEx)
			{
				if (m_bLogActive && oQueryLog != null)
				{
					CDALogUtil.LogError(sQuery, this, oQueryLog, oradbEx, oCn.TransactionQueriesLog);
				}

				ThrowException(oradbEx);
			}
			catch (Exception e)
			{
				if (m_bLogActive && oQueryLog != null)
				{
					CDALogUtil.LogError(sQuery, this, oQueryLog, e, oCn.TransactionQueriesLog);
				}

				throw new ProviderException(e.Message, e);
			}
			finally
			{
				DisposeCommand(oCmd);
				oCmd = null;

				if (this.m_alParams != null)
				{
					this.m_alParams.Clear();
				}
				this.Disconnect(oCn);
				oCn = null;

				//Decrement chrono counter
				CChrono.Stop(CChrono.prefixDB);
			}
			//finally

			return oReturn;

		}//RunQueryScalar


		/// <summary>
		/// Executes a SQL query that returns only one value (blob).
		/// </summary>
		/// <param name="sQuery">The SQL query statement</param>
		public void RunBlobQueryScalar(string sQuery, string sPath)
		{
			OracleCommand oCmd = null;
			CConnection<OracleConnection> oCn = null;
			CQueryLog oQueryLog = null;

			try
			{
				//Increment chrono counter
				CChrono.Start(CChrono.prefixDB);

				oCmd = new OracleCommand();
				oCn = this.Connect(ref m_oCachedConnection);

				oCmd.CommandText = ReplaceQueryParameters(sQuery, m_alParams);
				oCmd.Connection = oCn.Connection;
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

				CDAUtil.SaveBlobQueryScalarToFile(oCmd, sPath, 819200);

				if (m_bLogActive)
				{
					CDALogUtil.LogExecuteQuery(sQuery, this, oQueryLog, oCn.TransactionQueriesLog);
				}

			}
			catch (OracleException oradbEx)
			{
				if (m_bLogActive && oQueryLog != null)
				{
					CDALogUtil.LogError(sQuery, this, oQueryLog, oradbEx, oCn.TransactionQueriesLog);
				}

				ThrowException(oradbEx);
			}
			catch (Exception e)
			{
				if (m_bLogActive && oQueryLog != null)
				{
					CDALogUtil.LogError(sQuery, this, oQueryLog, e, oCn.TransactionQueriesLog);
				}

				throw new ProviderException(e.Message, e);
			}
			finally
			{
				DisposeCommand(oCmd);
				oCmd = null;

				if (this.m_alParams != null)
				{
					this.m_alParams.Clear();
				}

				this.Disconnect(oCn);
				oCn = null;

				//Decrement chrono counter
				CChrono.Stop(CChrono.prefixDB);
			}
		}//RunQueryScalar


		/// <summary>
		/// Executes a SQL INSERT statement with OUTPUT.  Returns value of an SQL output parameter.
		/// </summary>
		/// <param name="oIdentity">Identity Column Information</param>
		/// <param name="oInsertQuery">A string with insert query</param>		
		/// <returns>An integer value represents the identity value of primary key</returns>
		public int RunInsertIdentity(string sQuery, AppTablesSchema.AppTableIdentity oIdentityColumn)
		{
			// ReplaceQueryParameters turns the trailing '?' into the name of the parameter at its
			// position. So the caller must add exactly one parameter per placeholder in sQuery, in
			// order, before this call. Example: "insert into t (a) values (@a)" with one parameter
			// for @a. The '@' takes position 0, Out_Scope_Identity is added at position 1, and the
			// clause becomes "RETURNING <column> INTO :Out_Scope_Identity".
			string sFullQuery = string.Format("{0} RETURNING {1} INTO ? ", sQuery, oIdentityColumn.ColumnName);

			//Reset variable that is returned to the user to avoid conflicts
			this.AddParameter("Out_Scope_Identity", EDataType.Int, 4, 0, EParamDirection.Output);

			// true makes ExecuteQuery copy the output parameters into ldOutParams after the
			// statement runs. Its finally clears the parameter list either way.
			this.ExecuteQuery(sFullQuery, true);

			// getOutputParameters turns an OracleDecimal output into a decimal, so Convert.ToInt32
			// receives a plain .NET value.
			int iIdentity = Convert.ToInt32(this.ldOutParams["Out_Scope_Identity"]);

			return iIdentity;
		}//RunInsertIdentity


		/// <summary>
		/// Identity tables need special treatment. If explicit key is required, this methods execute the 
		/// given SQL statement and then returns 0 if everything was ok.
		/// If explicit key is not required, this method executes the given SQL query and returns the 
		/// auto-generated key for the last INSERT operation executed.
		/// </summary>
		/// <param name="oIdentityColumn">Identity table to query.</param>
		/// <param name="bExplicitKey">Flag to indicate if explicit key is requited (user supplied) 
		/// or provider must generate an autonumeric id</param>
		/// <param name="sQuery">A string with query</param>	
		/// <returns>An integer that represents the identity value of the primary key</returns>
		public int RunInsertIdentity(string sQuery, AppTablesSchema.AppTableIdentity oIdentityColumn, bool bExplicitKey)
		{
			if (bExplicitKey)
			{
				this.RunQuery(sQuery);

				// An explicit key reads nothing back from the database; 0 only signals that the
				// insert ran.
				return 0;
			}
			else
			{
				return this.RunInsertIdentity(sQuery, oIdentityColumn);
			}
		}//RunInsertIdentity


		/// <summary>
		/// Executes a given SQL statement simulating execution with variables
		///		Then executes the SQL statements with the EXEC statement
		/// </summary>
		/// <param name="lValuesVariable">List of variables with type(s)</param>
		/// <param name="lDeclareStatement">List of SQL statement to execute variables declaration</param>
		/// <param name="lStatements">List of SQL sentences to execute</param>
		/// <param name="lExec">List of bool that indicates if the sentences in the <paramref name="sStrings"/> collection must be executed with SQL exec.</param>>
		public void RunStatementBlock(string[] asVariablesNames, EDataType[] aeVariablesTypes, int[] aiVariablesLengths, string[] asStatements, bool[] abStatementInExec)
		{
			// Names and types must both be given or both be null, with equal lengths. Lengths,
			// when given, must match as well.
			if ((asVariablesNames == null) != (aeVariablesTypes == null) ||
				((aeVariablesTypes != null) && (asVariablesNames.Length != aeVariablesTypes.Length)) ||
				((aiVariablesLengths != null) && (asVariablesNames.Length != aiVariablesLengths.Length)))
				throw new ProviderException("Inconsistence between variables names and types.");

			if (asStatements == null || (abStatementInExec != null && asStatements.Length != abStatementInExec.Length))
				throw new ProviderException("Inconsistence between statements and EXEC statements flags.");

			// Get variables statement
			string sVariables = string.Empty;
			// Example for a type without length: names {"@n"} and the statement "select 1 into @n
			// from dual", with no EXEC flags, give "DECLARE\nn <type>; \nBEGIN\nselect 1 into n
			// from dual; \n\nEND;" once the '@' is removed from every occurrence of each name.
			if (asVariablesNames != null) for (int i = 0; i < asVariablesNames.Length; i++)
				{
					sVariables += string.Format("{0} {1}{2}; ",
						asVariablesNames[i],
						CDAUtil.GetDBType(aeVariablesTypes[i]),
						CDAUtil.TypeHasLength(aeVariablesTypes[i]) ? "(" + aiVariablesLengths[i] + ")" : "");
				}

			// Get Statments
			string sStatements = string.Empty;
			for (int i = 0; i < asStatements.Length; i++)
			{
				// A statement run through EXECUTE IMMEDIATE has its quotes doubled so it fits
				// inside the literal.
				sStatements += (abStatementInExec != null && abStatementInExec[i]) ? "EXECUTE IMMEDIATE '" + asStatements[i].Replace("'", "''") + "'; \n" : asStatements[i] + "; \n";
			}

			// Change format
			string sQuery = string.Format("DECLARE\n{0}\nBEGIN\n{1}\nEND;", sVariables, sStatements);

			// Replace variable names (special symbols @) - look at oracle conversion rules
			if (asVariablesNames != null) foreach (string sVarName in asVariablesNames)
					sQuery = sQuery.Replace(sVarName, sVarName.Replace("@", ""));

			// Execute query
			this.RunQuery(sQuery);
		}//RunStatementBlock

		#endregion

		#region Procedures

		/// <summary>
		/// Runs the specified procedure  
		/// </summary>
		/// <param name="sProcName">A string with procedure name</param>
		/// <param name="sTableName">A string with result entity name</param>
		/// <param name="oDs">A DataSet instance to be filled</param>
		/// <returns>A DataSet with results</returns>
		public DataSet RunProc(string sProcName, string sTableName, DataSet oDs)
		{

			OracleCommand oCmd = null;
			CConnection<OracleConnection> oCn = null;
			OracleDataAdapter oDA = null;
			CQueryLog oQueryLog = null;

			if (oDs == null)
			{
				oDs = new DataSet();
			}

			try
			{
				//Increment chrono counter
				CChrono.Start(CChrono.prefixDB);

				oCmd = new OracleCommand();
				oDA = new OracleDataAdapter();

				oCn = this.Connect(ref this.m_oCachedConnection);
				oCmd.CommandText = sProcName;
				oCmd.Connection = oCn.Connection;
				// Procedure calls skip ReplaceQueryParameters and leave BindByName at its default
				// of false. Parameters therefore bind in the order they were added, and their
				// names are passed unchanged.
				oCmd.CommandType = CommandType.StoredProcedure;

				ConfigureCommand(oCmd);

				if (this.m_oCachedConnection != null && this.m_oCachedConnection.DbTransaction != null)
				{
					oCmd.Transaction = this.m_oCachedConnection.DbTransaction;
				}

				getParameters(oCmd);


				oDA.SelectCommand = oCmd;

				oQueryLog = m_bLogActive ? new CQueryLog() : null;

				this.Fill(oDs, oCmd, sTableName);

				if (m_bLogActive)
				{
					CDALogUtil.LogResultSet(oDs, sTableName, sProcName, this, oQueryLog, oCn.TransactionQueriesLog);
				}
			}
			catch (Exception e)
			{
				if (m_bLogActive && oQueryLog != null)
				{
					CDALogUtil.LogError(sProcName, this, oQueryLog, e, oCn.TransactionQueriesLog);
				}

				throw new ProviderException(e.Message, e);
			}
			finally
			{
				DisposeCommand(oCmd);
				oCmd = null;

				DisposeDataAdapter(oDA);
				oDA = null;

				if (this.m_alParams != null)
				{
					this.m_alParams.Clear();
				}

				this.Disconnect(oCn);
				oCn = null;

				//Decrement chrono counter
				CChrono.Stop(CChrono.prefixDB);
			}
			//finally

			return oDs;
		}//RunProc


		/// <summary>
		/// Runs the specified procedure and return the values using output parameters, the parameter values must be added to the Parameters collection  
		/// </summary>
		/// <param name="sProcName">A string with procedure name</param>
		/// <param name="sTableName">A string with result entity name</param>
		/// <returns>A DataSet with results</returns>
		public DataSet RunProc(string sProcName, string sTableName)
		{
			return RunProc(sProcName, sTableName, null);
		}//RunProc


		/// <summary>
		/// Runs the specified and return the values using output parameters, the parameter values must be added 
		/// to the Parameters collection  
		/// </summary>
		/// <param name="sProcName">A string with procedure name</param>
		public void RunProc(string sProcName)
		{

			OracleCommand oCmd = null;
			CConnection<OracleConnection> oCn = null;
			CQueryLog oQueryLog = null;

			try
			{
				//Increment chrono counter
				CChrono.Start(CChrono.prefixDB);

				oCmd = new OracleCommand();

				oCn = this.Connect(ref m_oCachedConnection);
				oCmd.CommandText = sProcName;
				oCmd.Connection = oCn.Connection;
				// Same binding rules as the overload above: order of addition, names unchanged.
				oCmd.CommandType = CommandType.StoredProcedure;

				ConfigureCommand(oCmd);

				if (this.m_oCachedConnection != null && this.m_oCachedConnection.DbTransaction != null)
				{
					oCmd.Transaction = this.m_oCachedConnection.DbTransaction;
				}

				getParameters(oCmd);

				//Execute the stored procedure using the parameters
				if (m_alParams.Count > 0)
				{
					oCmd.Prepare();
				}

				oQueryLog = m_bLogActive ? new CQueryLog() : null;

				oCmd.ExecuteNonQuery();

				if (m_bLogActive)
				{
					CDALogUtil.LogExecuteQuery(sProcName, this, oQueryLog, oCn.TransactionQueriesLog);
				}

				//Get the output parameters
				getOutputParameters(oCmd);

			}
			catch (Exception e)
			{
				if (m_bLogActive && oQueryLog != null)
				{
					CDALogUtil.LogError(sProcName, this, oQueryLog, e, oCn.TransactionQueriesLog);
				}

				throw new ProviderException(e.Message, e);
			}
			finally
			{
				DisposeCommand(oCmd);
				oCmd = null;

				if (this.m_alParams != null)
				{
					this.m_alParams.Clear();
				}

				this.Disconnect(oCn);
				oCn = null;

				//Decrement chrono counter
				CChrono.Stop(CChrono.prefixDB);
			}
			//finally

		}//RunProc


		#endregion

		#region Parameters


		/// <summary>
		/// Adds a new parameter for queries or stored procedures
		/// </summary>
		/// <param name="oParameter">A new parameter information</param>
		public void AddParameter(IParameter oParameter)
		{

			// Throws InvalidCastException for a parameter not created by this provider;
			// CreateParameterObject makes one that fits.
			this.m_alParams.Add((COracleParameter)oParameter);

		}//AddParameter


		/// <summary>
		/// Adds a new parameter for queries or stored procedures
		/// </summary>
		/// <param name="sParameterName">A string with parameter name</param>
		/// <param name="oValue">Value to assign</param>
		public void AddParameter(string sParameterName, object oValue)
		{
			// Int16, Int32 and Int64 map to Int, and a string maps to VarChar sized to its length.
			// Any other type, including UInt16 and UInt32, is sent as VarChar with size 0.
			EDataType eVisionDataType = EDataType.VarChar;
			int iSize = 0;

			if (oValue != null)
			{
				switch (System.Type.GetTypeCode(oValue.GetType()))
				{
					case TypeCode.Int16:
					case TypeCode.Int32:
					case TypeCode.Int64:
						eVisionDataType = EDataType.Int;
						break;
					case TypeCode.String:
						eVisionDataType = EDataType.VarChar;
						iSize = ((string)oValue).Length;
						break;
					case TypeCode.UInt16:
						break;
					case TypeCode.UInt32:
						break;
				}

				this.m_alParams.Add(new COracleParameter(
					sParameterName, eVisionDataType, iSize, oValue));

			}
			else
			{
				// A null value is sent as an empty VarChar, not as DBNull.
				this.m_alParams.Add(new COracleParameter(
					sParameterName, EDataType.VarChar, 0, string.Empty));
			}

		}//AddParameter


		/// <summary>
		/// Adds a new parameter for queries or stored procedures
		/// </summary>
		/// <param name="sParameterName">A string with parameter name</param>
		/// <param name="eDataType">Type of the parameter</param>
		/// <param name="iSize">A integer value with maximum size for field (Only variable size types)</param>
		/// <param name="oValue">A object value with value to assing</param>
		public void AddParameter(string sParameterName, EDataType eDataType, int iSize, object oValue)
		{

			this.m_alParams.Add(
				new COracleParameter(
					sParameterName,
					eDataType,
					iSize,
					oValue));

		}//AddParameter


		/// <summary>
		/// Adds a new parameter for queries or stored procedures
		/// </summary>
		/// <param name="sParameterName">A string with parameter name</param>
		/// <param name="eDataType">Type of the parameter</param>
		/// <param name="iSize">A integer value with maximum size for field (Only variable size types)</param>
		/// <param name="bNullValue">If defined in true, the value is Null</param>
		/// <param name="oValue">A object value with value to assing</param>
		public void AddParameter(string sParameterName, EDataType eDataType, int iSize, bool bNullValue, object oValue)
		{
			if (bNullValue)
				this.m_alParams.Add(new COracleParameter(sParameterName, eDataType, iSize, System.DBNull.Value));
			else
				this.m_alParams.Add(new COracleParameter(sParameterName, eDataType, iSize, oValue));
		}//AddParameter


		/// <summary>
		/// Adds a new parameter for queries or stored procedures
		/// </summary>
		/// <param name="sParameterName">A string with parameter name</param>
		/// <param name="eDataType">Type of the parameter</param>
		/// <param name="iSize">A integer value with maximum size for field (Only variable size types)</param>
		/// <param name="oValue">A object value with value to assing</param>
		/// <param name="eDirection">Indicates parameter direction (Input, Output or InputOutput)</param>
		public void AddParameter(string sParameterName, EDataType eDataType, int iSize, object oValue, EParamDirection eDirection)
		{

			this.m_alParams.Add(
				new COracleParameter(
					sParameterName,
					eDataType,
					iSize,
					oValue,
					eDirection));

		}//AddParameter


		/// <summary>
		/// Adds a new parameter for queries or stored procedures
		/// </summary>
		/// <param name="sParameterName">A string with parameter name</param>
		/// <param name="eDataType">Type of the parameter</param>
		/// <param name="iSize">A integer value with maximum size for field (Only variable size types)</param>
		/// <param name="iPrecision">A integer value with maximum Precision for to this parameter (Only maybe numeric types)</param>
		/// <param name="iScale">A integer value with maximum Scale for to this parameter (Only maybe numeric types)</param>
		/// <param name="oValue">A object value with value to assing</param>
		/// <param name="eDirection">Indicates parameter direction (Input, Output or InputOutput)</param>
		public void AddParameter(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, object oValue, EParamDirection eDirection)
		{

			this.m_alParams.Add(
				new COracleParameter(
					sParameterName,
					eDataType,
					iSize,
					iPrecision,
					iScale,
					oValue,
					eDirection));


		}//AddParameter

		/// <summary>
		/// Clears all the parameters used previously
		/// </summary>
		public void ClearParameters()
		{
			this.m_alParams.Clear();
		}//ClearParameters


		/// <summary>
		/// Creates a DB specific virtual call parameter.
		/// </summary>
		/// <returns></returns>
		public IParameter CreateParameterObject(
			string sParameterName, EDataType eDataType, int iSize, object oValue)
		{
			return new COracleParameter(sParameterName, eDataType, iSize, oValue);
		}

		/// <summary>
		/// Creates a DB specific virtual call parameter
		/// </summary>
		/// <returns></returns>
		public IParameter CreateParameterObject(string sParameterName, EDataType eDataType,
			int iSize, byte iPrecision, byte iScale, object oValue, EParamDirection eDirection)
		{
			return new COracleParameter(sParameterName, eDataType, iSize,
				iPrecision, iScale, oValue, eDirection);
		}

		/// <summary>
		/// Creates a DB specific virtual call parameter
		/// </summary>
		/// <returns></returns>
		public IParameter CreateParameterObject(string sParameterName, EDataType eDataType,
			int iSize, byte iPrecision, byte iScale, string sSourceColumn, bool bUseCurrentSourceColumnValue)
		{
			return new COracleParameter(sParameterName, eDataType, iSize,
				iPrecision, iScale, null, EParamDirection.Input, sSourceColumn, bUseCurrentSourceColumnValue);
		}

		/// <summary>
		/// Puts the parameters in the command object
		/// </summary>
		/// <param name="oCmd">A OracleCommand object</param>
		private void getParameters(OracleCommand oCmd)
		{
			foreach (COracleParameter oCP in this.m_alParams)
			{
				oCmd.Parameters.Add(ConvertParameterToOracleParameter(oCP));
			}
		}

		/// <summary>
		/// Gets output parameters
		/// </summary>
		/// <param name="oCmd">A SQLCommand object with output parameters</param>
		private void getOutputParameters(OracleCommand oCmd)
		{
			if (m_ldOutParams == null)
			{
				m_ldOutParams = new Dictionary<string, object>();
			}

			// Cleared on each call, so the dictionary holds only the outputs of the last command
			// that read them.
			m_ldOutParams.Clear();

			for (int i = 0; i < oCmd.Parameters.Count; i++)
			{
				if (oCmd.Parameters[i].Direction == ParameterDirection.Output ||
					   oCmd.Parameters[i].Direction == ParameterDirection.InputOutput ||
					   oCmd.Parameters[i].Direction == ParameterDirection.ReturnValue)
				{
					object oTemp = oCmd.Parameters[i].Value;

					// If value is a INullable class then convert null values
					bool bIsNull = false;
					INullable oINullableItem = oTemp as INullable;
					if (oINullableItem != null)
					{
						bIsNull = oINullableItem.IsNull;
						// Set a empty string when the parameter is a oracle string
						if (bIsNull)
						{
							// A null OracleString comes back as an empty string; a null of any
							// other provider type comes back as DBNull.
							oTemp = oTemp is OracleString ? (object)string.Empty : System.DBNull.Value;
						}
					}

					// Assign parameters
					if (!bIsNull)
					{
						// Cast value
						// http://docs.oracle.com/cd/E18283_01/win.112/e10927/featOraCommand.htm
						if (oTemp is OracleDecimal)
						{
							// OracleDecimal becomes decimal, a blob its bytes and a clob its text,
							// so callers see plain .NET values.
							oTemp = Convert.ToDecimal(((OracleDecimal)oTemp).Value);
						}
						else
						{
							OracleBlob oBlob = oTemp as OracleBlob;
							if (oBlob != null)
							{
								oTemp = oBlob.Value;
							}
							else
							{
								OracleClob oClob = oTemp as OracleClob;
								if (oClob != null)
								{
									oTemp = oClob.Value;
								}
							}
						}
					}

					m_ldOutParams.Add(oCmd.Parameters[i].ParameterName, oTemp);
				}
			}
		}

		private OracleParameter ConvertParameterToOracleParameter(COracleParameter oP)
		{
			//With unicode support, string input parameters are converted to national types
			OracleDbType eOracleType = oP.DataType;
			// With Unicode support, VARCHAR2 and CLOB parameters are sent as national types. The
			// branches below still test the original oP.DataType.
			if (this.UnicodeSupportEnabled)
			{
				if (oP.DataType == OracleDbType.Varchar2)
					eOracleType = OracleDbType.NVarchar2;
				else if (oP.DataType == OracleDbType.Clob)
					eOracleType = OracleDbType.NClob;
			}

			OracleParameter oOracleParameter = new OracleParameter(oP.ParameterName, eOracleType, oP.Size);

			if (oP.DataType == OracleDbType.Varchar2 || oP.DataType == OracleDbType.NVarchar2)
			{
				// A zero-length string is replaced by DatabaseProperties.EmptyString, since Oracle
				// stores '' as NULL.
				if (oP.Value != null && oP.Value != DBNull.Value)
					oOracleParameter.Value = (Convert.ToString(oP.Value).Length != 0 ? oP.Value : this.DatabaseProperties.EmptyString);
				else
					oOracleParameter.Value = oP.Value;
			}
			else if (oP.DataType == OracleDbType.Clob || oP.DataType == OracleDbType.NClob)
			{
				//OracleParameters of type Clob or NClob must be considered not as direct values but as objects
				if (oP.Direction == EParamDirection.Input)
				{
					oOracleParameter.Value = oP.Value;
				}
				else if (oP.Direction == EParamDirection.InputOutput)
				{
					//Sent as valid value, occassionally, inputoutput clobs are also used as input
					oOracleParameter.Value = oP.Value;
				}
				else if (oP.Direction == EParamDirection.Output || oP.Direction == EParamDirection.ReturnValue)
				{
					// Output CLOBs are bound without a value; getOutputParameters reads the
					// returned LOB's content.
					oOracleParameter.Value = null;
				}
				else
				{
					Trace.Assert(false);
				}
			}
			else if (oP.DataType == OracleDbType.Decimal)
			{
				if (oP.Type == EDataType.OracleNumber && oP.Value is OracleNumber)
				{
					// OracleNumber values supply their own parameter value. This path returns
					// before Precision and Scale are copied.
					oOracleParameter.Value = ((OracleNumber)oP.Value).AsOracleParameter();
					oOracleParameter.Direction = (ParameterDirection)oP.Direction;
					oOracleParameter.SourceColumn = oP.SourceColumn;
					oOracleParameter.SourceVersion = oP.UseCurrentSourceColumnValue ? DataRowVersion.Current : DataRowVersion.Original;
					return oOracleParameter;
				}
				else
					oOracleParameter.Value = oP.Value;
			}
			else
			{
				// Guids are sent as text, matching the CHAR(36) column type.
				oOracleParameter.Value = oP.Type == EDataType.Guid ? Convert.ToString(oP.Value) : oP.Value;
			}
			oOracleParameter.Direction = (ParameterDirection)oP.Direction;
			oOracleParameter.Precision = oP.Precision;
			oOracleParameter.Scale = oP.Scale;
			oOracleParameter.SourceColumn = oP.SourceColumn;
			oOracleParameter.SourceVersion = oP.UseCurrentSourceColumnValue ? DataRowVersion.Current : DataRowVersion.Original;

			return oOracleParameter;
		}



		/// <summary>
		/// Gets the commands to be used in the DataAdapter
		/// </summary>
		/// <param name="oDA">The dataadapter</param>
		/// <param name="oConnection">A sql connection</param>
		/// <param name="oAdapter">The ProviderAdapter</param>
		private void getCommands(OracleDataAdapter oDA, CConnection<OracleConnection> oConnection, ProviderAdapter oAdapter)
		{

			if (oAdapter.SelectCommand != null)
			{
				oDA.SelectCommand = this.ConvertCommandToOracleCommand(oAdapter.SelectCommand, oConnection);
			}

			if (oAdapter.UpdateCommand != null)
			{
				oDA.UpdateCommand = this.ConvertCommandToOracleCommand(oAdapter.UpdateCommand, oConnection);
			}

			if (oAdapter.InsertCommand != null)
			{
				oDA.InsertCommand = this.ConvertCommandToOracleCommand(oAdapter.InsertCommand, oConnection);
			}

			if (oAdapter.DeleteCommand != null)
			{
				oDA.DeleteCommand = this.ConvertCommandToOracleCommand(oAdapter.DeleteCommand, oConnection);
			}

		}//getCommands

		/// <summary>
		/// Converts any provider command to an oracle native command
		/// </summary>
		/// <param name="oProviderCommand">The provider command</param>
		/// <param name="oConnection">A sql connection</param>
		/// <returns>The converted command</returns>
		private OracleCommand ConvertCommandToOracleCommand(ProviderCommand oProviderCommand, CConnection<OracleConnection> oConnection)
		{

			OracleCommand oReturn = new OracleCommand();

			oReturn.CommandType = CommandType.Text;
			//Support ODP .net BindByName attribute, if it is set to be false when it's assigned, Oracle will bound all the parameters
			//using position bounding (we are using named parameters all the time).
			oReturn.BindByName = true;
			//http://docs.oracle.com/cd/E18283_01/win.112/e17716/oraclelongsupport.htm#BCGJJHDB
			oReturn.InitialLONGFetchSize = -1;

			// ReplaceQueryParameters may rename the command's own parameters before they are
			// converted below, so the SQL and the bindings use the same names.
			oReturn.CommandText = ReplaceQueryParameters(oProviderCommand.CommandText, oProviderCommand.Parameters);
			oReturn.Connection = oConnection.Connection;

			if (this.m_oCachedConnection != null && this.m_oCachedConnection.DbTransaction != null)
			{
				oReturn.Transaction = this.m_oCachedConnection.DbTransaction;
			}

			foreach (COracleParameter oP in oProviderCommand.Parameters)
			{
				oReturn.Parameters.Add(ConvertParameterToOracleParameter(oP));
			}

			// Append bind by name attribute just for commands called too by data adapter
			// Append init long fetch unlimited because clob's may be returned in data adapters
			oReturn.InitialLONGFetchSize = -1;
			oReturn.BindByName = true;

			return oReturn;
		}//ConvertCommandToOracleCommand

		#endregion

		#region "Updatable Schema functions"

		public DataTable GetForeignKeysSchema()
		{

			DataTable oReturn;
			const string sRESULT_TABLE_NAME = "FKeys";

			try
			{
				string sSql = @"SELECT * FROM vwBA_Sync_AllFKeys";
				oReturn = this.RunQuery(sSql, sRESULT_TABLE_NAME).Tables[sRESULT_TABLE_NAME];
			}
			catch (Exception e)
			{
				throw new Exception("View vwBA_Sync_AllFKeys doesn't exists. " + e.Message, e);
			}

			return oReturn;
		}

		public DataTable GetColumnsSchema()
		{
			DataTable oReturn;
			const string sRESULT_TABLE_NAME = "Columns";

			try
			{
				string sSql = @"SELECT * FROM vwBA_Sync_AllColumns";
				oReturn = this.RunQuery(sSql, sRESULT_TABLE_NAME).Tables[sRESULT_TABLE_NAME];
			}
			catch (Exception e)
			{
				throw new Exception("View vwBA_Sync_AllColumns doesn't exists. " + e.Message, e);
			}

			return oReturn;
		}

		public DataTable GetPrimaryKeysSchema()
		{
			DataTable oReturn;
			const string sRESULT_TABLE_NAME = "PKeys";

			try
			{
				string sSql = @"SELECT * FROM vwBA_Sync_AllPKeys";
				oReturn = this.RunQuery(sSql, sRESULT_TABLE_NAME).Tables[sRESULT_TABLE_NAME];
			}
			catch (Exception e)
			{
				throw new Exception("View vwBA_Sync_AllPKeys doesn't exists. " + e.Message, e);
			}

			return oReturn;

		}

		#endregion

		#region Utility functions

		/// <summary>
		/// Makes a connection to the database
		/// </summary>
		/// <returns>A instance of a SqlConnection</returns>
		private CConnection<OracleConnection> Connect(ref CCachedConnection<OracleConnection, OracleTransaction> oCachedConnection)
		{
			// Looks first at the given cached connection, then at the current thread's, and
			// otherwise opens a new one. The ref argument is updated, so the caller learns which
			// cached connection, if any, is in use.
			CConnection<OracleConnection> oReturn = null;

			OracleConnection oCn = null;

			//If cached connection isn't defined for the current instance of provider.
			if (oCachedConnection == null)
			{
				//Thread variable
				oCachedConnection = m_oConnectionsCache.GetCurrentThreadConnection(m_oDatabaseConfiguration);
			}

			if (oCachedConnection != null)
			{
				//If there is a cached connection.
				if (oCachedConnection.DbConnection.Connection.State != ConnectionState.Closed)
				{
					oReturn = oCachedConnection.DbConnection;
				}
				else
				{
					oReturn = null;
					// A closed cached connection is skipped only for this call. Its entry in the
					// thread cache is not touched here, and a new, uncached connection is opened
					// below.
					oCachedConnection = null;
				}

			}//if

			if (oReturn == null)
			{
				// With "DANoConnect" set to "1", connections come already open from
				// OracleNonTransactedConnectionPool. Disconnect hands them back when no
				// transaction is active.
				if (CSettingsFactory.Settings["DANoConnect"] == "1")
				{
					//Get a connection from pool
					//ODP.NET Does not detect the param order of the connection string using a key value pair, so we need to create it
					oCn = OracleNonTransactedConnectionPool.GetOpenAndNonTransactedConnectionFromPool(
						this.ConnectionString, this.m_sServer, this.m_sUsername, this.m_sPassword, this.m_sDatabase);

					oReturn = new CConnection<OracleConnection>(oCn);
				}
				else
				{
					if (!string.IsNullOrEmpty(this.ConnectionString))
					{
						// Without a connection string, one is built from the separate server, user
						// and password fields; the database name is not used.
						oCn = new OracleConnection(this.ConnectionString);
					}
					else
					{
						oCn = new OracleConnection("Data Source=" + m_sServer + ";User ID=" + m_sUsername + ";Password=" + m_sPassword + ";");
					}

					oReturn = new CConnection<OracleConnection>(oCn);

					//Open a non transacted connection
					oReturn.Connection.Open();
				}
			}

			// Dispose sets the parameter list to null. It is recreated here so the parameter code
			// that runs after Connect always finds a list.
			if (this.m_alParams == null)
			{
				this.m_alParams = new List<IParameter>();
			}

			// Each Connect subscribes the handler and Disconnect removes it. The two calls must
			// stay paired, or the same message is collected more than once.
			if (this.m_bEnabledMessageInfo)
			{
				//Subscribe to information messages
				oReturn.Connection.InfoMessage += new OracleInfoMessageEventHandler(oCn_InfoMessage);
			}

			return oReturn;
		}//Connect

		/// <summary>
		/// Get the connection string adapted to the provider in order to use it in the provider (Excluds generic ProviderConnection, Npgsql, OleDB)
		/// </summary>
		/// <param name="sOrigConnectionString">Original connection string</param>
		/// <returns>Adapted connection string</returns>
		public string GetConnectionStringAdapted(string sOrigConnectionString)
		{
			return GetConnectionStringAdaptedInternal(sOrigConnectionString);
		}
		private static string GetConnectionStringAdaptedInternal(string sOrigConnectionString)
		{
			string sResult = sOrigConnectionString;
			if (!string.IsNullOrEmpty(sOrigConnectionString))
			{
				// http://www.connectionstrings.com/oracle
				// http://docs.oracle.com/cd/E11882_01/win.112/e17732/featConnecting.htm#ODPNT258
				DbConnectionStringBuilder oBuilder = new DbConnectionStringBuilder();
				oBuilder.ConnectionString = sOrigConnectionString;

				// Unicode attribute is not supported by the Oracle provider
				if (oBuilder.ContainsKey("Unicode"))
				{
					// GetConnString always writes Unicode=True, and the key is removed here before
					// the string reaches ODP.NET.
					oBuilder.Remove("Unicode");
				}

				// Normalize parameters
				if (CDAUtil.GetIsServerApplication())
				{
					// Server apps may keep their own pool settings. Desktop apps always get the
					// fixed values and have enlistment in distributed transactions turned off.
					SetDefaultConnectionPoolAttributesForServerApp(oBuilder);
				}
				// If it is desktop app
				else
				{
					SetDefaultConnectionPoolAttributesForDesktopApp(oBuilder);

					// Disables enlistment for desktop clients
					if (!oBuilder.ContainsKey("Enlist"))
					{
						oBuilder.Add("Enlist", false);
					}
					else
					{
						oBuilder["Enlist"] = false;
					}
				}

				sResult = oBuilder.ConnectionString;
			}
			return sResult;
		}

		private static void SetDefaultConnectionPoolAttributesForDesktopApp(DbConnectionStringBuilder oBuilder)
		{
			// Custom settings for connection pool (but revisit all attributes at http://www.connectionstrings.com/oracle/)
			oBuilder["Connection Lifetime"] = 0;
			// Desktop values overwrite whatever the incoming string contains.
			oBuilder["Connection Timeout"] = 15;
			oBuilder["Decr Pool Size"] = 1;
			oBuilder["Incr Pool Size"] = 1;

			oBuilder["Max Pool Size"] = 30;
			oBuilder["Min Pool Size"] = 1;	// Minimum pool size
			oBuilder["Pooling"] = true;	// Enable/Disable pooling
			oBuilder["Validate Connection"] = true;
		}

		private static void SetDefaultConnectionPoolAttributesForServerApp(DbConnectionStringBuilder oBuilder)
		{
			// All or nothing: if any of the six pool keys is in the string, no default is applied.
			// A string with only "Max Pool Size=50" leaves the other five at ODP.NET's own
			// defaults.
			bool bSetCustomSettings = !HasCustomConfigForConnectionPoolAttributes(oBuilder);
			if (bSetCustomSettings)
			{
				// Custom settings for connection pool (but revisit all attributes at http://www.connectionstrings.com/oracle/)
				oBuilder["Connection Lifetime"] = 0;
				oBuilder["Connection Timeout"] = 15;
				oBuilder["Decr Pool Size"] = 1;
				oBuilder["Incr Pool Size"] = 5;

				oBuilder["Max Pool Size"] = 200;
				oBuilder["Min Pool Size"] = 5;	// Minimum pool size
			}
			// Pooling and connection validation are forced on whatever the string says.
			oBuilder["Pooling"] = true;	// Enable/Disable pooling
			oBuilder["Validate Connection"] = true;
		}

		private static bool HasCustomConfigForConnectionPoolAttributes(DbConnectionStringBuilder oBuilder)
		{
			return oBuilder.ContainsKey("Connection Lifetime") ||
				oBuilder.ContainsKey("Connection Timeout") ||
				oBuilder.ContainsKey("Decr Pool Size") ||
				oBuilder.ContainsKey("Incr Pool Size") ||
				oBuilder.ContainsKey("Max Pool Size") ||
				oBuilder.ContainsKey("Min Pool Size");
		}

		/// <summary>
		/// Close the connection (only opened by connect and not in a transaction) and disposes the connection
		/// </summary>
		/// <param name="oCn">A SqlConnection object</param>
		private void Disconnect(CConnection<OracleConnection> oCn)
		{
			// Use pool just with non transacted connections
			// Transacted connection must be autored by CConnection class
			// http://download.oracle.com/docs/cd/E11882_01/win.112/e17732/featConnecting.htm#CHDBBJDF

			//return connection to pool if....
			if (CSettingsFactory.Settings["DANoConnect"] == "1" && !this.InTransaction &&
				OracleNonTransactedConnectionPool.ReturnConnectionToPool(oCn.Connection))
			{
				//this instance is closed but the physical connection remains open.
				oCn = null;
				// The pooled connection stays open for the next caller. Clearing the field makes
				// the next Connect look the connection up again.
				this.m_oCachedConnection = null;

				return;
			}

			//Unsubscribe from information messages
			if (this.m_bEnabledMessageInfo && oCn != null)
				oCn.Connection.InfoMessage -= new OracleInfoMessageEventHandler(oCn_InfoMessage);

			//If connection is not cached in any thread
			//and it is not cached by the current instance.
			//Dispose it and close physical connection
			if (this.m_oCachedConnection == null)
			{
				// Only a connection this instance does not hold is closed and disposed here. A
				// cached connection belongs to the thread cache and is released by Commit,
				// Rollback or EndReusedConnection.
				if (oCn != null)
				{
					if (oCn.Connection.State != ConnectionState.Closed)
					{
						// Close physical connection
						oCn.Connection.Close();
					}

					// Dispose logical connection
					oCn.Connection.Dispose();
					oCn = null;
				}
			}
			//If the instance is using an internal connection.
			//It must remain until the external instance frees it. 
			else if (!this.m_bUseInternalPreCreatedConnection)
			{
				// Only the reference is dropped. The connection stays open in the thread cache,
				// and the next Connect finds it there.
				this.m_oCachedConnection = null;
			}
		}//Disconnect


		#region Transaction management functions


		/// <summary>
		/// Starts a Database Transaction.
		/// </summary>
		public void BeginTransaction()
		{

			this.BeginTransaction(false);

		}//BeginTransaction


		private void BeginTransaction(bool bIsPrivateTransaction)
		{
			CQueryLog oQueryLog = null;
			CCachedConnection<OracleConnection, OracleTransaction> oCachedConnection = null;
			try
			{
				oQueryLog = m_bLogActive ? new CQueryLog() : null;

				//Increment chrono counter
				CChrono.Start(CChrono.prefixDB);

				lock (this)
				{
					// Reuses the thread's cached connection if there is one; otherwise a new one
					// is opened and registered.
					oCachedConnection = RegisterConnectionInCache();

					//If there wasn't a transaction already associated to the connection.
					if (oCachedConnection.DbTransaction == null)
					{
						OracleTransaction oTran;
						// An existing transaction is joined, not nested. Two BeginTransaction
						// calls share one transaction: the first Commit or Rollback ends it, and a
						// second Commit then throws.
						oTran = oCachedConnection.DbConnection.Connection.BeginTransaction(IsolationLevel.ReadCommitted);

						oCachedConnection.DbTransaction = oTran;
					}
				}

				//Decrement chrono counter
				CChrono.Stop(CChrono.prefixDB);

				if (m_bLogActive)
				{
					CDALogUtil.LogBeginTransaction(oCachedConnection.DbConnection.TransactionQueriesLog, oQueryLog);
				}
			}
			catch (Exception e)
			{
				if (m_bLogActive && oQueryLog != null && oCachedConnection != null)
				{
					CDALogUtil.LogBeginTransactionError(oCachedConnection.DbConnection.TransactionQueriesLog,
						oQueryLog, e);
				}

				throw new ProviderException(e.Message, e);
			}
		}//BeginTransaction


		public void StartReusedConnection()
		{
			CQueryLog oQueryLog = null;
			CCachedConnection<OracleConnection, OracleTransaction> oCachedConnection = null;

			CDAUtil.EnsureNotInAppWeb();

			try
			{

				oQueryLog = m_bLogActive ? new CQueryLog() : null;

				//Increment chrono counter
				CChrono.Start(CChrono.prefixDB);

				lock (this)
				{
					oCachedConnection = RegisterConnectionInCache();

					// Start and End calls nest per thread. After two starts, the first End only
					// lowers the count, and the second one releases the connection.
					lock (reuseCounter)
					{
						if (!reuseCounter.ContainsKey(System.Threading.Thread.CurrentThread.GetHashCode()))
						{
							reuseCounter.Add(System.Threading.Thread.CurrentThread.GetHashCode(), 0);
						}
						//Must be done anyway!
						reuseCounter[System.Threading.Thread.CurrentThread.GetHashCode()]++;
					}
					oCachedConnection.IsConnReused = true;

				}

				//Decrement chrono counter
				CChrono.Stop(CChrono.prefixDB);

				if (m_bLogActive)
				{
					CDALogUtil.LogStartReusedConnection(oCachedConnection.DbConnection.TransactionQueriesLog, oQueryLog);
				}
			}
			catch (Exception e)
			{
				if (m_bLogActive && oQueryLog != null && oCachedConnection != null)
				{
					CDALogUtil.LogStartReusedConnectionError(oCachedConnection.DbConnection.TransactionQueriesLog, oQueryLog, e);
				}

				throw new ProviderException(e.Message, e);
			}
		}//StartReusedConnection

		/// <summary>
		/// Registers an open reused connection and a transaction in the cache.
		/// </summary>
		private CCachedConnection<OracleConnection, OracleTransaction> RegisterConnectionInCache()
		{
			// Does not set m_oCachedConnection. Later calls on any instance of this thread pick
			// the connection up from the thread cache through Connect.
			CCachedConnection<OracleConnection, OracleTransaction> oCachedCnTransaction = 
				this.m_oCachedConnection ?? m_oConnectionsCache.GetCurrentThreadConnection(m_oDatabaseConfiguration);

			//If there ins't a cached connection for current thread.
			if (oCachedCnTransaction == null)
			{
				// The ref is null here, so Connect looks in the thread cache again, finds nothing
				// and returns a new open connection. That connection is then registered without a
				// transaction.
				CConnection<OracleConnection> oCn = this.Connect(ref oCachedCnTransaction);

				oCachedCnTransaction = m_oConnectionsCache.RegisterCurrentThreadConnection(
					m_oDatabaseConfiguration, oCn, null);
			}

			return oCachedCnTransaction;
		}//RegisterConnectionInCache

		/// <summary>
		/// Commits all the operations
		/// </summary>
		public void Commit()
		{

			this.Commit(false);

		}//Commit

		private void Commit(bool bIsPrivateTransaction)
		{
			try
			{
				//Increment chrono counter
				CChrono.Start(CChrono.prefixDB);

				this.UnregisterConnectionFromCache(true, false, false, "Commit", true);

				//Decrement chrono counter
				CChrono.Stop(CChrono.prefixDB);
			}
			catch (Exception e)
			{
				throw new ProviderException(e.Message, e);
			}
		}//Commit


		/// <summary>
		/// Rollbacks all the operations
		/// </summary>
		public void Rollback()
		{

			this.Rollback(false);

		}//Rollback

		private void Rollback(bool bIsPrivateTransaction)
		{
			try
			{
				//Increment chrono counter
				CChrono.Start(CChrono.prefixDB);

				this.UnregisterConnectionFromCache(false, true, false, "Rollback", false);

				//Decrement chrono counter
				CChrono.Stop(CChrono.prefixDB);
			}
			catch (Exception e)
			{
				throw new ProviderException(e.Message, e);
			}
		}//Rollback

		public void EndReusedConnection()
		{
			CDAUtil.EnsureNotInAppWeb();

			try
			{
				//Increment chrono counter
				CChrono.Start(CChrono.prefixDB);

				lock (reuseCounter)
				{
				if (!reuseCounter.ContainsKey(System.Threading.Thread.CurrentThread.GetHashCode()))
				{
					reuseCounter.Add(System.Threading.Thread.CurrentThread.GetHashCode(), 0);
				}

				// An End without a matching Start takes the count to -1. Nothing is released, and
				// the entry is removed below.
				reuseCounter[System.Threading.Thread.CurrentThread.GetHashCode()]--;

				//1. Remove the reused connection from cache when the last user ends it
				if (reuseCounter[System.Threading.Thread.CurrentThread.GetHashCode()] == 0)
				{
					this.UnregisterConnectionFromCache(false, false, true, "EndReusedConnection", false);
				}

				//2. It is necesary to avoid dirty regiters produced by previous fix
				if (reuseCounter[System.Threading.Thread.CurrentThread.GetHashCode()] <= 0)
				{
					reuseCounter.Remove(System.Threading.Thread.CurrentThread.GetHashCode());
				}
				}

				//Decrement chrono counter
				CChrono.Stop(CChrono.prefixDB);
			}
			catch (Exception e)
			{
				throw new ProviderException(e.Message, e);
			}
		}//EndReusedConnection


		public void ForceCloseConnection()
		{
			try
			{
				CCachedConnection<OracleConnection, OracleTransaction> oCCnTran = m_oCachedConnection ??
					m_oConnectionsCache.GetCurrentThreadConnection(m_oDatabaseConfiguration);

				if (oCCnTran == null) // In a finalization cicle, the provider could be disposed of a thread that does not have a conn
					return;

				bool bIsConnClosed = (oCCnTran.DbConnection.Connection.State == ConnectionState.Closed);

				// The transaction is disposed without an explicit Commit or Rollback.
				if (oCCnTran.DbTransaction != null)
				{
					oCCnTran.DbTransaction.Dispose();
					oCCnTran.DbTransaction = null;
				}

				// DbTransaction was cleared just above, so this condition always holds. The
				// connection is closed and unregistered even when it was a reused one.
				if (!oCCnTran.IsConnReused || oCCnTran.DbTransaction == null)
				{
					if (!bIsConnClosed)
					{
						oCCnTran.DbConnection.Connection.Close();
					}

					oCCnTran.DbConnection.Connection.Dispose();
					oCCnTran.DbConnection = null;

					m_oConnectionsCache.UnregisterCurrentThreadConnection(m_oDatabaseConfiguration);

					this.m_oCachedConnection = null;
					oCCnTran.IsConnReused = false;
				}
			}
			catch (Exception e)
			{
				throw new ProviderException(e.Message, e);
			}
		}//ForceCloseConnection


		/// <summary>
		/// Unregister a transation or a reused connection from the cache.
		/// </summary>
		/// <param name="bCommit">True when an ongoing transaction must be commited before removing.</param>
		/// <param name="bRollback">True when an ongoing transaction must be rolled back before removing.</param>
		/// <param name="bEndReuse">True when a reused connection must be unregistered from the cache.</param>
		/// <param name="sOperationName">Name of the operation does calling this method. Used for diagnostics and log messages.</param>
		/// <param name="bEnsureNotClosedConn">True when is mandatory that the underlying connection </param>
		private void UnregisterConnectionFromCache(bool bCommit, bool bRollback, bool bEndReuse, string sOperationName,
												   bool bEnsureNotClosedConn)
		{

			// Exactly one operation runs per call: commit, rollback or end of reuse. The
			// connection is taken from this instance first, then from the thread cache.
			CQueryLog oQueryLog = m_bLogActive ? new CQueryLog() : null;

			bool bHasTransaction = bCommit || bRollback;

			if (bCommit && bRollback)
			{
				throw new ProviderException(
					"Cannot commit and rollback a transaction simultaneously.");
			}

			if (bEndReuse && bHasTransaction)
			{
				throw new ProviderException(
					"Cannot end transaction and end reused connection simultaneously.");
			}

			CCachedConnection<OracleConnection, OracleTransaction> oCachedCnTran =
				this.m_oCachedConnection ?? m_oConnectionsCache.GetCurrentThreadConnection(m_oDatabaseConfiguration);

			if (oCachedCnTran == null || oCachedCnTran.DbConnection == null)
			{
				throw new ProviderException(string.Format("{0} not Allowed - Connection not found", sOperationName));
			}

			// Commit or Rollback without an active transaction throws. This is also what a second
			// Commit after nested BeginTransaction calls runs into.
			if (bHasTransaction && oCachedCnTran.DbTransaction == null)
			{
				throw new ProviderException(string.Format("{0} not Allowed - Transaction not found", sOperationName));
			}

			if (bEndReuse && !oCachedCnTran.IsConnReused)
			{
				throw new ProviderException(string.Format("{0} not Allowed - There is no reused connection registered", sOperationName));
			}

			bool bIsConnClosed = oCachedCnTran.DbConnection.Connection.State == ConnectionState.Closed;
			Exception oCommitError = null;

			if (bHasTransaction)
			{
				// On a closed connection nothing is sent. Commit throws, because it passes
				// bEnsureNotClosedConn as true. Rollback goes straight to the cleanup below, so a
				// lost connection can still be released.
				if (!bIsConnClosed)
				{
					try
					{
						if (bCommit)
						{
							oCachedCnTran.DbTransaction.Commit();

							if (m_bLogActive)
							{
								CDALogUtil.LogCommit(oQueryLog, oCachedCnTran.DbConnection.TransactionQueriesLog);
							}
						}
						if (bRollback)
						{
							oCachedCnTran.DbTransaction.Rollback();

							if (m_bLogActive)
							{
								CDALogUtil.LogRollback(oQueryLog, oCachedCnTran.DbConnection.TransactionQueriesLog);
							}
						}

						//Dispose transaction
						oCachedCnTran.DbTransaction.Dispose();
						oCachedCnTran.DbTransaction = null;
					}
					catch (Exception e)
					{
						if (bCommit && m_bLogActive)
						{
							CDALogUtil.LogCommitError(oQueryLog, oCachedCnTran.DbConnection.TransactionQueriesLog, e);
						}

						if (bRollback && m_bLogActive)
						{
							CDALogUtil.LogRollbackError(oQueryLog, oCachedCnTran.DbConnection.TransactionQueriesLog, e);
						}

						// A failed commit is thrown once the connection is released below.
						if (bCommit)
						{
							oCommitError = e;
						}
					}
				}
				else if (bEnsureNotClosedConn)
				{
					throw new ProviderException(string.Format("{0} not Allowed - Connection is closed", sOperationName));
				}
			}//if (bHasTransaction)

			if (bEndReuse && m_bLogActive)
			{
				CDALogUtil.LogEndReusedConnection(oQueryLog, oCachedCnTran.DbConnection.TransactionQueriesLog);
			}
			//Dispose the connection if either the following conditions are true:
			//1). Commit or Rollback was called and the connection is not reused.
			//2). The reused connection was ended and there is no transaction in progress.
			if (bHasTransaction && !oCachedCnTran.IsConnReused || bEndReuse && oCachedCnTran.DbTransaction == null)
			{
				if (!bIsConnClosed)
				{
					oCachedCnTran.DbConnection.Connection.Close();
				}

				oCachedCnTran.DbConnection.Connection.Dispose();
				oCachedCnTran.DbConnection = null;

				// Unregisters for the current thread only; a connection registered on another
				// thread is not reached from here.
				m_oConnectionsCache.UnregisterCurrentThreadConnection(m_oDatabaseConfiguration);

				this.m_oCachedConnection = null;
			}

			if (bEndReuse)
			{
				//Overrides all the values to a non-reused-connection state
				oCachedCnTran.IsConnReused = false;
			}

			if (oCommitError != null)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(oCommitError).Throw();
			}
		}//UnregisterConnectionFromCache


		#endregion

		#region utility functions


		/// <summary>
		/// Loads database properties from the database configuration
		/// </summary>
		protected void LoadDbPropsFromConnString()
		{
			this.m_sUsername = this.m_oDatabaseConfiguration.Username;
			this.m_sPassword = this.m_oDatabaseConfiguration.Password;
			this.m_sDatabase = this.m_oDatabaseConfiguration.Database;
			this.m_sServer = this.m_oDatabaseConfiguration.Server;
		}
		public void LoadDbPropsFromConnString(string sConnectionString, out string sUsername, out string sPassword, out string sDatabase, out string sServer)
		{
			LoadDbPropsFromConnStringInternal(sConnectionString, out sUsername, out sPassword, out sDatabase, out sServer);
		}
		private static void LoadDbPropsFromConnStringInternal(string sConnectionString, out string sUsername, out string sPassword, out string sDatabase, out string sServer)
		{
			DbConnectionStringBuilder oBuilder = new DbConnectionStringBuilder();
			oBuilder.ConnectionString = sConnectionString;

			// The builder's indexer throws ArgumentException if User ID, Password or Data Source
			// is missing.
			sUsername = oBuilder["User ID"].ToString();
			sPassword = oBuilder["Password"].ToString();
			// The database name is set to the user name, since in Oracle a user's schema carries
			// the user's name.
			sDatabase = sUsername;
			sServer = oBuilder["Data Source"].ToString();
		}

		//***********************************
		/// <summary>
		/// Converts empty strings in database
		/// </summary>
		/// <param name="ds">Dataset to be processed</param>
		private static void ConvertEmptyStringsToNulls(DataSet ds)
		{

			//Adding spaces to empty strings in update dataset to avoid database exceptions.

			foreach (DataTable dt in ds.Tables)
			{
				ConvertEmptyStringsToNulls(dt);
			}

		}//ConvertEmptyStringsToNulls

		//***********************************
		/// <summary>
		/// Converts empty strings in database
		/// </summary>
		/// <param name="dt">Data table to be check</param>
		private static void ConvertEmptyStringsToNulls(DataTable dt)
		{

			ArrayList alCols = new ArrayList();
			foreach (DataColumn dc in dt.Columns)
			{
				if (dc.DataType.Equals(typeof(string)))
					alCols.Add(dc);
			}

			if (alCols.Count > 0)
			{
				foreach (DataRow dr in dt.Rows)
				{
					// Only rows about to be sent, Added or Modified, change; deleted and unchanged
					// rows keep their values.
					if (dr.RowState == DataRowState.Added || dr.RowState == DataRowState.Modified)
					{
						foreach (DataColumn dc in alCols)
						{
							if ((dr[dc] != null) && (!dr[dc].Equals(System.DBNull.Value)) &&
								(((String)dr[dc]).Length == 0))
							{
								// Oracle stores '' as NULL, which fails on NOT NULL columns. So ""
								// becomes " ", while null and DBNull values are left alone.
								dr[dc] = " ";
							}
						}
					}
				}
			}

		}//ConvertEmptyStringsToNulls

		/// <summary>
		/// Replaces named parameters in a sql query string with provider standar (?).
		/// </summary>
		private static string ReplaceQueryParameters(string sQuery, List<IParameter> alParams)
		{
			// With no parameters the text is returned as is, so '@' and '?' reach the server
			// unchanged. Adding even one parameter turns on rewriting for every placeholder in the
			// text.
			if (alParams != null && alParams.Count > 0)
			{
				const char SINGLE_QUOTE = '\'';
				const char QUESTION_MARK = '?';
				const char AT_SIGN = '@';
				const char COLON = ':';
				const string BYNAME_COLON = ":";

				bool bIsQuotationOpened = false;

				StringBuilder sbOutstring = new StringBuilder();
				int iOut = 0;
				int iQuery = sQuery.Length;

				int iParamNumber = 0;
				int iOutStart = 0;

				// Characters inside single-quoted literals are copied untouched. A doubled quote
				// inside a literal does not close it, so in "'it''s ?'" the '?' stays as text.
				while (iOut < iQuery)
				{
					if (bIsQuotationOpened)
					{
						if (sQuery[iOut] == SINGLE_QUOTE)
						{
							// Avoids type 'Nonqouted...'Qouted...''Nonqouted'
							if (iOut + 1 < iQuery && sQuery[iOut + 1] == SINGLE_QUOTE)
							{
								iOut += 2;
							}
							// Type 'Qouted...' -with simple ending-
							else
							{
								bIsQuotationOpened = false;
								iOut++;
							}
						}
						else
						{
							iOut++;
						}
					}
					else
					{
						// Each '?' outside a literal takes the parameter at the current position,
						// may rename it, and is written as ":name". More '?' placeholders than
						// parameters throws. With parameters p and q, "a = ? and b = ?" becomes "a
						// = :p and b = :q".
						if (sQuery[iOut] == QUESTION_MARK)
						{
							// if it is a parameter without name
							if (iParamNumber >= alParams.Count)
								throw new ProviderException(
									string.Format("Parameter {0} doesn't exists in command: '{1}'", iParamNumber, sQuery));

							// The new name is written back into the parameter list. getParameters
							// runs after this rewrite, so it binds under the same name that was
							// put into the SQL.
							string sParamName = getValidParamName(((COracleParameter)alParams[iParamNumber]).ParameterName, alParams, iParamNumber - 1);
							((COracleParameter)alParams[iParamNumber]).ParameterName = sParamName;

							sbOutstring.Append(sQuery.Substring(iOutStart, iOut - iOutStart));
							sbOutstring.Append(BYNAME_COLON + sParamName);

							iOutStart = iOut + 1;
							iParamNumber++;
						}
						else if (sQuery[iOut] == AT_SIGN)
						{
							// An '@name' placeholder keeps its name, and only the '@' becomes ':',
							// so "@key" becomes ":key". It still advances the position counter.
							// When '@' and '?' are mixed, a '?' takes the parameter at its overall
							// position, not at its count among the '?' placeholders.
							sbOutstring.Append(sQuery.Substring(iOutStart, iOut - iOutStart));
							sbOutstring.Append(COLON);

							iOutStart = iOut + 1;
							iParamNumber++;
						}
						else if (sQuery[iOut] == SINGLE_QUOTE)
						{
							bIsQuotationOpened = true;
						}
						iOut++;
					}
				}

				// iOutStart marks the first character not yet copied, so this appends everything
				// after the last placeholder.
				sbOutstring.Append(sQuery.Substring(iOutStart, iQuery - iOutStart));

				return sbOutstring.ToString();
			}

			return sQuery;
		}//ReplaceQueryParameters

		/// <summary>
		/// Truncates to MaxDbIdLength. While an earlier parameter already has the name, a counter
		/// is appended and the base is shortened so the result still fits. With a limit of 30 and a
		/// 32-character name, the result is the 30-character prefix, then 29 characters plus "1",
		/// "2", and so on; at 10 it is the 28-character prefix plus "10".
		/// </summary>
		private static string getValidParamName(string sParamName, List<IParameter> alParams, int iMaxParamIndex)
		{
			// Get the charscount of ID field (max length)
			int iMaxDbIdLength = COracleDatabaseConstants.Instance.MaxDbIdLength;

			string sName = iMaxDbIdLength < sParamName.Length ? sParamName.Substring(0, iMaxDbIdLength) : sParamName;
			int i = 1;

			// While name conflicts try new name 
			while (IndexOfParam(sName, alParams, iMaxParamIndex) != -1)
			{
				string sTemp = i.ToString();

				// Remove the n last characters of condition and append the counter
				sName = iMaxDbIdLength - sTemp.Length < sParamName.Length ?
						sParamName.Substring(0, iMaxDbIdLength - sTemp.Length) :
						sParamName;

				sName += sTemp;
				i++;
			}
			return sName;
		}
		/// <summary>
		/// Searches indexes from 0 up to, but not including, iMaxParamIndex. Returns -1 when
		/// nothing matches or the range is empty.
		/// </summary>
		private static int IndexOfParam(string sParamName, List<IParameter> alParams, int iMaxParamIndex)
		{
			int curIndex = 0;
			int iRetIdx = iMaxParamIndex;
			while (curIndex < iRetIdx)
				if (((COracleParameter)alParams[curIndex]).ParameterName == sParamName)
					iRetIdx = curIndex;
				else
					curIndex++;

			return iRetIdx == iMaxParamIndex ? -1 : iRetIdx;
		}


		#endregion

		#region Connection like methods


		/// <summary>
		/// Gets the DB type for a class type
		/// </summary>
		/// <param name="eType">The class type</param>
		/// <returns>A DB string type</returns>
		public string GetDBType(EDataType eType)
		{
			// Enum values with no entry in the list hold null and are reported as unknown.
			string sDbType = (string)DataTypesNames[Convert.ToInt32(eType)];
			if (sDbType == null)
			{
				throw new ProviderException("DataProvider - Unknown data type.");
			}
			return sDbType;
		}


		/// <summary>
		/// Maps database specific data type to provider common datatype
		/// </summary>
		/// <param name="sDbType">Datatype </param>
		/// <returns>Common datatype to be used in provider layer.</returns>
		public EDataType GetProviderType(string sDbType, object iCharMaxLength, object iNumPrecision, object iNumScale)
		{
			// The native name is normalized, then looked up by position in DataTypesNames. The
			// result is the EDataType whose numeric value equals that position.
			int sProviderType = DataTypesNames.IndexOf(GetDataTypeName(sDbType.ToUpper(), iCharMaxLength, iNumPrecision, iNumScale));

			object oRet = CDAUtil.ObjectToEnum(typeof(EDataType), sProviderType);
			if (oRet != null)
			{
				return (EDataType)oRet;
			}
			throw new ProviderException("DataProvider - Unknown data type.");
		}

		/// <summary>
		/// Gets the data type name used in Oracle database.
		/// </summary>
		/// <param name="sDbType">Native data type name.</param>
		/// <param name="oCharMaxLength">String or char maximum length (-1 if not apply)</param>
		/// <param name="oNumPrecision">Numeric precision</param>
		/// <param name="oNumScale">Numeric scale</param>
		/// <returns>Data type name.</returns>
		private static string GetDataTypeName(string sDbType, object oCharMaxLength, object oNumPrecision, object oNumScale)
		{
			string sReturn;
			if (sDbType == "NUMBER")
			{
				int iPrecision = (oNumPrecision != null && oNumPrecision != System.DBNull.Value) ? Convert.ToInt32(oNumPrecision) : -1;
				int iScale = (oNumScale != null && oNumScale != System.DBNull.Value) ? Convert.ToInt32(oNumScale) : -1;

				// NUMBER without a scale maps to FLOAT (Real). With a scale, "NUMBER(p)" or
				// "NUMBER(p,s)" is built, using 36 when the precision is missing. NUMBER(10,0)
				// gives NUMBER(10), which is Int; NUMBER(18,4) is Decimal; NUMBER(1,0) is Boolean.
				if (iScale == -1)
				{
					sReturn = "FLOAT";
				}
				else if (iScale == 0)
				{
					sReturn = "NUMBER(" + (iPrecision == -1 ? "36" : iPrecision.ToString()) + ")";
				}
				else
				{
					sReturn = "NUMBER(" + (iPrecision == -1 ? "36" : iPrecision.ToString()) + "," + iScale.ToString() + ")";
				}
			}
			else if (sDbType == "CHAR")
			{
				int iCharMaxLength = (oCharMaxLength != null && oCharMaxLength != System.DBNull.Value) ? Convert.ToInt32(oCharMaxLength) : -1;
				// A CHAR(36) column is read as a Guid; any other CHAR length maps to plain CHAR.
				sReturn = (iCharMaxLength == 36 ? "CHAR(36)" : sDbType);
			}
			else if (sDbType == "FLOAT")
			{
				// Change type of binary data to be different than REAL
				int iPrecision = (oNumPrecision != null && oNumPrecision != System.DBNull.Value) ? Convert.ToInt32(oNumPrecision) : -1;
				// FLOAT with precision 63 is read back as REAL (Float); any other precision stays
				// FLOAT (Real).
				sReturn = iPrecision == 63 ? "REAL" : sDbType;
			}
			else
			{
				sReturn = sDbType;
			}

			return sReturn;
		}

		/// <summary>
		/// Receives a value and return a string with a value correct formatted (quotes for string values, 
		/// convertion for Date types, etc) place it in source code without worries about the datatype.
		/// </summary>
		/// <param name="oValue">Value</param>
		/// <returns>A valid source code insertion string</returns>
		public string GetQuotedValue(object oValue)
		{
			if (oValue != System.DBNull.Value && oValue != null)
			{
				switch (oValue.GetType().ToString().Replace("System.", ""))
				{
					case "Char":
					case "String":
						// An empty string is written as DatabaseProperties.EmptyString in quotes,
						// matching parameter binding. Single quotes are doubled, so it's becomes
						// 'it''s'.
						return (System.Convert.ToString(oValue).Length != 0 ? "'" + oValue.ToString().Replace("'", "''") + "'" : "'" + this.DatabaseProperties.EmptyString + "'");

					case "DateTime":
						// Invariant format at second precision; fractions of a second are dropped.
						return "TO_DATE('" + ((System.DateTime)oValue).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo) + "','YYYY-MM-DD HH24:MI:SS')";

					case "Boolean":
						return bool.Parse(oValue.ToString()) ? "1" : "0";

					case "Byte":
					case "Int16":
					case "Int32":
					case "Int64":
					case "Float":
					case "Double":
					case "Decimal":
						return System.Convert.ToString(oValue, System.Globalization.CultureInfo.InvariantCulture);

					case "DBNull":
					case "Empty":
						return "NULL";

					default:
						throw new System.Exception("CVisionDA - Data type not supported, use only primite types.");
				}
			}
			else
			{
				return "NULL";
			}

		}//GetQuotedValue


		/// <summary>
		/// Receives a value and returns the corresponding string to insert for DB. 
		/// In the case of a string, returns the string with quotes and the 
		/// Scape character modification (I.e. O'New York to 'O''New York')
		/// </summary>
		/// <param name="oValue">Value of any type</param>
		/// <returns>A valid source code insertion string</returns>
		public string GetInsertValue(object oValue)
		{

			if (oValue != System.DBNull.Value && oValue != null)
			{
				string s = oValue.ToString();

				switch (oValue.GetType().ToString().Replace("System.", ""))
				{
					case "Char":
					case "String":
						// Unlike GetQuotedValue, this writes an empty string as NULL.
						return s.Length > 0 ? "'" + s.Replace("'", "''") + "'" : "NULL";

					case "DateTime":
						DateTime dt = (DateTime)oValue;
						// DateTime.MinValue stands for "no value" and is written as NULL.
						return dt == DateTime.MinValue ? "NULL" : "TO_DATE('" + ((System.DateTime)oValue).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo) + "','YYYY-MM-DD HH24:MI:SS')";

					case "Boolean":
						return bool.Parse(s) ? "1" : "0";

					case "Byte":
					case "Int16":
					case "Int32":
					case "Int64":
					case "Float":
					case "Double":
					case "Decimal":
						double val = double.Parse(s);
						// Numbers in the range [-1, 0) are written as NULL: -1 and -0.5 become
						// NULL, while 0 and -2 are kept.
						return val < 0 && val >= -1 ? "NULL" : s;

					case "DBNull":
					case "Empty":
						return "NULL";

					default:
						throw new System.Exception("CVisionDA - Data type not supported, use only primite types.");
				}
			}
			else
			{
				return "NULL";
			}

		}//GetInsertValue

		/// <summary>
		///	Returns the string with the escape character located at the beginning of a special character  
		/// </summary>
		/// <param name="sValue">The string to validate</param>
		/// <param name="toEscape">The character to replace</param>
		/// <returns>The escaped string</returns>
		public string GetEscapedStringValue(string sValue, char toEscape)
		{
			if (sValue.Length != 0 && sValue.IndexOf(toEscape.ToString()) != -1)
			{
				// Every occurrence gets a backslash in front, so "50%" with '%' becomes "50\%".
				return sValue.Replace(toEscape.ToString(), @"\" + toEscape);
			}
			else
			{
				return sValue;
			}

		}//GetEscapedStringValue

		public string GetQuotedName(string sName)
		{

			if (this.IsReservedWord(sName))
			{
				// Only reserved words are quoted. They are upper-cased first because quoted Oracle
				// identifiers are case-sensitive, while unquoted ones are stored in upper case.
				return this.DatabaseProperties.QuotedNameOpenChar + sName.ToUpper() + this.DatabaseProperties.QuotedNameCloseChar;
			}
			else
			{
				return sName;
			}

		}//GetQuotedName


		/// <summary>
		/// Determines whether a string is a reserved word for the specific database provider being used.
		/// </summary>
		/// <param name="sName">The word to test.</param>
		/// <returns>Whether is a reserved word or not.</returns>
		public bool IsReservedWord(string sName)
		{

			return ReservedWords.ContainsKey(sName);

		}//IsReservedWord

		/// <summary>
		/// Sets Identity and default columns on schema
		/// </summary>
		/// <param name="ds">The dataset</param>
		/// <param name="sTableName">Table name in the dataset to process.</param>
		private void SetAdditionalSchemaProperties
			(DataSet ds, string sTableName, CConnection<OracleConnection> oCn, OracleTransaction oTrans)
		{
			// A separate, empty provider runs the lookup queries, so this instance's parameter
			// list and cached-connection field are left alone. It is handed the same connection
			// and transaction, so the lookups run in the same session.
			COracleDataProviderBase oProvider = (COracleDataProviderBase)CDatabaseFactory.getDatabaseFactory().createEmptyDataProvider(ProviderType);
			try
			{
				// Keeps the helper's Disconnect from dropping m_oCachedConnection after its first
				// query. Every later lookup then runs on the shared connection instead of opening
				// another.
				oProvider.m_bUseInternalPreCreatedConnection = true;
				oProvider.m_oCachedConnection = new CCachedConnection<OracleConnection, OracleTransaction>(oCn, oTrans);
				oProvider.m_oDatabaseConfiguration = this.DatabaseConfiguration;

				oProvider.SetIdentityColumnsSchema(ds, sTableName);
				oProvider.SetDefaultsToDataColumns(ds, sTableName);
			}
			finally
			{
				// Cleared before Dispose so the helper no longer treats the shared connection as
				// its own. Dispose returns early while InTransaction is true, and with this field
				// set the shared transaction would count.
				oProvider.m_bUseInternalPreCreatedConnection = false;
				oProvider.m_oCachedConnection = null;
				oProvider.Dispose();
			}
		}//SetAdditionalSchemaProperties


		/// <summary>
		/// Sets the default values to dataset columns
		/// </summary>
		/// <param name="oDs">The DataSet to use</param>
		private void SetDefaultsToDataColumns(DataSet oDs, string sTableName)
		{
			#region  Apply some cleaning in order to avoid possible issues not already observed...
			if (m_alParams != null)
			{
				m_alParams.Clear();
			}
			#endregion

			DataTable oTable = oDs.Tables[sTableName];

			if (oTable != null)
			{

				CList<CTableDefaultDataVO> tableDefaults =
					CTablesDefaultsCache.GetTableDefaults(this.DatabaseConfiguration, oTable.TableName);

				foreach (var tableDefaultInfo in tableDefaults)
				{
					DataColumn oCol = oTable.Columns[tableDefaultInfo.ColumnName];
					if (oCol != null)
					{
						// A default the column already has, for example from FillSchema, is kept.
						if (oCol.DefaultValue == null || oCol.DefaultValue == DBNull.Value)
						{
							// Get default value
							object oDefaultValue = DBNull.Value;
							string sDefaultValue = tableDefaultInfo.ColumnDefault;
							// Only numeric columns get a parsed default. For any other type
							// oDefaultValue stays DBNull and nothing is assigned.
							if (sDefaultValue.Length > 0)
							{
								if (oCol.DataType.Equals(typeof(decimal)) ||
									oCol.DataType.Equals(typeof(Int16)) ||
									oCol.DataType.Equals(typeof(Int32)) ||
									oCol.DataType.Equals(typeof(Int64)))
								{
									// Erase recursively the begin and the final parentheses
									sDefaultValue = sDefaultValue.Trim();
									// Strips any number of wrapping parentheses and surrounding
									// spaces. "((5))" gives "5", and " ( -1 ) " gives "-1".
									for (; sDefaultValue[0] == '(' && sDefaultValue[sDefaultValue.Length - 1] == ')';
										sDefaultValue = sDefaultValue.Substring(1, sDefaultValue.Length - 2), sDefaultValue = sDefaultValue.Trim()) ;

									// Check if is NULL (converteble value always till DbNull)
									if (string.Equals(sDefaultValue, "NULL", StringComparison.OrdinalIgnoreCase))
									{
										oDefaultValue = DBNull.Value;
									}
									else
									{
										// Cast string value to data column type using invariant format
										try
										{
											// Parsing is culture-invariant. Text that is not a
											// plain number, such as a function call, leaves the
											// column with no default instead of failing.
											oDefaultValue = Convert.ChangeType(sDefaultValue, oCol.DataType, System.Globalization.NumberFormatInfo.InvariantInfo);
										}
										catch
										{
											oDefaultValue = DBNull.Value;
										}
									}
								}
								// AutoIncrement columns never get a default, so their negative
								// seed keeps producing new keys.
								if (oDefaultValue != null && oDefaultValue != DBNull.Value && !oCol.AutoIncrement)
									oCol.DefaultValue = oDefaultValue;
							}
						}
					}
				}
			}
			else
				throw new ProviderException(string.Format("Table {0} not found in query result", sTableName));
		}//SetDefaultsToDataColumns

		/// <summary>
		/// Saves all the columns state in a temporal cache
		/// </summary>
		/// <param name="dtTable">Table containing columns</param>
		private void SaveOldColumnState(DataTable dtTable)
		{
			if (dtTable != null)
			{
				m_lsColumnsState = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
				foreach (DataColumn dcCol in dtTable.Columns)
				{
					m_lsColumnsState.Add(dcCol.ColumnName, dcCol.ReadOnly);
				}
			}
		}

		/// <summary>
		/// Restores all the columns state from the cache
		/// </summary>
		/// <param name="dt">Table containing columns</param>
		private void RestoreOldColumnState(DataTable dtTable)
		{
			if (dtTable != null)
			{
				if (m_lsColumnsState != null && m_lsColumnsState.Count > 0)
				{
					bool bIsReadOnly;
					foreach (DataColumn dcCol in dtTable.Columns)
					{
						if (m_lsColumnsState.TryGetValue(dcCol.ColumnName, out bIsReadOnly))
							dcCol.ReadOnly = bIsReadOnly;
					}
					m_lsColumnsState = null;
				}

				// Add missing primary key (under coonditions like >50 fields in table)
				if (dtTable.PrimaryKey.Length == 0)
				{
					CList<string> oPkCols = CTablesPrimaryKeysCache.GetTablePrimaryKey(this.DatabaseConfiguration, dtTable.TableName);
					// Only single column primary keys are supported
					if (oPkCols != null && oPkCols.Count == 1 && dtTable.Columns.Contains(oPkCols[0]))
					{
						dtTable.PrimaryKey = new DataColumn[] { dtTable.Columns[oPkCols[0]] };
					}
				}
			}
		}


		/// <summary>
		/// Returns the parameters
		/// </summary>
		/// <returns></returns>
		public List<IParameter> GetParameterCollection()
		{
			// A copy is returned, since the instance list is cleared after every query.
			List<IParameter> alRetArrayList = new List<IParameter>(this.m_alParams);
			return alRetArrayList;
		}

		#endregion

		#region Dispose resources

		private static void SetAdapterConnection(OracleDataAdapter oDA, CConnection<OracleConnection> oCn, OracleTransaction oTrans)
		{
			if (oDA != null)
			{
				// Passing null detaches every command. This is how adapters kept for a later
				// Update are parked between calls.
				OracleConnection oConnection = oCn == null ? null : oCn.Connection;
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

		private static void DisposeCommandBuilder(OracleCommandBuilder oCB)
		{
			// http://support.microsoft.com/default.aspx/kb/314899
			if (oCB != null)
			{
				// Setting DataAdapter to null first removes the builder's RowUpdating handler, so
				// the adapter no longer calls into a disposed builder.
				oCB.DataAdapter = null;
				oCB.Dispose();
			}
		}

		private static void DisposeCommand(OracleCommand oCmd)
		{
			// http://support.microsoft.com/default.aspx/kb/314899
			if (oCmd != null)
			{
				// The connection and transaction references are dropped before Dispose, because
				// both may outlive the command in the thread cache.
				oCmd.Transaction = null;
				oCmd.Connection = null;
				oCmd.Dispose();
			}
		}

		protected static void DisposeDataAdapter(OracleDataAdapter oDA)
		{
			// http://support.microsoft.com/default.aspx/kb/314899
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

		private static void DisposeConnection(CConnection<OracleConnection> oCn)
		{
			if (oCn != null)
			{
				if (OracleNonTransactedConnectionPool.ReturnConnectionToPool(oCn.Connection))
				{
					// The physical connection remains open in the pool
					oCn.Dispose();
					oCn = null;
					return;
				}

				//Close the connection
				if (oCn.Connection.State != ConnectionState.Closed)
				{
					// Close physical connection
					oCn.Connection.Close();
				}

				// Dispose logical connection
				oCn.Connection.Dispose();
				oCn.Dispose();
				oCn = null;
			}
		}

		private static void ConfigureCommand(OracleCommand oCmd)
		{
		}


		#endregion

		#endregion

		#region Exceptions management

		private static void ThrowException(OracleException oradbEx)
		{
			switch (oradbEx.Number)
			{
				case 1: //ORA-00001: unique constraint ...
				case 2291: //ORA-02291: integrity constraint ...
					throw new IntegrityConstraintException(oradbEx.Message, oradbEx);

				case -1011: //ORA-01011
					throw new ClientNotInstalledException(oradbEx.Message, oradbEx);

				case 1017: //ORA-01017
					throw new LogonDeniedException(oradbEx.Message, oradbEx);

				case 12154: //ORA-12154
				case 12514: //ORA-12514
					throw new ConnectIdentifierException(oradbEx.Message, oradbEx);

				case 3135: //ORA-03135
				case 12170: //ORA-12170
				case 12571: //ORA-12571
					throw new LostConnectionException(oradbEx.Message, oradbEx);

				default: //other
					throw new ProviderException(oradbEx.Message, oradbEx);
			}
		}
		#endregion

		#region Security Management

		/// <summary>
		/// Gets a connection string according the provider and the kind of authentication,
		/// and assigns the corresponding values
		/// </summary>
		/// <param name="sServer">server</param>
		/// <param name="eDBAuthType">authentication type</param>
		/// <param name="sUser">user</param>
		/// <param name="sPassword">password</param>
		/// <param name="sDatabase">database</param>
		/// <returns>connection string that specifies a database connection.</returns>
		public string GetConnString(string sServer, EDBAuthenticationType edbAuthType, string sUser, string sPassword, string sDatabase)
		{
			return GetConnString(sServer, edbAuthType, sUser, sPassword, sDatabase, false);
		}

		/// <summary>
		/// Gets a connection string according the provider and the kind of authentication,
		/// and assigns the corresponding values
		/// </summary>
		/// <param name="sServer">server</param>
		/// <param name="eDBAuthType">authentication type</param>
		/// <param name="sUser">user</param>
		/// <param name="sPassword">password</param>
		/// <param name="sDatabase">database</param>
		/// <returns>connection string that specifies a database connection.</returns>
		public string GetConnString(string sServer, EDBAuthenticationType edbAuthType, string sUser, string sPassword, string sDatabase, bool bEnableSysDba)
		{
			// Both forms carry Unicode=True, which GetConnectionStringAdapted removes; SYSDBA is
			// added only on request.
			if (!bEnableSysDba)
				return string.Format("Data Source={0};User ID={1};Password={2};Unicode=True;", sServer, sUser, sPassword);
			else
				return string.Format("Data Source={0};User ID={1};Password={2};Unicode=True;DBA Privilege=SYSDBA;", sServer, sUser, sPassword);
		}

		/// <summary>
		/// Gets a valid string from an expression.
		/// </summary>
		/// <param name="sDefaultExpression">Expresion</param>
		/// <returns>string value of an expression</returns>
		public string GetDefaultStringFromExpression(string sDefaultExpression)
		{
			if (sDefaultExpression.StartsWith("TO_DATE("))
			{
				int iStartDateFormat = sDefaultExpression.IndexOf("'", 0);
				int iEndDateFormat = sDefaultExpression.IndexOf("'", (iStartDateFormat + 1));
				sDefaultExpression = sDefaultExpression.Substring(iStartDateFormat, (iEndDateFormat - iStartDateFormat));
			}
			return sDefaultExpression;
		}

		#endregion

		#region Database information functions
		private static int GetProductVersion(CConfiguration databaseConfiguration)
		{
			// Takes the text before the first dot of the first matching component version, so
			// "11.2.0.1.0" gives 11.
			const string query = @"select to_number(SUBSTR(ver, 1, instr(ver, '.') - 1)) ProductVersion from (select version ver from PRODUCT_COMPONENT_VERSION where PRODUCT like 'Oracle%' and rownum <= 1) a";

			// The query runs through a provider created by the factory from the configuration, not
			// through this instance.
			var dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(databaseConfiguration);

			return Convert.ToInt32(dataProvider.RunQueryScalar(query));
		}

		/// <summary>
		/// Checks if the db authenticate user is in any role in the specified DataBase
		/// </summary>
		/// <param name="sDBName">DataBase name.</param>
		/// <param name="sUser">User name.</param>
		/// <param name="sDatabaseRole">Database role.</param>
		public bool UserInDatabaseRole(string sDBName, string sUser, string sDatabaseRole)
		{
			return true;
		}

		//***********************************
		/// <summary>
		/// Checks if the db authenticate user is in any role in the specified DataBase
		/// </summary>
		/// <param name="sUser">User name.</param>
		/// <param name="sServerRole">Server role.</param>
		public bool UserInServerRole(string sUser, string sServerRole)
		{
			return true;
		}//UserInServerRole

		public bool IsDbVersionSupported(out string sOutMessage)
		{
			return this.IsDbVersionSupported(null, out sOutMessage);
		}

		public bool IsDbVersionSupported(string sColumnsFilter, out string sOutMessage)
		{
			sOutMessage = string.Empty;

			return true;
		}

		public bool IsServerDbVersionSupport(out CServerDatabaseInformation serverDatabaseInformation, out string sOutMessage)
		{
			sOutMessage = string.Empty;
			bool bOk = true;

			// Stays "not supported" unless the query below returns a row.
			serverDatabaseInformation = new CServerDatabaseInformation(EServerVersion.Not_Prirenor_Supported, EServerLevel.Not_Prirenor_Supported, EServerEdition.Not_Prirenor_Supported);

			//Obtain information about the oracle instance
			string sSql = "select b.version exactlyversion, substr(b.version, 1, b.i1 - 1) version , " +
				" substr(b.version, b.i1 + 1, b.i2 - b.i1 - 1) release " +
				"from ( " +
				" SELECT a.version, instr(a.version, '.', 1, 1) i1, instr(a.version, '.', 1, 2) i2 " +
				" FROM PRODUCT_COMPONENT_VERSION a " +
				" where upper(a.product) like 'ORACLE%' " +
				") b";

			DataSet ds = null;

			try
			{
				ds = this.RunQuery(sSql, "Product");

			}
			catch (Exception e)
			{
				ds = null;
				bOk = false;
				sOutMessage = "Could not obtain properties of Oracle instance. " + e.Message;
			}

			if (ds != null && ds.Tables["Product"].Rows.Count > 0)
			{
				DataTable dt = ds.Tables[0];

				// "11.2.0.1.0" gives version 11 and release 2, that is Oracle_11 with Release2.
				int majorVersion = Convert.ToInt32(dt.Rows[0]["version"]);
				int release = Convert.ToInt32(dt.Rows[0]["release"]);

				serverDatabaseInformation = GetServerInformation(majorVersion, release);

				// Only the major version decides support, so a release other than 1 or 2 still
				// passes when the version is 9, 10 or 11. Major versions above 11 are rejected
				// here, while ProviderSubType treats them as Oracle_11.
				bOk = IsServerInformationSupportedForPrireNor(serverDatabaseInformation, out sOutMessage);
			}

			return bOk;
		}

		private static bool IsServerInformationSupportedForPrireNor(CServerDatabaseInformation serverDatabaseInformation, out string message)
		{
			message = string.Empty;

			// Any EServerVersion value not listed here throws ArgumentOutOfRangeException.
			switch (serverDatabaseInformation.ServerVersion)
			{
				//Not Supported Version
				case EServerVersion.Not_Prirenor_Supported:
				case EServerVersion.Oracle_7:
				case EServerVersion.Oracle_8:
					return false;

				case EServerVersion.Oracle_9:
				case EServerVersion.Oracle_10:
				case EServerVersion.Oracle_11:
					return true;

				default:
					throw new ArgumentOutOfRangeException();
			}

		}

		private static CServerDatabaseInformation GetServerInformation(int majorVersion, int release)
		{
			Version productVersion = new Version(majorVersion, release);

			EServerVersion serverVersion = EServerVersion.Not_Prirenor_Supported;
			EServerLevel serverLevel = EServerLevel.Not_Prirenor_Supported;

			switch (productVersion.Major)
			{
				case 7:
					serverVersion = EServerVersion.Oracle_7;
					break;
				case 8:
					serverVersion = EServerVersion.Oracle_8;
					break;
				case 9:
					serverVersion = EServerVersion.Oracle_9;
					break;
				case 10:
					serverVersion = EServerVersion.Oracle_10;
					break;
				case 11:
					serverVersion = EServerVersion.Oracle_11;
					break;
				default:
					serverVersion = EServerVersion.Not_Prirenor_Supported;
					break;
			}

			switch (release)
			{
				case 1:
					serverLevel = EServerLevel.Release1;
					break;
				case 2:
					serverLevel = EServerLevel.Release2;
					break;
				default:
					serverLevel = EServerLevel.Not_Prirenor_Supported;
					break;
			}

			return new CServerDatabaseInformation(serverVersion, serverLevel, EServerEdition.Not_Prirenor_Supported);
		}

		#endregion

		public void ClearADONetPool(bool bClearAllPools)
		{
			if (bClearAllPools)
			{
				string sOpenConnections;
				// Refuses while any thread holds a cached connection; the message lists those
				// connections.
				if (m_oConnectionsCache.ExistsConnectionCachedInAnyThread(out sOpenConnections))
				{
					throw new Exception(string.Format("Cannot clear ADO.net pool:\n{0}", sOpenConnections));
				}
				OracleConnection.ClearAllPools();
			}
			else
			{
				string sOpenConnections;
				if (m_oConnectionsCache.ExistsConnectionCachedInAnyThread(m_oDatabaseConfiguration, out sOpenConnections))
				{
					throw new Exception(string.Format("Cannot clear ADO.net pool:\n{0}", sOpenConnections));
				}

				CConnection<OracleConnection> oConnection = null;
				try
				{
					// A connection is opened here only to identify which pool to clear.
					oConnection = this.Connect(ref this.m_oCachedConnection);

					OracleConnection.ClearPool(oConnection.Connection);
				}
				catch (Exception e)
				{
					throw new ProviderException(e.Message, e);
				}
				finally
				{
					this.Disconnect(oConnection);
					oConnection = null;
				}
			}//if
		}

		public bool RunInsertOrUpdateConcurrentSafe(string sTableName, string sUniqueWhereForExistsRowTest,
			string sInsertCommand, string sUpdateCommand)
		{
			// The table name doubles as the lock name, so all calls for the same table are
			// serialized.
			return this.RunInsertOrUpdateConcurrentSafe(sTableName, sUniqueWhereForExistsRowTest, sInsertCommand, sUpdateCommand, sTableName);
		}

		public bool RunInsertOrUpdateConcurrentSafe(string sTableName, string sUniqueWhereForExistsRowTest,
			string sInsertCommand, string sUpdateCommand, string sLockName)
		{
			// The block takes a named lock and counts the rows matching
			// sUniqueWhereForExistsRowTest. It runs the insert when there are none and the update
			// when there is exactly one; more than one raises application error -20734. The lock
			// is released on both the normal and the exception path.
			string sCommand = string.Join(" \n", new string[]
				{
					"declare",
					"   iCount integer;",
					"   iNewRow number(1);",
					"   ",
					// Using concepts from anonymous proc BAVW_CDD_RIUP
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
					"         iNewRow := 1;",
					"      elsif (iCount = 1) then",
					"         <sUpdateCommand>;",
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
					"end;",
				});

			// Replace main command parameters
			sCommand = sCommand.Replace("<sTableName>", sTableName);
			// Because an output parameter is added before execution, "@bIsNewRow_RIUPar" becomes
			// ":bIsNewRow_RIUPar". Any other '@' outside quotes in the pieces inserted here is
			// rewritten the same way.
			sCommand = sCommand.Replace("<sUniqueWhereForExistsRowTest>", sUniqueWhereForExistsRowTest);
			sCommand = sCommand.Replace("<sInsertCommand>", sInsertCommand);
			sCommand = sCommand.Replace("<sUpdateCommand>", sUpdateCommand);
			// The lock name is upper-cased and its quotes doubled, because it is placed inside a
			// PL/SQL string literal.
			sCommand = sCommand.Replace("<sLockName>", sLockName.ToUpper().Replace("'", "''"));

			// Assign out parameter
			this.AddParameter("bIsNewRow_RIUPar", EDataType.Int, 4, 0, EParamDirection.Output);

			// Execute command
			this.ExecuteQuery(sCommand, true);

			// Get result
			object oResult = this.ldOutParams["bIsNewRow_RIUPar"];
			if (UtilCommons.IsNull(oResult))
				throw new ApplicationException("Invalid IsNewRow output parameter value");

			int iIsNewRow = Convert.ToInt32(oResult);
			// 1 means a row was inserted; 0 means an existing row was updated.
			return (iIsNewRow == 1);
		}

		#region IDataProvider methods

		/// <summary>
		/// Replaces the actual provider configuration by a new one using the same provider
		/// </summary>
		public CConfiguration GetSpecialDBConfiguration(CConfiguration oDBCong, int iSpecialDbConfId, string sSpecialDbConfName)
		{
			return GetSpecialDBConfigurationInternal(oDBCong, iSpecialDbConfId, sSpecialDbConfName);
		}
		private static CConfiguration GetSpecialDBConfigurationInternal(CConfiguration oDBCong, int iSpecialDbConfId, string sSpecialDbConfName)
		{
			OracleConnectionStringBuilder oBuilder = new OracleConnectionStringBuilder();
			oBuilder.ConnectionString = oDBCong.ConnectionString;

			// Adding the id to the timeout makes the connection string differ for each special
			// configuration, which gives each one its own pool. Timeout 15 with id 3 gives 18.
			oBuilder.ConnectionTimeout = oBuilder.ConnectionTimeout + iSpecialDbConfId;

			CConfiguration oReturn = new CConfiguration(oDBCong.ProviderType, oBuilder.ConnectionString);
			return oReturn;
		}

		#endregion

		#region Message management
		/// <summary>
		/// Clears all messages 
		/// </summary>
		public void ClearMessageInfo()
		{
			this.m_oArrayMessage = null;
		}

		/// <summary>
		/// Boolean value that indicates if it is activated the message collection
		/// </summary>
		public bool EnabledMessageInfo
		{
			set
			{
				CDAUtil.EnsureNotInAppWeb();
				this.m_bEnabledMessageInfo = value;
			}
			get
			{
				return this.m_bEnabledMessageInfo;
			}
		}
		#endregion

		#region Database Settings

		/// <summary>
		/// Unicode support enabled / disabled
		/// </summary>
		public bool UnicodeSupportEnabled
		{
			get
			{
				return CConfiguration.UnicodeSupportEnabled;
			}
		}

		/// <summary>
		/// Disables any special provider functionality, normally database optimizations.
		/// </summary>
		public bool DisablePropertiesForDeployment
		{
			get
			{
				return this.m_bDisableForDeployment;
			}
			set
			{
				this.m_bDisableForDeployment = value;
			}
		}

		#endregion

		#region Private utility methods

		private void oCn_InfoMessage(object sender, OracleInfoMessageEventArgs e)
		{
			oCn_InfoMessage(e.Message);
		}

		/// <summary>
		/// Text messages that are sent by server during an operation on the database server
		/// </summary>
		/// <param name="sMessage">An info message</param>
		private void oCn_InfoMessage(string sMessage)
		{
			if (this.m_oArrayMessage == null)
			{
				m_oArrayMessage = new List<string>();
			}
			this.m_oArrayMessage.Add(sMessage);
		}//oCn_InfoMessage

		/// <summary>
		/// Gets collection of messages
		/// </summary>
		public List<string> MessageInfoCollection
		{
			get
			{
				if (this.m_oArrayMessage == null)
				{
					return null;	// No messages were collected or they were cleared
				}
				else
				{
					// A copy is returned, so messages collected later do not show up in a list
					// already handed out.
					return new List<string>(this.m_oArrayMessage);
				}
			}
		}

		#endregion

		#endregion

		#endregion

		/// <summary>
		/// This method must be overridden to change the base fill method of the odp.
		/// </summary>
		protected abstract void Fill(DataSet oDs, OracleCommand oCmd, string sTableName);
	}//COracleDataProviderBase

}//Vision.DA

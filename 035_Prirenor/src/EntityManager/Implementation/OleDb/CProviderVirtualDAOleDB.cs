/*
 * Holds one OLE DB connection and an optional transaction, which the entity and replication DA
 * classes share through GetCommand. Init stores the connection metadata, and OpenConnection builds
 * a connection string from its Provider, Server, Username and Password entries, plus Database for
 * SQLOLEDB. BeginTransaction opens the connection lazily and starts at most one transaction;
 * Commit and Rollback finish it and always close the connection afterwards. RunEntityInstanceQuery
 * enforces a single-row rule and encodes the no-row and duplicate cases as inner exceptions that
 * callers inspect. AddInstanceWhereClause builds the positional key filter used by reads, updates
 * and deletes.
 */
using Prirenor.Settings;
using Prirenor.UtilCommon;
using PrireNor.EntityManager.Interfaces;
using PrireNor.EntityManager.Interfaces.CustomSource;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.OleDb;
using System.Text;

namespace PrireNor.EntityManager.Implementation.OleDb

{

	/// <summary>
	/// Provider of database access for entity instannces DAs, oledb based.
	/// </summary>
    public class CProviderVirtualDAOleDB : IProviderVirtualDA, IDisposable, ICustomProviderDA
    {

		#region Attributes

		/// <summary>
		/// Disposed object flag
		/// </summary>
		protected bool m_bDisposed;

		/// <summary>
		/// Oledb connection
		/// </summary>
		protected OleDbConnection m_oledbConn;

		/// <summary>
		/// Transaction
		/// </summary>
		protected OleDbTransaction m_oledbTrans;

		/// <summary>
		/// Reference to external provider
		/// </summary>
		protected HybridDictionary m_htMetadata;

		/// <summary>
		/// Table name used when dataset is builded
		/// </summary>
		protected const string InstancesTableName = "ENTITYINSTANCES";


		#endregion

		#region Properties

		/// <summary>
		/// This flag indicates if transaction has been enabled.
		/// </summary>
        protected bool TransactionEnabled
        {
            get
            {
                // The setting and its parsing are the same as in the DA classes. A missing or
                // empty value means transactions are on, 1 means on, other integers mean off, and
                // non-numeric text throws.
                string value = CSettingsFactory.Settings["CEntityDAOleDbTransactionEnabled"];

                if (UtilCommons.IsEmpty(value))
                    return true;

                return int.Parse(value) == 1;
            }
        }

        /// <summary>
        /// Get Database Provider
        /// </summary>
        public string GetOleDbProvider
        {
            get
            {
                // Throws NullReferenceException if Init has not run or the metadata has no
                // Provider entry. Callers compare the result by exact string with "SQLOLEDB" and
                // "MSDAORA".
                return m_htMetadata["Provider"].ToString();
            }
        }

        #endregion

        #region Fields


        /// <summary>
        /// Comparer with ignore character
        /// </summary>
        protected readonly IComparer keyComparer = new CaseInsensitiveComparer();
        #endregion

        #region Constructor method

        /// <summary>
        /// Constructor
        /// </summary>
        public CProviderVirtualDAOleDB()
        {
            m_bDisposed = false;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes entity DAO object. Releases conection with the database
        /// </summary>
        public void Dispose()
		{
			// Dispose object if necessary
			if(!m_bDisposed)
			{
				

				// Sets disposed flag
				m_bDisposed = true;
			}
		}
	
		#endregion
	
		#region IProviderVirtualDA Members
		/// <summary>
		/// Initializes the component passing the provider as htMetadata
		/// </summary>
		/// <param name="htMetadata">Object that represents the provider</param>
		public void Init(HybridDictionary htMetadata)
		{
			// The dictionary is kept by reference, so changes the caller makes to it later are
			// seen by the next OpenConnection.
			m_htMetadata = htMetadata;
		}

		/// <summary>
		/// Opens a database connection
		/// </summary>
        public void OpenConnection()
        {
            // An existing connection is reused as it is, so changed metadata takes effect only
            // after CloseConnection.
            if (this.m_oledbConn != null)
                return;


            // Database is not among the required entries, even though the SQLOLEDB branch reads
            // it.
            if (!m_htMetadata.Contains("Provider") ||
                !m_htMetadata.Contains("Server") ||
                !m_htMetadata.Contains("Username") ||
                !m_htMetadata.Contains("Password"))
            {
                throw new CustomVirtualizationException("Incomplete metadata: connection parameters missing");
            }

            //Load password
            string sPassword = m_htMetadata["Password"].ToString();
            // A stored password may be encrypted. It is decrypted only when CAppSettings
            // recognizes it as encrypted; otherwise it is used as given.
            if (CAppSettings.IsEncrypted(sPassword))
                sPassword = CAppSettings.DecryptString(sPassword);

            //Build connection string
            string sConnectionString;

            switch (m_htMetadata["Provider"].ToString())
            {
                case "SQLOLEDB":
                    // This branch reads Database. A missing entry yields null from the
                    // HybridDictionary indexer, and ToString on it throws NullReferenceException.
                    sConnectionString = string.Format(@"Provider={0};Data Source={1};Initial Catalog={2};User ID={3};Password={4}",
                        m_htMetadata["Provider"].ToString(),
                        m_htMetadata["Server"].ToString(),
                        m_htMetadata["Database"].ToString(),
                        m_htMetadata["Username"].ToString(),
                        sPassword);
                    break;

                case "MSDAORA":
                    // MSDAORA metadata is mapped to the OraOLEDB.Oracle.1 provider in the
                    // connection string. GetOleDbProvider still reports MSDAORA, so the entity
                    // DA's Oracle-specific SQL follows that name.
                    sConnectionString = string.Format(@"Provider={0};Password={1};Persist Security Info=True;User ID={2};Data Source={3};",
                        "OraOLEDB.Oracle.1",
                        sPassword,
                        m_htMetadata["Username"].ToString(),
                        m_htMetadata["Server"].ToString());
                    break;

                // An explicit OraOLEDB.Oracle.1 entry connects the same way. However, the entity
                // DA's row-limit and identity branches match neither this name nor any other but
                // SQLOLEDB and MSDAORA, so row limits are skipped and auto keys throw.
                case "OraOLEDB.Oracle.1":
                    sConnectionString = string.Format(@"Provider={0};Password={1};Persist Security Info=True;User ID={2};Data Source={3};",
                        m_htMetadata["Provider"].ToString(),
                        sPassword,
                        m_htMetadata["Username"].ToString(),
                        m_htMetadata["Server"].ToString());
                    break;

                default:
                    // An unknown provider throws before any connection object is created.
                    throw new CustomVirtualizationException("Unknown data provider");
            }

            //open the connection
            m_oledbConn = new OleDbConnection(sConnectionString);
            m_oledbConn.Open();
        }

		/// <summary>
		/// Closes the database connection if connection is opened
		/// </summary>
		public void CloseConnection()
		{
			//close connection (if it exists)
			if(m_oledbConn != null && m_oledbConn.State != ConnectionState.Closed){
				// Close and Dispose run only for a connection that is not already closed.
				m_oledbConn.Close(); 
                m_oledbConn.Dispose();
            }

            //release references
			this.m_oledbTrans = null;
			// Both references are cleared unconditionally, so the next OpenConnection or
			// BeginTransaction builds a fresh connection and transaction.
			this.m_oledbConn = null;
		}

		/// <summary>
		/// Creates Command with transaction information
		/// </summary>
		/// <returns>OleDbCommand object</returns>
		public OleDbCommand GetCommand()
		{
            OleDbCommand cmd = new OleDbCommand();

            // Every command shares the provider's connection and its current transaction, or none
            // if no transaction was started. OleDbCommand must carry the pending transaction when
            // its connection has one, which is why all DA commands are created here.
            cmd.Connection = this.m_oledbConn;
            cmd.Transaction = this.m_oledbTrans;
            cmd.CommandType = CommandType.Text;

            cmd.Parameters.Clear();
            return cmd;
		}

		/// <summary>
		/// Starts a transaction
		/// </summary>
		public void BeginTransaction()
		{

            // When transactions are enabled, repeated calls reuse the open connection and the
            // existing transaction. Several DA objects joined to this provider therefore commit or
            // roll back as one unit.
            if (TransactionEnabled)
            {

                if (this.m_oledbConn == null)
                    this.OpenConnection();

                if (this.m_oledbTrans == null)
                {
                    //initialize transaction if it was not initialized by another entityDAO
                    this.m_oledbTrans = this.m_oledbConn.BeginTransaction();
                }
            }
            else
            {
                // When transactions are disabled, only the connection is opened, and each command
                // takes effect on its own.
                OpenConnection();
            }
		}

		/// <summary>
		/// Commits a transaction
		/// </summary>
		public void Commit()
		{
            // Commit with no open connection does nothing.
            if (TransactionEnabled)
            {

                if (this.m_oledbConn == null)
                    return;

                try
                {
                    if (this.m_oledbTrans != null)
                        this.m_oledbTrans.Commit();
                }
                finally
                {
                    // The connection is closed even when Commit throws, which also drops the
                    // transaction reference.
                    this.CloseConnection();
                }
            }
            else
            {
                CloseConnection();
            }

		}

		/// <summary>
		/// Rolls back a transaction
		/// </summary>
		public void Rollback()
		{
            // Rollback with no open connection does nothing.
            if (TransactionEnabled)
            {
                if (this.m_oledbConn == null)
                    return;

                try
                {
                    if (this.m_oledbTrans != null)
                        this.m_oledbTrans.Rollback();
                }
                finally
                {
                    // As in Commit, the connection is closed in finally, so a failed rollback
                    // still discards the connection and the transaction.
                    this.CloseConnection();
                }
            }
            else
            {
                CloseConnection();
            }
		}

		/// <summary>
		/// Runs a query to extract an instance for the given entity and key
		/// </summary>
		/// <param name="sQuery">Built query, the query must contain only one table and one instance</param>
		/// <param name="sEntSource">Entity source to build exceptions</param>
		/// <param name="oKeyValue">Key value to build exceptions</param>
		/// <returns>A non empty datatable, the query returned on instance</returns>
        public DataTable RunEntityInstanceQuery(OleDbCommand m_oledbCmd, string sQuery, string sEntSource, object oKeyValue)
        {
            OleDbDataAdapter oledbAdapter = null;
            DataSet dsDataTable = null;

            try
            {

                //Set query on command
                m_oledbCmd.CommandText = sQuery;

                //Create data adapter
                oledbAdapter = new OleDbDataAdapter(m_oledbCmd);

                //Create data set
                dsDataTable = new DataSet();

                // If the command's connection is closed, Fill opens it and closes it again
                // afterwards; normally the shared connection is already open here.
                oledbAdapter.Fill(dsDataTable);

                //Returns the dataTable from the dataset and clears the dataset
                DataTable dt = dsDataTable.Tables[0];
                //Remove table form data set for next iteration
                dsDataTable.Tables.Remove(dt.TableName);

                // The table is removed from the dataset first, so it outlives the dataset's
                // disposal in finally. More than one row throws with an inner
                // ArgumentOutOfRangeException whose ActualValue is the row count, which
                // ExistsEntityInstance returns. Zero rows throws with an inner
                // ArgumentNullException, which callers read as not found.
                if (dt.Rows.Count > 1) //duplicates on KeyID
                    throw new CustomVirtualizationException("CEntity (table " + sEntSource + " Key " + oKeyValue + ") - Error in Entity data: Key duplicated.", new ArgumentOutOfRangeException("", dt.Rows.Count, ""));
                else if (dt.Rows.Count == 0)
                    throw new CustomVirtualizationException("CEntity (table " + sEntSource + " Key " + oKeyValue + ") - Entity data not found.", new ArgumentNullException());
                else //return created datatable
                {
                    return dt;
                }
            }
            catch (CustomVirtualizationException)
            {
                // The class's own exceptions are rethrown unchanged so their inner marker
                // exceptions survive.
                throw;
            }
            catch (Exception e)
            {
                // Any other failure, such as a database error, is wrapped with the original
                // exception as its inner exception and its message in the text.
                throw new CustomVirtualizationException("CEntity (" + e.Message + ")", e);
            }
            finally
            {
                if (oledbAdapter != null)
                    oledbAdapter.Dispose();

                if (dsDataTable != null)
                    dsDataTable.Dispose();
            }
        }

        /// <summary>
        /// Add key columns filter clause to a sql statement
        /// </summary>
        /// <param name="m_oledbCmd">Oledb command object </param>
        /// <param name="sbSQL">Sql statment object to build</param>
        /// <param name="arrsKeyColumns">Key columns names</param>
        /// <param name="arroKeyValues">Key values</param>
        /// <returns>Key values</returns>
        public string[] AddInstanceWhereClause(OleDbCommand m_oledbCmd, StringBuilder sbSQL, string[] arrsKeyColumns, object[] arroKeyValues)
        {
            // The returned strings are used only in exception messages. The array is sized by
            // arroKeyValues but filled by key-column index, so both arrays must have the same
            // length.
            string[] arrParamValue = new string[arroKeyValues.Length];
            for (int i = 0; i < arrsKeyColumns.Length; i++)
            {
                // For example, keys {"A","B"} append "A= ? AND B= ? AND " and add InstanceParam0
                // and InstanceParam1 in the same order as the markers.
                sbSQL.Append(arrsKeyColumns[i]);
                sbSQL.Append("= ? AND ");

                m_oledbCmd.Parameters.AddWithValue("InstanceParam" + i, arroKeyValues[i]);
                // A null key value throws NullReferenceException here.
                arrParamValue[i] = arroKeyValues[i].ToString();
            }

            // Removes " AND" from the end, leaving "A= ? AND B= ? ". With no key columns the
            // removal would cut into the text before it instead, so at least one key is required.
            sbSQL.Remove(sbSQL.Length - 5, 4);

            return arrParamValue;
        }
        #endregion

        #region ICustomProviderDA Members

        /// <summary>
        /// Initializes the component passing the provider as metada
        /// </summary>
        /// <param name="metadata">Metadata with the provider</param>
        public void Init(Dictionary<string, string> metadata)
        {

            // The entries are copied into a HybridDictionary, the form the rest of the class
            // reads. Key lookups stay case-sensitive.
            HybridDictionary htMetadata = new HybridDictionary();

            foreach (var item in metadata)
            {
                htMetadata.Add(item.Key, item.Value);
            }

            // Delegates to the other Init, which replaces any previous metadata. A connection that
            // is already open is not affected.
            this.Init(htMetadata);
        }

        #endregion
    }
}

/*
 * Builds and runs SELECT queries against an Oracle source for replication, using the provider
 * passed to Init. Init must therefore be called before GetEntity, because m_objProvider is
 * assigned nowhere else. The interface form of GetEntity forwards to the public overload with its
 * default timeout. That overload builds the SQL from the column list, the source and the optional
 * filter, and fills the rows into a DataSet table named ENTITYINSTANCES through the provider's
 * FillService.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using PrireNor.EntityManager.Interfaces;
using PrireNor.EntityManager.Interfaces.CustomSource;
using Oracle.DataAccess.Client;
using System.Text;

namespace PrireNor.EntityManager.Implementation.Ora
{
	/// <summary>
	/// Replication Data Access implementation for Oracle data base provider
	/// </summary>
	public class CReplicationEntityDAOracle : IReplicationEntDA, IDisposable, ICustomReplicationDA
	{
		/// <summary>
		/// Indicates if the object has been released from memory
		/// </summary>
		protected bool m_bDisposed;

		/// <summary>
		/// Hashtable with Entity Definition and rules
		/// </summary>
		protected HybridDictionary m_htMetadata;

		/// <summary>
		/// Every fill from this class goes into a DataSet table with this name.
		/// </summary>
		protected const string InstancesTableName = "ENTITYINSTANCES";

		/// <summary>
		/// Provider reference
		/// </summary>
		protected CProviderVirtualDAOracle m_objProvider;

		protected readonly System.Collections.IComparer keyComparer = new System.Collections.CaseInsensitiveComparer();

        /// <summary>
		/// This property specifies if transactions mode is enabled or not 
		/// </summary>
		protected bool TransactionEnabled
		{
			// The setting is read on every access. A missing or empty value means enabled, and any
			// other value enables transactions only when it parses to 1, so a non-numeric value
			// makes int.Parse throw.
			get
			{
				// Get general setting
				var transEnabled = Prirenor.Settings.CSettingsFactory.Settings["CEntityDAOleDbTransactionEnabled"];

				// Settings not specified
				return Prirenor.UtilCommon.UtilCommons.IsEmpty(transEnabled) ? true : int.Parse(transEnabled) == 1;
			}
		}

        /// <summary>
		/// Constructor
		/// </summary>
		public CReplicationEntityDAOracle()
		{
			m_bDisposed = false;
		}

		/// <summary>
		/// Disposes this object from memory
		/// </summary>
		public void Dispose()
		{
			// Object has already been released
			if (!m_bDisposed)
			{
				// Set disposed object
				m_bDisposed = true;
			}
		}

	    /// <summary>
	    /// Initializes the necessary components of Entity Data Access for provider
	    /// </summary>
	    /// <param name="objProvider">Provider reference</param>
	    /// <param name="htMetadata">Entity metadata</param>
	    public void Init(IProviderVirtualDA objProvider, HybridDictionary htMetadata)
		{
            // The cast throws InvalidCastException when the provider is not a
            // CProviderVirtualDAOracle.
            m_objProvider = (CProviderVirtualDAOracle)objProvider;
			m_htMetadata = htMetadata;
		}

        /// <summary>
        /// Initializes the necessary components of Entity Data Access for provider
        /// </summary>
        /// <param name="provider">Provider reference</param>		
        public void Init(Interfaces.CustomSource.ICustomProviderDA provider)
		{
			// This overload sets only the provider, so m_htMetadata keeps whatever value it had
			// before.
			m_objProvider = (CProviderVirtualDAOracle)provider;
		}

	    /// <summary>
	    /// Executes a command that returns an empty result with columns specified
	    /// </summary>
	    /// <param name="sEntSource">Table name to get result</param>
	    /// <param name="arrsColList">List of columns to get</param>
	    /// <param name="optionalSourceFilter">Optional source filter for result</param>
	    /// <param name="commandTimeout">Optional timeout for query</param>
	    /// <returns></returns>
        DataSet ICustomReplicationDA.GetEntity(string sEntSource, string[] arrsColList, string optionalSourceFilter)
        {
            // No timeout is passed, so the default of 30 seconds applies.
            return GetEntity(sEntSource, arrsColList, optionalSourceFilter);
        }

        public DataSet GetEntity(string sEntSource, string[] arrsColList, string optionalSourceFilter, int commandTimeout = 30)
		{
			OracleCommand command = null;
			DataSet result = null;
			try
			{
				#region Form SQL Command
				System.Text.StringBuilder sqlStatement = new System.Text.StringBuilder();

				sqlStatement.Append(" SELECT ");
				// Column names, the source and the filter are joined into the SQL text as given.
				// For example, {"ID","NAME"} with source T gives " SELECT ID,NAME FROM T".
				sqlStatement.Append(String.Join(",", arrsColList));
				sqlStatement.Append(" FROM ");
				sqlStatement.Append(sEntSource);

				if(!String.IsNullOrEmpty(optionalSourceFilter))
				{
					// The filter is added as raw SQL text after WHERE, not as a bound parameter,
					// so it must already be valid Oracle syntax.
					sqlStatement.Append(" WHERE ");
                    sqlStatement.Append(optionalSourceFilter);
				}
				#endregion Form

				// Reset timeout in transaction to use execution timeout
                command = m_objProvider.GetCommand();
				// CommandTimeout is in seconds and replaces any timeout already set on the command
				// that GetCommand returns.
				command.CommandTimeout = commandTimeout;
				command.CommandText = sqlStatement.ToString();
				result = new DataSet();
				m_objProvider.FillService.Fill(result, command, InstancesTableName);

				return result;
			}
			finally
			{
				if(result != null)
					result.Dispose();
				if(command != null)
				{
					command.Dispose();
					command = null;
				}
			}
		}
	}
}

/*
 * Reads whole result sets from a table for replication, with an optional filter, through the
 * shared CProviderVirtualDAOleDB. One of the two Init overloads must supply the provider first.
 * GetEntity then takes a command bound to the provider's connection and transaction, fills a
 * dataset table named ENTITYINSTANCES and returns it. Unlike the entity DA reads, there is no
 * ORDER BY, no row limit and no single-row check.
 */
using Prirenor.Settings;
using Prirenor.UtilCommon;
using PrireNor.EntityManager.Interfaces;
using PrireNor.EntityManager.Interfaces.CustomSource;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Data.OleDb;
using System.Text;

namespace PrireNor.EntityManager.Implementation.OleDb
{

	/// <summary>
	/// Entity instances DA component, oledb-based.
	/// </summary>
	public class CReplicationEntityDAOleDB : IReplicationEntDA, IDisposable, ICustomReplicationDA 
	{
		#region Attributes

		/// <summary>
		/// Disposed object flag
		/// </summary>
		protected bool m_bDisposed;


		/// <summary>
		/// Reference to external provider
		/// </summary>
		protected HybridDictionary m_htMetadata;

		/// <summary>
		/// Comparer with ignore character
		/// </summary>
		protected readonly IComparer keyComparer = new CaseInsensitiveComparer();

		/// <summary>
		/// Table name used when dataset is builded
		/// </summary>
		protected const string InstancesTableName = "ENTITYINSTANCES";
		
		
		
		/// <summary>
		/// Provider of database access
		/// </summary>
		protected CProviderVirtualDAOleDB m_objProvider;
		
		
		#endregion
		#region Properties

		/// <summary>
		/// This flag indicates if transaction has been enabled.
		/// </summary>
        protected bool TransactionEnabled
        {
            get
            {
                // The setting and its parsing are the same as in the entity and provider classes.
                // A missing or empty value means enabled, and non-numeric text throws.
                string value = CSettingsFactory.Settings["CEntityDAOleDbTransactionEnabled"];

                if (UtilCommons.IsEmpty(value))
                    return true;

                return int.Parse(value) == 1;
            }
        }
		
		#endregion

        #region Constructor method

		/// <summary>
		/// Constructor
		/// </summary>
		public CReplicationEntityDAOleDB()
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
		
		#region IReplicationEntDA Members

		public void Init(IProviderVirtualDA objProvider, HybridDictionary htMetadata)
		{
			// The cast is direct, so any other provider type throws InvalidCastException. The
			// provider is shared and is not disposed here.
			m_objProvider = (CProviderVirtualDAOleDB) objProvider;
			m_htMetadata = htMetadata;
		}

		/// <summary>
		/// Accepts the custom interface but casts to the concrete OLE DB provider, so other
		/// implementations throw InvalidCastException. This overload leaves m_htMetadata unset.
		/// </summary>
		public void Init(ICustomProviderDA provider)
		{
			m_objProvider = (CProviderVirtualDAOleDB)provider;
		}
		
		/// <summary>
		/// The explicit interface version takes no timeout, so calls made through
		/// ICustomReplicationDA always use the default of 30 seconds.
		/// </summary>
		DataSet ICustomReplicationDA.GetEntity(string sEntSource, string[] arrsColList, string optionalSourceFilter)
		{
		    return GetEntity(sEntSource, arrsColList, optionalSourceFilter);
		}

		public DataSet GetEntity(string sEntSource, string[] arrsColList, string optionalSourceFilter, int commandTimeout=30)
		{
			OleDbCommand oledbCmd=null;
			OleDbDataAdapter oledbAdapter = null;
			DataSet dsInstances = null;
			try
			{
				// Build sql statement
				StringBuilder sbSQL = new StringBuilder();
				sbSQL.Append(" SELECT ");

				//Columns names
				sbSQL.Append(string.Join(",", arrsColList));

				//From table
				sbSQL.Append(" FROM ");
				sbSQL.Append(sEntSource);

				//Optional where clause;
				if (! string.IsNullOrEmpty(optionalSourceFilter)){
                    // The filter is appended as given, so it must be a complete SQL condition. No
                    // parameters are bound, so it cannot contain "?" markers.
                    sbSQL.Append(" WHERE ");
                    sbSQL.Append(optionalSourceFilter);
				}

				//Create command
                oledbCmd = m_objProvider.GetCommand();
                // OleDbCommand reads CommandTimeout in seconds, and a value of 0 means the command
                // waits with no time limit.
                oledbCmd.CommandTimeout = commandTimeout;
				oledbCmd.CommandText = sbSQL.ToString();

				//Create dataadapter
				oledbAdapter = new OleDbDataAdapter(oledbCmd);

				//Create dataset
				dsInstances = new DataSet();

				//fill instances
				oledbAdapter.Fill(dsInstances, InstancesTableName);
				
				return dsInstances;
			}
			finally
			{
				if(dsInstances!=null)
					dsInstances.Dispose();

				if(oledbAdapter!=null)
					oledbAdapter.Dispose();

				// Clean resources
				if (oledbCmd!=null)
				{
					oledbCmd.Dispose();
					oledbCmd = null;
				}
			}

		}

		#endregion
    }
}

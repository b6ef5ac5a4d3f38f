/*
 * Reads rows of an entity source from SQL Server into a DataSet whose table is named by
 * InstancesTableName. One of the two Init overloads must run first, because GetEntity gets its
 * command and connection settings from the stored provider. The SELECT text is built directly from
 * the column list, source name and optional filter that callers pass in. Both the replication
 * interface and the custom-source interface reach the same GetEntity method.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using PrireNor.EntityManager.Interfaces;
using PrireNor.EntityManager.Interfaces.CustomSource;
using Prirenor.UtilCommon;
using Prirenor.Settings;

namespace PrireNor.EntityManager.Implementation.SqlServer
{
    public class CReplicationEntityDASqlServer : IReplicationEntDA, IDisposable, ICustomReplicationDA
    {
        #region Properties

        /// <summary>
        /// Transaction Setting
        /// </summary>
        protected bool TransactionEnabled
        {
            get
            {
                // If UtilCommons.IsEmpty reports the setting empty, transactions count as enabled.
                // Otherwise they are enabled only when the setting parses to 1. A value that is
                // not a number makes int.Parse throw FormatException.
                string setting = CSettingsFactory.Settings["CEntityDAOleDbTransactionEnabled"];
                return UtilCommons.IsEmpty(setting) || int.Parse(setting) == 1;
            }
        }

        /// <summary>
        /// Used to compare dictionary key objects
        /// </summary>
        protected readonly System.Collections.IComparer keyComparer = new System.Collections.CaseInsensitiveComparer();

        protected bool m_bDisposed;
        protected HybridDictionary m_htMetadata;
        /// <summary>
        /// GetEntity fills its result under this table name, so callers look up the rows with
        /// Tables[InstancesTableName].
        /// </summary>
        protected const string InstancesTableName = "ENTITYINSTANCES";
        protected CProviderVirtualDASqlServer m_objProvider;

        #endregion

        public CReplicationEntityDASqlServer()
        {
            m_bDisposed = false;
        }

        /// <summary>
        /// Releases resources
        /// </summary>
        public void Dispose()
        {
            // Dispose only sets the flag. A second call returns at once, and no provider or
            // metadata reference is released.
            if (m_bDisposed)
            {
                return;
            }

            m_bDisposed = true;
        }

        /// <summary>
        /// Init method
        /// </summary>
        /// <param name="objProvider">Entity data provider</param>
        /// <param name="htMetadata">Metadata collection</param>
        public void Init(IProviderVirtualDA objProvider, HybridDictionary htMetadata)
        {
            // The cast requires the SQL Server provider. Any other IProviderVirtualDA
            // implementation throws InvalidCastException here.
            m_objProvider = (CProviderVirtualDASqlServer)objProvider;
            m_htMetadata = htMetadata;
        }

        public void Init(ICustomProviderDA provider)
        {
            // This overload stores only the provider and leaves m_htMetadata as it was.
            m_objProvider = (CProviderVirtualDASqlServer)provider;
        }

        /// <summary>
        /// Gets an entity
        /// </summary>
        /// <param name="sEntSource">Entity Source</param>
        /// <param name="arrsColList">Columns list</param>
        /// <returns>Entity instances dataset</returns>
        DataSet ICustomReplicationDA.GetEntity(string sEntSource, string[] arrsColList, string optionalSourceFilter)
        {
            // Calls through this interface always use the default 30-second command timeout.
            return GetEntity(sEntSource, arrsColList, optionalSourceFilter);
        }

        public DataSet GetEntity(string sEntSource, string[] arrsColList, string optionalSourceFilter, int commandTimeout = 30)
        {
            SqlCommand cmd = null;
            SqlDataAdapter selectCommand = null;
            DataSet entityInstance = null;

            try
            {
                var sbQuery = new StringBuilder();
                sbQuery.Append(" SELECT ");

                // The column names and the filter are joined into the SQL text as given.
                // ["ID","NAME"], "dbo.Cust" and "ID > 5" produce " SELECT ID,NAME FROM dbo.Cust
                // WHERE ID > 5".
                sbQuery.Append(string.Join(",", arrsColList));

                sbQuery.Append(" FROM ");
                sbQuery.Append(sEntSource);

                if (!string.IsNullOrEmpty(optionalSourceFilter))
                {
                    sbQuery.Append(" WHERE ");
                    sbQuery.Append(optionalSourceFilter);
                }

                //Create a command with the connection settings
                cmd = m_objProvider.GetCommand();
                // A value of 0 means no time limit for SqlCommand.
                cmd.CommandTimeout = commandTimeout;

                //Assign the Query
                cmd.CommandText = sbQuery.ToString();

                //Create a Sql Data Adapter
                selectCommand = new SqlDataAdapter(cmd);

                // Fill the Data
                entityInstance = new DataSet();
                // Fill opens and closes the command's connection itself when it is not already
                // open.
                selectCommand.Fill(entityInstance, InstancesTableName);

                return entityInstance;
            }
            finally
            {
                entityInstance?.Dispose();
                selectCommand?.Dispose();
                cmd?.Dispose();
            }
        }
    }
}

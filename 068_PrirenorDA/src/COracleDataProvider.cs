using System;
using System.Data;
using System.Collections.Generic;
using Oracle.DataAccess.Client;

namespace Prirenor.DA
{
    /// <summary>
    /// Oracle data provider that fills datasets with a standard OracleDataAdapter.
    /// </summary>
    public class COracleDataProvider : COracleDataProviderBase
    {
        /// <summary>
        /// Constructor for COracleDataProvider
        /// </summary>
        public COracleDataProvider()
        {
            // Every constructor must end with initProps, so each instance gets its own identifier
            // and its own parameter collections.
            initProps();
        }

        /// <summary>
        /// Constructor for COracleDataProvider
        /// </summary>
        /// <param name="sConnectionString">Connection string</param>
        public COracleDataProvider(string sConnectionString)
            : this(new CConfiguration(Defs.EProviderType.Oracle, sConnectionString))
        {
        }

        /// <summary>
        /// Constructor for COracleDataProvider
        /// </summary>
        public COracleDataProvider(CConfiguration oConfiguration)
        {
            m_oDatabaseConfiguration = oConfiguration;
            // The server, database and user values are read from the configuration's connection
            // string before the provider identifier is created.
            LoadDbPropsFromConnString();
            initProps();
        }

        /// <summary>
        /// Builds a provider of this same kind for another configuration, so calling code does not
        /// have to know the concrete type.
        /// </summary>
        public  override IDataProvider CreateNewProvider(CConfiguration oConfiguration)
        {
            return new COracleDataProvider(oConfiguration);
        }

        /// <summary>
        /// Constructor for COracleDataProvider
        /// </summary>
        /// <param name="m_sServer">Server name or IP</param>
        /// <param name="m_sDatabase">Database name</param>
        /// <param name="m_sUsername">Database user name</param>
        /// <param name="m_sPassword">Database user password</param>
        public COracleDataProvider(string m_sServer, string m_sDatabase, string m_sUsername, string m_sPassword)
        {
            Server = m_sServer;
            Database = m_sDatabase;
            Username = m_sUsername;
            Password = m_sPassword;
            initProps();
        }

        private void initProps()
        {
            // Build connection identifier
            lock (m_oToLockProviderID)
            {
                // The counter is shared by all instances and bumped under the lock, so two
                // providers created at the same moment never get the same "Ora" identifier.
                m_iProviderIdCounter++;
                m_sProviderID = "Ora" + m_iProviderIdCounter.ToString();
            }

            // Init params handling for this provider
            m_alParams = new List<IParameter>();
            // A fresh list and dictionary for each instance keep parameters and output values from
            // leaking between providers.
            m_ldOutParams = new Dictionary<string, object>();
        }

        /// <summary>
        /// It fills the ADO.NET DataSet object using an OracleDataAdapter object
        /// </summary>
        /// <param name="oDs">Data Set that must be filled</param>
        /// <param name="oCmd">Oracle command to execute</param>
        /// <param name="sTableName">Table name that must contain the data</param>
        protected override void Fill(DataSet oDs, OracleCommand oCmd, string sTableName)
        {
            OracleDataAdapter oDA = null;
            try
            {
                // Creates the data adapter
                oDA = new OracleDataAdapter();
                // The command is only borrowed by the adapter; it is not disposed here, so the
                // caller still owns it.
                oDA.SelectCommand = oCmd;

                // Retrieve data
                oDA.Fill(oDs, sTableName);
            }
            catch (Exception)
            {
                // The exception is rethrown without a change, so that the finally block can
                // dispose the adapter while the original stack trace is kept.
                throw;
            }
            finally
            {
                // The adapter is released whether or not Fill succeeds.
                DisposeDataAdapter(oDA);

                oDA = null;
            }
        }
    }
}

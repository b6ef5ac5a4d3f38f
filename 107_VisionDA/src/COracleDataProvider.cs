namespace Vision.DA
{
	using System;
	using System.Data;
	using Oracle.DataAccess.Client;
	using System.Collections.Generic;

	/// <summary>
	/// Implementation for Oracle Data Provider
    /// COracleDataProvider is for the "default" functionality
	/// </summary>
	public class COracleDataProvider : COracleDataProviderBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public COracleDataProvider()
		{
			// Parameterless path: no configuration is loaded here, only the id and parameter
			// collections are set up.
			initProps();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public COracleDataProvider(string sConnectionString)
			: this(new CConfiguration(Defs.EProviderType.Oracle, sConnectionString))
		{ }

		/// <summary>
		/// Constructor
		/// </summary>
		public COracleDataProvider(CConfiguration oConfiguration)
		{
			m_oDatabaseConfiguration = oConfiguration;
			// Connection properties must be read from the configuration before initProps runs,
			// because they depend on m_oDatabaseConfiguration being set.
			LoadDbPropsFromConnString();
			initProps();
		}

        /// <summary>
        /// Creates a new provider for a particular configuration, usually used when the configuration has changed.
        /// </summary>
        /// <param name="oConfiguration">The configuration.</param>
        /// <returns>A new provider that is desired to be used for accessing an Oracle server</returns>
        public override IDataProvider CreateNewProvider(CConfiguration oConfiguration)
        {
            return new COracleDataProvider(oConfiguration);
        }


		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="m_sServer">Connection Server</param>
		/// <param name="m_sDatabase">Connection Database</param>
		/// <param name="m_sUsername">Connection Username</param>
		/// <param name="m_sPassword">Connection Password</param>
		public COracleDataProvider(string m_sServer, string m_sDatabase, string m_sUsername, string m_sPassword)
		{
			Server = m_sServer;
			Database = m_sDatabase;
			Username = m_sUsername;
			Password = m_sPassword;

			initProps();
		}

        /// <summary>
        /// Parameterless initialization
        /// </summary>
        private void initProps()
        {
			// The counter is shared across instances, so the increment and the id assignment are
			// locked to keep ids such as "Ora1" and "Ora2" unique between threads.
			lock (m_oToLockProviderID)
			{
				m_iProviderIdCounter++;
				m_sProviderID = "Ora" + m_iProviderIdCounter;
			}
            m_alParams = new List<IParameter>();
            m_ldOutParams = new Dictionary<string, object>();
		}

        /// <summary>
        /// Perform the fill operation
        /// </summary>
        /// <param name="oDs"></param>
        /// <param name="oCmd"></param>
        /// <param name="sTableName"></param>
		protected override void Fill(DataSet oDs, OracleCommand oCmd, string sTableName)
		{
			OracleDataAdapter oDA = null;
			try
			{
				// A new adapter is created on each call and always disposed in finally, even when
				// Fill throws; the command itself is left to the caller.
				oDA = new OracleDataAdapter();
				oDA.SelectCommand = oCmd;
				oDA.Fill(oDs, sTableName);
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				DisposeDataAdapter(oDA);
				oDA = null;
			}
		}
	}
}

using System.Collections.Generic;
using System.Data;
using Oracle.DataAccess.Client;

namespace Vision.DA
{
    /// <summary>
    /// Oracle Data Provider
    /// COracleDataProvider2 fills data sets through an Oracle fill service
    /// </summary>
    public class COracleDataProvider2 : COracleDataProviderBase
    {
	    /// <summary>
	    /// Only set by the two-argument constructor; every other constructor leaves it false.
	    /// CreateNewProvider carries it over.
	    /// </summary>
	    private readonly bool _forceOracleNumberFill;
        /// <summary>
        /// All filling is delegated to this service instead of using a data adapter directly.
        /// </summary>
        private readonly IOracleFillService _fillService = new OracleNumberFill();

        /// <summary>
        /// Constructor
        /// </summary>
        public COracleDataProvider2()
        {
            initProps();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public COracleDataProvider2(string sConnectionString)
            : this(new CConfiguration(Defs.EProviderType.Oracle, sConnectionString))
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        public COracleDataProvider2(CConfiguration oConfiguration)
        {
            m_oDatabaseConfiguration = oConfiguration;
            LoadDbPropsFromConnString();
            initProps();
        }

		/// <summary>
		/// Constructor
		/// </summary>
		public COracleDataProvider2(CConfiguration oConfiguration, bool forceOracleNumberFill)
		{
			m_oDatabaseConfiguration = oConfiguration;
			_forceOracleNumberFill = forceOracleNumberFill;
			// The flag is assigned before loading properties so it is in place for every later
			// Fill call.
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
            // The rebuilt provider keeps _forceOracleNumberFill.
            return new COracleDataProvider2(oConfiguration, _forceOracleNumberFill);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="m_sServer">Connection Server</param>
        /// <param name="m_sDatabase">Connection Database</param>
        /// <param name="m_sUsername">Connection Username</param>
        /// <param name="m_sPassword">Connection Password</param>
        public COracleDataProvider2(string m_sServer, string m_sDatabase, string m_sUsername, string m_sPassword)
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
			// Shares the same lock and counter as the other provider, so ids stay unique across
			// both classes.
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
            // The force flag is passed through on every call; the service decides how numeric
            // columns are filled.
            _fillService.Fill(oDs, oCmd, sTableName, _forceOracleNumberFill);
        }
    }
}

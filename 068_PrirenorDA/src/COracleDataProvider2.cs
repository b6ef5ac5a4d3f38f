using System.Data;
using System.Collections.Generic;
using Prirenor.DA.OracleUtil;

namespace Prirenor.DA
{
    /// <summary>
    ///  The type for handling data base context. 
    ///  Data Provider Poject : Oracle - NET Provider.
    /// </summary>
    public class COracleDataProvider2 : COracleDataProviderBase
    {
        /// <summary>
        /// Set only through the two-argument constructor; every other constructor
        /// leaves it false. CreateNewProvider carries it over.
        /// </summary>
        private readonly bool _forceOracleNumberFill;
        /// <summary>
        /// Filling is delegated to this service instead of using OracleDataAdapter directly.
        /// </summary>
        private readonly IOracleFillService _fillService = new OracleNumberFill();

        /// <summary>
        /// Constructor for COracleDataProvider2
        /// </summary>
        public COracleDataProvider2()
        {
            initProps();
        }

        /// <summary>
        /// Constructor for COracleDataProvider2
        /// </summary>
        /// <param name="sConnectionString">Connection string</param>
        public COracleDataProvider2(string sConnectionString)
            : this(new CConfiguration(Defs.EProviderType.Oracle, sConnectionString))
        {
        }

        /// <summary>
        /// Constructor for COracleDataProvider2
        /// </summary>
        public COracleDataProvider2(CConfiguration oConfiguration)
        {
            m_oDatabaseConfiguration = oConfiguration;
            LoadDbPropsFromConnString();
            initProps();
        }

        public COracleDataProvider2(CConfiguration oConfiguration, bool forceOracleNumberFill)
        {
            m_oDatabaseConfiguration = oConfiguration;
            _forceOracleNumberFill = forceOracleNumberFill;
            LoadDbPropsFromConnString();
            initProps();
        }

        public override IDataProvider CreateNewProvider(CConfiguration oConfiguration)
        {
            // The new provider is built with the force flag held by this instance.
            return new COracleDataProvider2(oConfiguration, _forceOracleNumberFill);
        }

        /// <summary>
        /// Constructor for COracleDataProvider2
        /// </summary>
        /// <param name="m_sServer">Server name or IP</param>
        /// <param name="m_sDatabase">Database name</param>
        /// <param name="m_sUsername">Database user name</param>
        /// <param name="m_sPassword">Database user password</param>
        public COracleDataProvider2(string m_sServer, string m_sDatabase, string m_sUsername, string m_sPassword)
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
                m_iProviderIdCounter++;
                // Uses the same "Ora" prefix as COracleDataProvider, so identifiers from the two
                // classes can only be told apart by their number.
                m_sProviderID = "Ora" + m_iProviderIdCounter.ToString();
            }

            // Init params handling for this provider
            m_alParams = new List<IParameter>();
            m_ldOutParams = new Dictionary<string, object>();
        }

        /// <summary>
        /// It fills the ADO.NET DataSet object through the Oracle fill service
        /// </summary>
        /// <param name="oDs">Data Set that must be filled</param>
        /// <param name="oCmd">Oracle command to execute</param>
        /// <param name="sTableName">Table name that must contain the data</param>
        protected override void Fill(DataSet oDs, Oracle.DataAccess.Client.OracleCommand oCmd, string sTableName)
        {
            // The force flag is passed with every fill, which lets the service choose how Oracle
            // NUMBER columns are filled.
            _fillService.Fill(oDs, oCmd, sTableName, _forceOracleNumberFill);
        }
    }
}

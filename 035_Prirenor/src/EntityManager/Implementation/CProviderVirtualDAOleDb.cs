using System.Collections.Specialized;
using PrireNor.EntityManager.Interfaces;
using PrireNor.EntityManager.Implementation;
using Prirenor.DA.Defs;
using PrireNor.EntityManager.Interfaces.CustomSource;

namespace PrireNor.EntityManager.Implementation
{
    /// <summary>
    /// Entity for management access to data through Provider
    /// </summary>
    public class CProviderVirtualDAOleDb : IProviderVirtualDA
    {

        private IProviderVirtualDA m_oProvider = null;

        public CProviderVirtualDAOleDb()
        {
        }

        /// <summary>
        /// Dispose schemas
        /// </summary>
        public void Dispose()
        {
            if (m_oProvider != null)
            {
                m_oProvider.Dispose();
                m_oProvider = null;
            }
        }

        /// <summary>
        /// Initialize a specific provider
        /// </summary>
        /// <param name="htMetadata">Metadata table</param>        
        public void Init(HybridDictionary htMetadata)
        {
            // The "Provider" entry must be present. A missing key gives null, and calling ToString
            // on it throws a NullReferenceException.
            string sProvider = htMetadata["Provider"].ToString();
            switch (sProvider)
            {
                // Provider names are matched case-sensitively against these exact strings. Any
                // other name throws CustomVirtualizationException.
                case "SQLOLEDB":
                    m_oProvider = CExternalSourceFactory.createDataProvider(EProviderType.SqlServer);
                    m_oProvider.Init(htMetadata);
                    break;

                case "MSDAORA":
                case "OraOLEDB.Oracle.1":
                    m_oProvider = CExternalSourceFactory.createDataProvider(EProviderType.Oracle);
                    m_oProvider.Init(htMetadata);
                    break;

                default:
                    throw new CustomVirtualizationException("Unknown data provider");
            }
        }

        #region Connection management

        /// <summary>
        /// Connects to the data server
        /// </summary>
        public void OpenConnection()
        {
            // All connection and transaction calls need Init to have succeeded first. Otherwise
            // m_oProvider is null.
            m_oProvider.OpenConnection();
        }

        /// <summary>
        /// Close database connection
        /// </summary>
        public void CloseConnection()
        {
            m_oProvider.CloseConnection();
        }

        #endregion

        #region Transactional methods

        /// <summary>
        /// Begins a transaction
        /// </summary>
        public void BeginTransaction()
        {
            m_oProvider.BeginTransaction();
        }

        /// <summary>
        /// Ends a transaction
        /// </summary>
        public void Commit()
        {
            m_oProvider.Commit();
        }

        /// <summary>
        /// Ends a transaction
        /// </summary>
        public void Rollback()
        {
            m_oProvider.Rollback();
        }
        #endregion
    }
}

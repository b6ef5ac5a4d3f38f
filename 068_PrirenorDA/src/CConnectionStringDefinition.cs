using Prirenor.DA.Defs;

namespace Prirenor.DA
{
    /// <summary>
    /// Basic definition of a connection string
    /// </summary>
    public class CConnectionStringDefinition
    {
        /// <summary>
        /// Used as a dictionary key with CConnectionStringDefinitionComparer. Equality and hash
        /// depend on both provider type and connection string.
        /// </summary>
        EProviderType m_eProviderType;
        public EProviderType ProviderType => m_eProviderType;

        string m_sConnectionString;
        public string ConnectionString
        {
            get { return m_sConnectionString; }
            // Changing this on an object already used as a dictionary key changes its hash, and
            // that entry can no longer be found.
            set { m_sConnectionString = value; }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public CConnectionStringDefinition()
        {
            m_eProviderType = EProviderType.Unknown;
            m_sConnectionString = string.Empty;
        }

        /// <summary>
        /// Constructor an initialize all properties
        /// </summary>
        /// <param name="sConnectionString"></param>
        /// <param name="eProviderType"></param>
        public CConnectionStringDefinition(EProviderType eProviderType, string sConnectionString)
        {
            m_eProviderType = eProviderType;
            m_sConnectionString = sConnectionString;
        }

        /// <summary>
        /// Constructor as copy.
        /// </summary>
        /// <param name="oObj"></param>
        public CConnectionStringDefinition(CConnectionStringDefinition oObj)
        {
            m_eProviderType = oObj.m_eProviderType;
            m_sConnectionString = oObj.m_sConnectionString;
        }
    }
}

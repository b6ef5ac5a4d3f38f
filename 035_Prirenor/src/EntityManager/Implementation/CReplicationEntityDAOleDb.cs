using System.Collections.Specialized;
using System.Data;

using PrireNor.EntityManager.Interfaces;
using PrireNor.EntityManager.Implementation;
using PrireNor.EntityManager.Interfaces.CustomSource;

namespace PrireNor.EntityManager.Implementation
{
    public class CReplicationEntityDAOleDb : IReplicationEntDA
    {
        private IReplicationEntDA m_oEntity;

        public CReplicationEntityDAOleDb()
        {
        }

        /// <summary>
        /// Dispose schemas
        /// </summary>
        public void Dispose()
        {
            if (m_oEntity != null)
                m_oEntity.Dispose();
        }


        /// <summary>
        /// Initialize a specific provider
        /// </summary>
        /// <param name="htMetadata">Metadata table</param>        
        public void Init(IProviderVirtualDA objProvider, HybridDictionary htMetadata)
        {
            // The replication entity is chosen by the provider's factory, and Init is always
            // called on it, even when the metadata is null.
            m_oEntity = CExternalSourceFactory.createReplicateEntity(objProvider);
            m_oEntity.Init(objProvider, htMetadata);
        }

        /// <summary>
        /// Retrieve an entity from specific datasource
        /// </summary>
        /// <param name="sEntSource">Entity Table source</param>
        /// <param name="arrsColList">Columns</param>
        /// <param name="optionalSourceFilter">Filter for the entity, specified in a vendor dependant format</param>
        /// <returns>Dataset with data</returns>
        public DataSet GetEntity(string sEntSource, string[] arrsColList, string optionalSourceFilter, int commandTimeout = 30)
        {
            return m_oEntity.GetEntity(sEntSource, arrsColList, optionalSourceFilter, commandTimeout);
        }
    }
}

using System;
using System.Collections.Specialized;
using System.Data;

namespace PrireNor.EntityManager.Interfaces
{
    /// <summary>
    /// Interface for replication entity data access
    /// </summary>
    public interface IReplicationEntDA : IDisposable
    {
        #region Methods
        // Interface initialization
        void Init( IProviderVirtualDA objProvider, HybridDictionary htMetadata);

        /// <summary>
        /// Obtains the DataSet corresponding to an instance from specific entity key
        /// </summary>
        /// <param name="sEntSource">Name of entity</param>
        /// <param name="arrsColList">List of columns of entity</param>
        DataSet GetEntity(string sEntSource, string[] arrsColList, string optionalSourceFilter, int commandTimeout = 30);
        #endregion Methods
    }

    /// <summary>
    /// A second replication contract that is not derived from IReplicationEntDA. Its GetEntity
    /// takes only the entity name and the column list, with no source filter and no command
    /// timeout.
    /// </summary>
    public interface IReplicationEntDA11 : IDisposable
    {
        // Interface initialization
        void Init(IProviderVirtualDA objProvider, HybridDictionary htMetadata);

        /// <summary>
        /// Obtains the DataSet corresponding to an instance from specific entity key
        /// </summary>
        /// <param name="sEntSource">Name of entity</param>
        /// <param name="arrsColList">List of columns of entity</param>
        DataSet GetEntity(string sEntSource, string[] arrsColList);
    }
}

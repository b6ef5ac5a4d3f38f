using System.Collections.Generic;
using PrireNor.EntityManager.Replication.ReplicationCommands;
using Prirenor.DA;
using System.Data;
using PrireNor.PAL;

namespace PrireNor.EntityManager.Replication.DA.BulkInsert
{
    #region Interface

    /// <summary>
    /// Insert data in a temp table
    /// </summary>
    internal interface IBulkInsertTempTable
    {
        /// <summary>
        /// Insert data in a temp table
        /// </summary>
        /// <param name="dbConfiguration">Database configuration that will be used to insert data</param>
        /// <param name="data">Thansact bulk transaction</param>
        /// <param name="mapping">Mappings between source and destination columns</param>
        /// <param name="destTable">Destination table name</param>
        /// <param name="commandTimeOut">Waiting timeout in seconds</param>
        void FillTable(CConfiguration dbConfiguration, DataTable data, IEnumerable<ColumnMapping> mapping, string destTable, int commandTimeOut = -1);
    }

    #endregion

}

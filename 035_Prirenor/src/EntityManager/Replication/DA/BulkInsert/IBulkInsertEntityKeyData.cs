/*
 * Bulk-loads a DataTable for an entity using a database configuration and string-keyed column
 * mappings; the timeout defaults to -1.
 */
using System.Collections.Generic;
using PrireNor.EntityManager.Replication.ReplicationCommands;
using Prirenor.DA;
using System.Data;
using PrireNor.PAL;

namespace PrireNor.EntityManager.Replication.DA.BulkInsert
{
    internal interface IBulkInsertEntityKeyData
    {
        void FillTable(CConfiguration dbConfiguration, DataTable data, CEntity entity, Dictionary<string, ColumnMapping> mappings, int commandTimeout = -1);
    }
}

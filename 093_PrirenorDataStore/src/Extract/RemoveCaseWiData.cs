/*
 * Empties the source's BACaseDS and BAWorkitemDS tables.
 */
using System;
using Prirenor.DA;
using Prirenor.UtilCommon;

namespace Prirenor.DataStore.Extract
{
    /// <summary>
    /// Clears the case and work item tracking tables
    /// </summary>
    internal class RemoveCaseWIData : ExtractBase, IExtractData
    {

        public void ExtractData(CConfiguration source, CConfiguration target) {

            var cmd = String.Format($@"BEGIN TRUNCATE TABLE {source.Database}.{DefaultSchema}.BACaseDS; TRUNCATE TABLE {source.Database}.{DefaultSchema}.BAWorkitemDS; END");

            // Runs on the source connection, not the target. Once these tables are empty, the
            // stage fills that read their 'closed', 'newclosed' and 'update' rows find nothing.
            ExecuteSingleQuery(source, cmd); 
        }

        public void PostProcess(CConfiguration target) {

        }
    }
}

/*
 * Stores and reads per-case extended log entries in an Azure Table storage table, converting
 * between the ExtendedLogInfo records callers use and the ExtendedLogEntry entities that are
 * persisted. Each record goes to the partition of its case id, padded to ten digits, with a row
 * key that makes newer entries sort first. Writes go through ToInsertionOperations, which builds
 * the entity and pairs it with the table. Reads page through query segments and map the results
 * back to ExtendedLogInfo. When the table-client constructor finds the table missing, it creates
 * it and copies records from the local SQL log into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Log.DA.LocalSQL;
using PrireNor.Log.Loggers;
using PrireNor.Log.Loggers.Extended;
using LanguageExt;
using Microsoft.WindowsAzure.Storage.Table;
using TableQuery = Microsoft.WindowsAzure.Storage.Table.TableQuery;
using static LanguageExt.Prelude;
using Prirenor.Interfaces.ExtendedLog;
using PrireNor.Log.DA.LocalSQL.Extended;
using PrireNor.Log.Migrators;

namespace PrireNor.Log.DA.Azure.Extended
{
    public class ExtendedLogDA : ExtendedLogService, TableStorageLoggerService<ExtendedLogInfo>
    {
        /// <summary>
        /// Every read, insert and delete in this class targets this table.
        /// </summary>
        private readonly CloudTable extendedLogIdCaseDes;
        
        public ExtendedLogDA(CloudTableClient tableClient)
        {
            // Existence is checked before creation, so the migration below runs only when this
            // constructor creates the table, not on every construction.
            extendedLogIdCaseDes = tableClient.GetTableReference("JBAScheduleLog");
            if (!extendedLogIdCaseDes.Exists())
            {
                extendedLogIdCaseDes.CreateIfNotExists();
                var migrator = new ExtendedLogMigrator();
                // Passes this instance as the destination and the local SQL log reader as the
                // source; the table field is already assigned, so this instance can write into the
                // new table.
                migrator.MigrateRecords(this, new PrireNor.Log.DA.LocalSQL.Extended.ExtendedLogDA());
            }
        }
        

        /// <summary>
        /// Uses the given table as is, skipping the existence check and migration done by the other
        /// constructor.
        /// </summary>
        public  ExtendedLogDA(CloudTable extendedLogIdCaseDesMock)
        {
            extendedLogIdCaseDes = extendedLogIdCaseDesMock;
        }

        public void AddToExtendedLog(int idCase, string contentLog)
        {
            // The entry date is the local time of the call and also sets the row key. ToList
            // enumerates the lazily mapped sequence, so the execute call is made for each
            // operation.
            ToInsertionOperations(new ExtendedLogInfo
            {
                IdCase = idCase,
                ElEntry = contentLog,
                ElEntryDate = DateTime.Now
            }).Map(e => e.Map((table, op) => table.ExecuteAsync(op))).ToList();
        }

        public void DeleteExtendedLogIdCase(int idCase)
        {
            // Uses the same ten-digit padded partition key as inserts, so it selects every entry
            // of the case; for example, case 42 becomes "0000000042".
            var insertionOperations = TableStorageUtil.GetDeleteOperationByPartitionKey(extendedLogIdCaseDes,
                $"{idCase}".PadLeft(10, '0'));
            TableStorageUtil.batchExecuteOperations(insertionOperations);

        }

        public List<ExtendedLogInfo> GetExtendedLog(int idCase)
        {
            var queryResultExtendedLogEntries = new List<ExtendedLogEntry>();
            TableContinuationToken queryResultContinuationToken = null;
            // Filters on the partition key only, padded as on insert, so the result holds every
            // entry of this one case.
            var caseQuery = new Microsoft.WindowsAzure.Storage.Table.TableQuery<ExtendedLogEntry>().Where(
                TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.Equal,
                    $"{idCase}".PadLeft(10, '0')));
            // Table storage returns results in pages; the loop keeps requesting with the returned
            // continuation token until it is null, gathering every page.
            do
            {
                var queryResult =
                    extendedLogIdCaseDes.ExecuteQuerySegmented(caseQuery,
                        queryResultContinuationToken);
                queryResultContinuationToken = queryResult.ContinuationToken;
                queryResultExtendedLogEntries.AddRange(queryResult.Results);
            } while (queryResultContinuationToken != null);

            // Results come back in row key order, so within the case the newest entry comes first.
            return FromExtendedLogEntryToExtendedLogInfo(queryResultExtendedLogEntries);
        }

        public List<ExtendedLogInfo> GetExtendedLogInfoQueryResult()
        {
            var queryResultExtendedLogEntries = new List<ExtendedLogEntry>();
            TableContinuationToken queryResultContinuationToken = null;
            do
            {
                // Unfiltered query: reads every entry of every case, paging as in GetExtendedLog.
                var queryResult =
                    extendedLogIdCaseDes.ExecuteQuerySegmented(new Microsoft.WindowsAzure.Storage.Table.TableQuery<ExtendedLogEntry>(),
                        queryResultContinuationToken);
                queryResultContinuationToken = queryResult.ContinuationToken;
                queryResultExtendedLogEntries.AddRange(queryResult.Results);
            } while (queryResultContinuationToken != null);

            return FromExtendedLogEntryToExtendedLogInfo(queryResultExtendedLogEntries);
        }
        
        /// <summary>
        /// Copies only the case id, text and date; partition key, row key and IdExtendedLog are
        /// dropped. An empty input gives an empty list.
        /// </summary>
        private List<ExtendedLogInfo> FromExtendedLogEntryToExtendedLogInfo(
            List<ExtendedLogEntry> extendedLogEntities)
        {
            var extendedLogInfos = new List<ExtendedLogInfo>();
            extendedLogEntities
                .ForEach(extendedLogEntity =>
                {
                    var extendedLogInfo = new ExtendedLogInfo
                    {
                        IdCase = extendedLogEntity.IdCase,
                        ElEntry = extendedLogEntity.ElEntry,
                        ElEntryDate = extendedLogEntity.ElEntryDate
                    };
                    extendedLogInfos.Add(extendedLogInfo);
                });
            return extendedLogInfos;
        }

        public IEnumerable<InsertionOperation> ToInsertionOperations(ExtendedLogInfo record)
        {
            // Each record yields exactly one operation, pairing the table with the entity built
            // from that record.
            return List(new InsertionOperation(extendedLogIdCaseDes, ExtendedLogPartitionedBy(record)));
        }

        private ExtendedLogEntry ExtendedLogPartitionedBy(ExtendedLogInfo record)
        {
            // The row key is long.MaxValue minus the entry's ticks, so later dates give smaller
            // numbers and sort earlier. For any DateTime the result has 19 digits, the same as
            // long.MaxValue, so string order matches numeric order.
            return FillEntryValues(
                $"{record.IdCase}".PadLeft(10, '0'),
                (long.MaxValue - record.ElEntryDate.Ticks).ToString(),
                record);
        }

        /// <summary>
        /// Sets the keys explicitly alongside the copied fields; IdExtendedLog keeps its default of
        /// zero.
        /// </summary>
        private ExtendedLogEntry FillEntryValues(string partitionKey, string rowKey, ExtendedLogInfo record)
        {
            return new ExtendedLogEntry
            {
                PartitionKey = partitionKey,
                RowKey = rowKey,
                IdCase = record.IdCase,
                ElEntry = record.ElEntry,
                ElEntryDate = record.ElEntryDate
            };
        }
    }
}

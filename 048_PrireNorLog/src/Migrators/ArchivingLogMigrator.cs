/*
 * Copies archiving log records from the archiving log service into Azure table storage and returns
 * failures instead of throwing. Records sharing a LogData value first get timestamps that differ
 * by whole ticks. Each record then becomes insertion operations through the table storage service.
 * These are grouped by table name and partition key, batched by
 * TableStorageUtil.ToBatchInsertions, and executed one batch at a time, with each exception
 * collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Log.DA.Azure;
using Prirenor.Interfaces.ArchivingLog;
using PrireNor.Log.Loggers;
using Microsoft.WindowsAzure.Storage.Table;
using LanguageExt;
using static LanguageExt.Prelude;

namespace PrireNor.Log.Migrators
{
    public class ArchivingLogMigrator : LogMigrator<ArchivingLogInfo, ArchivingLogService>
    {
        private static CloudTableNameComparer CompareTablesByName => new CloudTableNameComparer();

        public IEnumerable<Exception> MigrateRecords(TableStorageLoggerService<ArchivingLogInfo> tableStorageService, ArchivingLogService baseLoggerService)
        {     
          // The ToList after the tick adjustment applies it to every record before insertion
          // operations are built; the final ToList executes all batches within this call.
          return
          GetAllAuthRecords(baseLoggerService)
                     .GroupBy(r => r.LogData)
                     .SelectMany(IncreaseOneTickForEachDate)
                     .ToList()
                     .SelectMany(tableStorageService.ToInsertionOperations)
                     .ToList()
                     .GroupBy(x => x.Table, CompareTablesByName)
                     .Map(t => Tuple(t.Key, t.GroupBy(ins => ins.TableEntity.PartitionKey).Select(e => (IEnumerable<InsertionOperation>)e)))
                     .ToList()
                     .Select(t => Tuple(t.Item1, t.Item2))
                     .Map(TableStorageUtil.ToBatchInsertions)
                     .ToList()
                     .SelectMany(TryToExecuteBatchOperations)
                     .SelectMany(e => e)
                     .ToList();
        }

        private static IEnumerable<IEnumerable<Exception>> TryToExecuteBatchOperations(Tuple<CloudTable, IEnumerable<TableBatchOperation>> batchOperations)
        {
            // A batch yields its exception when ExecuteBatch throws and nothing when it succeeds,
            // so one failure does not skip the remaining batches.
            return batchOperations.Map((table, batches) => batches
                                                           .Map(batch => Try(() => table.ExecuteBatch(batch)).Match(r => Left<IList<TableResult>, Exception>(r), e => Right<IList<TableResult>, Exception>(e)).RightAsEnumerable().AsEnumerable()));
        }

        private static List<ArchivingLogInfo> GetAllAuthRecords(ArchivingLogService baseLoggerService)
        {
            return baseLoggerService.GetArchivingLogQueryResult();
        }

        /// <summary>
        /// Records returned by the service are modified in place, not copied.
        /// </summary>
        private IEnumerable<ArchivingLogInfo> IncreaseOneTickForEachDate(IEnumerable<ArchivingLogInfo> records)
        {
            IList<ArchivingLogInfo> recordsAsList = records.ToList();

            return Range(0, recordsAsList.Count, 1)
                .Map(i =>
                {
                    // The i-th record of a same-timestamp group gains i ticks: three records at
                    // time T become T, T plus 1 tick and T plus 2 ticks, and a group of one stays
                    // unchanged.
                    recordsAsList[i].LogData = new DateTime(recordsAsList[i].LogData.Ticks + i);
                    return recordsAsList[i];
                });
        }

        /// <summary>
        /// Equality and hashing both use Name, so operations that target separate CloudTable
        /// objects with one name fall into one group.
        /// </summary>
        private class CloudTableNameComparer : IEqualityComparer<CloudTable>
        {
            public bool Equals(CloudTable x, CloudTable y)
            {
                return x.Name == y.Name;
            }

            public int GetHashCode(CloudTable obj)
            {
                return obj.Name.GetHashCode();
            }
        }
    }
}

/*
 * Copies alarm job recipient log records from the job log service into Azure table storage and
 * returns failures instead of throwing. Records become insertion operations through the table
 * storage service. Those are grouped by table name and then by partition key, and
 * TableStorageUtil.ToBatchInsertions builds batches from the groups. Each batch runs on its own
 * and its exception, if any, goes into the returned list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Log.DA.Azure;
using Prirenor.Interfaces.JobLog;
using PrireNor.Log.Loggers.Jobs;
using Microsoft.WindowsAzure.Storage.Table;
using LanguageExt;
using static LanguageExt.Prelude;

namespace PrireNor.Log.Migrators
{
    public class AlarmJobRecipientLogMigrator : LogMigrator<AlarmJobRecipientLogInfo, JobLogService>
    {
        private static CloudTableNameComparer CompareTablesByName => new CloudTableNameComparer();

        public IEnumerable<Exception> MigrateRecords(TableStorageLoggerService<AlarmJobRecipientLogInfo> tableStorageService, JobLogService baseLoggerService)
        {     
          // Partition-key grouping is needed because an Azure table batch holds one partition
          // only; the final ToList runs every batch during this call.
          return
          GetAlarmJobLogInfoQueryResult(baseLoggerService)
                     .GroupBy(r => r.IdAlarm)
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
            // Success maps to Left and failure to Right, so each batch yields zero or one
            // exception and a failed batch does not stop later ones.
            return batchOperations.Map((table, batches) => batches
                                                           .Map(batch => Try(() => table.ExecuteBatch(batch)).Match(r => Left<IList<TableResult>, Exception>(r), e => Right<IList<TableResult>, Exception>(e)).RightAsEnumerable().AsEnumerable()));
        }

        private static List<AlarmJobRecipientLogInfo> GetAlarmJobLogInfoQueryResult(JobLogService baseLoggerService)
        {
            return baseLoggerService.GetAlarmJobRecipientLogQueryResult();
        }

        /// <summary>
        /// Passes one IdAlarm group through unchanged and in its original order.
        /// </summary>
        private IEnumerable<AlarmJobRecipientLogInfo> IncreaseOneTickForEachDate(IEnumerable<AlarmJobRecipientLogInfo> records)
        {
            IList<AlarmJobRecipientLogInfo> recordsAsList = records.ToList();

            return Range(0, recordsAsList.Count, 1)
                .Map(i => recordsAsList[i]);
        }

        /// <summary>
        /// Two CloudTable objects with equal Name count as one table; GetHashCode also uses Name to
        /// stay consistent with Equals.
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

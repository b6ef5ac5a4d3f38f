/*
 * Migrates rule audit log records into Azure table storage in the same way as the reassignment
 * log, keyed on the nullable UpdateDate. Records that share an update date are spread over
 * consecutive ticks and converted to insertion operations. These are grouped per table name and
 * partition key, batched and executed, and the exceptions from failed batches are returned.
 */
using System.Collections.Generic;
using Microsoft.WindowsAzure.Storage.Table;
using Prirenor.Interfaces.RuleAudit;
using PrireNor.Log.DA.Azure;
using LanguageExt;
using static LanguageExt.Prelude;
using System;
using System.Linq;
using PrireNor.Log.Loggers;

namespace PrireNor.Log.Migrators
{
    internal class RuleAuditLogMigrator : LogMigrator<RuleAuditLogInfo, RuleAuditLogService>
    {
        private static CloudTableNameComparer CompareTablesByName => new CloudTableNameComparer();

        /// <summary>
        /// Azure table batches must share one partition key, so operations are grouped by
        /// PartitionKey within each table before TableStorageUtil builds the batches.
        /// </summary>
        public IEnumerable<Exception> MigrateRecords
            (TableStorageLoggerService<RuleAuditLogInfo> tableStorageService,
                RuleAuditLogService baseLoggerService) =>
        GetAllAuthRecords(baseLoggerService)
            .GroupBy(r => r.UpdateDate)
            .SelectMany(IncreaseOneTickForEachDate)
            .ToList()
            .SelectMany(tableStorageService.ToInsertionOperations)
            .ToArray()
            .GroupBy(g => g.Table, CompareTablesByName)
            .Select(t => Tuple(t.Key, t.ToList().GroupBy(ins => ins.TableEntity.PartitionKey).Select(e => (IEnumerable<InsertionOperation>)e)))
            .ToList()
            .Select(t => Tuple(t.Item1, t.Item2))
            .Map(TableStorageUtil.ToBatchInsertions)
            .ToList()
            .SelectMany(TryToExecuteBatchOperations)
            .SelectMany(e => e)
            .ToList();

        /// <summary>
        /// Each batch runs inside Try, so a failed batch adds its exception and later batches still
        /// run.
        /// </summary>
        private static IEnumerable<IEnumerable<Exception>> TryToExecuteBatchOperations
            (Tuple<CloudTable, IEnumerable<TableBatchOperation>> batchOperations) =>
            batchOperations.Map((table, batches) =>
                batches.Map(batch =>
                    Prelude.Try(() => table.ExecuteBatch(batch))
                        .Match(
                            r => Left<IList<TableResult>, Exception>(r),
                            e => Right<IList<TableResult>, Exception>(e)
                        ).RightAsEnumerable().AsEnumerable()));

        private static List<RuleAuditLogInfo> GetAllAuthRecords(RuleAuditLogService baseLoggerService) =>
            baseLoggerService.GetRuleAuditLogQueryResult();

        private IEnumerable<RuleAuditLogInfo> IncreaseOneTickForEachDate(IEnumerable<RuleAuditLogInfo> records)
        {
            var recordsAsList = records.ToList();

            return Prelude.Range(0, recordsAsList.Count).Map(i =>
            {
                // A null UpdateDate becomes DateTime.MinValue plus the index in ticks, so three
                // null-dated records get 0, 1 and 2 ticks and are no longer null.
                recordsAsList[i].UpdateDate = new DateTime(recordsAsList[i].UpdateDate.GetValueOrDefault().Ticks + i);
                return recordsAsList[i];
            });
        }

        /// <summary>
        /// Equality and hashing use only Name, so grouping merges distinct CloudTable objects that
        /// name the same table.
        /// </summary>
        private class CloudTableNameComparer : IEqualityComparer<CloudTable>
        {
            public bool Equals(CloudTable x, CloudTable y) =>
                x.Name == y.Name;

            public int GetHashCode(CloudTable obj) =>
                obj.Name.GetHashCode();
        }
    }

}

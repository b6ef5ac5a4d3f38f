/*
 * Copies every reassignment log record from the base log service into Azure table storage and
 * returns the exceptions from the failed writes. Records that share an old-assign date are moved
 * onto consecutive ticks and changed in place. They are then turned into insertion operations and
 * grouped by table name and then by partition key. TableStorageUtil builds the batches, which
 * TryToExecuteBatchOperations runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Interfaces.AssignationLog;
using PrireNor.Log.DA.Azure;
using PrireNor.Log.Loggers.Assignation;
using Prirenor.UtilCommon;
using LanguageExt;
using static LanguageExt.Prelude;
using Microsoft.WindowsAzure.Storage.Table;

namespace PrireNor.Log.Migrators
{
    public class ReassignLogMigrator : LogMigrator<ReAssignLogInfo, ReAssignLogService>
    {
        /// <summary>
        /// Builds a new comparer on each access, which treats CloudTable instances with equal names
        /// as one table.
        /// </summary>
        private static CloudTableNameComparer CompareTablesByName => new CloudTableNameComparer();

        /// <summary>
        /// An empty result means every batch succeeded. The ToList after the tick shift forces the
        /// dates to change before insertion operations are built, and the final ToList forces every
        /// batch to run.
        /// </summary>
        public IEnumerable<Exception> MigrateRecords
            (TableStorageLoggerService<ReAssignLogInfo> tableStorageService,
                ReAssignLogService baseLoggerService) =>
            GetAlarmJobLogInfoQueryResult(baseLoggerService)
                .GroupBy(r => r.RlOldAssignDate)
                .SelectMany(IncreaseOneTickForEachDate)
                .ToList()
                .SelectMany(tableStorageService.ToInsertionOperations)
                .ToArray()
                .GroupBy(g => g.Table, CompareTablesByName)
                .Select(t => Tuple(t.Key,
                    t.ToList()
                    .GroupBy(ins => ins.TableEntity.PartitionKey)
                    .Select(e => (IEnumerable<InsertionOperation>)e)))
                .ToList()
                .Select(t => Tuple(t.Item1, t.Item2))
                .Map(TableStorageUtil.ToBatchInsertions)
                .ToList()
                .SelectMany(TryToExecuteBatchOperations)
                .SelectMany(e => e)
                .ToList();

        /// <summary>
        /// Success maps to Left and failure to Right, and RightAsEnumerable keeps only the
        /// exception, so each batch yields zero or one exception.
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
        
        private static List<ReAssignLogInfo> GetAlarmJobLogInfoQueryResult(ReAssignLogService baseLoggerService)
            => baseLoggerService.GetReAssignLogInfoQueryResult();

        /// <summary>
        /// Adds each record's index in its group as ticks: three records at tick T become T, T+1
        /// and T+2, and a lone record keeps its date.
        /// </summary>
        private IEnumerable<ReAssignLogInfo> IncreaseOneTickForEachDate(IEnumerable<ReAssignLogInfo> records)
        {
            var recordsAsList = records.ToList();

            return Prelude.Range(0, recordsAsList.Count).Map(i =>
            {
                recordsAsList[i].RlOldAssignDate = new DateTime(recordsAsList[i].RlOldAssignDate.Ticks + i);
                return recordsAsList[i];
            });
        }

        private class CloudTableNameComparer : IEqualityComparer<CloudTable>
        {
            public bool Equals(CloudTable x, CloudTable y) =>
                x.Name == y.Name;

            public int GetHashCode(CloudTable obj) =>
                obj.Name.GetHashCode();
        }
    }

}

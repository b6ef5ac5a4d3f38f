/*
 * Copies BADataTriggerExecutionLogInfo records read through JobLogService into Azure Table Storage
 * as batched inserts and returns the exceptions from failed batches. MigrateRecords runs the flow:
 * it puts records sharing an ExecutionDate next to each other, turns them into insertion
 * operations, groups these by table and partition key, builds batches and executes each through
 * TryToExecuteBatchOperations.
 */
using PrireNor.Log.DA.Azure;
using PrireNor.Log.Loggers.Jobs;
using Prirenor.Interfaces.JobLog;
using Microsoft.WindowsAzure.Storage.Table;
using System;
using System.Collections.Generic;
using System.Linq;
using static LanguageExt.Prelude;

namespace PrireNor.Log.Migrators
{
    public class BADataTriggerExecutionLogMigrator : LogMigrator<BADataTriggerExecutionLogInfo, JobLogService>
    {
        /// <summary>
        /// Treats two CloudTable instances as equal when their names match, so operations aimed at
        /// the same table land in one group; a null Name throws in either method.
        /// </summary>
        class CloudTableNameComparer : IEqualityComparer<CloudTable>
        {
            public bool Equals(CloudTable x, CloudTable y) => x.Name == y.Name;
            public int GetHashCode(CloudTable obj) => obj.Name.GetHashCode();
        }

        private static CloudTableNameComparer CompareTablesByName =>
            new CloudTableNameComparer();

        /// <summary>
        /// The ToList calls force each stage, so every batch runs when this method is called.
        /// Grouping by PartitionKey matters because a Table Storage batch may only hold entities
        /// from one partition.
        /// </summary>
        public IEnumerable<Exception> MigrateRecords(TableStorageLoggerService<BADataTriggerExecutionLogInfo> tableStorageService, JobLogService baseLoggerService) =>
            GetBADataTriggerExecutionLogInfoQueryResult(baseLoggerService)
                .GroupBy(r => r.ExecutionDate)
                .SelectMany(IncreaseOneTickForEachDate)
                .ToList()
                .SelectMany(tableStorageService.ToInsertionOperations)
                .ToList()
                .GroupBy(g => g.Table, CompareTablesByName)
                .Select(t =>
                            Tuple(t.Key, t.GroupBy(ins => ins.TableEntity.PartitionKey)
                                        .Select<IGrouping<string, InsertionOperation>, IEnumerable<InsertionOperation>>(e => e)))
                .ToList()
                .Select(t => Tuple(t.Item1, t.Item2))
                .Select(TableStorageUtil.ToBatchInsertions)
                .ToList()
                .SelectMany(TryToExecuteBatchOperations)
                .SelectMany(e => e)
                .ToList();

        /// <summary>
        /// A successful result becomes Left and an exception becomes Right, so RightAsEnumerable
        /// keeps only failures; one failing batch does not stop the rest.
        /// </summary>
        static IEnumerable<IEnumerable<Exception>> TryToExecuteBatchOperations(Tuple<CloudTable, IEnumerable<TableBatchOperation>> batchOperations) =>
            batchOperations.Map((table, batches) => batches.Map(batch =>
                Try(() => table.ExecuteBatch(batch)).Match(r => Left<IList<TableResult>, Exception>(r),
                                                            e => Right<IList<TableResult>, Exception>(e)).RightAsEnumerable().AsEnumerable()));

        private static List<BADataTriggerExecutionLogInfo> GetBADataTriggerExecutionLogInfoQueryResult(JobLogService baseLoggerService) =>
            baseLoggerService.GetBADataTriggerExecutionLogInfoQueryResult();

        /// <summary>
        /// Returns the group's records unchanged and in their original order, read by index 0 to
        /// Count-1 from a list built once.
        /// </summary>
        private IEnumerable<BADataTriggerExecutionLogInfo> IncreaseOneTickForEachDate(IEnumerable<BADataTriggerExecutionLogInfo> records)
        {
            var recordsAsList = records.ToList();
            return Range(0, recordsAsList.Count, 1)
                   .Map(i => recordsAsList[i]);
        }
    }
}

/*
 * Migrates BADataTriggerJobRunningInfo records from JobLogService into Azure Table Storage and
 * collects the exceptions of batches that fail. Records with the same EndRunTime are gathered
 * together, mapped to insertion operations, split by table and then partition key, packed into
 * batches and executed, with only failures kept as the result.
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
    public class BADataTriggerJobRunningMigrator : LogMigrator<BADataTriggerJobRunningInfo, JobLogService>
    {
        /// <summary>
        /// Equality and hash both use the table Name, so distinct CloudTable objects for one table
        /// fall into one group; a null Name throws.
        /// </summary>
        class CloudTableNameComparer : IEqualityComparer<CloudTable>
        {
            public bool Equals(CloudTable x, CloudTable y) => x.Name == y.Name;
            public int GetHashCode(CloudTable obj) => obj.Name.GetHashCode();
        }

        private static CloudTableNameComparer CompareTablesByName =>
            new CloudTableNameComparer();

        /// <summary>
        /// Each ToList forces its stage, so batches execute immediately when this is called. Table
        /// Storage batches must share a partition key, which is why operations are grouped by
        /// PartitionKey before batching.
        /// </summary>
        public IEnumerable<Exception> MigrateRecords(TableStorageLoggerService<BADataTriggerJobRunningInfo> tableStorageService, JobLogService baseLoggerService) =>
            GetBADataTriggerJobRunningQueryResult(baseLoggerService)
                .GroupBy(r => r.EndRunTime)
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
        /// Maps success to Left and an exception to Right, then RightAsEnumerable yields only the
        /// exception, so a failed batch adds one entry and later batches still run.
        /// </summary>
        static IEnumerable<IEnumerable<Exception>> TryToExecuteBatchOperations(Tuple<CloudTable, IEnumerable<TableBatchOperation>> batchOperations) =>
            batchOperations.Map((table, batches) => batches.Map(batch =>
                Try(() => table.ExecuteBatch(batch)).Match(r => Left<IList<TableResult>, Exception>(r),
                                                           e => Right<IList<TableResult>, Exception>(e)).RightAsEnumerable().AsEnumerable()));

        private static List<BADataTriggerJobRunningInfo> GetBADataTriggerJobRunningQueryResult(JobLogService baseLoggerService) =>
            baseLoggerService.GetBADataTriggerJobRunningQueryResult();

        /// <summary>
        /// Reads the group into a list once and returns its records unchanged in the same order,
        /// indexed 0 to Count-1.
        /// </summary>
        private IEnumerable<BADataTriggerJobRunningInfo> IncreaseOneTickForEachDate(IEnumerable<BADataTriggerJobRunningInfo> records)
        {
            var recordsAsList = records.ToList();
            return Range(0, recordsAsList.Count, 1)
                   .Map(i => recordsAsList[i]);
        }
    }
}

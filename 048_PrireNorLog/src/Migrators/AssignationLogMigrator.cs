/*
 * Copies assignation log records from the base logger service into Azure Table storage. Records
 * sharing an AlEntryDate get tick offsets, then each record becomes insertion operations. The
 * operations are grouped by table name and partition key and packed into batches. Every batch is
 * executed, and exceptions from failed batches are returned rather than thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Interfaces.AssignationLog;
using PrireNor.Log.DA.Azure;
using PrireNor.Log.Loggers.Assignation;
using LanguageExt;
using Microsoft.WindowsAzure.Storage.Table;
using static LanguageExt.Prelude;

namespace PrireNor.Log.Migrators
{
    public class AssignationLogMigrator : LogMigrator<AssignationLogInfo, AssignationLogService>
    {
        /// <summary>
        /// Hands out a comparer that matches tables by Name only, so separate CloudTable objects
        /// for one table fall into the same group.
        /// </summary>
        private static CloudTableNameComparer CompareTablesByName
        {
            get { return new CloudTableNameComparer(); }
        }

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

        public IEnumerable<Exception> MigrateRecords(
            TableStorageLoggerService<AssignationLogInfo> tableStorageService,
            AssignationLogService baseLoggerService)
        {
            // The ToList calls make each stage run exactly once, so tick shifts are not reapplied
            // on re-enumeration and batches execute now rather than when the caller enumerates.
            // Operations are grouped by PartitionKey before batching because an Azure table batch
            // must hold a single partition.
            return GetAlarmJobLogInfoQueryResult(baseLoggerService)
                .GroupBy(r => r.AlEntryDate)
                .SelectMany(IncreaseOneTickForEachDate)
                .ToList()
                .SelectMany(tableStorageService.ToInsertionOperations)
                .ToList()
                .GroupBy(g => g.Table, CompareTablesByName)
                .Map(t =>
                    Tuple<CloudTable, IEnumerable<IEnumerable<InsertionOperation>>>(t.Key, t.GroupBy(ins => ins.TableEntity.PartitionKey).Select(e => e)))
                .ToList()
                .Select(t => Tuple(t.Item1, t.Item2))
                .Map(TableStorageUtil.ToBatchInsertions)
                .ToList()
                .SelectMany(TryToExecuteBatchOperations)
                .SelectMany(e => e)
                .ToList();
        }

        /// <summary>
        /// A succeeded batch yields nothing and a failed one yields its exception, so one failure
        /// does not stop later batches.
        /// </summary>
        private static IEnumerable<IEnumerable<Exception>> TryToExecuteBatchOperations(
            Tuple<CloudTable, IEnumerable<TableBatchOperation>> batchOperations)
        {
            return batchOperations.Map((table, batches) => batches.Map(batch =>
                Try(() => table.ExecuteBatch(batch, null))
                    .Match(r => Left<IList<TableResult>, Exception>(r), e => Right<IList<TableResult>, Exception>(e)).RightAsEnumerable().AsEnumerable()));
        }

        private static List<AssignationLogInfo> GetAlarmJobLogInfoQueryResult(AssignationLogService baseLoggerService)
        {
            return baseLoggerService.GetAssignationLogInfoQueryResult();
        }

        /// <summary>
        /// Mutates records in place: the i-th record of a same-date group moves by i ticks, so
        /// three records at T become T, T+1 and T+2.
        /// </summary>
        private IEnumerable<AssignationLogInfo> IncreaseOneTickForEachDate(IEnumerable<AssignationLogInfo> records)
        {
            var recordsAsList = records.ToList();
            return Range(0, recordsAsList.Count).Map(i =>
            {
                recordsAsList[i].AlEntryDate = new DateTime(recordsAsList[i].AlEntryDate.Ticks + i);
                return recordsAsList[i];
            });
        }
    }
}

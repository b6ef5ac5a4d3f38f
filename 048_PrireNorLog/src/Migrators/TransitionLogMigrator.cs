/*
 * Copies transition log records from the base logger service into table storage and returns the
 * exceptions of failed batch insertions. Records sharing an entry date are first spread apart by
 * single ticks. They are then turned into insertion operations, grouped by table name and
 * partition key, packed into batches and executed batch by batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Log.DA.Azure;
using PrireNor.Log.Loggers.Assignation;
using Microsoft.WindowsAzure.Storage.Table;
using Prirenor.Interfaces.AssignationLog;
using LanguageExt;
using static LanguageExt.Prelude;

namespace PrireNor.Log.Migrators
{
    public class TransitionLogMigrator : LogMigrator<TransitionLogInfo, TransitionLogService>
    {
        public IEnumerable<Exception> MigrateRecords(TableStorageLoggerService<TransitionLogInfo> tableStorageService,
            TransitionLogService baseLoggerService)
        {
            // Ticks are added before insertion operations are built, so the shifted dates are what
            // get stored. The final ToList forces every batch to run before returning; the result
            // is empty when all batches succeed.
            return GetTransitionLogInfoQueryResult(baseLoggerService)
                .GroupBy(r => r.TlEntryDate)
                .SelectMany(IncreaseOneTickForEachDate)
                .ToList()
                .SelectMany(tableStorageService.ToInsertionOperations)
                .ToList()
                .GroupBy(g => g.Table, CompareTablesByName)
                .Map(t => Tuple(t.Key, t.GroupBy(ins => ins.TableEntity.PartitionKey)
                    .Select(e => (IEnumerable<InsertionOperation>)e)))
                .ToList()
                .Select(t => Tuple(t.Item1, t.Item2))
                .Map(TableStorageUtil.ToBatchInsertions)
                .ToList()
                .SelectMany(TryToExecuteBatchOperations)
                .SelectMany(e => e)
                .ToList();
        }

        private static IEnumerable<IEnumerable<Exception>> TryToExecuteBatchOperations(
            Tuple<CloudTable, IEnumerable<TableBatchOperation>> batchOperations)
        {
            // Try captures an exception thrown by ExecuteBatch; success maps to Left and failure
            // to Right, so RightAsEnumerable yields nothing for a successful batch and exactly the
            // exception for a failed one.
            return batchOperations.Map((table, batches) => batches
                .Map(batch => LanguageExt.Prelude.Try(() => table.ExecuteBatch(batch))
                    .Match(
                        r => LanguageExt.Prelude.Left<IList<TableResult>, Exception>(r),
                        e => LanguageExt.Prelude.Right<IList<TableResult>, Exception>(e))
                    .RightAsEnumerable().AsEnumerable()));
        }

        private static List<TransitionLogInfo> GetTransitionLogInfoQueryResult(
            TransitionLogService baseLoggerService)
        {
            return baseLoggerService.GetTransitionLogInfoQueryResult();
        }

        private IEnumerable<TransitionLogInfo> IncreaseOneTickForEachDate(IEnumerable<TransitionLogInfo> records)
        {
            IList<TransitionLogInfo> recordsAsList = records.ToList();
            // Mutates records in place: the i-th record of a date group gets i ticks added, so
            // three records at time T become T, T+1 and T+2 ticks.
            return Range(0, recordsAsList.Count, 1).Map(i =>
            {
                recordsAsList[i].TlEntryDate = new DateTime(recordsAsList[i].TlEntryDate.Ticks + i);
                return recordsAsList[i];
            });
        }

        private static CloudTableNameComparer CompareTablesByName => new CloudTableNameComparer();

        /// <summary>
        /// Treats CloudTable instances with equal Name as one table, hashing on Name to match.
        /// </summary>
        private class CloudTableNameComparer : IEqualityComparer<CloudTable>
        {
            public bool Equals(CloudTable x, CloudTable y)
            {
                // ReSharper disable once PossibleNullReferenceException
                return x.Name == y.Name;
            }

            public int GetHashCode(CloudTable obj)
            {
                return obj.Name.GetHashCode();
            }
        }
    }
}

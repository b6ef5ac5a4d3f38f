using PrireNor.Defs;
using PrireNor.Log.DA.Azure;
using PrireNor.Log.Loggers.Jobs;
using Prirenor.Interfaces.JobLog;
using LanguageExt;
using Microsoft.WindowsAzure.Storage.Table;
using System;
using System.Collections.Generic;
using System.Linq;
using static LanguageExt.Prelude;

namespace PrireNor.Log.Migrators
{
    /// <summary>
    ///     Storage log migration.
    /// </summary>
    public class BARepLogMigrator : LogMigrator<BARepLogInfo, JobLogService>
    {
        /// <summary>
        /// Table comparer.
        /// </summary>
        private static CloudTableNameComparer CompareTablesByName => new CloudTableNameComparer();

        /// <summary>
        /// Migrate all the records of a type on the old DB to the new db.
        /// </summary>
        /// <param name="tableStorageService"> Storage service to set. </param>
        /// <param name="baseLoggerService"> DB log service to set. </param>
        /// <returns> List of exceptions occurred during the process. </returns>
        public IEnumerable<Exception> MigrateRecords(TableStorageLoggerService<BARepLogInfo> tableStorageService, JobLogService baseLoggerService)
        {
            // Records are grouped by execution date first so that runs sharing a timestamp can be
            // spread apart before they become entities. The ToList calls force each stage to run
            // once, so the tick shift is applied a single time before the insert operations are
            // built. Operations are then grouped per table by name and per partition key, and each
            // group becomes its own set of batches. One failing batch never stops the rest; every
            // failure is gathered into the returned list, which is empty when every batch
            // succeeds.
            return GetBARepLogInfoQueryResult(baseLoggerService)
            .GroupBy(r => r.RepExecutionDate)
            .SelectMany(IncreaseOneTickForEachDate)
            .ToList()
            .SelectMany(tableStorageService.ToInsertionOperations)
            .ToList()
            .GroupBy(g => g.Table, CompareTablesByName)
            .Map(t => Tuple(t.Key, t.GroupBy(ins => ins.TableEntity.PartitionKey).Select<IGrouping<string, InsertionOperation>, IEnumerable<InsertionOperation>>(e => e)))
            .ToList()
        .Select(t => Tuple(t.Item1, t.Item2))
        .Map(TableStorageUtil.ToBatchInsertions)
        .ToList()
        .SelectMany(TryToExecuteBatchOperations)
        .SelectMany(e => e)
        .ToList();
        }

        /// <summary>
        /// Try to execute batch operation.
        /// </summary>
        /// <param name="batchOperations"> Batch operations. </param>
        /// <returns> List of exceptions. </returns>
        private static IEnumerable<IEnumerable<Exception>> TryToExecuteBatchOperations(Tuple<CloudTable, IEnumerable<TableBatchOperation>> batchOperations)
        {
            // A successful result is put on the Left and the exception on the Right, so
            // RightAsEnumerable yields nothing for a batch that succeeded and exactly one
            // exception for a batch that threw. Batches run one after another in the order
            // ToBatchInsertions produced them.
            return batchOperations.Map((table, batches) => batches.Map(batch => Try(() => table.ExecuteBatch(batch))
                .Match(r => Left<IList<TableResult>, Exception>(r), e => Right<IList<TableResult>, Exception>(e)).RightAsEnumerable().AsEnumerable()));
        }

        /// <summary>
        /// Get all data of run results.
        /// </summary>
        /// <param name="baseLoggerService"> DB Log Service. </param>
        /// <returns> Run Results. </returns>
        private static List<BARepLogInfo> GetBARepLogInfoQueryResult(JobLogService baseLoggerService)
        {
            return baseLoggerService.GetBARepLogInfoQueryResult();
        }

        /// <summary>
        /// Increase one tick for each date on a BARep log info collection.
        /// </summary>
        /// <param name="records"> Report log collection. </param>
        /// <returns> Enumerable with aggrade records. </returns>
        private IEnumerable<BARepLogInfo> IncreaseOneTickForEachDate(IEnumerable<BARepLogInfo> records)
        {
            // The copy gives index access so that each record's offset is its position within the
            // group.
            IList<BARepLogInfo> recordsAsList = records.ToList();
            return Range(0, recordsAsList.Count, 1).Map(i =>
            {
                // The record is changed in place, adding its index in ticks. For three runs at the
                // same instant, the first keeps its time and the next two move by 1 and 2 ticks
                // (100 ns each). A group of one is left unchanged.
                recordsAsList[i].RepExecutionDate = new DateTime(recordsAsList[i].RepExecutionDate.Ticks + i);
                return recordsAsList[i];
            });
        }

        /// <summary>
        /// Compare tables by name.
        /// </summary>
        private class CloudTableNameComparer : IEqualityComparer<CloudTable>
        {
            /// <summary>
            /// Compares by name two table instances.
            /// </summary>
            /// <param name="x"> First table. </param>
            /// <param name="y"> Second table. </param>
            /// <returns> True if the table has the same name. </returns>
            public bool Equals(CloudTable x, CloudTable y)
            {
                // Tables count as equal when their names match even when they are separate
                // instances, so all operations for one table fall into a single group.
                return x.Name == y.Name;
            }

            /// <summary>
            /// Get hashcode.
            /// </summary>
            /// <param name="obj"> Table. </param>
            /// <returns> HashCode of the table name. </returns>
            public int GetHashCode(CloudTable obj)
            {
                // The hash comes from the name alone so that it agrees with Equals.
                return obj.Name.GetHashCode();
            }
        }
    }
}

// Using the Microsoft Azure Storage SDK

using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Log.DA.Azure;
using PrireNor.Log.Loggers;
using Prirenor.Interfaces.EntityLog;

using LanguageExt;
using Microsoft.WindowsAzure.Storage.Table;
using static LanguageExt.Prelude;

namespace PrireNor.Log.Migrators
{
    /// <summary>
    /// Runs the same batch migration as the job log migrator, keyed on ElEntryDate instead of the
    /// job execution date.
    /// </summary>
    public class EntityLogMigrator : LogMigrator<EntityLogInfo, EntityLogService>
    {
        /// <summary>
        /// Groups CloudTable objects by Name alone, so separate instances for one table fall into
        /// one group. Neither argument may be null.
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

        private static CloudTableNameComparer CompareTablesByName { get => new CloudTableNameComparer(); }

        /// <summary>
        /// Returns the exceptions from failed batch inserts. An empty list means every batch was
        /// written.
        /// </summary>
        public IEnumerable<Exception> MigrateRecords(
            TableStorageLoggerService<EntityLogInfo> tableStorageService,
            EntityLogService baseLoggerService)
        {
            // Records are grouped by entry date, and each group is spread by ticks. The list is
            // then materialised so that re-enumeration does not apply the shift twice. After that
            // comes table insertion, then grouping by table name and then by partition key,
            // because a table batch may only span one partition.
            return GetAllEntityLogRecords(baseLoggerService)
                .GroupBy(elLog => elLog.ElEntryDate)
                .SelectMany(IncreaseOneTickForEachDate)
                .ToList()
                .SelectMany(tableStorageService.ToInsertionOperations)
                .ToList()
                .GroupBy(insertionOperation => insertionOperation.Table, CompareTablesByName)
                .Map(grouped => Tuple(
                    grouped.Key,
                    grouped
                        .GroupBy(entity => entity.TableEntity.PartitionKey)
                        .Select<IGrouping<string, InsertionOperation>, IEnumerable<InsertionOperation>>(e => e)))
                .ToList()
                .Select(tableWithBatchOperations => Tuple(tableWithBatchOperations.Item1, tableWithBatchOperations.Item2))
                .Map(TableStorageUtil.ToBatchInsertions)
                .ToList()
                .SelectMany(TryToExecuteBatchOperations)
                .SelectMany(exceptions => exceptions)
                .ToList();
        }

        /// <summary>
        /// Wraps each batch execution in Try. Results become Left and exceptions become Right, so
        /// RightAsEnumerable yields only the failure, if there is one.
        /// </summary>
        private static IEnumerable<IEnumerable<Exception>> TryToExecuteBatchOperations(
            Tuple<CloudTable, IEnumerable<TableBatchOperation>> batchOperations)
        {
            return batchOperations.Map(
                (table, batches) => batches.Map(
                    batch => Try(
                        () => table.ExecuteBatch(batch)
                        ).Match(
                            r => Either<
                                IList<TableResult>,
                                Exception
                            >.Left(r),
                            e => Either<
                                    IList<TableResult>,
                                    Exception
                            >.Right(e)).RightAsEnumerable().AsEnumerable()
                    )
                );

        }

        /// <summary>
        /// Loads the full set of entity log records in one call before any grouping starts.
        /// </summary>
        private static List<EntityLogInfo> GetAllEntityLogRecords(EntityLogService baseLoggerService) =>
            baseLoggerService.GetEntityLogQueryResult();

        /// <summary>
        /// Shifts the i-th record of a same-date group forward by i ticks. An empty group yields
        /// nothing, and a single record keeps its date.
        /// </summary>
        private IEnumerable<EntityLogInfo> IncreaseOneTickForEachDate( IEnumerable<EntityLogInfo> records)
        {
            IList<EntityLogInfo> recordsAsList = records.ToList();
            return Range(0, recordsAsList.Count, 1)
                .Map(i =>
                {
                    // Ticks are 100-nanosecond units, so the change is tiny, but equal entry dates
                    // become distinct.
                    recordsAsList[i].ElEntryDate =
                        new DateTime(recordsAsList[i].ElEntryDate.Ticks + i);
                    return recordsAsList[i];
                });
        }
    }
}

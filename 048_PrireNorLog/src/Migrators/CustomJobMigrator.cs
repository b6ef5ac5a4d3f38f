// Using the Microsoft Azure Storage SDK
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Log.DA.Azure;
using PrireNor.Log.Loggers.Jobs;
using Prirenor.Interfaces.JobLog;
using LanguageExt;
using Microsoft.WindowsAzure.Storage.Table;
using static LanguageExt.Prelude;

namespace PrireNor.Log.Migrators
{
    public class CustomJobMigrator: LogMigrator<CustomJobLogInfo, JobLogService>
    {
        /// <summary>
        /// Handed out fresh on each access; the comparer keeps no state, so every instance groups
        /// the same way.
        /// </summary>
        private static CloudTableNameComparer CompareTablesByName
        {
            get { return new CloudTableNameComparer(); }
        }

        /// <summary>
        /// Reads every custom job log record and writes it to table storage in batches. Returns one
        /// exception per failed batch, or an empty list when all batches succeed.
        /// </summary>
        public IEnumerable<Exception> MigrateRecords(
            TableStorageLoggerService<CustomJobLogInfo> tableStorageService, 
            JobLogService baseLoggerService)
        {
            // The ToList calls matter because the tick shift changes records lazily. Without the
            // first one, each further enumeration would shift the dates again. Operations are
            // grouped first by table name, then by partition key, since one batch must target a
            // single partition.
            return GetAllCustomJobLogInfoRecords(baseLoggerService)
                .GroupBy(jllog => jllog.JobExecutionDate)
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
        /// Each batch runs on its own, so one failure does not stop the rest. A success lands on
        /// the Left side and is dropped by RightAsEnumerable, leaving zero or one exception per
        /// batch.
        /// </summary>
        private static IEnumerable<IEnumerable<Exception>> TryToExecuteBatchOperations(Tuple<CloudTable, IEnumerable<TableBatchOperation>> batchOperations)
        {
            return batchOperations.Map(
                (table, batches) => batches.Map(
                    batch => Try(
                        () => table.ExecuteBatch(batch)
                        ).Match(
                            r => Left<IList<TableResult>, Exception>(r),
                            e => Right<IList<TableResult>, Exception>(e)).RightAsEnumerable().AsEnumerable()
                    )
                );

        }


        /// <summary>
        /// Two CloudTable instances with the same Name count as one group. Both arguments must be
        /// non-null, since Name is read directly.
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

        private static List<CustomJobLogInfo> GetAllCustomJobLogInfoRecords(JobLogService baseLoggerService)
        {
            return baseLoggerService.GetCustomJobLogInfoQueryResult();
        }

        /// <summary>
        /// Adds each record's index within its same-date group as extra ticks. Three records at
        /// time T become T, T plus 1 tick and T plus 2 ticks, so their timestamps end up distinct.
        /// </summary>
        private IEnumerable<CustomJobLogInfo> IncreaseOneTickForEachDate(IEnumerable<CustomJobLogInfo> records)
        {
            IList<CustomJobLogInfo> recordsAsList = records.ToList();
            return Range(0, recordsAsList.Count, 1)
                .Map(i =>
                {
                    // Sets the new date on the record object itself rather than on a copy.
                    recordsAsList[i].JobExecutionDate = new DateTime(recordsAsList[i].JobExecutionDate.Ticks + i);
                    return recordsAsList[i];
                });
        }
    }
}

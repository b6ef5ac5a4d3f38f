/*
 * Copies every auth log record from another AuthLogService into Azure Table Storage and returns
 * the exceptions thrown by failed batch writes. Records that share a timestamp are first moved
 * apart by single ticks. The target service then turns them into insertion operations, which are
 * grouped by table and partition key and executed as batches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Log.DA.Azure.Authentication;
using Prirenor.Interfaces.AuthLog;
using LanguageExt;
using Microsoft.WindowsAzure.Storage.Table;

namespace PrireNor.Log.DA.Azure
{
    public class AuthLogMigrator : LogMigrator<AuthLogInfo, AuthLogService>
    {
        private static CloudTableNameComparer CompareTablesByName => new CloudTableNameComparer();

        public IEnumerable<Exception> MigrateRecords(TableStorageLoggerService<AuthLogInfo> tableStorageService, AuthLogService baseLoggerService)
        {
            // Records are grouped by Date so that each timestamp can be made distinct before ticks
            // become row keys. The ToList after the shift runs the in-place change once, because
            // enumerating again would add the offsets a second time. Operations are grouped by
            // partition key because a Table Storage batch may touch only one partition.
            return GetAllAuthRecords(baseLoggerService)
                .GroupBy(r => r.Date)
                .SelectMany(IncreaseOneTickForEachDate)
                .ToList()
                .SelectMany(tableStorageService.ToInsertionOperations)
                .ToList()
                .GroupBy(g => g.Table, CompareTablesByName)
                .Map(t => Prelude.Tuple(t.Key, t.GroupBy(ins => ins.TableEntity.PartitionKey).Select<IGrouping<string, InsertionOperation>, IEnumerable<InsertionOperation>>(e => e)))
                .ToList()
                .Select(t => Prelude.Tuple(t.Item1, t.Item2))
                .Map(TableStorageUtil.ToBatchInsertions)
                .ToList()
                .SelectMany(TryToExecuteBatchOperations)
                .SelectMany(e => e)
                .ToList();
        }


        /// <summary>
        /// Each batch yields an enumerable that holds its exception if ExecuteBatch threw, or
        /// nothing if it succeeded. Match puts results on the Left and exceptions on the Right, and
        /// RightAsEnumerable keeps only the Right.
        /// </summary>
        private static IEnumerable<IEnumerable<Exception>> TryToExecuteBatchOperations(Tuple<CloudTable, IEnumerable<TableBatchOperation>> batchOperations)
        {
            return batchOperations.Map((table, batches) =>
            {
                return batches.Map(batch => Prelude.Try<IList<TableResult>>(() => table.ExecuteBatch(batch)).Match(r => Prelude.Left<IList<TableResult>, Exception>(r), e => Prelude.Right<IList<TableResult>, Exception>(e)).RightAsEnumerable().AsEnumerable());
            });
        }


        private static List<AuthLogInfo> GetAllAuthRecords(AuthLogService baseLoggerService)
        {
            return baseLoggerService.GetAuthLogQueryResult(new AuthLogParameters() {Domain = "", UserName = ""},
                new PaginationInfo() {CurrentPage = 1, PageSize = int.MaxValue, TotalPages = 1});
            
        }

        /// <summary>
        /// Changes the records in place: the i-th record of a same-date group gets i ticks added,
        /// so three records at tick T become T, T+1 and T+2.
        /// </summary>
        private IEnumerable<AuthLogInfo> IncreaseOneTickForEachDate(IEnumerable<AuthLogInfo> records)
        {
            var recordsAsList = records.ToList();

            return Prelude.Range(0, recordsAsList.Count).Map(i =>
            {
                recordsAsList[i].Date = new DateTime(recordsAsList[i].Date.Ticks + i);
                return recordsAsList[i];
            });
        }

        /// <summary>
        /// Compares tables by Name, so operations holding different CloudTable instances of one
        /// table fall into one group.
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

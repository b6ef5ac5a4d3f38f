/*
 * Migrates alarm job log records from the job log service into table storage and returns the
 * exceptions from any batch inserts that failed. Records that share a RegisterDate get one extra
 * tick per position, which spreads their timestamps apart. Each record then becomes insertion
 * operations, grouped first by table name and then by partition key, and each group becomes batch
 * operations. Every batch is executed, and one failure does not stop the batches after it. The
 * ToList calls force each stage to run completely before the next stage starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Log.DA.Azure;
using PrireNor.Log.Loggers.Jobs;
using Prirenor.Interfaces.JobLog;
using LanguageExt;
using Microsoft.WindowsAzure.Storage.Table;
using Prelude = LanguageExt.Prelude;

namespace PrireNor.Log.Migrators
{
    public class AlarmJobLogMigrator: LogMigrator<AlarmJobLogInfo, JobLogService>
    {
        /// <summary>
        /// A new comparer is built on each access; it is stateless, so every instance groups tables
        /// the same way.
        /// </summary>
        private static CloudTableNameComparer CompareTablesByName => new CloudTableNameComparer();

        public IEnumerable<Exception> MigrateRecords(TableStorageLoggerService<AlarmJobLogInfo> tableStorageService, JobLogService baseLoggerService)
        {
            return
                GetAlarmJobLogInfoQueryResult(baseLoggerService)
                    .GroupBy(r => r.RegisterDate)
                    .SelectMany(IncreaseOneTickForEachDate)
                    .ToList()
                    .SelectMany(tableStorageService.ToInsertionOperations)
                    .ToList()
                    .GroupBy(g => g.Table, CompareTablesByName)
                    .Map(t => Prelude.Tuple<CloudTable, IEnumerable<IEnumerable<InsertionOperation>>>(t.Key, t.GroupBy(ins => ins.TableEntity.PartitionKey).Select(e => e)))
                    .ToList()
                    .Select(t => Prelude.Tuple(t.Item1, t.Item2))
                    .Map(TableStorageUtil.ToBatchInsertions)
                    .ToList()
                    .SelectMany(TryToExecuteBatchOperations)
                    .SelectMany(e => e)
                    .ToList();
        }

        /// <summary>
        /// Each batch is wrapped in Try: a result goes to Left and an exception to Right, and
        /// RightAsEnumerable yields only that exception. A successful batch therefore gives an
        /// empty sequence.
        /// </summary>
        static IEnumerable<IEnumerable<Exception>> TryToExecuteBatchOperations(
            Tuple<CloudTable, IEnumerable<TableBatchOperation>> batchOperations)
        {
            return
                batchOperations.Map((table, batches) =>
                    batches.Map(
                        batch =>
                            Prelude.Try(() => table.ExecuteBatch(batch))
                                .Match(r => Prelude.Left<IList<TableResult>, Exception>(r), e => Prelude.Right<IList<TableResult>, Exception>(e))
                                .RightAsEnumerable().AsEnumerable()));
        }

        /// <summary>
        /// Compares tables only by Name, so two instances pointing at the same table count as
        /// equal.
        /// </summary>
        class CloudTableNameComparer : IEqualityComparer<CloudTable>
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

        private static List<AlarmJobLogInfo> GetAlarmJobLogInfoQueryResult(JobLogService baseLoggerService)
        {
            return baseLoggerService.GetAlarmJobLogInfoQueryResult();
        }

        /// <summary>
        /// Changes each record in place, and only when the result is enumerated; the ToList in
        /// MigrateRecords makes that happen. For example, three records at 10:00:00 become
        /// 10:00:00, 10:00:00 plus one tick, and 10:00:00 plus two ticks.
        /// </summary>
        private IEnumerable<AlarmJobLogInfo> IncreaseOneTickForEachDate(IEnumerable<AlarmJobLogInfo> records)
        {
            var recordsAsList = records.ToList();
            return
                Prelude.Range(0, recordsAsList.Count, 1)
                    .Map(i =>
                    {
                        recordsAsList[i].RegisterDate = new DateTime(recordsAsList[i].RegisterDate.Ticks + i);
                        return recordsAsList[i];
                    });
        }
    }
}

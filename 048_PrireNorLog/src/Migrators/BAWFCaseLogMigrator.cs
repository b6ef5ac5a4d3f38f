extern alias AzureStorageLib;

using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Interfaces.CaseLog;
using LanguageExt;

namespace PrireNor.Log.Migrators
{
    using StorageResultsList = IList<AzureStorageLib::Microsoft.WindowsAzure.Storage.Table.TableResult>;
    using BatchOp = AzureStorageLib::Microsoft.WindowsAzure.Storage.Table.TableBatchOperation;
    using CloudTable = AzureStorageLib::Microsoft.WindowsAzure.Storage.Table.CloudTable;
    using DA.Azure;

    /// <summary>
    /// Class that manage the logic for migrate wf case logs.
    /// </summary>
    public class BAWFCaseLogMigrator :
        LogMigrator<BAWFCaseLogInfo, CaseLogService>
    {
        /// <summary>
        /// Groups operations by table name, so separate CloudTable instances for the same table
        /// fall into one group and share batches.
        /// </summary>
        private static CloudTableNameComparer CompareTablesByName
            => new CloudTableNameComparer();

        /// <summary>
        /// Migrates the wf case log records from the database to the table storage.
        /// </summary>
        /// <param name="tableStorageService">
        /// The azure table implementation of <see cref="CaseLogService"/>.
        /// </param>
        /// <param name="baseLoggerService">The database service.</param>
        /// <returns>List of errors that happend.</returns>
        public IEnumerable<Exception> MigrateRecords(
            TableStorageLoggerService<BAWFCaseLogInfo> tableStorageService, CaseLogService baseLoggerService)
        {
            // Add one tick to each record that shares its entry date with another
            // Convert the legacy record to InsertionOperation(s)
            // Group the InsertionOperation(s) by CloudTable instance
            // For each Table() (eg the table to insert the record), execute a batch operation
            // Execute the batch operation
            IEnumerable<Exception> exceptions =
                GetAllCaseLogRecords(baseLoggerService)
                    .GroupBy(r => r.WfCaseLogEntryDate)
                    .SelectMany(IncreaseOneTickForEachItem)
                    .ToList()
                    .SelectMany(tableStorageService.ToInsertionOperations)
                    .ToList()
                    .GroupBy(g => g.Table, CompareTablesByName)
                    .Map(t => LanguageExt.Prelude.Tuple(t.Key,
                        t.GroupBy(ins => ins.TableEntity.PartitionKey).Select(e => e as IEnumerable<InsertionOperation>)))
                    .ToList()
                    .Select(t => LanguageExt.Prelude.Tuple(t.Item1, t.Item2))
                    .Map(TableStorageUtil.ToBatchInsertions)
                    .ToList()
                    .SelectMany(TryToExecuteBatchOperations)
                    .SelectMany(e => e);

            // Nothing is written until this point: the ToList forces every batch to run, and
            // returns only the exceptions from failed batches.
            return exceptions.ToList();
        }

        private static List<BAWFCaseLogInfo> GetAllCaseLogRecords(CaseLogService baseLoggerService)
    => baseLoggerService.GetAllBAWFCaseLogResult();

        /// <summary>
        /// Success maps to Left and failure to Right, so RightAsEnumerable yields only the
        /// exception. Each batch runs in its own Try, so one failed batch never stops the rest.
        /// </summary>
        private static IEnumerable<IEnumerable<Exception>> TryToExecuteBatchOperations(
            Tuple<CloudTable, IEnumerable<BatchOp>> batchOperations)
            => batchOperations.Map(
                    (table, batches) => batches.Map(
                        (BatchOp batch) =>
                               LanguageExt.Prelude.Try(() => table.ExecuteBatch(batch))
                                        .Match( r => LanguageExt.Prelude.Left<StorageResultsList, Exception>(r),
                                                e => LanguageExt.Prelude.Right<StorageResultsList, Exception>(e)
                                                ).RightAsEnumerable().AsEnumerable()
                    )
                );

        /// <summary>
        /// Mutates the records in place. In a group of three records at tick T, they become T, T+1
        /// and T+2, with the first one unchanged. The Map is lazy, so the ToList after SelectMany
        /// in MigrateRecords keeps the ticks from being added twice.
        /// </summary>
        private IEnumerable<BAWFCaseLogInfo> IncreaseOneTickForEachItem(IEnumerable<BAWFCaseLogInfo> records)
        {
            IList<BAWFCaseLogInfo> recordsAsList = records.ToList();
            return LanguageExt.Prelude
                              .Range(0, recordsAsList.Count, 1)
                              .Map(i =>{
                                recordsAsList[i].WfCaseLogEntryDate = new DateTime(recordsAsList[i].WfCaseLogEntryDate.Ticks + i);
                                return recordsAsList[i];
                              });
        }

        private class CloudTableNameComparer : IEqualityComparer<CloudTable>
        {
            /// <summary>
            /// Both arguments and their Name must be non-null, or this throws.
            /// </summary>
            public bool Equals(CloudTable x, CloudTable y) => x.Name == y.Name;

            public int GetHashCode(CloudTable obj) => obj.Name.GetHashCode();
        }
    }
}

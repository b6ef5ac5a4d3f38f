/*
 * Copies attrib log records from the entity log service into Azure Table storage. Records are
 * grouped by IdAttrib, and each record becomes insertion operations. The operations are grouped by
 * table name and then by partition key, because an Azure table batch must hold a single partition,
 * and are then packed into batches. Each batch is executed, and exceptions from failed batches are
 * collected and returned instead of thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Interfaces.AssignationLog;
using Prirenor.Interfaces.EntityLog;
using PrireNor.Log.DA.Azure;
using PrireNor.Log.Loggers.Assignation;
using LanguageExt;
using LanguageExt.ClassInstances;
using Microsoft.WindowsAzure.Storage.Table;
using static LanguageExt.Prelude;

namespace PrireNor.Log.Migrators
{
    public class AttribLogMigrator : LogMigrator<AttribLogInfo, EntityLogService>
    {
        private static CloudTableNameComparer CompareTablesByName
        {
            get { return new CloudTableNameComparer(); }
        }

        public IEnumerable<Exception> MigrateRecords(
            TableStorageLoggerService<AttribLogInfo> tableStorageService,
            EntityLogService baseLoggerService)
        {
            // The ToList calls force every stage to run once at call time, batch execution
            // included, instead of when the caller enumerates the result.
            return GetAllAttribLogRecords(baseLoggerService)
                .GroupBy(r => r.IdAttrib)
                .SelectMany(IncreaseOneTickForEachItem)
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

        private static IEnumerable<IEnumerable<Exception>> TryToExecuteBatchOperations(
            Tuple<CloudTable, IEnumerable<TableBatchOperation>> batchOperations)
        {
            // Try catches a failing ExecuteBatch. Mapping failure to Right and taking
            // RightAsEnumerable leaves one exception per failed batch and none for a batch that
            // succeeds.
            return batchOperations.Map((table, batches) => batches.Map(batch =>
                Try(() => table.ExecuteBatch(batch, null))
                    .Match(r => Left<IList<TableResult>, Exception>(r), e => Right<IList<TableResult>, Exception>(e)).RightAsEnumerable().AsEnumerable()));
        }

        private static List<AttribLogInfo> GetAllAttribLogRecords(EntityLogService baseLoggerService)
        {
            return baseLoggerService.GetAllAttribLogRecords();
        }

        /// <summary>
        /// Returns the group's records in their original order, each one the same object that was
        /// passed in.
        /// </summary>
        private IEnumerable<AttribLogInfo> IncreaseOneTickForEachItem(IEnumerable<AttribLogInfo> records)
        {
            var recordsAsList = records.ToList();
            return Range(0, recordsAsList.Count).Map(i =>
            {
                recordsAsList[i].IdAttrib = recordsAsList[i].IdAttrib;
                return recordsAsList[i];
            });
        }

        /// <summary>
        /// Equality and hash use only Name, so CloudTable instances naming the same table share one
        /// group.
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

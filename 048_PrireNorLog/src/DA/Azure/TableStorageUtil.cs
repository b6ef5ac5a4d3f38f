/*
 * Builds and runs Azure Table Storage queries and batch writes. The delete paths page through
 * every entity that matches a partition key or a set of typed conditions and wrap each entity in a
 * DeleteOperation. batchExecuteOperations then groups those deletes by table name and partition
 * key, splits each group into batches of at most 100 and executes them. Insertions are split the
 * same way through ToBatchInsertions. A failed batch is returned as an exception rather than
 * thrown.
 */
using LanguageExt;
using Microsoft.WindowsAzure.Storage.Table;
using PrireNor.Log.DA.Azure.Query;

using static LanguageExt.Prelude;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.Log.DA.Azure
{
    public static class TableStorageUtil
    {
        /// <summary>
        /// A new comparer is created on every access; it treats CloudTable instances as equal when
        /// their names match.
        /// </summary>
        private static CloudTableNameComparer CompareTablesByName => new CloudTableNameComparer();

        /// <summary>
        /// The input is a table whose insertions are already grouped by partition key, because an
        /// Azure batch may touch only one partition. Each group is split into batches of at most
        /// 100, and all the batches are flattened into one sequence.
        /// </summary>
        public static BatchInsertionOperation ToBatchInsertions(Tuple<CloudTable, IEnumerable<IEnumerable<InsertionOperation>>> insertionsByTableAndPartitionKey)
        {
            var batchOperations = insertionsByTableAndPartitionKey
                                    .Map((t, inOps) => Tuple(t, inOps.Map(ops => ToBatchOperations(ops.Map(o => o.Operation))).SelectMany(e => e)));

            return new BatchInsertionOperation(batchOperations.Item1, batchOperations.Item2);
        }

        public static IEnumerable<DeleteOperation> GetDeleteOperationByPartitionKey(CloudTable table, string partitionKey)
        {
            List<TableEntity> listEntities = new List<TableEntity>();
            TableContinuationToken tableContinuationToken = null;

            // Keeps requesting segments and passes back each continuation token until the service
            // returns none, so every matching entity is loaded into memory before any delete is
            // built.
            do
            {
                TableQuerySegment<TableEntity> querySegment = table.ExecuteQuerySegmented(
                    GetQueryByPartition(partitionKey),
                    tableContinuationToken);

                tableContinuationToken = querySegment.ContinuationToken;
                listEntities.AddRange(querySegment.Results);
            }
            while (tableContinuationToken != null);

            return listEntities
                    .SelectMany(entity => ToDeleteOperationsByPartitionKey(table, entity))
                    .ToList();
        }

        public static IEnumerable<DeleteOperation> GetDeleteOperationByPartitionKeyAndParameters(
                                                                                        CloudTable table,
                                                                                        QueryAzure parameters)
        {
            List<TableEntity> listEntities = new List<TableEntity>();

            TableContinuationToken tableContinuationToken = null;

            do
            {
                TableQuerySegment<TableEntity> querySegment = table.ExecuteQuerySegmented(
                    GetQueryByPartitionAndParameters(parameters),
                    tableContinuationToken);

                tableContinuationToken = querySegment.ContinuationToken;
                listEntities.AddRange(querySegment.Results);
            }
            while (tableContinuationToken != null);

            return listEntities
                    .SelectMany(entity => ToDeleteOperationsByPartitionKey(table, entity))
                    .ToList();
        }

        /// <summary>
        /// Each condition becomes one typed filter, and all the filters are joined with "and"; a
        /// QueryAzure with no conditions reaches AssembleQuery with an empty list.
        /// </summary>
        private static TableQuery<TableEntity> GetQueryByPartitionAndParameters(QueryAzure paramters)
        {
            var listQueries = new List<string>();

            foreach (var item in paramters.GetListConditions())
            {
                listQueries.Add(GetFilterCondition(item));
            }

            return AssembleQuery(listQueries, "and");
        }

        private static string GetFilterCondition(Condition condition)
        {
            var result = "";

            // The type name picks the filter generator. Value is cast to that type, so a mismatch
            // such as a long boxed under "int" throws InvalidCastException, and any other type
            // name leaves the condition as an empty string.
            switch(condition.Parameter.Type)
            {
                case "int":
                    result = TableQuery.GenerateFilterConditionForInt(
                                        condition.NameParameter, 
                                        condition.QueryComparisons,
                                        (int)condition.Parameter.Value);
                    break;
                case "long":
                    result = TableQuery.GenerateFilterConditionForLong(
                                        condition.NameParameter, 
                                        condition.QueryComparisons,
                                        (long)condition.Parameter.Value);
                    break;
                case "string":
                    result = TableQuery.GenerateFilterCondition(
                                        condition.NameParameter, 
                                        condition.QueryComparisons, 
                                        (string)condition.Parameter.Value);
                    break;              
            }

            return result;
        }

        private static TableQuery<TableEntity> GetQueryByPartition(string partitionKey)
        {
            return AssembleQuery(new List<string>
            {
                TableQuery.GenerateFilterCondition(
                    "PartitionKey",
                    QueryComparisons.Equal,
                    partitionKey)
            }, "and");
        }

        private static IEnumerable<DeleteOperation> ToDeleteOperationsByPartitionKey(CloudTable table, TableEntity record)
        {
            return List(
                new DeleteOperation(table, record));
        }

        public static IEnumerable<Exception> batchExecuteOperations(IEnumerable<DeleteOperation> deleteOperations)
        {
            // Grouping first by table name and then by partition key keeps every batch inside one
            // table and one partition. The final ToList runs all the batches at once and collects
            // the exceptions from the failed ones, so an empty result means every batch succeeded.
            var batchDop =
                deleteOperations
                    .GroupBy(g => g.Table, CompareTablesByName)
                    .Map(t => Tuple(t.Key, t.GroupBy(del => del.TableEntity.PartitionKey).Select(e => e.AsEnumerable())))
                    .ToList()
                    .Select(t => Tuple(t.Item1, t.Item2))
                    .Map(ToBatchDelete)
                    .ToList()
                    .SelectMany(TryToExecuteBatchOperations)
                    .SelectMany(e => e)
                    .ToList();

            return batchDop;
        }

        private static BatchDeleteOperation ToBatchDelete(Tuple<CloudTable, IEnumerable<IEnumerable<DeleteOperation>>> DeleteByPartitionKey)
        {
            // Uses the same splitting as ToBatchInsertions: each partition group of deletes
            // becomes batches of at most 100, flattened per table.
            var batchOperations = DeleteByPartitionKey.Map((t, delOps) => Tuple(t, delOps.Map(ops => ToBatchOperations(ops.Map(o => o.Operation))).SelectMany(e => e)));

            return new BatchDeleteOperation(batchOperations.Item1, batchOperations.Item2);
        }

        private static TableQuery<TableEntity> GetQueryByPartitionAndParameter(string partitionKey, List<Tuple<string,string,string>> listParameters)
        {
            List<string> listQueries;

            // The PartitionKey filter is added only for a non-empty key. Each tuple then adds a
            // string filter made of the property name, the comparison operator and the value.
            if (!string.IsNullOrEmpty(partitionKey))
            {
                listQueries = new List<string>
                {
                    TableQuery.GenerateFilterCondition(
                        "PartitionKey",
                        QueryComparisons.Equal,
                        partitionKey)
                };
            }
            else
            {
                listQueries = new List<string>();
            }

            foreach (var parameter in listParameters)
                listQueries.Add(TableQuery.GenerateFilterCondition(parameter.Item1, parameter.Item2, parameter.Item3));

            return AssembleQuery(listQueries, "and");
        }
        
        private static TableQuery<TableEntity> AssembleQuery(IEnumerable<string> filters, string oper)
        {
            return (new TableQuery<TableEntity>()
                .Where(filters.Aggregate((filterA, filterB) => TableQuery.CombineFilters(filterA, oper, filterB)))
                .Take(1000));
        }

        private static IEnumerable<IEnumerable<Exception>> TryToExecuteBatchOperations(Tuple<CloudTable, IEnumerable<TableBatchOperation>> batchOperations)
        {
            // Each batch runs inside Try. A result goes to Left and an exception goes to Right,
            // and RightAsEnumerable keeps only the exceptions, so a successful batch adds nothing.
            // AsParallel lets the batches of one table run at the same time once the result is
            // enumerated.
            return batchOperations.Map((table, batches) => batches.Map(batch => Try(() => table.ExecuteBatch(batch)).Match(r => Left<IList<TableResult>, Exception>(r), e => Right<IList<TableResult>, Exception>(e)).RightAsEnumerable().AsEnumerable()).AsParallel());
        }

        private static IEnumerable<TableBatchOperation> ToBatchOperations(IEnumerable<TableOperation> entries)
        {
            var entriesAsList = entries.ToList();
            // Using ceil(count / 100) groups ensures that no group exceeds the 100-operation batch
            // limit.
            var amountOfGroups = GetBatchGroupAmount(entriesAsList.Count);

            // Indices are dealt round-robin by i % groups, so 250 operations give 3 groups of 84,
            // 83 and 83. An empty list yields no index, so the group count of zero is never used
            // as a divisor.
            var x =
                Range(0, entriesAsList.Count,1)
                    .GroupBy(i => i % (amountOfGroups))
                    .Map(g => g.Map(i => entriesAsList[i]))
                    .Map(ToBatchOperation);

            return x;
        }

        private static TableBatchOperation ToBatchOperation(IEnumerable<TableOperation> list)
        {
            var tableBatchOperation = new TableBatchOperation();
            list.ToList().ForEach(op => tableBatchOperation.Add(op));
                
            return tableBatchOperation;
        }

        private static int GetBatchGroupAmount(int authLogCount)
        {
            // Example: 100 gives 1, 101 gives 2 and 0 gives 0.
            return (int)Math.Ceiling(Convert.ToDouble(authLogCount) / 100);
        }
        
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
    }
}

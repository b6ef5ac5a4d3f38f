/*
 * Pairs Azure table operations with the CloudTable they target, so that single deletes and
 * insert-or-merge writes can be deduplicated and grouped by table and partition before they are
 * sent as batches. DeleteOperation and InsertionOperation keep the entity next to the built
 * TableOperation, which lets grouping code read its PartitionKey. The two batch types only pair a
 * table with batch operations that are already built.
 */
using Microsoft.WindowsAzure.Storage.Table;
using System;
using System.Collections.Generic;

namespace PrireNor.Log.DA.Azure
{
    public class DeleteOperation : Tuple<CloudTable, TableOperation>
    {
        public CloudTable Table => Item1;

        public TableOperation Operation => Item2;

        public ITableEntity TableEntity { get; }

        public DeleteOperation(CloudTable table, ITableEntity entity) : base(table, TableOperation.Delete(entity))
        {
            this.TableEntity = entity;
        }

        /// <summary>
        /// Two deletes are equal when their entities are equal by the entity's own Equals and their
        /// tables have the same name, so separate CloudTable instances for one table still match.
        /// </summary>
        public override bool Equals(object ob)
        {
            var operation = ob as DeleteOperation;

            if (operation == null)
                return false;

            return TableEntity.Equals(operation.TableEntity) && Table.Name.Equals(operation.Table.Name);
        }

        public override int GetHashCode()
        {
            // Joins both hash codes into a string and hashes that string, which keeps the hash
            // consistent with Equals because both use the same two parts.
            return $"{TableEntity.GetHashCode()}|{Table.Name.GetHashCode()}".GetHashCode();
        }
    }

    public class BatchInsertionOperation : Tuple<CloudTable, IEnumerable<TableBatchOperation>>
    {
        public BatchInsertionOperation(CloudTable table, IEnumerable<TableBatchOperation> operations) : base(table, operations) { }
    }

    public class BatchDeleteOperation : Tuple<CloudTable, IEnumerable<TableBatchOperation>>
    {
        public BatchDeleteOperation(CloudTable table, IEnumerable<TableBatchOperation> operations) : base(table, operations) { }
    }

    public class InsertionOperation : Tuple<CloudTable, TableOperation>
    {
        public CloudTable Table => Item1;

        public TableOperation Operation => Item2;

        public ITableEntity TableEntity { get; }

        /// <summary>
        /// InsertOrMerge adds the entity, or merges its properties into an existing entity with the
        /// same keys.
        /// </summary>
        public InsertionOperation(CloudTable table, ITableEntity entity) : base(table, TableOperation.InsertOrMerge(entity))
        {
            this.TableEntity = entity;
        }

        public override bool Equals(object ob)
        {
            var operation = ob as InsertionOperation;

            if (operation == null)
                return false;

            return TableEntity.Equals(operation.TableEntity) && Table.Name.Equals(operation.Table.Name);
        }

        public override int GetHashCode()
        {
            return $"{TableEntity.GetHashCode()}|{Table.Name.GetHashCode()}".GetHashCode();
        }
    }
}

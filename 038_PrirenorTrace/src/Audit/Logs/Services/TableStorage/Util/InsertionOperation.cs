/*
 * Pairs a table with an Insert operation for an entity, keeping the entity for comparison.
 */
using System;
using Microsoft.WindowsAzure.Storage.Table;

namespace Prirenor.Trace.Audit.Logs.Services.TableStorage.Util
{
    internal class InsertionOperation : Tuple<CloudTable, TableOperation>
    {
        public CloudTable Table => this.Item1;

        public TableOperation Operation => this.Item2;

        public ITableEntity TableEntity { get; }

        public InsertionOperation(CloudTable table, ITableEntity entity) : base(table, TableOperation.Insert(entity))
        {
            this.TableEntity = entity;
        }

        /// <summary>
        /// Two insertions are equal when their entities are equal and their tables share a name;
        /// the hash joins both hash codes in one string, so equal insertions hash alike.
        /// </summary>
        public override bool Equals(object ob)
        {
            var other = ob as InsertionOperation;

            if (other == null)
            {
                return false;
            }

            return this.TableEntity.Equals(other.TableEntity) && this.Table.Name.Equals(other.Table.Name);
        }

        public override int GetHashCode()
        {
            return $"{this.TableEntity.GetHashCode()}|{this.Table.Name.GetHashCode()}".GetHashCode();
        }
    }
}

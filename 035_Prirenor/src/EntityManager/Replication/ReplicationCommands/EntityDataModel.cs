/*
 * Holds the state that the replication commands pass along for one entity: the attributes to copy,
 * the temporary table name and its column mapping, the source rows, the missing key rows, and an
 * updated range. Commands fill these properties in turn, and disposing the model releases both
 * DataSets.
 */
namespace PrireNor.EntityManager.Replication.ReplicationCommands {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Prirenor.Trace;

    /// <summary>
    /// </summary>
    internal class EntityDataModel : ReplicationModel, IDisposable {
        /// <summary>
        /// </summary>
        /// <param name="attributesToCopy"></param>
        public EntityDataModel(Tracer mainTrace, CEntity entity, ReplicationEntityParameters parameters, CAttribute[] attributesToCopy) : base(mainTrace, entity, parameters) {
            Attributes = attributesToCopy;
        }

        /// <summary>
        /// </summary>
        public CAttribute[] Attributes { get; private set; }

        /// <summary>
        /// </summary>
        public string TemporalTableName { get; set; }
        /// <summary>
        /// </summary>
        public Dictionary<string, ColumnMapping> ColumnMapping { get; set; }

        /// <summary>
        /// </summary>
        public DataSet EntityData { get; set; }

        /// <summary>
        /// </summary>
        public DataSet EntityKeyData { get; set; }

        /// <summary>
        /// </summary>
        public IUpdatedRange UpdatedRange { get; set; }

        /// <summary>
        /// Set by the first Dispose call so that later calls do nothing.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// </summary>
        public void Dispose() {
            Dispose(true);
        }

        /// <summary>
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing) {
            if (!_disposed) {
                if (disposing) {
                    if (EntityData != null) {
                        EntityData.Dispose();
                        EntityData = null;
                    }

                    if (EntityKeyData != null) {
                        EntityKeyData.Dispose();
                        EntityKeyData = null;
                    }
                }
                _disposed = true;
            }
        }
    }
}

/*
 * Base model for the replication commands, holding the tracer, the entity and its replication
 * parameters. All three are set once in the constructor and cannot be replaced afterwards.
 */
namespace PrireNor.EntityManager.Replication.ReplicationCommands {
    using Prirenor.Trace;

    /// <summary>
    /// </summary>
    internal class ReplicationModel : IModel {
        /// <summary>
        /// </summary>
        public ReplicationModel(Tracer mainTrace, CEntity entity, ReplicationEntityParameters parameters) {
            Entity = entity;
            Parameters = parameters;
            MainTrace = mainTrace;
        }

        /// <summary>
        /// </summary>
        public Tracer MainTrace { get; private set; }

        /// <summary>
        /// </summary>
        public CEntity Entity { get; private set; }

        /// <summary>
        /// </summary>
        public ReplicationEntityParameters Parameters { get; private set; }
    }
}

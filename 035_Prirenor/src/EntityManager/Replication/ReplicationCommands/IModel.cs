using Prirenor.Trace;

namespace PrireNor.EntityManager.Replication.ReplicationCommands
{
    /// <summary>
    /// Basic structure to be processed by a common controller
    /// </summary>
    internal interface IModel
    {
        #region Common properties
        /// <summary>
        /// Tracer shared by the steps of the replication that process this model.
        /// </summary>
        Tracer MainTrace { get; }

        #endregion
    }
}

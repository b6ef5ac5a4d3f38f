using PrireNor.Defs;
using System.Linq;

namespace PrireNor.Scheduler.Replication
{
    /// <summary>
    /// Refactoring class which was extracted from class IReplication. It provide all methods related to the scheduling of replicas.
    /// </summary>
    internal interface IReplicationHelper
    {
        /// <summary>
        /// Does a check against the replication scheduling metadata in order to know if the replication task can be executed.
        /// </summary>
        /// <returns></returns>
        bool CanExecute(IReplication oRep);

        /// <summary>
        /// By default the new next run time is also written back to the metadata; pass false to
        /// keep it on the object only.
        /// </summary>
        void UpdateNextRunTime(IReplication oRep, bool updateMetadata = true);
    }
}

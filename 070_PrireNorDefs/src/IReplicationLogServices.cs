using System;

namespace PrireNor.Defs
{
	/// <summary>
	/// Define all methods used for logging services on replications
	/// </summary>
	public interface IReplicationLogServices
	{
        /// <summary>
        /// Logs a replication
        /// </summary>
        /// <param name="replicationId">The replication ID</param>
        void AddToExecutionLog(Guid replicationId);

        /// <summary>
        /// Logs a replication with error information
        /// </summary>
        /// <param name="replicationId">The replication ID</param>
        /// <param name="ex">The Exception with the error information</param>
        void AddToExecutionLog(Guid replicationId, Exception ex);
	}
}

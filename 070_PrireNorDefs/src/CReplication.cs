using System;
using System.Data;


using Prirenor.Metadata.Scheduler.Replication;

namespace PrireNor.Defs
{
    // Interface
    public interface CReplication : IReplication , IDisposable
    {

        #region Properties
        
        /// <summary>
        /// Schedule settings for a replication job; the names and their int encoding stay as the
        /// scheduler metadata uses them.
        /// </summary>
        int repType { get; set; }
        int repInterval { get; set; }
        int repSubDayType { get; set; }
        int repSubDayInterval { get; set; }
        int repRelativeInterval { get; set; }
        int repRecurrenceFactor { get; set; }
        /// <summary>
        /// Start date and times are kept as int values, not DateTime.
        /// </summary>
        int m_repStartDate { get; set; }
        int m_repStartTime { get; set; }
        int m_repEndTime { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the next runtime
        /// </summary>
        /// <param name="nextRunTime">Next Runtime</param>
        void SetNextRunTime(DateTime nextRunTime);

        /// <summary>
        /// Sets the Job Info
        /// </summary>
        /// <param name="job">Job Info object</param>
        void SetJob(Job job);

        /// <summary>
        /// Returns whether the update succeeded; nothing is thrown for a failed save under this
        /// contract.
        /// </summary>
        bool Update();

        /// <summary>
        /// Inserts a new replication in replication_log table
        /// </summary>
        /// <param name="job">The job object</param>
        /// <returns>The inserted replication object</returns>
        CReplication AddReplication(Job job);

        /// <summary>
        /// Update the configuration's replication next run time from Metadata
        /// </summary>
        /// <param name="updateMetadata">Sets the flag to update metadata</param>
        void UpdateNextRunTime(bool updateMetadata = true);
 
        /// <summary>
        /// The replication entities come back as a DataTable whose columns the implementation
        /// defines.
        /// </summary>
        DataTable getReplicationEntities();

        #endregion

    }// end CReplication

}// end PrireNor.Defs

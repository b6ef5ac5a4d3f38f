using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.VOs;
using System;
using System.Collections.Generic;

namespace Prirenor.Interfaces.Scheduler.Management
{
    /// <summary>
    /// Prirenor custom jobs interface to manage process manager and custom jobs
    /// </summary>
    public interface IBackgroundJobManager
    {
        /// <summary>
        /// Gets the amount of pending custom jobs.
        /// </summary>
        /// <returns></returns>
        int GetAmountOfPendingCustomJobs();

        /// <summary>
        /// Registers the custom jobs (manages the timer depending on the configuration)
        /// </summary>
        /// <param name="batchSize">The size of the batch</param>
        /// <param name="updateFunction">The function to be executed</param>
        void RegisterCustomJobs(int? batchSize = null, Action<int> updateFunction = null);

        /// <summary>
        /// Registers the maintenance jobs
        /// </summary>
        void RegisterMaintenanceTasks();

        /// <summary>
        /// Registers the maintenance jobs.
        /// </summary>
        void RegisterMaintenanceTasks(MaintenanceTaskType type);

        /// <summary>
        /// Updates a maintenance task
        /// </summary>
        /// <param name="jobData">The specific maintenance task</param>
        void UpdateMaintenanceTask(RecurringJobData jobData);

        /// <summary>
        /// Gets the list of maintenance tasks.
        /// </summary>
        /// <returns></returns>
        List<dynamic> GetMaintenanceTasksData();

        /// <summary>
        /// Gets the list of maintenance tasks by type.
        /// </summary>
        /// <returns></returns>
        List<dynamic> GetMaintenanceTasksDataByType(int type);

        /// <summary>
        /// Gets list of custom jobs
        /// </summary>
        /// <returns></returns>
        List<dynamic> GetCustomJobsData();
    }
}

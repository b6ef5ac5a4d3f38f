using System;
using Prirenor.Interfaces.Jobs;
using Prirenor.Interfaces.Scheduler;

namespace PrireNor.Scheduler.ManagementFacades
{
    public interface IBackgroundJobManager
    {
        /// <summary>
        /// Obtains the amount of pending custom Jobs scheduled to be run
        /// </summary>
        int GetAmountOfPendingCustomJobs();

        /// <summary>
        /// Registers defined custom BG jobs for later execution
        /// </summary>
        void RegisterCustomJobs(int? batchSize = null, Action<int> updateFunction = null);

        /// <summary>
        /// Registers the default maintenance tasks
        /// </summary>
        void RegisterMaintenanceTasks();

        /// <summary>
        /// This registers only the given maintenance task type, not the full default set.
        /// </summary>
        void RegisterMaintenanceTasks(MaintenanceTaskType type);

        /// <summary>
        /// This changes an already registered maintenance task using the supplied job data.
        /// </summary>
        void UpdateMaintenanceTask(RecurringJobData jobData);
    }
}

/*
 * Maps task priorities to the names of the Hangfire queues that jobs are sent to.
 */
using Prirenor.UtilCommon.Scheduler.Enum;

namespace Prirenor.Scheduler.Framework
{
    /// <summary>
    /// Class to manage queues
    /// </summary>
    public abstract class QueueManager
    {
        /// <summary>
        /// Available Queues for work
        /// </summary>
        public static string[] Queues { get; } = { "1_high",
                                                   "2_abovenormal",
                                                   "3_normal",
                                                   "4_belownormal",
                                                   "5_low",
                                                  "default"};

        /// <summary>
        /// Get a queueName for a specific Enum, if the enum not exist in the queueList, set the default value
        /// </summary>
        /// <param name="priority">Priority</param>
        /// <returns>Queue name</returns>
        public static string GetQueueName(TaskPriority priority)
        {
            // Each case indexes Queues by position, so reordering or inserting names in the array
            // changes which queue a priority gets. High goes to "1_high", Low to "5_low", and any
            // other value, including undefined enum numbers, goes to "default".
            switch (priority)
            {
                case TaskPriority.High:
                    return Queues[0];
                case TaskPriority.AboveNormal:
                    return Queues[1];
                case TaskPriority.Normal:
                    return Queues[2];
                case TaskPriority.BelowNormal:
                    return Queues[3];
                case TaskPriority.Low:
                    return Queues[4];
                default:
                    return Queues[5];
            }
        }
    }
}

/*
 * Supplies the scheduler's performance counters, four named counters in one category. The static
 * constructor makes sure the category exists before any member runs. GetAndInitializeCounter maps
 * an ESchedulerCounter to its name and opens a writable counter for the scheduler service
 * instance, starting at zero.
 */
namespace PrireNor.Scheduler
{
    using System;
    using System.Diagnostics;

    using PrireNor.Defs;
    using PrireNor.Defs.SystemDiagnostics;

    public static class SchedulerPerformanceCounterHelper
    {

        private const string SchedulerCategoryName = "Prirenor Scheduler";
        private static readonly string[] SchedulerCounters;
        /// <summary>
        /// Runs once, before first use. If the category check throws, every later use of this class
        /// fails with a TypeInitializationException.
        /// </summary>
        static SchedulerPerformanceCounterHelper()
        {
            SchedulerCounters = new[] { "Async Execution Threads",
                                        "Async Execution Queue",
                                        "Job Execution Threads",
                                        "Job Execution Queue"
                                      };

            // Check and create the scheduler category counters if necessary
            PerformanceCounterHelper.CheckOrCreatePerformanceCounterCategory(SchedulerCategoryName, SchedulerCounters, UtilServer.GetSchedulerServiceName());
        }

        /// <summary>
        /// Returns null on any failure. This includes an enum value that GetSchedulerCounterName
        /// does not map, because the PerformanceCounter constructor rejects a null counter name.
        /// </summary>
        public static PerformanceCounter GetAndInitializeCounter(ESchedulerCounter counter)
        {
            try
            {
                string counterName = GetSchedulerCounterName(counter);

                // Create the performance counter reference
                var performanceCounter = new PerformanceCounter(
                    SchedulerCategoryName,
                    counterName,
                    UtilServer.GetSchedulerServiceName(), //Separated by underscores in case of multiple instances
                    false);
                // RawValue is set to 0 so that the instance's count starts from zero when the
                // counter is opened.
                performanceCounter.BeginInit();
                performanceCounter.RawValue = 0;
                performanceCounter.EndInit();
                return performanceCounter;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The position in SchedulerCounters gives the mapping: for example, JOB_THREADS is index
        /// 2, "Job Execution Threads".
        /// </summary>
        private static string GetSchedulerCounterName(ESchedulerCounter counter)
        {
            switch (counter)
            {
                case ESchedulerCounter.ASYNC_THREADS:
                    return SchedulerCounters[0];

                case ESchedulerCounter.ASYNC_QUEUE_SIZE:
                    return SchedulerCounters[1];

                case ESchedulerCounter.JOB_THREADS:
                    return SchedulerCounters[2];

                case ESchedulerCounter.JOB_QUEUE_SIZE:
                    return SchedulerCounters[3];
            }
            return null;
        }

        /// <summary>
        /// Performs the same steps as GetAndInitializeCounter but has no catch, so failures reach
        /// the caller.
        /// </summary>
        private static PerformanceCounter InitializeSchedulerCounter(string counterName)
        {
            var performanceCounter = new PerformanceCounter(
                SchedulerCategoryName,
                counterName,
                UtilServer.GetSchedulerServiceName(), //Separated by underscores in case of multiple instances
                false);
            performanceCounter.BeginInit();
            performanceCounter.RawValue = 0;
            performanceCounter.EndInit();
            return performanceCounter;
        }
    }

}

using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using Prirenor.Settings;

namespace PrireNor.Scheduler.Job
{
    /// <summary>
    /// Provides access to a single job queue instance.
    /// </summary>
    internal class ProcessJobQueue<T> where T : class
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessJobQueue{T}"/> class.
        /// </summary>
        static ProcessJobQueue()
        {
            pendingThreadCounter = SchedulerPerformanceCounterHelper.GetAndInitializeCounter(ESchedulerCounter.JOB_QUEUE_SIZE);
        }

        /// <summary>
        /// Concurrent queue to ensure there aren't race conditions for producers and consumers
        /// </summary>
        private readonly ConcurrentQueue<T> queue = new ConcurrentQueue<T>();
        private static readonly PerformanceCounter pendingThreadCounter;


        #region IProcessJobQueue Members

        /// <summary>
        /// Gets number of elements currently in the queue
        /// </summary>
        public int Count
        {
            get { return queue.Count; }
        }

        /// <summary>
        /// Adds a job to the queue
        /// </summary>
        /// <param name="processJob">job object we are enqueing</param>
        public void Enqueue(T processJob)
        {
            // The counter goes up before the item is queued so it never reads lower than the queue
            // length.
            if (pendingThreadCounter != null)
                pendingThreadCounter.Increment();
            queue.Enqueue(processJob);
        }

        /// <summary>
        /// Removes top element from the queue and returns it
        /// </summary>
        /// <returns>Top element from the queue</returns>
        public T Dequeue()
        {
            T ctrlJob;

            // Returns null when the queue is empty, including when a concurrent consumer took the
            // last item after Count was checked.
            if (queue.TryDequeue(out ctrlJob))
            {
                if (pendingThreadCounter != null)
                    pendingThreadCounter.Decrement();

                return ctrlJob;
            }
            return null;
        }

        /// <summary>
        /// Lists all elements in the queue
        /// </summary>
        /// <returns>List of items in the queue</returns>
        public IEnumerable<T> AsEnumerable()
        {
            // Enumerates a snapshot of the queue, so later Enqueue and Dequeue calls do not affect
            // an enumeration already in progress.
            return queue.AsEnumerable();
        }

        /// <summary>
        /// assigns the scheduler culture to the current thread.
        /// </summary>
        public static void AssignSchedulerCultureToCurrentThread()
        {
            var schedulerCultureName = CSettingsFactory.Settings["Scheduler_Culture"];

            // If no culture is configured, the thread keeps its current culture.
            if (schedulerCultureName != null)
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo(schedulerCultureName);
            }
        }

        #endregion
    }

}

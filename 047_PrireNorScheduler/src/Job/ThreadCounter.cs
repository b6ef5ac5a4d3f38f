using System.Threading;

namespace PrireNor.Scheduler.Job
{
    /// <summary>
    /// This class keeps track of how many threads are being used
    /// so that we can limit how many threads process the jobs
    /// </summary>
    internal class ThreadCounter
    {
        private int iThreadsCounter;
        private int iMaxThreads;       

        /// <summary>
        /// MaxThreads that the configuration file specifies
        /// </summary>
        public int MaxThreads
        {
            get { return iMaxThreads; }
            set { iMaxThreads = value; }
        }

        /// <summary>
        /// Number of threads currently being used
        /// </summary>
        public int ThreadsCounter
        {
            get { return iThreadsCounter; }
        }

        /// <summary>
        /// Flag indicating wheter we are under maxthreads for processing jobs
        /// </summary>
        public bool AreThreadsAvailable
        {
            // Unsynchronised read. Callers recheck it under a lock before taking a slot.
            get { return iThreadsCounter < iMaxThreads; }
        }

        /// <summary>
        /// How many threads are still available
        /// </summary>
        public int AvailableThreads
        {
            get
            {
                // A maximum of zero or less reports no free threads, so
                // WaitUntilThereAreAvailableThreads loops until the maximum changes.
                if (iMaxThreads <= 0)
                {
                    return 0;
                }
                return iMaxThreads - iThreadsCounter;
            }
        }

        /// <summary>
        /// Increments current threadcount
        /// </summary>
        public void IncrementCount()
        {
            // Interlocked so worker threads decrementing at the same time never lose an update.
            Interlocked.Increment(ref iThreadsCounter);
        }

        /// <summary>
        /// Decrements current threadcount
        /// </summary>
        public void DecrementCount()
        {
            Interlocked.Decrement(ref iThreadsCounter);
        }
    }
}

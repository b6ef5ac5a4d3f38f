using System.Threading;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// This class is responible for controling the number of threads that will run asynch tasks of the system.
    /// Count the number of threads tha are actually in execution since the first thread was started.  
    /// Knows the number of threads that can be started concurrently.
    /// </summary>
    public class CJobThreadCounter
    {
        /// <summary>
        /// Shared by all callers; changed only through Interlocked, but read without it, so
        /// AvailableThreads is an estimate.
        /// </summary>
        private static int iThreadsCounter;
        private static int iMaxThreads;

        /// <summary>
        /// Gets or sets the max threads.
        /// </summary>
        /// <value>The max threads.</value>
        public static int MaxThreads
        {
            get
            {
                return iMaxThreads;
            }
            set
            {
                iMaxThreads = value;
            }
        }

        /// <summary>
        /// Gets the threads counter.
        /// </summary>
        /// <value>The threads counter.</value>
        public static int ThreadsCounter
        {
            get
            {
                return iThreadsCounter;
            }
        }

        /// <summary>
        /// Gets the available threads.
        /// </summary>
        /// <value>The available threads.</value>
        public static int AvailableThreads
        {
            get
            {
                int iAvailableThreads = 0;
                int iAvailableComPorts = 0;
                int iTotalAvailableThreads = 0;
                if (iMaxThreads > 0)
                {
                    ThreadPool.GetAvailableThreads(out iAvailableThreads, out iAvailableComPorts);
                    // Example: max 5 with 2 running gives 3, cut to 1 if the pool has one free
                    // worker. It can go negative if the counter exceeds max.
                    iTotalAvailableThreads = iMaxThreads - iThreadsCounter;
                    if (iAvailableThreads > 0)
                    {
                        if (iAvailableThreads < iTotalAvailableThreads)
                        {
                            iTotalAvailableThreads = iAvailableThreads;
                        }
                        return iTotalAvailableThreads;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Increments the count.
        /// </summary>
        public static void IncrementCount()
        {
            Interlocked.Increment(ref iThreadsCounter);
        }

        /// <summary>
        /// Decrements the count.
        /// </summary>
        public static void DecrementCount()
        {
            Interlocked.Decrement(ref iThreadsCounter);
        }
    }
}

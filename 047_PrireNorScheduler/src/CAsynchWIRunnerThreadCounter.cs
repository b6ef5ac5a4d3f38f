/*
 * Shared static bookkeeping that limits how many worker threads run asynchronous executions at the
 * same time. The consumer sets MaxThreads, increments the count before it starts each worker and
 * decrements it when the worker ends. Readers compare the two values without locking, so the
 * answers are approximate at any given moment.
 */
using System.Threading;

namespace PrireNor.Scheduler
{
    public static class CAsynchWIRunnerThreadCounter
    {
        /// <summary>
        /// Changed only through Interlocked, so increments and decrements from worker threads are
        /// never lost.
        /// </summary>
        private static int iThreadsCounter;
        private static int iMaxThreads;

        public static int MaxThreads
        {
            get { return CAsynchWIRunnerThreadCounter.iMaxThreads; }
            set { CAsynchWIRunnerThreadCounter.iMaxThreads = value; }
        }

        public static int ThreadsCounter
        {
            get
            {
                return iThreadsCounter;
            }
        }

        public static bool AreThreadsAvailable
        {
            // With MaxThreads left at 0 this is always false.
            get { return iThreadsCounter < iMaxThreads; }
        }

        public static int AvailableThreads
        {
            get
            { 
                // Returns 0 when there is no limit set; otherwise it can go negative if the count
                // exceeds the maximum.
                if (iMaxThreads > 0)
                {
                    return iMaxThreads - iThreadsCounter;
                }
                
                return 0;
            }
        }

        public static bool AreAllThreadsFree()
        {
            return ThreadsCounter <= 0;
        }

        public static void IncrementCount()
        {
            Interlocked.Increment(ref CAsynchWIRunnerThreadCounter.iThreadsCounter);
        }

        public static void DecrementCount()
        {
            Interlocked.Decrement(ref CAsynchWIRunnerThreadCounter.iThreadsCounter);
        }
    }
}

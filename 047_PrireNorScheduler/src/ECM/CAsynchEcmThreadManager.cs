/*
 * Shared static state that lets several pool threads drain one in-memory list of pending ECM jobs.
 * Workers call UseThread, then GetNext repeatedly, then ReleaseThread. GetNext refills the list
 * from DataAccess only when it is empty and no registered thread is in the middle of a job, so a
 * new batch is never loaded while a job from the previous batch may still be running. DataAccess
 * and MaximunThreads must be set before workers start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PrireNor.EntityManager.Entities.DA;
using Prirenor.BusinessEntities.ECM;

namespace PrireNor.Scheduler.ECM {
    public static class CAsynchEcmThreadManager {

        /// <summary>
        /// LOCK guards both _jobs and threadInProcess; _threadsInUse is changed through Interlocked
        /// instead.
        /// </summary>
        private static object LOCK = new object();
        private static List<AsyncECMJob> _jobs = new List<AsyncECMJob>();

        /// <summary>
        /// Maps each managed thread id to whether that thread is running a job taken from _jobs,
        /// and holds back refills while any entry is true.
        /// </summary>
        private static Dictionary<int, Boolean>  threadInProcess = new Dictionary<int,bool>();

        private static int _threadsInUse;

        public static FileUploadDAECM DataAccess { get; set; }
        public static int MaximunThreads { get; set; }

        /// <summary>
        /// Free slots are MaximunThreads minus the threads in use, capped by the pool's free worker
        /// threads. Max 5 with 2 in use and 10 free pool workers gives 3, and only 1 free pool
        /// worker gives 1. A max of 0 or less, or no free pool workers, gives 0.
        /// </summary>
        public static int AvailableThreads {
            get {

                if (MaximunThreads > 0)
                {
                    int workerThreads;
                    int completionPortThreads;
                    ThreadPool.GetAvailableThreads(out workerThreads, out completionPortThreads);

                    var oAvailableThreads = MaximunThreads - _threadsInUse;

                    if (workerThreads <= 0)
                        return 0;

                    if (workerThreads < oAvailableThreads)
                        oAvailableThreads = workerThreads;

                    return oAvailableThreads;
                }
                else
                    return 0;
            }
        }

        public static void UseThread() {
            
            Interlocked.Increment(ref _threadsInUse);
        }

        public static void ReleaseThread(){
            Interlocked.Decrement(ref _threadsInUse);

            lock (LOCK) {
                threadInProcess.Remove(Thread.CurrentThread.ManagedThreadId);
            }
        }

        public static AsyncECMJob GetNext() {

            Monitor.Enter(LOCK);
            try {

                // A call to GetNext means this thread has finished its previous job, so it is
                // marked idle before the refill check.
                MarkThreadInProcess(false);

                AsyncECMJob job = null;
                // At this point every entry is false, so clearing the map only drops idle threads,
                // which register again on their next call.
                if (_jobs.Count == 0 && !AnyThreadIsProcessing()) {
                    _jobs = DataAccess.GetPendingScheduledJobs();

                    threadInProcess.Clear();
                }

                if (_jobs.Count > 0) {
                    job = _jobs[0];
                    // Marking the taker busy blocks refills by other threads until it calls
                    // GetNext again or releases; null comes back when the list is empty and either
                    // a thread is still busy or the refill found nothing.
                    MarkThreadInProcess(true);
                    _jobs.RemoveAt(0);
                }

                return job;
            } finally {
                Monitor.Exit(LOCK);
            }
        }

        private static void MarkThreadInProcess(bool isProcessing)
        {
            if (!threadInProcess.ContainsKey(Thread.CurrentThread.ManagedThreadId))
            {
                threadInProcess.Add(Thread.CurrentThread.ManagedThreadId, isProcessing);
            }
            else
            {
                threadInProcess[Thread.CurrentThread.ManagedThreadId] = isProcessing;
            }
        }

        private static bool AnyThreadIsProcessing() {
            return
                threadInProcess.Where(f => f.Value == true).Count() > 0;
        }

    }
}

/*
 * A static coordinator that lets several pool threads share one in-memory batch of pending ECM
 * jobs. A runner sets MaximunThreads and DataAccess, then reads AvailableThreads to decide how
 * many work items to queue. Each work item calls UseThread, loops on GetNext, and ends with
 * ReleaseThread. GetNext hands out jobs one at a time under LOCK. It reloads the batch from
 * DataAccess only when the batch is empty and no thread is still marked as processing, so a new
 * batch is not fetched while earlier jobs are in flight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.BusinessEntities.ECM;
using Prirenor.BusinessEntities;
using Prirenor.DA;
using PrireNor.EntityManager.Entities.DA;

namespace PrireNor.Scheduler.Services
{
    /// <summary>
    ///  Control the execution of asyncronous ECM of file uploads.
    /// </summary>
    public static class CAsynchEcmThreadManager
    {
        static object LOCK = new object();
        private static int _threadsInUse;
        private static List<AsyncECMJob> _jobs = new List<AsyncECMJob>();
        /// <summary>
        /// Maps each managed thread id to whether that thread currently holds a job; it is read and
        /// written under LOCK.
        /// </summary>
        private static Dictionary<int, bool> threadInProcess = new Dictionary<int, bool>();

        public static FileUploadDAECM DataAccess { get; set; }

        public static int MaximunThreads { get; set; }

        /// <summary>
        /// Returns 0 when no limit is set or the pool has no free workers. Otherwise it returns
        /// MaximunThreads minus the threads in use, capped by the free pool workers. E.g. a limit
        /// of 5 with 2 in use gives 3 when 10 workers are free, and 2 when only 2 are free. The
        /// result is negative when more threads are in use than the limit.
        /// </summary>
        public static int AvailableThreads
        {
            get
            {
                if (MaximunThreads > 0)
                {
                    int available_ThreadsWorker, available_ThreadsIO;
                    System.Threading.ThreadPool.GetAvailableThreads(
                        out available_ThreadsWorker,
                        out available_ThreadsIO);

                    int result = MaximunThreads - _threadsInUse;
                    // No hay threads dispoibles
                    if (available_ThreadsWorker <= 0)
                        return 0;

                    // No hay suficientes recursos disponibles en el pool
                    if (available_ThreadsWorker < result)
                        result = available_ThreadsWorker;

                    return result;

                }
                else
                    return 0;
            }
        }

        public static void UseThread()
        {
            System.Threading.Interlocked.Increment(ref _threadsInUse);
        }

        /// <summary>
        /// Dropping this thread's entry keeps a finished thread from counting in
        /// AnyThreadIsProcessing at the next reload check.
        /// </summary>
        public static void ReleaseThread()
        {
            System.Threading.Interlocked.Decrement(ref _threadsInUse);
            lock (LOCK)
            {
                threadInProcess.Remove(System.Threading.Thread.CurrentThread.ManagedThreadId);
            }
        }

        public static AsyncECMJob GetNext()
        {
            System.Threading.Monitor.Enter(LOCK);
            try
            {
                // A call to GetNext means this thread's previous job has finished, so the thread
                // is marked idle before the reload decision.
                MarkThreadInProcess(false);
                AsyncECMJob result = null;

                // If DataAccess returns an empty list, no job is handed out and the caller's loop
                // ends. Clearing the map starts the new batch fresh; the current thread
                // re-registers below if it takes a job.
                if (_jobs.Count == 0 && !AnyThreadIsProcessing())
                {
                    _jobs = DataAccess.GetPendingScheduledJobs();
                    threadInProcess.Clear();
                }

                if (_jobs.Count > 0)
                {
                    result = _jobs[0];
                    MarkThreadInProcess(true);
                    _jobs.RemoveAt(0);
                }

                return result;
            }
            finally
            {
                System.Threading.Monitor.Exit(LOCK);
            }
        }

        private static void MarkThreadInProcess(bool isProcessing)
        {
            if (!threadInProcess.ContainsKey(System.Threading.Thread.CurrentThread.ManagedThreadId))
            {
                threadInProcess.Add(System.Threading.Thread.CurrentThread.ManagedThreadId, isProcessing);
            }
            else
            {
                threadInProcess[System.Threading.Thread.CurrentThread.ManagedThreadId] = isProcessing;
            }
        }

        private static bool AnyThreadIsProcessing()
        {
            return threadInProcess.Where(f => f.Value).Count() > 0;
        }
    }
}

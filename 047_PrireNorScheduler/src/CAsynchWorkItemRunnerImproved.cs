/*
 * Polls the workflow engine for pending asynchronous work items and runs them. RunCurrentJobs
 * blocks its calling thread in a producer loop, repeated until Stop is called: when the shared
 * queue is not over its cap, it fetches the pending executions and enqueues them, then sleeps for
 * the configured interval. A background consumer drains the same queue and starts one worker
 * thread per execution, limited by the shared thread counter. When the thread setting is zero or
 * less, one call to the engine facade does all the work on a single thread.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Threading;
using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using PrireNor.Scheduler;
using Prirenor.Settings;
using Prirenor.Injection;
using Prirenor.Diagnostics.Collector;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// It's an executor for the Asynchronous Work Item jobs.
    /// </summary>
    public class CAsynchWorkItemRunnerImproved
    {
        /// <summary>
        /// Guards RunCurrentJobs so that only one producer loop runs at a time; a second caller
        /// returns at once instead of waiting.
        /// </summary>
        private static bool running = false;
        /// <summary>
        /// Set by Stop and cleared by Start; the producer loop checks it once per pass.
        /// </summary>
        internal static bool WaitingForStop;
        private static object gateway = new object();

        /// <summary>
        /// Milliseconds between polls; 0 when neither setting is present, which makes the loop poll
        /// without pausing.
        /// </summary>
        private static int iAsyncWorkitemWaitInterval;
        private static int iMaxThreadsForAsynchWorkitems;
        /// <summary>
        /// Producer cap on queued items, five times the working set size.
        /// </summary>
        private static int iMaxQueueSize;

        /// <summary>
        /// Loaded once in the static constructor and used for every fetch of an execution.
        /// </summary>
        private static CCredential credential; // Self credentials
        private static Thread consumerThread;

        private static PrireNor.Web.Interfaces.WorkflowEngine.IWorkflowEngineSchedulerFacade _wfeFacade = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.WorkflowEngine.IWorkflowEngineSchedulerFacade>.Service;
        
        /// <summary>
        /// Gets the Max threads for asynch wokitems on current instance stop.
        /// </summary>
        internal static int MaxThreadsForAsynchWorkitems
        {
            get { return iMaxThreadsForAsynchWorkitems; }
        }

        static CAsynchWorkItemRunnerImproved()
        {
            //Gets the interval for the thread to execute the Asynch Workitem processing (with the new setting type for 7.0 (Seconds instead of milliseconds)
            string sIntervalInSettingsMillis = CSettingsFactory.Settings["SchedulerAsyncProcessorIntervalInMillis"];
            string sIntervalInSettingsSeconds = CSettingsFactory.Settings["SchedulerAsyncProcessorIntervalInSeconds"];
            // Both settings are read, and the seconds value wins because it is applied last.
            // Example: Millis "500" and Seconds "2" give 2000. The cast happens before the
            // multiplication, so "1.5" seconds gives 1000.
            if (sIntervalInSettingsMillis != null)
                iAsyncWorkitemWaitInterval = (int)Convert.ToDouble(sIntervalInSettingsMillis);
            if (sIntervalInSettingsSeconds != null)
                iAsyncWorkitemWaitInterval = ((int)Convert.ToDouble(sIntervalInSettingsSeconds)) * 1000;

            //Gets the max threads for Async Work Item execution in master scheduler too
            iMaxThreadsForAsynchWorkitems = CSettingsFactory.GetValue<int>("MaxThreadsForAsynchWorkitems", 4);

            // At least save 5 times the products (the 10 default value was wrongly put into place, therefore it stays)
            string asynchTaskWorkingSetSize = CSettingsFactory.Settings["AsynchTaskWorkingSetSize"];
            var nAsyncWorkingSetSize = 10;
            if (!string.IsNullOrEmpty(asynchTaskWorkingSetSize))
                nAsyncWorkingSetSize = Convert.ToInt32(asynchTaskWorkingSetSize);

            // Example: with no AsynchTaskWorkingSetSize setting the size is 10, so the cap is 50
            // items.
            iMaxQueueSize = nAsyncWorkingSetSize * 5;

            //Get the scheduler credential user
            credential = GetSchedulerCredentials();
        }

        public static void RunCurrentJobs()
        {
            //wee need a way to separate normal express use case
            if (running)
            {
                return;
            }

            lock (gateway)
            {
                if (running)
                {
                    return;
                }

                // Reset only after the loop ends, so a later call can start a new loop once this
                // one stops.
                running = true;

                // New model (interleaved queueing and threading)
                if (iMaxThreadsForAsynchWorkitems > 0)
                {
                    // Start consumer thread
                    CAsyncExecutionConsumer consumer = new CAsyncExecutionConsumer();
                    consumerThread = new Thread(new ThreadStart(consumer.run));
                    // A background thread does not keep the process alive when it shuts down.
                    consumerThread.IsBackground = true;
                    consumerThread.Start();

                    // If Stop was called before this point, the loop is skipped and the consumer
                    // is told to stop right away.
                    while (!WaitingForStop)
                    {
                        try
                        {
                            RunThreadedAsynchWorkitems();

                            // Polls without pausing when the interval is 0 or negative.
                            if (iAsyncWorkitemWaitInterval > 0)
                                Thread.Sleep(iAsyncWorkitemWaitInterval);
                        }
                        catch (Exception ex)
                        {
                            UtilServer.WriteExceptionInEventLog(UtilServer.GetSchedulerServiceName(), ex);
                            // Any exception, including one rethrown by RunThreadedAsynchWorkitems,
                            // ends polling for good; the consumer is then stopped and running is
                            // cleared.
                            break;
                        }
                    }
                    // Only clears the consumer's flag; it keeps draining until the queue is empty,
                    // and worker threads already started run to completion.
                    consumer.stop();
                }
                // Old single-threaded model
                else
                {
                    // Single-threaded path: the facade call runs the whole job on this thread
                    // while the lock is held.
                    _wfeFacade.DoAsynchExecutionsJob(credential, true);
                }
                running = false;
            }
        }



        #region Private methods

        /// <summary>
        /// Get the scheduler user
        /// </summary>
        /// <returns></returns>
        private static CCredential GetSchedulerCredentials()
        {
            // An empty or missing REMOTE_USER falls back to the admin credential; otherwise the
            // authentication service splits the value into domain and user name.
            string schedulerUser = CSettingsFactory.Settings["REMOTE_USER"];
            IAuthenticationService authentication = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service;
            //Here the method expect an empty ("") string not a null object
            if (string.IsNullOrEmpty(schedulerUser))
                return authentication.LoadAdmonCredential() as CCredential;

            var userDomain = authentication.ExtractDomain(schedulerUser);
            var userName = authentication.ExtractUsername(schedulerUser);

            // The as-cast yields null if the service returns another credential type.
            return authentication.LoadCredential(userDomain, userName) as CCredential;
        }

        #endregion

        private static void RunThreadedAsynchWorkitems()
        {
            try
            {
                // We need this in order to avoid consuming asynch pending workitems
                // when the internal queue is full.
                if (CAsyncImmediateProcessingQueue.Count <= iMaxQueueSize)
                {
                    DataTable executions = _wfeFacade.GetPendingAsynchExecutions();
                    if (executions != null)
                    {
                        foreach (DataRow row in executions.Rows)
                        {
                            // Each row supplies the work item id and its case id, which are used
                            // to load a full execution reference.
                            long idAsynchWorkitem = Convert.ToInt64(row["idAsynchWorkitem"]);
                            PrireNor.Web.Interfaces.WorkflowEngine.IAsynchExecutionRef execution = _wfeFacade.GetAsynchExecution(credential, Convert.ToInt32(row["idCase"]), idAsynchWorkitem);
                            CAsyncImmediateProcessingQueue.Enqueue(execution);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UtilServer.WriteExceptionInEventLog(UtilServer.GetSchedulerServiceName(), ex);
                // Rethrown so that RunCurrentJobs leaves its loop after this error has already
                // been logged here.
                throw ex;
            }
        }

        /// <summary>
        /// Stop takes effect only at the producer's next loop check, which can be up to one sleep
        /// interval later.
        /// </summary>
        public static void Stop()
        {
            WaitingForStop = true;
        }

        public static void Start()
        {
            WaitingForStop = false;
        }


        
    }

    /// <summary>
    /// Runs on its own thread, turning queued executions into worker threads; stop only ends its
    /// outer loop.
    /// </summary>
    class CAsyncExecutionConsumer
    {

        private static PrireNor.Web.Interfaces.WorkflowEngine.IWorkflowEngineSchedulerFacade _wfeFacade = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.WorkflowEngine.IWorkflowEngineSchedulerFacade>.Service;


        static object gateway = new object();
        /// <summary>
        /// Per instance, set false by stop; checked only between drain passes.
        /// </summary>
        private bool running = true;

        static PerformanceCounter asyncThreadCounter;

        static CAsyncExecutionConsumer()
        {
            // The helper may return no counter, so every use checks for null.
            asyncThreadCounter = SchedulerPerformanceCounterHelper.GetAndInitializeCounter(ESchedulerCounter.ASYNC_THREADS);
        }

        public void run()
        {
            //Assign de cultureinfo to the current thread
            CAsyncImmediateProcessingQueue.AssignSchedulerCultureToCurrentThread();

            //initialize the static property with the max threds for asynch workitems.
            CAsynchWIRunnerThreadCounter.MaxThreads = CAsynchWorkItemRunnerImproved.MaxThreadsForAsynchWorkitems;

            while (running)
            {
                // Wait for no more queued execution requests
                if (CAsyncImmediateProcessingQueue.Count == 0)
                    Thread.Sleep(100);
                else
                    ParallelizeUsingThreads();
            }
        }


        private static void ParallelizeUsingThreads()
        {
            // Keeps draining while items remain, without checking the running flag, so a stop
            // request waits until the queue is empty.
            while (CAsyncImmediateProcessingQueue.Count > 0)
            {
                if (CAsynchWIRunnerThreadCounter.AreThreadsAvailable)
                {
                    lock (gateway)
                    {
                        // Checked again under the lock so that the count check and the increment
                        // happen together.
                        if (CAsynchWIRunnerThreadCounter.AreThreadsAvailable)
                        {
                            PrireNor.Web.Interfaces.WorkflowEngine.IAsynchExecutionRef execution = CAsyncImmediateProcessingQueue.Dequeue();
                            // Null when the queue emptied between the Count check and this
                            // Dequeue; the loop then ends on its next Count check.
                            if (execution != null)
                            {
                                Thread thread = new Thread(new ParameterizedThreadStart(RunAsyncJobThread));
                                thread.IsBackground = true;
                                // Counted before Start so that the next availability check already
                                // sees this slot as taken; the worker gives it back in
                                // RunAsyncJobThread.
                                CAsynchWIRunnerThreadCounter.IncrementCount();
                                thread.Start(execution);
                            }
                        }
                    }
                }
                else
                    // Wait for a couple of threads to be available
                    WaitUntilThereAreAvailableThreads();
            }
        }

        private static void WaitUntilThereAreAvailableThreads()
        {
            // Polls every 100 ms until a worker finishes and frees a slot.
            while (CAsynchWIRunnerThreadCounter.AvailableThreads <= 0)
            {
                Thread.Sleep(100);
            }
        }

        private static void RunAsyncJob(PrireNor.Web.Interfaces.WorkflowEngine.IAsynchExecutionRef execution)
        {
            CAsyncImmediateProcessingQueue.AssignSchedulerCultureToCurrentThread();

            // Times the whole execution, tagged with the work item id and the managed thread id.
            using (new BATime("PrirenorOperation")["Operation", "RunAsyncJob"]["idAsynchWorkitem", execution.Id]["ThreadId", Thread.CurrentThread.ManagedThreadId])
            {
                try
                {
                    // Tracks how many executions are running right now; the finally block lowers
                    // it even when execution fails.
                    if (asyncThreadCounter != null)
                        asyncThreadCounter.Increment();
                    _wfeFacade.PerformAsyncExecutionFromScheduler(execution);
                }
                catch (Exception ex)
                {
                    // Failures are logged and not rethrown, so one bad execution does not end the
                    // worker thread with an error.
                    UtilServer.WriteExceptionInEventLog(UtilServer.GetSchedulerServiceName(), ex);
                }

                finally
                {
                    if (asyncThreadCounter != null)
                        asyncThreadCounter.Decrement();
                }
            }
        }

        private static void RunAsyncJobThread(object param)
        {
            PrireNor.Web.Interfaces.WorkflowEngine.IAsynchExecutionRef execution = (PrireNor.Web.Interfaces.WorkflowEngine.IAsynchExecutionRef)param;
            try
            {
                RunAsyncJob(execution);
            }
            finally
            {
                // In finally, so the thread slot is returned even if RunAsyncJob throws, for
                // example when setting the culture fails.
                CAsynchWIRunnerThreadCounter.DecrementCount();
            }
        }

        internal void stop()
        {
            running = false;
        }

    }
}

/*
 * Runs a batch of asynchronous executions one after another, each on a background thread, and
 * waits for each up to its own timeout. A static MemoryCache marks execution ids as in progress
 * for an hour, so an id still cached is skipped. The entry is removed once the wait ends. A worker
 * that times out is aborted and reported as an AsynchWorkitemException. The last exception of the
 * batch is kept for getLastException, and getCurrentAsynchExecution exposes the item being
 * handled.
 */
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.Settings;
using System;
using System.Threading;
using System.Runtime.Caching;
using PrireNor.WFES.ExceptionManagement.WFE;

namespace PrireNor.WFES
{
    /// <summary>
    /// Thread  to kill asynchronous process execution after xx seconds
    /// </summary>
    public class CAsynchControllerThread
    {
        private CAsynchExecution[] asynchExecutions;
        private CAsynchExecution currentAsynchExecution;
        private CWorkflowManager wfManager;
        private CProcess process;
        private Exception lastException;
        /// <summary>
        /// One event is shared by every worker this controller starts. run resets it before each
        /// item so that a signal left by the previous worker is not read as completion.
        /// </summary>
        private ManualResetEvent manualResetEvent = new ManualResetEvent(false);


        /// <summary>
        /// Constructor for asynch execution controller thread
        /// </summary>
        /// <param name="asynchWorkitems">Asynch execution instance</param>
        public CAsynchControllerThread(CProcess process, CAsynchExecution[] asynchWorkitems, CWorkflowManager wfManager)
        {
            this.asynchExecutions = asynchWorkitems;
            this.process = process;
            this.wfManager = wfManager;
        }

        /// <summary>
        /// Thread execution logic for kill asynch execution after xx seconds
        /// </summary>
        public void run()
        {
            //----------------------------------------------------------------
            // Synchronize application context on threaded execution.                        
            if (CAppSettings.PrireNorApplicationContext == ePrireNorApplication.Scheduler)
            {
                PrireNor.Scheduler.CAsyncImmediateProcessingQueue.AssignSchedulerCultureToCurrentThread();                
            }

            // Items run strictly in sequence; a failure in one is recorded and the loop moves on
            // to the next.
            foreach (var asynchExecution in asynchExecutions)
            {
                try
                {
                    manualResetEvent.Reset();
                    currentAsynchExecution = asynchExecution;
                    processAsynchExecution(currentAsynchExecution);
                }
                catch (Exception e)
                {
                    // Only the latest failure survives, because earlier ones in the same batch are
                    // overwritten.
                    lastException = e;
                }
            }
        }

        public Exception getLastException()
        {
            return lastException;
        }

        /// <summary>
        /// The current Asynchronous execution
        /// </summary>
        /// <returns></returns>
        public CAsynchExecution getCurrentAsynchExecution()
        {
            return currentAsynchExecution;
        }

        private CAsynchExecutionThread createExecutionThread(CAsynchExecution asynchExecution)
        {
            return new CAsynchExecutionThreadImpl(manualResetEvent, wfManager, asynchExecution.Process, asynchExecution);
        }

        private void processAsynchExecution(CAsynchExecution asynchExecution)
        {
            // Returns without doing anything while the id is cached. The cache is static, so the
            // id may have been cached by this controller or by another instance.
            if (HasBeenProcessed(asynchExecution.Id))
                return;

            AddToProcessed(asynchExecution.Id);

            var asynchExecutionThread = createExecutionThread(asynchExecution);
            // The worker copies this thread's culture and runs as a background thread, so it does
            // not keep the process alive.
            Thread t = new Thread(asynchExecutionThread.run);
            t.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            t.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            t.IsBackground = true;
            t.Start();

            // TimeoutSeconds comes from the task or defaults to 600, which gives a wait of 600000
            // ms. The result is true only if the worker set the event within that time.
            bool beenSet = manualResetEvent.WaitOne(asynchExecution.TimeoutSeconds * 1000, false);
            // Checked on both outcomes: if the execution is in ImmediateProcessing and its running
            // record still exists, updatePendingAsynchExecution is called for its id.
            if (asynchExecution.State == EAsynchWorkitemState.ImmediateProcessing && asynchExecution.verifyAsynchWorkitemRunning())
            {
                asynchExecution.updatePendingAsynchExecution();
            }
            
            if (beenSet)
            {
                // Removing the id lets the same execution be processed again later instead of
                // waiting out the one-hour expiry.
                asyncProcessingCache.Remove(asynchExecution.Id.ToString());

                if (asynchExecutionThread.LastException != null)
                {
                    // Rethrown on the controller thread so that run records it as lastException.
                    throw asynchExecutionThread.LastException;
                }
            }
            else
            {
                asyncProcessingCache.Remove(asynchExecution.Id.ToString());
                // kill the thread !
                if (t.IsAlive)
                {
                    // Join after Abort waits until the worker has actually stopped before the
                    // timeout error is built.
                    t.Abort();
                    t.Join();
                }

                string errorMessage = string.Format(CResources.GetResourceString("CAsynchWorkitem_Timeout", "The Asynch workitem has timed out, Workitem id {0}"), asynchExecution.IdWorkitem);

                // The setting defaults to 0. Only the value 1, together with at least one
                // Exception transition on the task, leads to disabling the execution.
                int allowErrorTransitionOnAsynchTaskTimeout = Prirenor.Settings.CSettingsFactory.Settings.GetValue<int>("AllowErrorTransitionOnAsynchTaskTimeout", 0);
                var errorTransitions = asynchExecution.AsynchTask?.getTransitionEvent(PrireNor.Defs.ETransitionType.Exception);

                if (allowErrorTransitionOnAsynchTaskTimeout == 1 && errorTransitions != null && errorTransitions.Count > 0)
                {
                    t.Join();
                    asynchExecution.disableAsynchExecution();
                }

                throw new AsynchWorkitemException(PrireNor.Defs.BaseApplicationException.ENumberError.CWaAsynchWorkitemTimeout, errorMessage);
            }
        }

        /// <summary>
        /// Static, so the in-progress marks are shared by all controller instances in the process.
        /// </summary>
        private static MemoryCache asyncProcessingCache = new MemoryCache("CAsynchControllerThread");

        private static void AddToProcessed(long idAsyncWorkitem)
        {
            // MemoryCache.Add leaves an existing entry unchanged. The entry expires 3600 seconds
            // after the current UTC time.
            asyncProcessingCache.Add(idAsyncWorkitem.ToString(), idAsyncWorkitem, DateTime.UtcNow.AddSeconds(60 * 60));
        }

        private static bool HasBeenProcessed(long idAsyncWorkitem)
        {
            return asyncProcessingCache.Get(idAsyncWorkitem.ToString()) != null;
        }
    }
}

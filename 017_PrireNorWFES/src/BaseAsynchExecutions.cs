/*
 * Wraps one asynchronous execution so it can run on its own thread and report completion through a
 * caller-supplied ManualResetEvent. Also holds two IAsynchExecution strategies that hand a
 * workitem or a subprocess creation to the process. The three thread classes differ only in type:
 * each executeLogic calls the workflow manager's doAsynchExecution with the same arguments. run
 * never lets an exception escape; it stores it in LastException and then sets the event, so a
 * waiter whose WaitOne returns true can read LastException safely afterwards.
 */
using System.Threading;
using PrireNor.Scheduler;
using Prirenor.Settings;

namespace PrireNor.WFES
{
    /// <summary>
    /// Abstract class that represent an execution strategy for asynch execution
    /// </summary>
    public abstract class CAsynchExecutionThread
    {
        /// <summary>
        /// Owned by the caller, which waits on it; run sets it on both success and failure.
        /// </summary>
        protected ManualResetEvent manualResetEvent;
        protected CWorkflowManager wfManager;
        protected CProcess process;
        protected CAsynchExecution asynchExecution;
        /// <summary>
        /// Written only by run on the worker thread and meant to be read after the event has been
        /// set.
        /// </summary>
        protected System.Exception lastException;

        public System.Exception LastException
        {
            get { return lastException; }
        }

        public CAsynchExecutionThread(ManualResetEvent manualResetEvent, CWorkflowManager wfManager, CProcess process, CAsynchExecution asynchExecution)
        {
            this.manualResetEvent = manualResetEvent;
            this.wfManager = wfManager;
            this.process = process;
            this.asynchExecution = asynchExecution;
        }

        protected abstract void executeLogic();

        public void run()
        {
            //----------------------------------------------------------------
            // Synchronize application context on threaded execution.                        
            if (CAppSettings.PrireNorApplicationContext == ePrireNorApplication.Scheduler)
            {
                // Only in the Scheduler application context does the worker thread take the
                // scheduler's culture before running the logic.
                CAsyncImmediateProcessingQueue.AssignSchedulerCultureToCurrentThread();                
            }

            try
            {
                executeLogic();
            }
            catch (System.Exception e)
            {
                // Swallowed so the thread ends normally; the waiting side decides whether to
                // rethrow it.
                lastException = e;
            }
            finally
            {
                // Kept in finally so the waiter is released even when executeLogic throws. Without
                // it, the waiter would block until its timeout and report a timeout instead of the
                // real error.
                manualResetEvent.Set();
            }
        }
    }

    /// <summary>
    /// Class that implements the asynch execution strategy
    /// </summary>
    internal class CAsynchExecutionThreadImpl : CAsynchExecutionThread
    {
        public CAsynchExecutionThreadImpl(ManualResetEvent manualResetEvent, CWorkflowManager wfManager, CProcess process, CAsynchExecution asynchWorkitem) :
            base(manualResetEvent, wfManager, process, asynchWorkitem)
        {
        }

        protected override void executeLogic()
        {
            wfManager.doAsynchExecution(process, asynchExecution, true);
        }
    }

    /// <summary>
    /// Implementation for the subprocess asynchronous creation
    /// </summary>
    internal class CAsynchSubProcess : IAsynchExecution
    {
        public void execute(CAsynchExecution asynchVO, CProcess process, ExecutionContext context)
        {
            // Subprocess creation uses the context stored on the execution itself; the
            // ExecutionContext argument is not passed on.
            process.doAsynchSubProcess(asynchVO.IdWorkitem, asynchVO.Context);
        }
    }

    [System.Obsolete("don't forget to erase me ASAP")]
    internal class CAsynchSubProcessThread : CAsynchExecutionThread
    {
        public CAsynchSubProcessThread(ManualResetEvent manualResetEvent, CWorkflowManager wfManager, CProcess process, CAsynchExecution asynchSubProcess) :
            base(manualResetEvent, wfManager, process, asynchSubProcess)
        {
        }

        protected override void executeLogic()
        {
            //Execute the sub process creation ONLY
            wfManager.doAsynchExecution(process, asynchExecution, true);
        }
    }

    /// <summary>
    /// Implementation for asychronic workitem execution
    /// </summary>
    internal class CAsynchWorkitem : IAsynchExecution
    {
        public void execute(CAsynchExecution asynchVO, CProcess process, ExecutionContext context)
        {
            // Workitem execution passes the ExecutionContext argument through, keyed by the
            // execution's workitem id.
            process.doAsynchWorkItemById(asynchVO.IdWorkitem, context);
        }
    }

    [System.Obsolete("don't forget to erase me ASAP")]
    internal class CAsynchWorkitemThread : CAsynchExecutionThread
    {
        public CAsynchWorkitemThread(ManualResetEvent manualResetEvent, CWorkflowManager wfManager, CProcess process, CAsynchExecution asynchWorkitem) :
            base(manualResetEvent, wfManager, process, asynchWorkitem)
        {
            
        }

        protected override void executeLogic()
        {
            //Execute the asynch workitem thread ONLY
            wfManager.doAsynchExecution(process, asynchExecution, true);
        }
    }
}

/*
 * A terminate task that ends the case, or its module part, only once no other token is still open.
 * Outside the scheduler, entry only closes the work item, and exit tries to end the case, raising
 * TokenCollectorReached for a module parent when it cannot. On the scheduler, entry marks the work
 * item closed in storage, then either ends the case at once under a case semaphore lock or queues
 * it in the operation cache. Open tokens come from the task data layer minus work items deleted in
 * this operation, and a positive AST entry for the case blocks termination.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Log.Extended;
using PrireNor.WFES.DA;
using PrireNor.WFES.WFE.CaseSemaphore;

namespace PrireNor.WFES{
    public class CTokenCollectorTask : CTerminateTask {

        /// <summary>
        /// One semaphore shared by all token collectors; it is initialized per case on scheduler
        /// entry and hands out locks named by case and task.
        /// </summary>
        private static readonly ICaseSemaphore _caseSemaphore = CaseSemaphoreFactory.GetInstance();       

        /// <summary>
        /// Receives the module work item and the token collector's own work item.
        /// </summary>
        public delegate void TokenCollectorExitReachedHandler(CWorkItem moduleWorkItem, CWorkItem workItem);

		#region Class Events

		/// <summary>
		/// Raised from onExit when the case cannot be ended and the work item sits inside a module;
		/// it is invoked with no null check, so a subscriber is required in that case.
		/// </summary>
		public event TokenCollectorExitReachedHandler TokenCollectorReached;

		#endregion Class Events

		#region Constructors

        public CTokenCollectorTask() : base() { }

		#endregion Constructors

		#region Methods

		/// <summary>
		/// A null work item is ignored. On the scheduler everything goes through doTaskScheduler;
		/// otherwise processEvent runs before the entry or exit handler, and other event types get
		/// only processEvent.
		/// </summary>
		public override void doTask(ETaskEventType tskEvtType, CWorkItem workItem)
		{
		    if (workItem != null)
		    {
                if (CWorkItemManagerDA.IsProcessingOnScheduler())
                {
                    doTaskScheduler(tskEvtType, workItem);
                    return;
                }

                processEvent(tskEvtType, workItem);

                switch (tskEvtType)
		        {
		            case ETaskEventType.OnEnter:
		                onEnter(tskEvtType, workItem);
		                break;
		            case ETaskEventType.OnExit:
		                onExit(tskEvtType, workItem);
		                break;
                }
		    }
		}

        /// <summary>
        /// Scheduler exit skips processEvent here; terminateProcessIfNoMoreTokensSync calls it
        /// itself once it holds the lock and the case is still open.
        /// </summary>
        private void doTaskScheduler(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            if (tskEvtType == ETaskEventType.OnExit)
            {
                onExitScheduler(tskEvtType, workItem);
                return;
            }

            processEvent(tskEvtType, workItem);

            switch (tskEvtType)
            {
                case ETaskEventType.OnEnter:
                    onEnterScheduler(tskEvtType, workItem);
                    break;
            }
        }

		/// <summary>
		/// Outside the scheduler, entry only closes the work item; ending the case is left to
		/// onExit.
		/// </summary>
		public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
		{
            closeWorkItem(workItem);
		}

        /// <summary>
        /// Marks the work item closed in storage and prepares the case semaphore before counting
        /// tokens.
        /// </summary>
        private void onEnterScheduler(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            var wimDA = new CWorkItemManagerDA();
            wimDA.MarkWorkItemAsClosed(workItem.Id, true, true);
            _caseSemaphore.Initialize(workItem.Process.Id);

		    // With no other open token the case ends now under the lock. If tokens remain and AST
		    // allows it, the work item is queued under CTCCP; if AST is positive, nothing happens.
		    if (GetClosedTokensNumber(workItem) <= 0)
		    {
                terminateProcessIfNoMoreTokensSync(workItem);
            }
            else if (CanTerminateProcess(workItem))
		    {
                scheduleTerminateProcessIfNoMoreTokens(workItem);
            }
        }

        /// <summary>
        /// When AST blocks termination, a module parent is told through TokenCollectorReached
        /// instead.
        /// </summary>
        public override void onExit(ETaskEventType tskEvtType, CWorkItem workItem)
		{
		    if (!tryToEndProcess(workItem, false))
		    {
		        CProcess p = workItem.Process;
		        CWorkItem parentWorkItem = null;
		        if (workItem.ParentWorkItemId > 0)
		        {
		            parentWorkItem = CWorkItemManager.getParentWorkItem(p, workItem.ParentWorkItemId);
		            if (parentWorkItem != null && parentWorkItem.Task.TaskType == ETaskType.Module)
		            {
		                TokenCollectorReached(parentWorkItem, workItem);
		            }
		        }
		    }
		}

	    /// <summary>
	    /// Returns true whenever AST allows termination, even if open tokens remain and nothing is
	    /// ended; false means only that AST blocked it.
	    /// </summary>
	    public bool tryToEndProcess(CWorkItem workItem, bool isExternalInvocation)
	    {
	        if (CanTerminateProcess(workItem))
	        {
	            terminateProcessIfNoMoreTokens(workItem, isExternalInvocation);
	            return true;
	        }
	        return false;
	    }

        /// <summary>
        /// Scheduler exit ends the case only when no other token is open, and otherwise does
        /// nothing.
        /// </summary>
        private void onExitScheduler(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            if (GetClosedTokensNumber(workItem) <= 0)
            {
                terminateProcessIfNoMoreTokensSync(workItem);
            }
        }

        private static void scheduleTerminateProcessIfNoMoreTokens(CWorkItem workItem)
        {
            var listOfWorkItensToCloseCase = CCacheManager.OperationCache.AddOrGetData("CTCCP", "CTCCP", () => new Queue<CWorkItem>());
            listOfWorkItensToCloseCase.Enqueue(workItem);
        }

        /// <summary>
        /// Uses the module-aware terminateProcess, forwarding isExternalInvocation as its flag for
        /// already Completed module work items.
        /// </summary>
        internal static void terminateProcessIfNoMoreTokens(CWorkItem workItem, bool isExternalInvocation = false)
        {
            if (GetClosedTokensNumber(workItem) <= 0)
            {
                terminateProcess(workItem, isExternalInvocation);
            }

        }

        /// <summary>
        /// Counts open tokens, excluding work items deleted in this operation and this work item
        /// itself. A top-level work item counts across the whole case; otherwise only tokens under
        /// the same parent work item count. Example: two other open tokens give 2, and the last
        /// token gives 0.
        /// </summary>
        private static int GetClosedTokensNumber(CWorkItem workItem)
        {
            int iCloseWorkItem;
            var taskDA = new CTaskDA();
            
            if (workItem.ParentWorkItemId <= 0)
            {
                var deletedWorkitems = CWorkItemManagerDA.GetCurrentDeletedWorkitems();
                deletedWorkitems.Add(workItem.Id);
                //if  parentworkitem id <= 0 the owner is the process
                iCloseWorkItem = taskDA.GetCurrentTokenNumberForWholeProcess(workItem.Process.Id,
                        deletedWorkitems);
                                
            }
            else
            {
                var deletedWorkitems = CWorkItemManagerDA.GetCurrentDeletedWorkitems();
                deletedWorkitems.Add(workItem.Id);
                // owner is the parentWorkitem
                iCloseWorkItem = taskDA.GetCurrentTokenNumberForSameTransaction(
                        workItem.Process.Id,
                        workItem.ParentWorkItemId,
                        deletedWorkitems);
            }

            return iCloseWorkItem;
        }

        /// <summary>
        /// A missing AST value or one of 0 or less allows termination, while a positive value
        /// blocks it; the value goes through Convert.ToInt32, so it must be numeric.
        /// </summary>
        private static bool CanTerminateProcess(CWorkItem workitem)
        {
            var token = (object)CCacheManager.OperationCache.GetData("AST", workitem.Process.Id.ToString());

            if (token == null || token != null && Convert.ToInt32(token) <= 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs the exit event and terminateProcess only if the case is still open and the lock is
        /// enabled, committing on success and rolling back and rethrowing on failure. A closed case
        /// or disabled lock leaves everything unchanged.
        /// </summary>
        internal void terminateProcessIfNoMoreTokensSync(CWorkItem workItem)
        {
            var caseDA = new CProcessDA();
            var caseSemaphoreLock = AcquireLockBy(workItem);

            if (caseDA.IsCaseOpen(workItem.Process.Id) && caseSemaphoreLock.Enabled)
            {
                try
                {   
                    processEvent(ETaskEventType.OnExit, workItem);
                    terminateProcess(workItem);
                    caseSemaphoreLock.Commit();
                }
                catch (Exception)
                {
                    caseSemaphoreLock.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Counts rows whose first column, read as a long id, is not in workitemsToDelete. A null
        /// table gives 0, and a null list gives the full row count. Example: rows 10, 11 and 12
        /// with list [11] give 2.
        /// </summary>
        internal static int VerifyClosedTokensNumber(System.Data.DataTable dtWorkitems, List<long> workitemsToDelete)
        {
            if (workitemsToDelete == null && dtWorkitems != null )
            {
                return dtWorkitems.Rows.Count;
            }
            if (dtWorkitems != null)
            {
                int res = 0;
                foreach (System.Data.DataRow row in dtWorkitems.Rows)
                {
                    if (!workitemsToDelete.Contains(Convert.ToInt64(row[0])))
                    {
                        res++;
                    }
                }
                return res;
            }
            return 0;
        }

        /// <summary>
        /// Unlike terminateProcessIfNoMoreTokens, this closes the case directly, skipping the
        /// module branch and the disabling of trigger registers.
        /// </summary>
        public static void terminateProcessIfNoMoreTokensST(CWorkItem workItem)
        {
            if (GetClosedTokensNumber(workItem) <= 0)
            {
                terminateProcess(workItem, workItem.Process, false, null, true );
            }

        }
        
        /// <summary>
        /// The lock name joins case and task id, so case 120 and task 8 give "120_8"; each lock
        /// taken is also recorded in the operation cache.
        /// </summary>
        internal ICaseSemaphoreLock AcquireLockBy(CWorkItem workItem)
        {
            var caseSemaphoreLock = _caseSemaphore.TryGetLock(workItem.Process.Id + "_" + workItem.Task.Id, 1000);
            return RefreshListLocksCaseByTaskFromOperationalCache(caseSemaphoreLock);
        }

        /// <summary>
        /// Appends the lock to the TOKCOLLOCK list, creating the list on first use, and returns the
        /// same lock.
        /// </summary>
        internal ICaseSemaphoreLock RefreshListLocksCaseByTaskFromOperationalCache(ICaseSemaphoreLock caseSemaphoreLock)
        {
            var caseSemaphoreLockList = (List<ICaseSemaphoreLock>)CCacheManager.OperationCache.GetData("TOKCOLLOCK", "TOKCOLLOCK");
            if (caseSemaphoreLockList == null)
            {
                caseSemaphoreLockList = new List<ICaseSemaphoreLock>();
                CCacheManager.OperationCache.Add("TOKCOLLOCK", "TOKCOLLOCK", caseSemaphoreLockList);
            }

            caseSemaphoreLockList.Add(caseSemaphoreLock);

            return caseSemaphoreLock;
        }
        #endregion Methods
    }
}

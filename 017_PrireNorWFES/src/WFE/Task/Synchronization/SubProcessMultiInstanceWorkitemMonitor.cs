/*
 * Watches parent work items of multi-instance subprocesses and closes each parent once all its
 * child work items have closed. AddWorkItemToMonitoring puts a work item on the watch list and
 * starts a shared timer. On each tick the timer either checks the listed work items, each for a
 * limited number of ticks, or, when the list is empty, scans the database for parents still
 * holding unclosed tokens and then stops itself. Closing a parent runs exit and termination for
 * its latest child, marks the parent closed, and logs the planned transition to the next task, all
 * in one transaction. All state is static and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Timers;
using System.Data;
using PrireNor.Defs;
using PrireNor.Cache;
using Prirenor.DA;
using PrireNor.WFES.DA;
using Prirenor.BusinessEntities;
using PrireNor.Cache;
using Prirenor.Injection.Attributes;
using PrireNor.Authentication.Service;
using Prirenor.Settings;
using PrireNor.WFES.WFE.Task.Synchronization;
using Prirenor.Injection;
using Prirenor.UtilCommon.Logger.EventLogCore;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.WFE.Task.Synchronization
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public class SubProcessMultiInstanceWorkitemMonitor : IWorkitemMonitor
    {
        /// <summary>
        /// Placeholders are the parent work item id and the extracted exception text.
        /// </summary>
        private static readonly string EXCEPTION_MESSAGE = "[Workitem Monitor] Can't close remaining parent WorkItem: {0}, Error: \n{1}";
        /// <summary>
        /// Converts seconds to milliseconds, and is 0 when the setting is absent.
        /// </summary>
        private static readonly int PRIRENOR_SCHEDULER_INTERVAL = CAppSettingsExtensions.GetValue<int>(CSettingsFactory.Settings, "PrirenorSchedulerInterval", 0) * 1000;
        /// <summary>
        /// For example, a PrirenorSchedulerInterval of 5 gives 5000 ms. When it is 0,
        /// WorkitemMonitor_Time is used instead, defaulting to 30 seconds, which gives 30000 ms.
        /// </summary>
        private static readonly double MONITOR_TIME = (PRIRENOR_SCHEDULER_INTERVAL == 0 ? CAppSettingsExtensions.GetValue<double>(CSettingsFactory.Settings, "WorkitemMonitor_Time", 30.00) * 1000 : PRIRENOR_SCHEDULER_INTERVAL);
        /// <summary>
        /// Sets the number of extra ticks a work item stays on the list. With the default 0, an
        /// item is dropped after its first check.
        /// </summary>
        private static readonly int RETRY_VALUE = CAppSettingsExtensions.GetValue<int>(CSettingsFactory.Settings, "WorkitemMonitor_Retry", 0);
        private static System.Timers.Timer timer;

        private static readonly object TIMER_INIT_LOCK = new object();

        /// <summary>
        /// Maps work item id to the work item being watched. The retries map holds each item's
        /// remaining extra ticks.
        /// </summary>
        private static ConcurrentDictionary<long, CWorkItem> monitorList = new ConcurrentDictionary<long, CWorkItem>();
        private static ConcurrentDictionary<long, int> retries = new ConcurrentDictionary<long, int>();

        /// <summary>
        /// Makes a tick that fires while another is still running return immediately.
        /// </summary>
        private static bool processing;

        private static CTaskDA taskDA;
        private static CWorkItemDA cWorkItemDA;
        private static CWorkItemManagerDA workItemManagerDA;

        /// <summary>
        /// Each construction replaces the shared static data-access objects.
        /// </summary>
        public SubProcessMultiInstanceWorkitemMonitor()
        {
            taskDA = new CTaskDA();
            cWorkItemDA = new CWorkItemDA();
            workItemManagerDA = new CWorkItemManagerDA();
        }

        public void AddWorkItemToMonitoring(CWorkItem workitem)
        {
            // A work item already on the list is ignored, so its retry count is not reset.
            if (!monitorList.ContainsKey(workitem.Id))
            {
                monitorList.TryAdd(workitem.Id, workitem);
                retries.TryAdd(workitem.Id, RETRY_VALUE);

                // The timer is created only once, under the lock, and AutoReset makes it fire
                // every MONITOR_TIME ms. A timer stopped by the idle scan is restarted here.
                lock (TIMER_INIT_LOCK)
                {
                    if (timer == null)
                    {
                        timer = new System.Timers.Timer(MONITOR_TIME);
                        timer.Elapsed += onTimedEvent;
                        timer.AutoReset = true;
                        timer.Start();
                    }
                    else if (!timer.Enabled)
                    {
                        timer.Start();
                    }
                }
            }
        }

        private void onTimedEvent(object source, ElapsedEventArgs e)
        {
            if (processing)
                return;
            try
            {
                processing = true;

                // With nothing on the list, the tick runs the database-wide scan instead, which
                // may stop the timer.
                if (monitorList.IsEmpty)
                {
                    DoMonitoringToOldWorkitemsBlocked();
                    return;
                }

                DoMonitoringToWorkitemsInExecution();
            }
            finally
            {
                processing = false;
            }
        }

        /// <summary>
        /// Do monitoring to all workitems active
        /// </summary>
        private static void DoMonitoringToOldWorkitemsBlocked()
        {
            try
            {
                foreach (DataRow row in taskDA.GetMissingToCloseTokenWorkitemsForAllProcesses().Rows)
                {
                    //0 idWorkitem, 1 idCase, 2 idTask
                    var idWorkitem = Convert.ToInt64(row[0]);
                    // Only parents whose children have all closed are loaded and closed. The case
                    // is loaded with the administrator credential.
                    if (cWorkItemDA.IsClosedAllChildrenWorkitems(idWorkitem))
                    {
                        var caseId = Convert.ToInt32(row[1]);
                        var credential = (ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.LoadAdmonCredential() as Authentication.CCredential);
                        var process = CProcessManager.getProcessInstance(credential, caseId);
                        var parentWorkitem = CWorkItemManager.getWorkItemById(process, idWorkitem);
                        CloseParentWorkitem(parentWorkitem);
                    }
                }
                // Emptiness is checked again under the init lock. An item added during the scan
                // therefore keeps the timer running, and one added after the stop restarts it.
                lock (TIMER_INIT_LOCK)
                {
                    if (monitorList.IsEmpty)
                    {
                        timer.Stop();
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including the exception CloseParentWorkitem rethrows, is written to
                // the event log and ends the scan for this tick.
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteEntryServiceInEventLog("PrireNor", e.Message + "\n" + e.StackTrace, System.Diagnostics.EventLogEntryType.Error);
            }
        }

        private void DoMonitoringToWorkitemsInExecution()
        {
            // ConcurrentDictionary.Keys returns a snapshot, so entries can be removed while the
            // loop runs.
            foreach (var key in monitorList.Keys)
            {
                try
                {
                    CWorkItem checkWorkitem = null;
                    monitorList.TryGetValue(key, out checkWorkitem);
                    
                    var workitemsIdsToDelete = (List<long>)CCacheManager.OperationCache.GetData("WITD", "WORKITEMSTODELETE");
                    // Ids in the cached WITD/WORKITEMSTODELETE list are not checked; they only use
                    // up a retry.
                    if (workitemsIdsToDelete != null && workitemsIdsToDelete.Contains(key))
                    {
                        UpdateRetryValueAndMonitorList(key, checkWorkitem);
                        continue;
                    }

                    var dtCurrentOpenWorkitems = taskDA.GetMissingToCloseTokenWorkitemsForWholeProcess(checkWorkitem.Process.Id);
                    // The parent is considered only when VerifyClosedTokensNumber returns a
                    // positive count for the open-token rows.
                    if (CTokenCollectorTask.VerifyClosedTokensNumber(dtCurrentOpenWorkitems, workitemsIdsToDelete) > 0)
                    {
                        VerifyIfIsNeededCloseParentWorkitemFromCurrentOpenWorkitems(checkWorkitem, dtCurrentOpenWorkitems);
                    }
                    UpdateRetryValueAndMonitorList(key, checkWorkitem);
                }
                catch (Exception e)
                {
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteEntryServiceInEventLog("PrireNor", e.Message + "\n" + e.StackTrace, System.Diagnostics.EventLogEntryType.Error);
                    // A failing item still uses up a retry, so it leaves the list after
                    // RETRY_VALUE + 1 ticks.
                    UpdateRetryValueAndMonitorList(key, null);
                }
            }
        }

        /// <summary>
        /// Takes the remaining count out of retries, dropping the work item when it is 0 and
        /// otherwise putting it back one lower. A missing entry reads as 0. For example, with
        /// RETRY_VALUE 2 an item is checked on three ticks: 2, then 1, then 0, after which it is
        /// removed.
        /// </summary>
        private void UpdateRetryValueAndMonitorList(long key, CWorkItem checkWorkitem)
        {
            var value = 0;
            retries.TryRemove(key, out value);
            if (value == 0)
            {
                monitorList.TryRemove(key, out checkWorkitem);
            }
            else
            {
                retries.TryAdd(key, --value);
            }
        }

        private static void VerifyIfIsNeededCloseParentWorkitemFromCurrentOpenWorkitems(CWorkItem checkParentWorkitem, DataTable dtCurrentOpenWorkitems)
        {
            // Scans the open-token rows for the parent's own id. If its children are not all
            // closed, the loop stops without closing anything.
            foreach (DataRow row in dtCurrentOpenWorkitems.Rows)
            {
                var checkWorkitemToClose = Convert.ToInt64(row[0]);
                if (checkWorkitemToClose == checkParentWorkitem.Id)
                {
                    if (!cWorkItemDA.IsClosedAllChildrenWorkitems(checkParentWorkitem.Id))
                    {
                        break;
                    }
                    CloseParentWorkitem(checkParentWorkitem);
                    return;
                }
            }
        }

        private static void CloseParentWorkitem(CWorkItem parentWorkitem)
        {
            // The three closing steps share one transaction. On failure it rolls back and rethrows
            // with the parent id and the extracted error text.
            using (var databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                databaseProvider.BeginTransaction();
                try
                {
                    CloseParentWorkitemAndParentProcess(parentWorkitem);
                    var updatedParentWorkItem = MarkAsClosedParentProcessCase(parentWorkitem);
                    AddTransitionToNextTask(parentWorkitem, updatedParentWorkItem);
                    databaseProvider.Commit();
                }
                catch (Exception ex)
                {
                    databaseProvider.Rollback(true);
                    throw new Exception(string.Format(EXCEPTION_MESSAGE, parentWorkitem.Id, UtilServer.ExtractException(ex)), ex);
                }
            }
        }

        private static void AddTransitionToNextTask(CWorkItem parentWorkitem, CWorkItem updatedParentWorkitem)
        {
            // Takes the first transition leaving the parent's task. If a current work item of the
            // process sits on that transition's target task, a planned transition is logged and
            // the method returns.
            foreach (CTransition transition in updatedParentWorkitem.Task.Transitions)
            {
                if (transition.TaskIdFrom == parentWorkitem.Task.Id)
                {
                    var taskTo = CProcessDefinition.getTaskDefinition(transition.TaskIdTo);
                    var processNextWorkitems = updatedParentWorkitem.Process;
                    var nextWorkitems = processNextWorkitems.getCurrentWorkItems(
                                                                            processNextWorkitems.SkipSubprocessGlobalForm);
                    foreach (CWorkItem nextWorkitem in nextWorkitems)
                    {
                        if (nextWorkitem.Task.Id == taskTo.Id)
                        {
                            // The logged target is the first current work item's id, or 0 when the
                            // list is empty.
                            var nextWorkItemId = nextWorkitems.Count > 0
                                                     ? ((CWorkItem)nextWorkitems[0]).Id
                                                     : 0;
                            ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Log.Loggers.Assignation.TransitionLogService>.Service.AddToTransitionLog(
                                                                            processNextWorkitems.Id,
                                                                            transition.Id,
                                                                            ETransitionType.Planed,
                                                                            updatedParentWorkitem.Id,
                                                                            nextWorkItemId,
                                                                            processNextWorkitems.WorkingCredential.UserId,
                                                                            DateTime.Now);
                            return;
                        }
                    }
                    // A transition whose target task has no current work item ends the search
                    // without logging.
                    break;
                }
            }
        }

        private static CWorkItem MarkAsClosedParentProcessCase(CWorkItem parentWorkitem)
        {
            // Update the database
            var updatedParentWorkitem = CWorkItemManager.getWorkItemById(parentWorkitem.Process, parentWorkitem.Id);
            var updatedParentWorkitems = new List<long>() { updatedParentWorkitem.Id };
            workItemManagerDA.UpdateWorkitemsMarkedAsClosed(updatedParentWorkitems, false);
            return updatedParentWorkitem;
        }

        private static void CloseParentWorkitemAndParentProcess(CWorkItem parentWorkitem)
        {
            var lastChildWorkitem = cWorkItemDA.GetLatestChildWorkitem(parentWorkitem);
            // With no child work item nothing is terminated, though the parent is still marked
            // closed afterwards.
            if(lastChildWorkitem != null)
            {
                lastChildWorkitem.processExit();
                CTerminateTask.terminateProcess(lastChildWorkitem, false);
            }
        }
    }
}

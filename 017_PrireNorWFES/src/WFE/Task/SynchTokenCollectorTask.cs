/*
 * Implements a token collector that ends the case once no open tokens remain. On entry it closes
 * its own work item. On exit it registers the work item with a shared synchronization helper.
 * Validate, inside a named application lock and a database transaction, counts the remaining
 * tokens and terminates the process when there are none. Validate returns true only when that
 * termination ran.
 */
using System;
using PrireNor.Defs;
using Prirenor.DA;
using PrireNor.WFES.DA;
using System.Linq;
using Prirenor.BusinessEntities;
using PrireNor.PAL;
using Prirenor.EntityManager.Services.Triggers;
using Prirenor.Injection;

namespace PrireNor.WFES.WFE.Task
{
    public class SynchTokenCollectorTask : CTokenCollectorTask, ISingletonTask
    {
        private static readonly SynchronizationHelper _synchHelper = new SynchronizationHelper();

        public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            // The work item is closed before registration, so its own token is already closed when
            // Validate counts.
            CTerminateTask.closeWorkItem(workItem);
        }

        public override void onExit(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            _synchHelper.RegisterTask(workItem, (w) => BuildLockName(w.Process.Id, w.Task.Id));
        }

        bool ISingletonTask.Validate(SingletonTaskInfo task)
        {
            bool synchTokenTerminateProcess = false;

            // First attempt: enter TOKEN COLLECTOR region
            const int QUERY_TIMEOUT = 10; // seconds
            var lockName = BuildLockName(task.IdCase, task.IdTask);

            using (var locker = AppLockManager.GetAppLockManager(CConfiguration.DefaultConfiguration.ProviderType).GetLock(lockName, QUERY_TIMEOUT))
            {
                if (!locker.Enabled)
                    return false;

                var workItem = _synchHelper.GetWorkItem(task);
                // Unlike the other synchronizing tasks, a missing work item returns false here.
                if (workItem == null)
                    return false;

                // The token count and any termination share one transaction. An exception is
                // logged and rolled back, not rethrown, so Validate returns the flag as last
                // assigned.
                using (var dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    try
                    {
                        dataProvider.BeginTransaction();

                        synchTokenTerminateProcess = terminateProcessIfNoMoreTokens(workItem);

                        dataProvider.Commit();
                    }
                    catch (Exception ex)
                    {
                        SynchronizationHelper.RegisterEventLog(ex);
                        dataProvider.Rollback(true);
                    }
                }
            }
            return synchTokenTerminateProcess;
        }

        private static string BuildLockName(long idCase, int idTask)
        {
            return $"TOKENCOLLECTOR-{idTask}-{idCase}";
        }

        internal static bool terminateProcessIfNoMoreTokens(CWorkItem workItem)
        {
            var taskDA = new CTaskDA();
            // Top-level work items (parent id 0 or less) count tokens across the whole case, while
            // child work items count only those under the same parent work item. Both calls pass
            // this work item's id in a one-element list.
            var tokens = workItem.ParentWorkItemId <= 0
                ? taskDA.GetCurrentTokenNumberForWholeProcess(workItem.Process.Id, new[] { workItem.Id }.ToList())
                : taskDA.GetCurrentTokenNumberForSameTransaction(workItem.Process.Id, workItem.ParentWorkItemId, new[] { workItem.Id }.ToList());
            // For example, 0 remaining tokens terminates the process and returns true, while 2
            // leaves it running and returns false.
            var continueExecution = tokens <= 0;
            if (continueExecution)
            {                
                CTerminateTask.terminateProcess(workItem, false);
            }
            return continueExecution;
        }
    }
}

/*
 * Implements a synchronizator task checked through singleton validation, in the same way as the
 * AND-join. On entry the work item is registered with a shared helper. Validate takes a named
 * application lock and compares the closed token count with the split exit count of the task being
 * synchronized. When enough tokens have closed it returns the helper's CreateAsynchTask result. A
 * work item that no longer exists is logged as a warning and reported as true.
 */
using PrireNor.Defs;
using Prirenor.DA;

namespace PrireNor.WFES.WFE.Task
{
    internal class SynchSynchronizatorTask : CSynchronizatorTask, ISingletonTask
    {
        private static readonly SynchronizationHelper _synchHelper = new SynchronizationHelper();

        public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            _synchHelper.RegisterTask(workItem, (w) => BuildLockName(w.Process.Id, w.Task.Id));
        }

        public override void onExit(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            base.onExit(tskEvtType, workItem);
        }

        bool ISingletonTask.Validate(SingletonTaskInfo task)
        {
            // First attempt: enter SYNCHRONIZATOR region
            const int QUERY_TIMEOUT = 10; // seconds
            var lockName = BuildLockName(task.IdCase, task.IdTask);

            using (var locker = AppLockManager.GetAppLockManager(CConfiguration.DefaultConfiguration.ProviderType).GetLock(lockName, QUERY_TIMEOUT))
            {
                // Validate returns false when the lock is not granted within its 10-second
                // timeout.
                if (!locker.Enabled)
                    return false;

                var workItem = _synchHelper.GetWorkItem(task);
                if (workItem == null)
                {
                    // Logs the case, work item and task ids so the already-finished work item can
                    // be traced.
                    SynchronizationHelper.RegisterWarningEventLog(string.Format(
                        "WARNING: Synchronized Task already finished: IdCase={0}, IdWorkitem={1}, IdTask={2}",
                        task.IdCase, task.IdWorkitem, task.IdTask));
                    return true;
                }

                // Recount already inside the lock
                var syncCount = _taskDA.GetSplitExitCount((int)task.IdCase, iTaskToSyncId);
                // The count to reach comes from the split exit count for the case and
                // iTaskToSyncId, not from this task's own token count. The closed count is read
                // without a transaction.
                var closedCount = _taskDA.GetCurrentTokenNumberTransactionless(task.IdCase, task.IdTask);

                // For example, a split exit count of 3 with 2 closed returns false; once 3 have
                // closed, the asynchronous task is created.
                if (closedCount >= syncCount)
                    return _synchHelper.CreateAsynchTask(task.IdCase, task.IdWorkitem, task.IdTask);

                return false;
            }
        }

        private static string BuildLockName(long idCase, int idTask)
        {
            // For example, task 7 in case 42 gives "SYNCHRONIZATOR-7-42", the same format handed
            // to RegisterTask.
            return $"SYNCHRONIZATOR-{idTask}-{idCase}";
        }
    }
}

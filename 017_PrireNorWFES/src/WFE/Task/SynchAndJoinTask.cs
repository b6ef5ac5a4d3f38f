/*
 * Implements an AND-join that is checked through singleton validation. On entry the work item is
 * registered with a shared synchronization helper together with a lock-name builder. Validate
 * later takes a named application lock, recounts tokens and, once the closed count reaches the
 * number to wait for, returns whatever the helper's CreateAsynchTask returns.
 */
using PrireNor.Defs;
using Prirenor.DA;

namespace PrireNor.WFES.WFE.Task
{
    internal class SynchAndJoinTask : CAndJoinTask, ISingletonTask
    {
        /// <summary>
        /// Static, so every instance of this task type shares one helper.
        /// </summary>
        private static readonly SynchronizationHelper  _synchHelper = new SynchronizationHelper();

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
            // First attempt: enter ANDJOIN region
            const int QUERY_TIMEOUT = 10; // seconds
            var lockName = BuildLockName(task.IdCase, task.IdTask);

            // The lock is requested with a 10-second timeout. If it is not granted (Enabled
            // false), Validate returns false without counting.
            using (var locker = AppLockManager.GetAppLockManager(CConfiguration.DefaultConfiguration.ProviderType).GetLock(lockName, QUERY_TIMEOUT))
            {
                if (!locker.Enabled)
                    return false;

                var workItem = _synchHelper.GetWorkItem(task);
                // When the helper finds no work item for the task, Validate returns true without
                // recounting.
                if (workItem == null)
                    return true;

                // Recount already inside the lock
                var syncCount = _taskDA.GetTokenNumberToWaitFor(task.IdTask);
                var closedCount = _taskDA.GetCurrentTokenNumberTransactionless(task.IdCase, task.IdTask);

                // For example, with 3 tokens to wait for, 2 closed returns false, while 3 or more
                // creates the asynchronous task.
                if (closedCount >= syncCount)
                    return _synchHelper.CreateAsynchTask(task.IdCase, task.IdWorkitem, task.IdTask);

                return false;
            }
        }

        private static string BuildLockName(long idCase, int idTask)
        {
            // For example, task 7 in case 42 gives "ANDJOIN-7-42". The same format is passed to
            // RegisterTask in onEnter.
            return $"ANDJOIN-{idTask}-{idCase}";
        }
    }
}

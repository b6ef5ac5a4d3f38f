using System;
using System.Threading;

namespace PrireNor.WFES.WFE.CaseSemaphore
{
    internal partial class CaseSemaphoreService
    {
        /// <summary>
        /// The table semaphore locks the whole case: the key is "idCase_idTask" and its case part
        /// names the BACASESEMAPHORE row. The lock is tried until it is taken, the case is closed
        /// or the wait time is over.
        /// </summary>
        ICaseSemaphoreLock ICaseSemaphore.TryGetLock(string idCaseAndIdTask, int waitTimeInMilliseconds)
        {
            int idCase = int.Parse(idCaseAndIdTask.Split('_')[0]);
            DateTime deadline = DateTime.Now.AddMilliseconds(waitTimeInMilliseconds);
            Tuple<bool, ESemaphoreState> result = _da.TryLockCase(idCase);
            while (!result.Item1 && result.Item2 != ESemaphoreState.Closed && DateTime.Now < deadline)
            {
                Thread.Sleep(50);
                result = _da.TryLockCase(idCase);
            }
            return new CaseSemaphoreLock { Enabled = result.Item1, IdCase = idCase };
        }
    }
}

/*
 * Defines semaphore states and a case semaphore that, once initialized for a case, grants timed
 * locks by case-and-task key.
 */
using PrireNor.PAL;
using PrireNor.Log;

namespace PrireNor.WFES.WFE.CaseSemaphore
{
    internal enum ESemaphoreState
    {
        None,
        Closing,
        Closed
    }

    internal interface ICaseSemaphore
    {
        void Initialize(int idCase);

        ICaseSemaphoreLock TryGetLock(string idCaseAndIdTask, int waitTimeInMilliseconds);
    }
}

/*
 * Lock obtained from a case semaphore, finished by commit or rollback.
 */
using PrireNor.PAL;
using PrireNor.Log;

namespace PrireNor.WFES.WFE.CaseSemaphore
{
    internal interface ICaseSemaphoreLock
    {
        bool Enabled { get; }

        void Commit();

        void Rollback();
    }
}

/*
 * Lock handle for the table-based semaphore: Enabled and IdCase are set by its creator, Commit
 * marks the case Closed and Rollback resets it to None through one shared data access object.
 */
using Prirenor.Diagnostics.Collector.Attributes;

namespace PrireNor.WFES.WFE.CaseSemaphore
{
    [CollectStatistics]
    internal class CaseSemaphoreLock : ICaseSemaphoreLock
    {
        private static readonly CaseSemaphoreDA _da = new CaseSemaphoreDA();

        public bool Enabled;

        public int IdCase;

        bool ICaseSemaphoreLock.Enabled
        {
            get
            {
                return Enabled;
            }
        }

        void ICaseSemaphoreLock.Commit()
        {
            _da.MarkCaseAsClosed(IdCase);
        }

        void ICaseSemaphoreLock.Rollback()
        {
            _da.UnlockCase(IdCase);
        }
    }
}

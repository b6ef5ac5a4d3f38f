/*
 * Table-based case semaphore whose initialization creates the case's semaphore row if it is
 * missing.
 */
using Prirenor.Diagnostics.Collector.Attributes;

namespace PrireNor.WFES.WFE.CaseSemaphore
{
    [CollectStatistics]
    internal partial class CaseSemaphoreService : ICaseSemaphore
    {
        private static readonly CaseSemaphoreDA _da = new CaseSemaphoreDA();

        void ICaseSemaphore.Initialize(int idCase)
        {
            _da.CreateSemaphore(idCase);
        }
    }
}

/*
 * Picks the case semaphore implementation from the PF_CaseSemaphoreType setting, defaulting to the
 * application lock one.
 */
using Prirenor.Settings;
using Prirenor.Diagnostics.Collector.Attributes;

namespace PrireNor.WFES.WFE.CaseSemaphore
{
    [CollectStatistics]
    internal static class CaseSemaphoreFactory
    {
        internal enum ECaseSemaphoreType
        {
            TableLock = 1,
            AppLock = 2,
        }

        /// <summary>
        /// Both implementations are created once and shared by all callers.
        /// </summary>
        private static readonly ICaseSemaphore[] _instances = new ICaseSemaphore[]
        {
            new CaseSemaphoreService(),
            new AppLockSemaphore(),
        };

        public static ICaseSemaphore GetInstance()
        {
            var caseSemaphoreType = GetCurrentType();

            // 1 gives the table-based service and 2 the application lock; any other configured
            // number falls back to the table-based one.
            switch (caseSemaphoreType)
            {
                case ECaseSemaphoreType.TableLock:
                    return _instances[0];
                case ECaseSemaphoreType.AppLock:
                    return _instances[1];
                default:
                    return _instances[0];
            }
        }

        private static ECaseSemaphoreType GetCurrentType()
        {
            return (ECaseSemaphoreType)
                CSettingsFactory.Settings.GetValue<int>("PF_CaseSemaphoreType", (int)ECaseSemaphoreType.AppLock);
        }
    }
}

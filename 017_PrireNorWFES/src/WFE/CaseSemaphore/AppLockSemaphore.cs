/*
 * Case semaphore backed by the database application lock manager; locking needs no prepared row,
 * so initialization does nothing. A lock is requested under "TC-" plus the case and task key, and
 * the result is wrapped so callers test Enabled, then release it through Commit or Rollback.
 */
using Prirenor.DA;
using Prirenor.Diagnostics.Collector.Attributes;

namespace PrireNor.WFES.WFE.CaseSemaphore
{
    [CollectStatistics]
    internal class AppLockSemaphore : ICaseSemaphore
    {
        void ICaseSemaphore.Initialize(int idCase)
        {
            //Do nothing - no initialize with this semphore
        }

        ICaseSemaphoreLock ICaseSemaphore.TryGetLock(string idCaseAndIdTask, int waitTimeInMilliseconds)
        {
            // A wrapper is returned even when the lock was not granted; Enabled is false then.
            return new AppLockCaseObject(
                AppLockManager
                    .GetAppLockManager(CConfiguration.DefaultConfiguration.ProviderType)
                    .GetLock("TC-" + idCaseAndIdTask, waitTimeInMilliseconds));
        }
    }

    internal class AppLockCaseObject : ICaseSemaphoreLock
    {
        private AppLockObject _lockObject;

        public AppLockCaseObject(AppLockObject lockObject)
        {
            _lockObject = lockObject;
        }

        bool ICaseSemaphoreLock.Enabled
        {
            get
            {
                return _lockObject != null && _lockObject.Enabled;
            }
        }

        /// <summary>
        /// Commit and Rollback both dispose the lock and clear it, so a second call, or a call
        /// after either, does nothing.
        /// </summary>
        void ICaseSemaphoreLock.Rollback()
        {
            if (_lockObject != null)
            {
                _lockObject.Dispose();
                _lockObject = null;
            }
        }

        void ICaseSemaphoreLock.Commit()
        {
            if (_lockObject != null)
            {
                _lockObject.Dispose();
                _lockObject = null;
            }
        }
    }
}

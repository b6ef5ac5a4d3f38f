/*
 * Combines several cancellation sources into one signal: CancelProcess is true as soon as any
 * member reports true, and false for an empty list. Members can be added or removed while others
 * poll, because changes take the write lock and the check takes the read lock.
 */
using Prirenor.UtilCommon.Locks;
using System.Collections.Generic;

namespace Prirenor.Archiving.Notifications
{
    internal class CompositeNotificationService : ICancelNotificationService
    {
        List<ICancelNotificationService> _notificationList;
        private CReaderWriterLockManager _lockMgr = new CReaderWriterLockManager();


        internal CompositeNotificationService()
        {
            _notificationList = new List<ICancelNotificationService>();

        }

        internal CompositeNotificationService(IEnumerable<ICancelNotificationService> notifications)
        {
            using (new CWriteLock(_lockMgr))
            {
                _notificationList = new List<ICancelNotificationService>();
                _notificationList.AddRange(notifications);
            }
        }


        #region ICancelNotificationService Members

        public bool CancelProcess
        {
            get
            {
                return canCancelProcess();
            }
        }

        #endregion

        public void Add(ICancelNotificationService notification)
        {
            using (new CWriteLock(_lockMgr))
            {
                _notificationList.Add(notification);
            }
        }

        public void Remove(ICancelNotificationService notification)
        {
            using (new CWriteLock(_lockMgr))
            {
                _notificationList.Remove(notification);
            }
        }


        /// <summary>
        /// Stops at the first member that asks to cancel, so later members are not queried; the
        /// read lock stays held during each member's check.
        /// </summary>
        private bool canCancelProcess()
        {
            using (new CReadLock(_lockMgr))
            {
                foreach (var notify in _notificationList)
                {
                    if (notify.CancelProcess)
                    {
                        return true;
                    }
                }

            }

            return false;
        }
    }
}

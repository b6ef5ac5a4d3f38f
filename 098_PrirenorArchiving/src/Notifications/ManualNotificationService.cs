/*
 * Holds a cancellation flag set by hand: the setter stores 1 or 0 with Interlocked.Exchange so
 * that writes from other threads are atomic, and the getter reports true while the stored value is
 * above zero.
 */
using System.Threading;

namespace Prirenor.Archiving.Notifications
{
    public class ManualNotificationService : IManualNotificationService
    {
        private int _cancelProcess;

        internal ManualNotificationService() { }
        internal ManualNotificationService(CancelNotificationConfiguration configuration)
        {
            
        }

        #region IManualNotificationService Members

        public bool CancelProcess
        {
            get
            {
                return _cancelProcess > 0;
            }
            set
            {
                Interlocked.Exchange(ref _cancelProcess, value ? 1 : 0);
            }
        }

        #endregion
    }
}

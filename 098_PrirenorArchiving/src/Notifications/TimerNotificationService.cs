/*
 * Signals cancellation once a deadline has passed; SetTimer moves the deadline to the current time
 * plus the given seconds, and a lock guards each read and write of the deadline across threads.
 */
using System;

namespace Prirenor.Archiving.Notifications
{
    public class TimerNotificationService : ICancelNotificationService
    {
        private DateTime _endDate;
        private object _lockObject = new object();

        internal TimerNotificationService()
        {
            SetTimer(0);
        }

        internal TimerNotificationService(CancelNotificationConfiguration configuration)
        {
            SetTimer(configuration.IntervalInSecs);
        }

        #region ICancelNotificationService Members

        public bool CancelProcess
        {
            get
            {
                return IntervalHasEnded();
            }
        }

        #endregion

        public void SetTimer(int intervalInSecs)
        {
            lock (_lockObject)
            {
                // Set at 10:00:00 with 30, CancelProcess turns true only after 10:00:30 because
                // the check is strictly later; a negative interval makes it true at once.
                _endDate = DateTime.Now.AddSeconds(intervalInSecs);
            }
        }

        private bool IntervalHasEnded()
        {
            lock (_lockObject)
            {
                return DateTime.Now > _endDate;
            }
        }
    }
}

/*
 * Joins a manual flag and a timer into one cancellation signal through a composite. Reading
 * CancelProcess is true if the flag was set or the timer interval has passed, while writing it
 * changes only the manual flag.
 */
namespace Prirenor.Archiving.Notifications
{
    public class MixedNotificationService : IManualNotificationService
    {

        ICancelNotificationService _compositeService;
        ManualNotificationService _manualService;
        TimerNotificationService _timerService;

        internal MixedNotificationService(CancelNotificationConfiguration configuration)
        {
            _compositeService = new CompositeNotificationService(new ICancelNotificationService[] {
                _manualService = new ManualNotificationService(configuration), 
                _timerService = new TimerNotificationService(configuration)});
        }

        /// <summary>
        /// Restarts the countdown from now, so 60 keeps the timer side from cancelling for the next
        /// minute.
        /// </summary>
        public void SetTimer(int intervalInSecs)
        {
            _timerService.SetTimer(intervalInSecs);
        }

        #region IManualNotificationService Members

        public bool CancelProcess
        {
            get
            {
                return _compositeService.CancelProcess;
            }
            set
            {
                _manualService.CancelProcess = value;
            }
        }

        #endregion
    }
}

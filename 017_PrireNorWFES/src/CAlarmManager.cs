/*
 * Thin facade that holds one CAlarmBehavior and forwards every alarm operation to it unchanged, so
 * process-level and other alarm behaviors can be used through one type. The behavior is fixed at
 * construction, and this manager owns its disposal.
 */
using System;
using System.Collections;
using PrireNor.Defs;
using PrireNor.WFES.Alarms;


namespace PrireNor.WFES
{
    /// <summary>
    /// Manages job alarms
    /// </summary>
    public class CAlarmManager : IDisposable
    {
        /// <summary>
        /// The alarm behavior
        /// </summary>
        private CAlarmBehavior alarmBehavior;

        private bool disposed;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="alarmBehavior">Behavior used to create an alarm job</param>
        public CAlarmManager(CAlarmBehavior alarmBehavior) {
            // Not checked for null; all forwarding methods then throw, and only Dispose tolerates
            // it.
            this.alarmBehavior = alarmBehavior;
        }

        /// <summary>
        /// Sets an alarm job in the scheduler
        /// </summary>
        /// <param name="alarm">Alarm to be associated to a job</param>
        public void enableAlarm(CAlarm alarm)
        {
            alarmBehavior.enableJob(alarm);
        }

        public void disableAlarm(CAlarm alarm)
        {
            alarmBehavior.disableJob(alarm);
        }

        public void registerAlarms()
        {
            alarmBehavior.registerAlarms();
        }

        public void unregisterAlarms()
        {
            alarmBehavior.unregisterAlarms();
        }

        public void reassignAlarms()
        {
            alarmBehavior.reassignAlarms();
        }

        public ArrayList getAlarms()
        {
            return alarmBehavior.getAlarms();
        }

        public long countJobAlarmByWorkitem() {
            return alarmBehavior.countJobAlarmByWorkitem();
        }

        public void Dispose() {
            // Disposes the behavior at most once, and later calls do nothing.
            if (!disposed)
            {
                /// Free up process
                if (alarmBehavior != null) alarmBehavior.Dispose();

                disposed = true;
            }
        }


    }
}

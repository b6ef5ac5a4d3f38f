/*
 * Holds the settings of one process alarm and loads its recipient user sets when it is
 * constructed. The settings are the recurrence and lapse modes, the two times, the schedule type
 * and whether the current assignee is notified. Every value is read-only after construction, and
 * Dispose releases each loaded user set once.
 */
using PrireNor.Defs;
using System;
using PrireNor.WFES.Alerts.Util;
using Prirenor.UtilCommon.Scheduler.Enum;

namespace PrireNor.WFES.Alerts
{
    /// <summary>
    /// Currently, this class represents a process alarm.
    /// </summary>
    public class CAlarm : IDisposable
    {
        #region Constructors
        public CAlarm(int iId, EAlarmRecurrMode recurrMode, EAlarmLapseMode lapseMode, int alarmTime, int alarmRecurrTime, bool bSendToCurrentAssignee, SchType schType)
        {
            this.iId = iId;
            this.alarmRecurrMode = recurrMode;
            this.alarmLapseMode = lapseMode;
            this.alarmTime = alarmTime;
            this.alarmRecurrTime = alarmRecurrTime;
            this.bSendToCurrentAssignee = bSendToCurrentAssignee;
            // Recipients are loaded eagerly from the alarm id, so each construction builds a user
            // set collection even if RecipientsCollection is never read.
            this.recipientsCollection = getRecipients(iId);
            this.schType = schType;
        }
        #endregion

        #region Properties
        public int Id
        {
            get { return iId; }
        }

        public EAlarmRecurrMode AlarmRecurrMode
        {
            get { return alarmRecurrMode; }
        }

        public EAlarmLapseMode AlarmLapseMode
        {
            get { return alarmLapseMode; }
        }

        public int AlarmTime
        {
            get { return alarmTime; }
        }

        public int AlarmRecurrTime
        {
            get { return alarmRecurrTime; }
        }

        public bool SendToCurrentAssignee
        {
            get { return bSendToCurrentAssignee; }
        }

        public CUserSetCollection RecipientsCollection
        {
            get { return recipientsCollection; }
        }

        public SchType SchType
        {
            get { return this.schType; }
        }

        #endregion

        #region Private methods

        private CUserSetCollection getRecipients(int iAlarmId)
        {
            // The collection is built from the "ALARMRECIPIENT" and "idAlarm" arguments together
            // with the alarm id, which ties the recipients to this alarm.
            return new CUserSetCollection("ALARMRECIPIENT", "idAlarm", iAlarmId);
        }

        #endregion

        #region Private Attributes
        private int iId;
        private EAlarmRecurrMode alarmRecurrMode;
        private EAlarmLapseMode alarmLapseMode;
        private int alarmTime;
        private int alarmRecurrTime;
        private bool bSendToCurrentAssignee;
        private CUserSetCollection recipientsCollection;
        private SchType schType;
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Guards Dispose so that calls after the first do nothing.
        /// </summary>
        private bool disposed;

        public void Dispose()
        {
            if (!this.disposed)
            {
                if (this.recipientsCollection != null)
                {
                    // Only the user sets are disposed; the collection itself stays reachable
                    // through RecipientsCollection.
                    foreach (CUserSet userSet in this.recipientsCollection)
                    {
                        userSet.Dispose();
                    }
                }

                this.disposed = true;
            }
        }

        #endregion
    }
}

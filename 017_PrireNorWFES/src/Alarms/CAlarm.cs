using System;
using PrireNor.Defs;
using PrireNor.WFES.Util;
using PrireNor.Organization;
using Prirenor.UtilCommon.Scheduler.Enum;
using PrireNor.WFES.Alerts.Util;

namespace PrireNor.WFES.Alarms
{
	///<summary>
	/// Class for alarm management
	///</summary>
	public class CAlarm : IDisposable
	{
		/// <summary>
		/// Alarm identifier
		/// </summary>
		private int iId;

		/// <summary>
		/// Recurrence mode of the alarm
		/// </summary>
		private EAlarmRecurrMode alarmRecurrMode;

		/// <summary>
		/// Alarm lapsed mode of the alarm
		/// </summary>
		private EAlarmLapseMode alarmLapseMode;

		/// <summary>
		/// Time the alarm will be fired
		/// </summary>
		private int alarmTime;

		/// <summary>
		/// Indicates how often it will fire
		/// </summary>
		private int alarmRecurrTime;

		/// <summary>
		/// User will receive the alarm if this flag is on
		/// </summary>
		private bool bSendToCurrentAssignee;

		/// <summary>
		/// Recipients
		/// </summary>
		private CUserSetCollection recipientsCollection;

		/// <summary>
		/// Alarm schedule type
		/// </summary>
		private SchType schType;

		public int Id { get { return iId; } }

		public EAlarmRecurrMode AlarmRecurrMode { get { return alarmRecurrMode; } }

		public EAlarmLapseMode AlarmLapseMode { get { return alarmLapseMode; } }


		public int AlarmTime { get { return alarmTime; } }

		public int AlarmRecurrTime { get { return alarmRecurrTime; } }

		public bool SendToCurrentAssignee { get { return bSendToCurrentAssignee; } }

		public CUserSetCollection RecipientsCollection { get { return recipientsCollection; } }

		public SchType SchType { get { return schType; } }

		/// <summary>
		/// Constructor with parameters
		/// </summary>
		/// <param name="iId"></param>
		/// <param name="recurrMode"></param>
		/// <param name="lapseMode"></param>
		/// <param name="alarmTime"></param>
		/// <param name="alarmRecurrTime"></param>
		/// <param name="bSendToCurrentAssignee"></param>
		/// <param name="schType"></param>
		public CAlarm(int iId, EAlarmRecurrMode recurrMode, EAlarmLapseMode lapseMode,
						int alarmTime, int alarmRecurrTime, bool bSendToCurrentAssignee, SchType schType)
		{
			this.iId = iId;
			this.alarmRecurrMode = recurrMode;
			this.alarmLapseMode = lapseMode;
			this.alarmTime = alarmTime;
			this.alarmRecurrTime = alarmRecurrTime;
			this.bSendToCurrentAssignee = bSendToCurrentAssignee;
			// Recipients are loaded from the ALARMRECIPIENT table by alarm id when the alarm is
			// constructed.
			this.recipientsCollection = getRecipients(iId);
			this.schType = schType;
		}

		/// <summary>
		/// Gets the alarm collection.
		/// </summary>
		/// <param name="iAlarmId"></param>
		/// <returns></returns>
		private CUserSetCollection getRecipients(int iAlarmId)
		{
			return new CUserSetCollection("ALARMRECIPIENT", "idAlarm", iAlarmId);
		}

		private bool disposed = false;
		/// <summary>
		/// Disposes each recipient set at most once. Later calls do nothing.
		/// </summary>
		public void Dispose()
		{
			if (!this.disposed)
			{
				if (this.recipientsCollection != null)
				{
					foreach (CUserSet v in recipientsCollection)
					{
						v.Dispose();
					}
				}
				this.disposed = true;
			}
		}

	}
}

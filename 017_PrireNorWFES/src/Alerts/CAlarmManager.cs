/*
 * Wraps one alarm behavior and forwards every alarm operation to it. Callers handle cases and work
 * items through this single type, while the behavior chosen at construction decides how jobs are
 * found, created and changed.
 */
using System;
using System.Collections;

namespace PrireNor.WFES.Alerts
{
	/// <summary>
	/// Manages the alarms of a case or work item through its alarm behavior.
	/// </summary>
	public class CAlarmManager : IDisposable
	{
		private CAlarmBehavior alarmBehavior;
		private bool disposed;

		/// <summary>
		/// Initializes a new instance of the <see cref="PrireNor.WFES.Alerts.CAlarmManager"/> class.
		/// </summary>
		/// <param name="alarmBehavior">Alarm behavior to be managed.</param>
		public CAlarmManager(CAlarmBehavior alarmBehavior)
		{
			// The behavior is stored without a null check. If it is null, every method except
			// Dispose throws NullReferenceException.
			this.alarmBehavior = alarmBehavior;
		}

		/// <summary>
		/// Enables the given alarm
		/// </summary>
		/// <param name="alarm">Alarm to be enabled</param>
		public void enableAlarm(CAlarm alarm)
		{
			alarmBehavior.enableJob(alarm);
		}

		/// <summary>
		/// Disables the given alarm
		/// </summary>
		/// <param name="alarm">Alarm to be disabled</param>
		public void disableAlarm(CAlarm alarm)
		{
			alarmBehavior.disableJob(alarm);
		}

		/// <summary>
		/// Registers all the related alarms 
		/// </summary>
		public void registerAlarms()
		{
			alarmBehavior.registerAlarms();
		}

		/// <summary>
		/// Unregisters all the related alarms
		/// </summary>
		public void unregisterAlarms()
		{
			alarmBehavior.unregisterAlarms();
		}

		/// <summary>
		/// Reassigns all the related alarms 
		/// </summary>
		public void reassignAlarms()
		{
			alarmBehavior.reassignAlarms();
		}

		/// <summary>
		/// Gets the list of alarms for the given sender (case/workitem) according to its internal behavior.
		/// </summary>
		/// <returns></returns>
		public ArrayList getAlarms()
		{
			return alarmBehavior.getAlarms();
		}

		/// <summary>
		/// Gets the number of alarms for the given sender (workitem) according to its internal behavior.
		/// </summary>
		/// <returns></returns>
		public long countJobAlarmByWorkitem()
		{
			return alarmBehavior.countJobAlarmByWorkitem();
		}

		/// <summary>
		/// Disposes the wrapped behavior only once, and later calls do nothing. A null behavior is
		/// simply marked as disposed.
		/// </summary>
		public void Dispose()
		{
			if (!disposed)
			{
				if (alarmBehavior != null)
				{
					alarmBehavior.Dispose();
				}
				
				disposed = true;
			}
		}
	}
}

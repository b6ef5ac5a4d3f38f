using System.Collections.Generic;
using PrireNor.Commons.Collections;
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Alarms.Constant;
using PrireNor.PL.Entities.PrireNorObjects.Rules;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.PersistenceEngine.Exceptions;
using Vision.DA;
using PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant;
using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Alarms
{
    /// <summary>
	/// Class that represents the object Alarm
	/// </summary>
	[Table("Alarm", TableContentType.Data)]
	public abstract class Alarm
	{
		#region Member variables

		#endregion

		#region ctor
		/// <summary>
		/// Constructor for a new ALARM.
		/// </summary>
		protected Alarm()
		{
		}
				
		#endregion

		#region Attributes

		/// <summary>
		/// Gets or sets the id alarm.
		/// </summary>
		/// <value>The id alarm.</value>
		[TypeColumn("Id")]
		[Column("idAlarm", CanBeNull = false)]
		public abstract int Id { set; get; }
		/// <summary>
		/// Gets or sets the id alarm Send Mode.
		/// </summary>
		/// <value>The id alarm Send Mode.</value>
		[Column("idAlarmSendMode")]
		[ReferenceRelationUsed(true)]
		public abstract AlarmSendMode AlarmSendMode { set; get; }
		/// <summary>
		/// Gets or sets the id Task.
		/// </summary>
		/// <value>The id Task.</value>
		[CompositionMultipleRelationOwner(true)] 
		[Column("idTask")]
		public abstract Task Task { set; get; }
		/// <summary>
		/// Gets or sets the id WorkFlow.
		/// </summary>
		/// <value>The id WorkFlow.</value>
		[Column("idWorkflow")]
		[ReferenceRelationUsed(true)]
		public abstract Workflow Workflow { set; get; }
		/// <summary>
		/// Gets or sets the id Rule.
		/// </summary>
		/// <value>The id Rule.</value>
		[Column("idRule")]
		[ReferenceRelationUsed(true)]
		public abstract Rule Rule { set; get; }
		/// <summary>
		/// Gets or sets the id Alarm Recurrence Mode.
		/// </summary>
		/// <value>The id Alarm Recurrence Mode.</value>
		[Column("idAlarmRecurMode")]
		[ReferenceRelationUsed(true)]
		public abstract AlarmRecurrenceMode AlarmRecurMode { set; get; }
		/// <summary>
		/// Gets or sets the id Lapse Mode.
		/// </summary>
		/// <value>The id Lapse Mode.</value>
		[Column("idLapseMode")]
		[ReferenceRelationUsed(true)]
		public abstract AlarmLapseMode LapseMode { set; get; }
		/// <summary>
		/// Gets or sets the Time for the alarm
		/// </summary>
		/// <value>The time of the alarm.</value>
		[Column("alarmTime", CanBeNull = false)]
		public abstract int AlarmTime { set; get; }
		/// <summary>
		/// Gets or sets the recurrence Time for the alarm
		/// </summary>
		/// <value>The time of the alarm.</value>
		[Column("recurrTime", CanBeNull = false)]
		public abstract int RecurrTime { set; get; }
		/// <summary>
		/// Gets or sets send alarm to current assignee.
		/// </summary>
		[Column("sendToCurrAssignee", CanBeNull = false)]
		public abstract bool SendToCurrAssignee { set; get; }

		/// <summary>
		/// Gets or sets Alarm guid.
		/// </summary>
		/// <value>The Alarm guid.</value>
		[TypeColumn("Guid")]
		[Column("guidAlarm", CanBeNull = false)]
		public abstract Guid Guid { set; get; }
		/// <summary>
		/// Gets or sets the id Schedule Type.
		/// </summary>
		/// <value>The id Schedule Type.</value>
		[Column("idRecurrSchType", CanBeNull = false)]
		[ReferenceRelationUsed(true)]
		public abstract ScheduleType RecurrSchType { set; get; }

		/// <summary>
		/// Gets or sets the Deployment State for the Alarm
		/// </summary>
		/// <value>The state of the deployment.</value>
		[Column("dplyAlarm", CanBeNull = false)]
		public abstract int DeploymentState { set; get; }

		#endregion
		#region Parts

		/// <summary>
		/// AlarmRecipients
		/// </summary>
		[CompositionMultipleRelationParts(true, "idAlarm")]
		public abstract List<AlarmRecipient> AlarmRecipientList { set; get; }
				
		#endregion
	}
}

using System;
using PrireNor.Commons.Collections;
using PrireNor.PL.Entities.PrireNorObjects.Rules;
using PrireNor.PL.Entities.PrireNorObjects.Scheduling.Log;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Alarms.Log
{
	/// <summary>
	/// Class that represents the object AlarmJobLog.
	/// </summary>
	[Table("AlarmJobLog", TableContentType.Log)]
	public abstract class AlarmJobLog
	{
		#region ctor
		/// <summary>
		/// Constructor for a new ALARMJOBLOG.
		/// </summary>
		protected AlarmJobLog()
		{
		}
		#endregion

		#region Attributes

		/// <summary>
		/// Gets or sets idAlarmJobLog for the alarmjoblog
		/// </summary>
		/// <value>The idAlarmJobLog.</value>
		[Column("idAlarmJobLog", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int idAlarmJobLog { set; get; }
		/// <summary>
		/// Gets or sets idJob
		/// </summary>
		/// <value>The idJob.</value>
		[Column("idJob", CanBeNull = false)]
		public abstract int idJob { set; get; }
		/// <summary>
		/// Gets or sets the idAlarm.
		/// </summary>
		/// <value>The idAlarm.</value>
		[Column("idAlarm", CanBeNull = false)]
		public abstract int idAlarm { set; get; }
		/// <summary>
		/// Gets or sets RegisterDate.
		/// </summary>
		/// <value>The RegisterDate.</value>
		[Column("registerDate", CanBeNull = false)]
		public abstract DateTime registerDate { set; get; }
		/// <summary>
		/// Gets or sets idWorkflow.
		/// </summary>
		/// <value>The idWorkflow.</value>
		[Column("idWorkflow")]
		public abstract int? idWorkflow { set; get; }
		/// <summary>
		/// Gets or sets idTask.
		/// </summary>
		/// <value>The idTask.</value>
		[Column("idTask")]
		public abstract int? idTask { set; get; }
		/// <summary>
		/// Gets or sets idCase.
		/// </summary>
		/// <value>The idCase.</value>
		[Column("idCase")]
		public abstract int? idCase { set; get; }
		/// <summary>
		/// Gets or sets idWorkItem.
		/// </summary>
		/// <value>The idWorkItem.</value>
		[Column("idWorkItem")]
		public abstract int? idWorkItem { set; get; }
		/// <summary>
		/// Gets or sets idJobLog.
		/// </summary>
		/// <value>The idJobLog.</value>
		[Column("idJobLog")]
		[ReferenceRelationUsed(true)]
		public abstract JobLog idJobLog { set; get; }
		
		#endregion
	}
}

using PrireNor.PL.Entities.PrireNorObjects.Scheduling.Log;
using PrireNor.PL.PersistenceEngine.Attributes;
using Vision.DA;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Alarms.Log
{
	/// <summary>
	/// AlarmJobRecipientLog class provides persistence for a 
	/// AlarmJobRecipientLog object
	/// </summary>
	[Table("AlarmJobRecipientLog", TableContentType.Log)]
	public abstract class AlarmJobRecipientLog
	{
		#region ctor
		/// <summary>
		/// Constructor for a new ALARMJOBRECIPIENTLOG.
		/// </summary>
		protected AlarmJobRecipientLog()
		{
		}
		#endregion

		#region Attributes

		/// <summary>
		/// Gets or sets idAlarmJobRecipientLog for the alarmjobrecipientlog
		/// </summary>
		/// <value>The idAlarmJobRecipientLog.</value>
		[Column("idAlarmJobRecipientLog", CanBeNull = false)]
		[TypeColumn("Id")]
		public abstract int idAlarmJobRecipientLog { set; get; }
		/// <summary>
		/// Gets or sets idAlarmJobLog.
		/// </summary>
		/// <value>The idAlarmJobLog.</value>
		[Column("idAlarmJobLog", CanBeNull = false)]
		public abstract int idAlarmJobLog { set; get; }
		/// <summary>
		/// Gets or sets idUser.
		/// </summary>
		/// <value>The idUser.</value>
		[Column("idUser", CanBeNull = false)]
		public abstract int idUser { set; get; }
		
		#endregion
	}
}

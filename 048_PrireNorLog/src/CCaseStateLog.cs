/*
 * Records a case's process-state change, with the acting user, entry date and duration, through
 * CaseLogService from the service locator, then marks the log Commited.
 */
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Defs = PrireNor.Defs;
using Prirenor.Injection;

namespace PrireNor.Log
{
	/// <summary>
	/// Summary description for CCaseStateLog.
	/// </summary>
	public class CCaseStateLog : CBaseLog
	{
		#region Attributes

		private int m_idCase;
		private Defs.EProcessState m_processState;
		private int m_idUser;
		private System.DateTime m_entryDate;
		private int m_duration;

		#endregion

		#region Construction

		public CCaseStateLog()
		{
			// The entry date defaults to construction time and is forwarded as is. duration stays
			// 0 unless set.
			m_entryDate = System.DateTime.Now;
		}	

		#endregion

		#region Properties
		public int idCase
		{
			get{return m_idCase;}
			set{if(m_idCase != value){m_idCase = value;}}
		}
		public Defs.EProcessState processState
		{
			get{return m_processState;}
			set{if(m_processState != value){m_processState = value;}}
		}
		public int idUser
		{
			get{return m_idUser;}
			set{if(m_idUser != value){m_idUser = value;}}
		}
		public System.DateTime entryDate
		{
			get{return m_entryDate;}
			set{if(m_entryDate != value){m_entryDate = value;}}
		}
		public int duration
		{
			get{return m_duration;}
			set{if(m_duration != value){m_duration = value;}}
		}
		#endregion
		#region Methods
		public override void commit()
		{
			// The operation is not checked, so every commit adds a row. The base state changes
			// only if the service call returns without throwing.
			ServiceLocator.GlobalLazyComponentForLegacyCode<CaseLogService>.Service.addToProcessStateLog(m_idCase, m_processState, m_idUser, m_entryDate, m_duration);
			base.commit ();
		}
        /// <summary>
        /// Gets the log type.
        /// </summary>
        /// <returns></returns>
        public override Defs.LogType GetLogType()
        {
            return Defs.LogType.CASE_STATE_LOG;
        }
		#endregion
	}
}

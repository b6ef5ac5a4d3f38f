/*
 * Records a case moving through a transition, from one work item to another by a user, through
 * CLoggerDA, then marks the log Commited. The operation is not checked, so every commit inserts.
 */
using System;
using Defs = PrireNor.Defs;
using PrireNor.Log.DA;

namespace PrireNor.Log
{
	/// <summary>
	/// Summary description for CTransitionLog.
	/// </summary>
	public class CTransitionLog : CBaseLog
	{
		#region Attributes

        private int m_idCase;
		private int m_idTransition;
		private int m_idUser;
		/// <summary>
		/// Unlike most of the other logs, this is not defaulted to the current time. Unless
		/// entryDate is assigned, commit sends DateTime.MinValue.
		/// </summary>
		private DateTime m_entryDate;
        private long m_idWorkItemFrom;
        private long m_idWorkItemTo;
        private Defs.ETransitionType m_transitionType;
		#endregion

		#region Construction

		public CTransitionLog()
		{
            // Callers that never set transitionType get Normal.
            m_transitionType = Defs.ETransitionType.Normal;
		}	

		#endregion

		#region Properties
		public int idCase
		{
			get{return m_idCase;}
			set{if(m_idCase != value){m_idCase = value;}}
		}
		public int idTransition
		{
			get{return m_idTransition;}
			set{if(m_idTransition != value){m_idTransition = value;}}
		}
		public int idUser
		{
			get{return m_idUser;}
			set{if(m_idUser != value){m_idUser = value;}}
        }
        public DateTime entryDate
        {
            get { return m_entryDate; }
            set { if (m_entryDate != value) { m_entryDate = value; } }
        }

        public long idWorkitemFrom
		{
			get{return m_idWorkItemFrom;}
			set{if(m_idWorkItemFrom != value){m_idWorkItemFrom = value;}}
		}

        public long idWorkitemTo
		{
			get{return m_idWorkItemTo;}
            set { if (m_idWorkItemTo != value) { m_idWorkItemTo = value; } }
        }

        public Defs.ETransitionType transitionType
		{
            get { return m_transitionType; }
            set { if (m_transitionType != value) { m_transitionType = value; } }
        }
		
		#endregion

		#region Methods

		public override void commit()
		{
			CLoggerDA logDA = new CLoggerDA();
			// Both work-item ids default to 0 and are sent as is, so a caller that sets only one
			// of them sends 0 for the other.
			logDA.addToTransitionLog(m_idCase, m_idTransition, m_transitionType, m_idWorkItemFrom, m_idWorkItemTo, m_idUser, m_entryDate);

			base.commit ();
		}

        /// <summary>
        /// Gets the log type.
        /// </summary>
        /// <returns></returns>
        public override Defs.LogType GetLogType()
        {
            return Defs.LogType.TRANSITION_LOG;
        }

		#endregion
	}
}

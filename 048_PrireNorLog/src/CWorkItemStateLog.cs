/*
 * Carries one workitem state log entry: callers fill the properties on an object that LogFactory
 * creates for WORKITEM_STATE_LOG, and CLogManager.write then calls write and commit. commit sends
 * the five field values to CLoggerDA.addToWorkItemStateLog inside a BATime diagnostic event and
 * then hands off to CBaseLog.commit.
 */
namespace PrireNor.Log
{
    using System;
	using PrireNor.Log.DA;
    using PrireNor.Defs;

	using Prirenor.Diagnostics.Collector;

    /// <summary>
    /// Writes log entries for workitems state transitions
    /// </summary>
    public class CWorkItemStateLog : CBaseLog
    {
        #region Class Members
        /// <summary>
        /// Fields never assigned are persisted as their defaults (0, the enum's zero value and
        /// DateTime.MinValue); CLogManager.removeWorkitemStateLog, for one, sets only idWorkItem.
        /// </summary>
        private Int64 m_idWorkItem;
        private EWorkItemState m_workItemState;
        private Int32 m_idUser;
        private System.DateTime m_entryDate;
        private Int32 m_duration;

        #endregion Class Members

        #region Constructor
        public CWorkItemStateLog()
        {
        }
        #endregion Constructor

        #region Properties

        public Int64 idWorkItem
        {
            get { return m_idWorkItem; }
            set
            {
                if (m_idWorkItem != value)
                {
                    m_idWorkItem = value;
                }
            }
        }
        public EWorkItemState workItemState
        {
            get { return m_workItemState; }
            set
            {
                if (m_workItemState != value)
                {
                    m_workItemState = value;
                }
            }
        }
        public Int32 idUser
        {
            get { return m_idUser; }
            set
            {
                if (m_idUser != value)
                {
                    m_idUser = value;
                }
            }
        }
        public System.DateTime entryDate
        {
            get { return m_entryDate; }
            set
            {
                if (m_entryDate != value)
                {
                    m_entryDate = value;
                }
            }
        }
        public Int32 duration
        {
            get { return m_duration; }
            set
            {
                if (m_duration != value)
                {
                    m_duration = value;
                }
            }
        }
        #endregion Properties

        #region Public Methods
        /// <summary>
        /// commit does not read Operation; the same data-access call runs with the current field
        /// values whatever Operation holds.
        /// </summary>
        public override void commit()
        {
            CLoggerDA loggerDA = new CLoggerDA();
            using (DiagnosticEvent trace = new BATime("BusinessLog")
												.Define("@LogType", LogType.WORKITEM_STATE_LOG.ToString())
														.Define("@LogOperation", "WRITE"))
            {
                loggerDA.addToWorkItemStateLog(m_idWorkItem, m_workItemState, m_idUser, m_entryDate, m_duration);
            }

            // base.commit runs only after the insert returns; if addToWorkItemStateLog throws, the
            // using block still disposes the trace, base.commit is skipped and the exception
            // leaves commit.
            base.commit();
        }

        /// <summary>
        /// Must match the LogType that LogFactory maps to this class.
        /// </summary>
        public override LogType GetLogType()
        {
            return PrireNor.Defs.LogType.WORKITEM_STATE_LOG;
        }
        #endregion
    }
}

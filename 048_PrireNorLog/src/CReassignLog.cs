using System;
using PrireNor.Log.DA;

namespace PrireNor.Log
{
    /// <summary>
    /// Records moving a work item from one user to another, with the admin user who did it.
    /// </summary>
    public class CReassignLog : CBaseLog
    {
        #region Attributes

        /// <summary>
        /// Identificador de el workitem
        /// </summary>
        private long m_idWorkItem;

        /// <summary>
        /// Identificador del usuario al que se le asigna el workitem.
        /// </summary>
        private int m_idNewUser;

        ///<summary>
        ///Identificador del usuario que ejecuta la reasignación.
        ///</summary>
        private int m_idAdmonUser;

        /// <summary>
        /// Id del usuario propietario actual afectado por la reasignacion. (opcional)
        /// </summary>
        private int m_idOldUser = -1;

        ///<summary>
        ///tiempo el cual se hizo la reasignación.
        ///</summary>
        private DateTime m_oldAssignDate;

        private int m_idWorkflow;

        private int m_idCase;

        private int m_idTask;

        #endregion Attributes

        #region Construction

        public CReassignLog()
        {
        }

        #endregion Construction

        #region Properties

        public long idWorkitem
        {
            get { return m_idWorkItem; }
            set { if (m_idWorkItem != value) { m_idWorkItem = value; } }
        }

        public int idOldUser
        {
            get { return m_idOldUser; }
            set { if (m_idOldUser != value) { m_idOldUser = value; } }
        }

        public int idNewUser
        {
            get { return m_idNewUser; }
            set { if (m_idNewUser != value) { m_idNewUser = value; } }
        }

        public int idWorkflow
        {
            get { return m_idWorkflow; }
            set { if (m_idWorkflow != value) { m_idWorkflow = value; } }
        }

        public int idCase
        {
            get { return m_idCase; }
            set { if (m_idCase != value) { m_idCase = value; } }
        }

        public int idTask
        {
            get { return m_idTask; }
            set { if (m_idTask != value) { m_idTask = value; } }
        }

        public int idAdmonUser
        {
            get { return m_idAdmonUser; }
            set { if (m_idAdmonUser != value) { m_idAdmonUser = value; } }
        }

        public DateTime oldAssignDate
        {
            get { return m_oldAssignDate; }
            set { if (m_oldAssignDate != value) { m_oldAssignDate = value; } }
        }

        #endregion Properties

        #region Methods

        public override void commit()
        {
            CLoggerDA logDA = new CLoggerDA();
            // Argument order differs from the field order; keep old user before new user and the
            // old assign date before the admin user.
            logDA.addToReassignLog(m_idWorkItem, m_idOldUser, m_idNewUser, m_oldAssignDate, m_idAdmonUser, m_idWorkflow, m_idCase, m_idTask);

            // Marked committed only if the insert did not throw.
            base.commit();
        }

        /// <summary>
        /// Gets the log type.
        /// </summary>
        /// <returns></returns>
        public override Defs.LogType GetLogType()
        {
            return Defs.LogType.REASSIGN_LOG;
        }

        #endregion Methods
    }
}

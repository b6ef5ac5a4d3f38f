/*
 * Records or removes work-item assignment entries through the CLoggerDA data layer. Callers fill
 * the workflow, case, task, work item, user and log-type properties, and may set Operation to
 * Delete, before calling commit. commit picks the data-layer call from the operation and then
 * marks the log Commited through CBaseLog.
 */
using System;
using PrireNor.Log.DA;
using Prirenor.UtilCommon.Interfaces.AssignationLog;

namespace PrireNor.Log
{
    public class CAssignationLog : CBaseLog
    {
        #region Attributes

        private int m_idWorkflow;
        private int m_idCase;
        private int m_idTask;
        private long m_idWorkItem;
        private int m_idUser;
        private DateTime m_entryDate;
        private EAssignationLogType m_assignationLogType;

        #endregion Attributes

        #region Construction

        public CAssignationLog()
        {
            // The entry date is taken when the object is built, not when commit runs. A log
            // committed later still carries its creation time unless entryDate is overwritten.
            m_entryDate = DateTime.Now;
        }

        #endregion Construction

        #region Properties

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

        public long idWorkitem
        {
            get { return m_idWorkItem; }
            set { if (m_idWorkItem != value) { m_idWorkItem = value; } }
        }

        public int idUser
        {
            get { return m_idUser; }
            set { if (m_idUser != value) { m_idUser = value; } }
        }

        public DateTime entryDate
        {
            get { return m_entryDate; }
            set { if (m_entryDate != value) { m_entryDate = value; } }
        }

        public EAssignationLogType assignationLogType
        {
            get { return m_assignationLogType; }
            set { if (m_assignationLogType != value) { m_assignationLogType = value; } }
        }

        #endregion Properties

        #region Methods

        public override void commit()
        {
            // The CBaseLog constructor sets Operation to Write, so a log whose operation the
            // caller never touched is inserted.
            switch (m_operation)
            {
                case Defs.LogOperation.Delete:
                    // A delete uses only the user, case, task and work item. Workflow, entry date
                    // and log type are ignored on this path.
                    removeAssigneesFromLog();
                    break;

                case Defs.LogOperation.Write:
                // Any operation other than Delete falls through to an insert, so unknown values
                // are treated as writes.
                default:
                    var logger = new CLoggerDA();

                    logger.addToAssignationLog(m_idWorkflow, m_idCase, m_idTask, m_idWorkItem, m_idUser, m_entryDate,
                        m_assignationLogType);
                    break;
            }

            // This runs after the data-layer call, so if that call throws, the state keeps its
            // previous value instead of becoming Commited.
            base.commit();
        }

        public override Defs.LogType GetLogType()
        {
            return Defs.LogType.ASSIGNATION_LOG;
        }

        #endregion Methods

        #region Private Methods

        private void removeAssigneesFromLog()
        {
            var logger = new CLoggerDA();

            logger.removeAssigneesFromLog(m_idUser, m_idCase, m_idTask, m_idWorkItem);
        }

        #endregion Private Methods
    }
}

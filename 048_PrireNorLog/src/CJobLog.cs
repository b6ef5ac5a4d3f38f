/*
 * Records job executions, failures and removals through CLoggerDA for two kinds of job, chosen by
 * IsInternalJob. Internal jobs are identified by an integer id and custom jobs by a Guid. commit
 * picks the data-layer call from the operation, the job kind and whether an exception was set,
 * then marks the log Commited.
 */
using System;
using Defs = PrireNor.Defs;
using Prirenor.Injection;
using Prirenor.Settings;

namespace PrireNor.Log
{
    public class CJobLog : CBaseLog
    {
        #region Attributes

        private int m_idJob;

        private Guid _guidJob;

        private int m_idProcess;

        private Exception m_Exception;

        private DateTime m_JobExecutionDate;

        private long m_idWorkItem;

        private bool b_DisableJobSuccesfullExecutionLog;

        /// <summary>
        /// This defaults to true, so a log counts as an internal job and uses idJob. A caller must
        /// set IsInternalJob to false and supply GuidJob to log a custom job.
        /// </summary>
        private bool m_bIsInternalJob = true;

        #endregion Attributes

        #region Construction

        public CJobLog()
        {
            // The execution date is stamped at construction, and commit does not forward it.
            m_JobExecutionDate = DateTime.Now;
        }

        #endregion Construction

        #region Properties

        public int idJob
        {
            get { return m_idJob; }
            set { if (m_idJob != value) { m_idJob = value; } }
        }

        public Guid GuidJob
        {
            get { return _guidJob; }
            set { if (_guidJob != value) { _guidJob = value; } }
        }

        public int idProcess
        {
            get { return m_idProcess; }
            set { if (m_idProcess != value) { m_idProcess = value; } }
        }

        public Exception logException
        {
            get { return m_Exception; }
            set { if (m_Exception != value) { m_Exception = value; } }
        }

        public long IdWorkitem
        {
            get { return m_idWorkItem; }
            set { if (m_idWorkItem != value) { m_idWorkItem = value; } }
        }

        public DateTime jobExecutionDate
        {
            get { return m_JobExecutionDate; }
            set { if (m_JobExecutionDate != value) { m_JobExecutionDate = value; } }
        }

        public bool IsInternalJob
        {
            get { return m_bIsInternalJob; }
            set { m_bIsInternalJob = value; }
        }
        /// <summary>
        /// Gets the disables the job.
        /// </summary>
        /// <value>The disables the job.</value>
        public bool DisablejobSuccessfulExecutionLog
        {
            get
            {
                // The value is read from settings on every access; the field only caches the last
                // answer.
                var isTaskLoggingEnabled = CSettingsFactory.Settings["DisableJobSuccessfulExecutionLog"];

                // Only the exact string "1" gives true; "0", "true", null or empty all give false.
                // commit does not read this flag.
                if (!string.IsNullOrEmpty(isTaskLoggingEnabled) && isTaskLoggingEnabled.Equals("1"))
                    b_DisableJobSuccesfullExecutionLog = true;
                else
                    b_DisableJobSuccesfullExecutionLog = false;

                return b_DisableJobSuccesfullExecutionLog;
            }
        }

        public string RpaMessage { get; set; }

        #endregion Properties

        #region Methods

        public override void commit()
        {
            DA.CLoggerDA logDA = new DA.CLoggerDA();

            // Any operation other than Delete writes an entry.
            if (m_operation != Defs.LogOperation.Delete)
            {
                if (m_bIsInternalJob)
                {
                    // With an exception set, the failure goes to the job log. Without one, the run
                    // goes to the execution log with the process, work item and RpaMessage. For
                    // example, idJob 7 with no exception calls AddToExecutionLog with 7 and the
                    // flag true.
                    if (m_Exception != null)
                        logDA.AddToJobLog(m_idJob, m_Exception);
                    else
                        logDA.AddToExecutionLog(m_idJob, m_idProcess, m_idWorkItem, m_bIsInternalJob, RpaMessage);
                }
                else // Is custom Job
                {
                    if (m_Exception != null)
                        logDA.AddToCustomJobLog(_guidJob, m_Exception);
                    else
                        logDA.AddToExecutionLog(_guidJob, m_idProcess, m_idWorkItem, m_bIsInternalJob, RpaMessage);
                }
            }
            else
            {
                // For internal jobs the key is idJob boxed to object; for custom jobs it is
                // GuidJob. The flag tells the data layer which kind of key it receives.
                logDA.removeJobFromLog(m_bIsInternalJob ? (object)m_idJob : _guidJob, m_bIsInternalJob);
            }

            base.commit();
        }

        /// <summary>
        /// Gets the log type.
        /// </summary>
        /// <returns></returns>
        public override Defs.LogType GetLogType()
        {
            return Defs.LogType.JOBLOG;
        }

        #endregion Methods
    }
}

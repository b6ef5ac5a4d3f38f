namespace PrireNor.Log
{
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Threading;
    using System.Xml;
    using System.Configuration;

	using Prirenor.Diagnostics.Collector;
	using PrireNor.Defs;
	using PrireNor.Log.DA;
	using PrireNor.Log.ExceptionManagement;
	using Prirenor.UtilCommon.Interfaces.AssignationLog;
	using EAssignationLogType = Prirenor.UtilCommon.Interfaces.AssignationLog.EAssignationLogType;


    /// <summary>
    /// Manages Transactions for the logs
    /// </summary>
    public class CLogManager
    {
		/// <summary>
		/// One manager per thread, keyed by the thread's hash code as text.
		/// </summary>
		private static ConcurrentDictionary<string, CLogManager> htInstanceByThread = new ConcurrentDictionary<string, CLogManager>();
		private static object obLockRemove = new object();
		private static object obLockRollback = new object();

		private bool m_inTransaction;
		private bool m_RollBacked;
		private ArrayList logOperationList;
		private int m_threadHashCode;
		
		private CLogManager()
        {
            // The hash code is taken from the creating thread; getInstance always uses this
            // constructor.
            m_threadHashCode = Thread.CurrentThread.GetHashCode();
            logOperationList = new ArrayList();
            this.m_inTransaction = false;
            this.m_RollBacked = false;
        }

        private CLogManager(int threadHashCode)
        {
            m_threadHashCode = threadHashCode;
            logOperationList = new ArrayList();
            this.m_inTransaction = false;
            this.m_RollBacked = false;
        }

        /// <summary>
        /// Gets the thread hashcode
        /// </summary>
        public int threadHashCode
        {
            get { return m_threadHashCode; }
        }

        /// <summary>
        /// Gets a value indicating if the object is in a transaction
        /// </summary>
        public bool inTransaction
        {
            get { return m_inTransaction; }
        }

        /// <summary>
        /// Creates a logger for the given log type
        /// </summary>
        /// <param name="logType"></param>
        /// <returns></returns>
        public IPrireNorLog getLogger(PrireNor.Defs.LogType logType)
        {
            //Create the suitable log type
            return LogFactory.getLogger(logType);
        }

        /// <summary>
        /// Writes a log entry
        /// </summary>
        /// <param name="log"></param>
        /// <remarks>
        /// Writes a log entry, calling the write method in the specific log class instance
        /// </remarks>
        public void write(IPrireNorLog log)
        {
            // write needs an open transaction, which getInstance opens.
            if (!m_inTransaction)
            {
                //No log transaction was initialized
                throw new LogException(BaseApplicationException.ENumberError.CE_LOGMANAGER_NO_LOG_TRANSACTION, "Not in a Log Transaction.");
            }

            //Write the log entry
            if (log.getState() == LogState.Created)
            {
                // The log is kept in the list so internalCommit can commit it again if its state
                // is still eWriten.
                logOperationList.Add(log);
                log.write();

                //Write into the persistence store
                log.commit();
            }
            else
            {
                // A log object can be written only once; a second write throws.
                throw new LogException(BaseApplicationException.ENumberError.CE_LOGMANAGER_LOG_ALREADY_WRITED, System.DateTime.Now.Ticks + ",Log already was " + log.getState().ToString());
            }
        }

        /// <summary>
        /// Commit the log transaction and store them in the storage element
        /// </summary>
        public void commitLogTransaction()
        {
            this.commitLogTransaction(false);
        }

        /// <summary>
        /// Commit the log transaction and store them in the storage element
        /// </summary>
        /// <param name="bIgnoreRollbackState"></param>
        public void commitLogTransaction(bool bIgnoreRollbackState)
        {
			lock (obLockRemove)
			{
                CLogManager logManager;
                // The instance is removed from the map first, so the next getInstance on this
                // thread gets a new manager.
                htInstanceByThread.TryRemove(Thread.CurrentThread.GetHashCode().ToString(), out logManager);

				// After a rollback nothing is committed unless the caller asks to ignore the
				// rollback state.
				if (!m_RollBacked || bIgnoreRollbackState)
				{
					if (m_inTransaction)
					{
						if (logOperationList.Count > 0)
						{
                            var launchThread = ConfigurationManager.AppSettings["LaunchThreadForLog"];
                            // Any value other than "0", including a missing setting, commits on a
                            // new thread.
                            if (launchThread != "0")
                            {
                                // Launch thread to commit the transaction
                                Thread t = new Thread(this.internalCommit);
                                t.Start();
                            }
                            else
                            {
                                this.internalCommit();
                            }

						}
					}
					else
					{
						throw new LogException(BaseApplicationException.ENumberError.CE_LOGMANAGER_NO_LOG_TRANSACTION, "Not in a Log Transaction");
					}
				}


				// The transaction is closed whether or not anything was committed.
				m_inTransaction = false;
			}
        }//END METHOD commitLogTransaction


        private void internalCommit()
        {
            using (DiagnosticEvent trace = new BATime("BusinessLog")
					.Define("@LogOperation", "WRITE_ATTEMPT"))
            {
                // Logs already in eLogged state end the loop; commit errors are swallowed so one
                // bad log does not stop the thread.
                foreach (IPrireNorLog log in logOperationList)
                {
                    try
                    {
                        if (log.getState() == LogState.Writed)
                            log.commit();
                        else if (log.getState() == LogState.Commited)
                            return;
                        else
                            throw new LogException(BaseApplicationException.ENumberError.CE_LOGMANAGER_LOG_NOT_WRITED, "Log has not been writted.");
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            throw new LogException(BaseApplicationException.ENumberError.CE_LOGMANAGER_NO_LOG_COMMIT, "Could not commit a log transaction: " + log.GetType().ToString(), e);
                        }
                        catch (LogException)
                        { }
                    }
                }
            }
            
            // Cleared only after the loop so a background commit has the full list.
            m_inTransaction = false;
            logOperationList.Clear();
        }


		/// <summary>
		/// Rollback the transaction in operation
		/// </summary>
		public void rollbackLogTransaction()
		{
			// The flag set here makes a later commitLogTransaction skip the commit unless told to
			// ignore it.
			lock (obLockRollback)
			{
				if (this.logOperationList.Count > 0)
				{
					logOperationList.Clear();
				}

				m_inTransaction = false;
				m_RollBacked = true;
			}
		}
		
		
		/// <summary>
        /// Begins a log transaction
        /// </summary>
        public void beginLogTransaction()
        {
            // Calling begin again while open has no effect, so nested getInstance calls share one
            // transaction.
            if (!this.m_inTransaction)
                this.m_inTransaction = true;
        }

        /// <summary>
        /// Writes an assignation log entry for the activator of a workitem
        /// </summary>
        /// <param name="idUser"></param>
        /// <param name="idCase"></param>
        /// <param name="idWorkflow"></param>
        /// <param name="idTask"></param>
        /// <param name="idWorkItem"></param>
        public void AddActivatorToLog(int idUser,
            int idCase,
            int idWorkflow,  
            int idTask, 
            long idWorkItem)
        {
            // Records opAdd with an assignation type of Activator.
            CAssignationLog logger = (CAssignationLog)this.getLogger(LogType.ASSIGNATION_LOG);
            logger.idUser = idUser;
            logger.idCase = idCase;
            logger.idWorkflow = idWorkflow;
            logger.idWorkitem = idWorkItem;
            logger.idTask = idTask;
            logger.Operation = LogOperation.Write;
            logger.assignationLogType = EAssignationLogType.Activator;

            this.write(logger);
        }

        /// <summary>
        /// Creates a log for removing a job
        /// </summary>
        /// <param name="idJob">Just in case is an internal job</param>
        /// <param name="bIsInternalJob">TRUE if the job is internal, false if the workitem is an external job</param>
        public void removeJobLog(int idJob, bool bIsInternalJob)
        {
            CJobLog logger = (CJobLog)this.getLogger(LogType.JOBLOG);
            logger.idJob = idJob;
            logger.IsInternalJob = bIsInternalJob;
            logger.Operation = LogOperation.Delete;

            this.write(logger);
        }

		/// <summary>
		/// Creates a log for removing a workitem from a user queue
		/// </summary>
		/// <param name="idWorkitem">Id of the workitem</param>
		public void removeAssignationLog(long idWorkitem)
		{
			CAssignationLog logger = (CAssignationLog)this.getLogger(LogType.ASSIGNATION_LOG);
			logger.idWorkitem = idWorkitem;
			logger.Operation = LogOperation.Delete;

			this.write(logger);
		}

		/// <summary>
		/// Creates a log for removing the transition log of a workitem
		/// </summary>
		/// <param name="idWorkitem">Id of the target workitem</param>
		public void removeTransitionLog(long idWorkitem)
		{
			CTransitionLog logger = (CTransitionLog)this.getLogger(LogType.TRANSITION_LOG);
			logger.idWorkitemTo = idWorkitem;
			logger.Operation = LogOperation.Delete;

			this.write(logger);
		}

		/// <summary>
		/// Creates a log for removing the state log of a workitem
		/// </summary>
		/// <param name="idWorkitem">Id of the workitem</param>
		public void removeWorkitemStateLog(long idWorkitem)
		{
			CWorkItemStateLog logger = (CWorkItemStateLog)this.getLogger(LogType.WORKITEM_STATE_LOG);
			logger.idWorkItem = idWorkitem;
			logger.Operation = LogOperation.Delete;

			this.write(logger);
		}

		public static CLogManager getInstance()
		{
			// Every call to getInstance also opens the transaction.
			CLogManager logManager = htInstanceByThread.GetOrAdd(Thread.CurrentThread.GetHashCode().ToString(), s => { return new CLogManager(); });
			logManager.beginLogTransaction();

			return logManager;
		}

		public static void RollbackLogTransaction()
		{
			// Goes through getInstance, so this opens a transaction on the thread before rolling
			// it back.
			getInstance().rollbackLogTransaction();
		}

		public static XmlDocument getExtendedLog(int iCaseId)
		{
			CExtendedLog logger = new CExtendedLog();
			return logger.getExtendedLog(iCaseId);
		}
    }

}

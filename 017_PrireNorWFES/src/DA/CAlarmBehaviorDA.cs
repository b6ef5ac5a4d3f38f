using System;
using System.Data;
using System.Text;
using Prirenor.Injection;
using PrireNor.Log.Loggers.Jobs;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.DA {
    /// <summary>
    /// Reads alarm definitions and job counts directly; every log operation goes to JobLogService.
    /// </summary>
    public class CAlarmBehaviorDA : IDisposable {
        private IDataAccess dataAccess;

        public CAlarmBehaviorDA() {
            this.dataAccess = DataAccess.Instance();
        }

        public DataTable getTaskAlarms(int iTaskId) {
            StringBuilder query = new StringBuilder(" SELECT * FROM ALARM");
            query.Append(" WHERE idTask = @idTask");

            // Returns every alarm of a task, with all ALARM columns.
            return this.dataAccess.getFromDBAsDataTable(query.ToString(), "ALARM", _oDataProvider => {
                                                                                       _oDataProvider.AddParameter("@idTask", Prirenor.DA.Defs.EDataType.Int, 0, iTaskId);
                                                                                   });
        }

        public long countJobAlarmByWorkitem(long idWorkitem) {
            StringBuilder query = new StringBuilder(" SELECT COUNT(*) ");
            query.Append(" FROM JOB ");
            query.Append(" WHERE idWorkitem = @idWorkitem");

            // Counts the JOB rows of the work item; 0 when there are none.
            return Convert.ToInt64(this.dataAccess.getFromDbAsScalar(query.ToString(), _oDataProvider => {
                                                                                       _oDataProvider.AddParameter("@idWorkitem", Prirenor.DA.Defs.EDataType.BigInt, 0, idWorkitem);
                                                                                   }));
        }

        /// <summary>
        /// Return all the process-alarms
        /// </summary>
        /// <param name="iProcDefId">Process Id</param>
        /// <returns>a dataTable with the process alarms</returns>
        public DataTable getProcessAlarms(int iProcDefId) {
            StringBuilder query = new StringBuilder(" SELECT * FROM ALARM");
            query.Append(" WHERE idWorkflow = @idWorkflow");
            // Alarms with a null idTask belong to the process itself, not to one of its tasks.
            query.Append(" AND idTask IS NULL ");

            return this.dataAccess.getFromDBAsDataTable(query.ToString(), "ALARM", _oDataProvider => {
                                                                                       _oDataProvider.AddParameter("@idWorkflow", Prirenor.DA.Defs.EDataType.Int, 0, iProcDefId);
                                                                                   });
        }

        /// <summary>
        /// Add a new entry in the alarm's log
        /// </summary>
        /// <param name="iJobId">Job Id</param>
        /// <param name="iAlarmId">Alarm Id</param>
        /// <param name="dtRegisterDate">Time when has been fired</param>
        /// <param name="iProcDefId">Process Definition Id</param>
        /// <param name="iTaskId">Task Id</param>
        /// <param name="iProcId">Process Id</param>
        /// <returns>Id of the log entry</returns>
        public int addToAlarmJobLog(int iJobId, int iAlarmId, DateTime dtRegisterDate, int iProcDefId, int iTaskId, int iProcId, long idWorkitem) {
            // The id of the new log entry comes from JobLogService; this class only passes the
            // call on.
            return ServiceLocator.GlobalLazyComponentForLegacyCode<JobLogService>.Service.addToAlarmJobLog(iJobId, iAlarmId, dtRegisterDate, iProcDefId, iTaskId, iProcId, idWorkitem);
        }

        /// <summary>
        /// Log the recipients who received the alarm
        /// </summary>
        /// <param name="iAlarmJobLog">Alarm job Id</param>
        /// <param name="iJobId">Job Id</param>
        /// <param name="iAlarmId">Alarm Id</param>
        /// <param name="sRecipientIds">Recipients list</param>
        public void addToAlarmJobRecipientLog(int iAlarmJobLog, int iJobId, int iAlarmId, string sRecipientIds) {
            ServiceLocator.GlobalLazyComponentForLegacyCode<JobLogService>.Service.addToAlarmJobRecipientLog(iAlarmJobLog, iJobId, iAlarmId, sRecipientIds);
        }

        /// <summary>
        /// Updates a log who received the alarm or notification
        /// </summary>
        /// <param name="iAlarmJobId">Alarm Job Id. Id del registro del log a actualizar</param>
        /// <param name="iAlarmId">alarm id</param>
        /// <param name="sRecipientIds">Recipients list</param>
        public void updateAlarmJobRecipientLog(int iAlarmId, int iAlarmJobId, string sRecipientIds) {
            ServiceLocator.GlobalLazyComponentForLegacyCode<JobLogService>.Service.updateAlarmJobRecipientLog(iAlarmId, iAlarmJobId, sRecipientIds);
        }

        /// <summary>
        /// Gets the alarms log entry of an specific job
        /// </summary>
        /// <param name="iAlarmId">Alarm Id</param>
        /// <param name="iProcDefId">Process Definition Id</param>
        /// <param name="iTaskId">Task Id</param>
        /// <param name="iProcId">Process Id</param>
        /// <param name="idWorkitem">Workitem Id</param>
        /// <returns>Alarm Job Id</returns>
        public int getAlarmJobEntry(int iAlarmId, int iProcDefId, int iTaskId, int iProcId, long idWorkitem) {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<JobLogService>.Service.getAlarmJobEntry(iAlarmId, iProcDefId, iTaskId, iProcId, idWorkitem);
        }

        /// <summary>
        /// Gets the alarms log entries of an specific adhoc work item
        /// </summary>
        /// <param name="iProcId">Process Id</param>
        /// <param name="idWorkitem">Workitem Id</param>
        /// <returns>Alarm Job Ids</returns>
        public System.Collections.Generic.List<int> getAdhocAlarmJobEntries(int iProcId, long idWorkitem) {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<JobLogService>.Service.getAdhocAlarmJobEntries(iProcId, idWorkitem);
        }

        /// <summary>
        /// Template messages are not read here; always returns null
        /// </summary>
        /// <param name="iMessageTemplateId">id Template Message</param>
        /// <returns>null</returns>
        public DataTable getMessageTemplate(int iMessageTemplateId) {
            // Callers must handle null; no template is ever loaded.
            return null;
        }

        #region IDisposable Members

        public void Dispose() {
        }

        #endregion
    }
}

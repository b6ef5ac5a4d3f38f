using System;
using System.Collections.Generic;
using Prirenor.Interfaces.JobLog;
using Prirenor.Interfaces.Jobs;

namespace PrireNor.Log.Loggers.Jobs
{
    /// <summary>
    /// Methods for the Jobs layer
    /// </summary>
    public interface JobLogService : ILoggerService
    {
        /// <summary>
        /// Removes the job schedule from the log
        /// </summary>
        /// <param name="guidStartTimer">Start Timer Identifier</param>
        void DeleteSchedule(Guid guidStartTimer);

        /// <summary>
        /// Adds a schedule entry. RemoveScheduleFromLog takes the same ScheduleLog type to undo it.
        /// </summary>
        void AddToScheduleLog(ScheduleLog log);

        /// <summary>
        /// Removes the schedule from log.
        /// </summary>
        /// <param name="log">The schedule log entry.</param>
        void RemoveScheduleFromLog(ScheduleLog log);     
        
        /// <summary>
        /// Deletes a replication from the Table BAReplication_Log by the replication id
        /// </summary>
        /// <param name="idReplication">Replication Identifier</param>
        bool DeleteReplication(Guid idReplication);

        /// <summary>
        /// Gets the execution log.
        /// </summary>
        /// <param name="idReplication">The id replication.</param>
        /// <returns></returns>
        List<BARepLogInfo> getExecutionLog(Guid idReplication);

        /// <summary>
        /// Adds to replication log.
        /// </summary>
        /// <param name="idReplication">The id replication.</param>
        /// <param name="ex">The ex.</param>
        void addToReplicationLog(Guid idReplication, Exception ex);

        /// <summary>
        /// Adds to replication log.
        /// </summary>
        /// <param name="idReplication">The id replication.</param>
        void addToReplicationLog(Guid idReplication);

        /// <summary>
        /// Removes the replication from log.
        /// </summary>
        /// <param name="idReplication">The id replication.</param>
        void removeReplicationFromLog(Guid idReplication);

        /// <summary>
        /// insert Data trigger data for reporting into BADataTriggerActionLog
        /// </summary>
        /// <param name="dataTriggerActionLog">DTO including all the data to  insert</param>
        void InsertDataTriggerActionLog(DataTriggerActionLog dataTriggerActionLog);

        /// <summary>
        /// Deletes the data trigger execution log entries
        /// </summary>
        void DeleteDataTriggerExecutionLog();

        /// <summary>
        /// Adds to alarm job recipient log.
        /// </summary>
        /// <param name="iAlarmJobLog">The i alarm job log.</param>
        /// <param name="iJobId">The i job id.</param>
        /// <param name="iAlarmId">The i alarm id.</param>
        /// <param name="sRecipientIds">The s recipient ids.</param>
        void addToAlarmJobRecipientLog(int iAlarmJobLog, int iJobId, int iAlarmId, string sRecipientIds);

        /// <summary>
        /// Updates the alarm job recipient log.
        /// </summary>
        /// <param name="iAlarmId">The i alarm id.</param>
        /// <param name="iAlarmJobId">The i alarm job id.</param>
        /// <param name="sRecipientIds">The s recipient ids.</param>
        void updateAlarmJobRecipientLog(int iAlarmId, int iAlarmJobId, string sRecipientIds);

        /// <summary>
        /// Returns the recipient entries that addToAlarmJobRecipientLog and
        /// updateAlarmJobRecipientLog write.
        /// </summary>
        List<AlarmJobRecipientLogInfo> GetAlarmJobRecipientLogQueryResult();

        /// <summary>
        /// Adds to alarm job log.
        /// </summary>
        /// <param name="iJobId">The i job id.</param>
        /// <param name="iAlarmId">The i alarm id.</param>
        /// <param name="dtRegisterDate">The dt register date.</param>
        /// <param name="iProcDefId">The i proc def id.</param>
        /// <param name="iTaskId">The i task id.</param>
        /// <param name="iProcId">The i proc id.</param>
        /// <param name="idWorkitem">The id workitem.</param>
        /// <returns></returns>
        int addToAlarmJobLog(int iJobId, int iAlarmId, DateTime dtRegisterDate, int iProcDefId, int iTaskId, int iProcId, long idWorkitem);

        /// <summary>
        /// Gets the alarm job entry.
        /// </summary>
        /// <param name="iAlarmId">The i alarm id.</param>
        /// <param name="iProcDefId">The i proc def id.</param>
        /// <param name="iTaskId">The i task id.</param>
        /// <param name="iProcId">The i proc id.</param>
        /// <param name="idWorkitem">The id workitem.</param>
        /// <returns></returns>
        int getAlarmJobEntry(int iAlarmId, int iProcDefId, int iTaskId, int iProcId, long idWorkitem);

        /// <summary>
        /// Gets the alarm job entry.
        /// </summary>
        /// <param name="iProcId">The i proc id.</param>
        /// <param name="idWorkitem">The id workitem.</param>
        /// <returns></returns>
        int getAdhocAlarmJobEntry(int iProcId, long idWorkitem);

        /// <summary>
        /// Gets every job logged for the alarms of a case's work item, each once; jobs logged as 0
        /// are left out.
        /// </summary>
        /// <param name="iProcId">The case id.</param>
        /// <param name="idWorkitem">The work item id.</param>
        List<int> getAdhocAlarmJobEntries(int iProcId, long idWorkitem);

        /// <summary>
        /// Gets the custom jobs log.
        /// </summary>
        /// <returns></returns>
        List<CustomJobLogInfo> GetCustomJobsLog();

        /// <summary>
        /// Deletes a custom job log.
        /// </summary>
        /// <param name="id">The id.</param>
        void DeleteCustomJobLog(Guid id);

        /// <summary>
        /// Deletes a record in the BAJobs_Log table
        /// </summary>
        /// <param name="id">The id for the Job to delete</param>
        void DeleteJobLog(int id, string m_sDBJobLogTableName);

        /// <summary>
        /// Gets the jobs log information query result.
        /// </summary>
        /// <returns></returns>
        List<JobLogInfo> GetJobLogInfoQueryResult();

        /// <summary>
        /// Gets the custom jobs log insert query result.
        /// </summary>
        /// <returns></returns>
        List<CustomJobLogInfo> GetCustomJobLogInfoQueryResult();

        /// <summary>
        /// Gets the alarm jobs log information query result.
        /// </summary>
        /// <returns></returns>
        List<AlarmJobLogInfo> GetAlarmJobLogInfoQueryResult();

        /// <summary>
        /// Gets the schedule log query result.
        /// </summary>
        /// <returns></returns>
        List<BAScheduleLogInfo> GetBAScheduleLogInfoQueryResult();

        /// <summary>
        /// Gets the repliation log information query result.
        /// </summary>
        /// <returns></returns>
        List<BARepLogInfo> GetBARepLogInfoQueryResult();

        /// <summary>
        /// Gets the Data trigger log information query result.
        /// </summary>
        /// <returns></returns>
        List<BADataTriggerJobRunningInfo> GetBADataTriggerJobRunningQueryResult();

        /// <summary>
        /// Gets the BADataTriggerActionLog query result.
        /// </summary>
        /// <returns></returns>
        List<BADataTriggerExecutionLogInfo> GetBADataTriggerExecutionLogInfoQueryResult();
    }
}

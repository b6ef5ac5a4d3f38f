/*
 * Makes pending asynchronous work items runnable through a background job scheduler. Each public
 * method opens a transaction and asks the data layer to requeue the work items. For each one it
 * either requeues the job id the data layer returns, or enqueues a new background job and stores
 * its id against the work item. Any failure rolls the transaction back and rethrows.
 */
using PrireNor.WFES.DA;
using Prirenor.DA;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.VOs;
using System;
using System.Data;
using System.Linq.Expressions;
using Prirenor.Diagnostics.Collector.Attributes;

namespace PrireNor.WFES.WFE.AsynchExecution
{
    /// <summary>
    /// Default Asynch Execution Helper
    /// </summary>
    [CollectStatistics]
    public class DefaultAsynchExecutionHelper : IAsynchExecutionHelper
    {
        /// <summary>
        /// Data access is created per helper instance, while the scheduler wrapper is injected
        /// through the constructor.
        /// </summary>
        private readonly CAsynchExecutionDA _asynchExecutionDA;
        private readonly IWrapperSchedulerExecution _schedulerExecution;

        public DefaultAsynchExecutionHelper(IWrapperSchedulerExecution schedulerExecution)
        {
            _schedulerExecution = schedulerExecution;
            _asynchExecutionDA = new CAsynchExecutionDA();
        }

        /// <summary>
        /// Enables asynch execution when background scheduler picks it
        /// </summary>
        /// <param name="idAsynchWorkitem">Id Asynch Workitem row</param>
        public void EnableAsynchExecution(long idAsynchWorkitem)
        {
            // The transaction groups the requeue update with the job id stored by
            // RegisterBackgroundJob.
            var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            try
            {
                provider.BeginTransaction();
                var jobId = _asynchExecutionDA.RequeueAsynchWorkitems(idAsynchWorkitem);
                // A non-null job id means a background job already exists for the work item and is
                // requeued; otherwise a new one is created.
                if (jobId != null) _schedulerExecution.RequeueJob(jobId);
                else RegisterBackgroundJob(idAsynchWorkitem);
                provider.Commit();
            }
            catch (Exception) 
            {
                // Exceptions are rethrown after rollback, so callers get the failure signal.
                provider.Rollback(true);
                throw;
            }
        }

        /// <summary>
        /// Enables asynch execution when background scheduler picks it
        /// </summary>
        /// <param name="idCase">Id Case</param>
        /// <param name="idWorkitem">Id WorkItem</param>
        public void EnableAsynchExecution(int idCase, long idWorkitem)
        {
            var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            try
            {
                provider.BeginTransaction();
                var processManager = CProcessManager.getProcessInstance(null, idCase);
                // The case's process instance maps the work item id to its asynchronous execution
                // row, whose Id is then handled as in the single-row overload.
                var asynchExecution = processManager.getAsynchExecutionByWorkitem(idWorkitem);
                var jobId = _asynchExecutionDA.RequeueAsynchWorkitems(asynchExecution.Id);
                if (jobId != null) _schedulerExecution.RequeueJob(jobId);
                else RegisterBackgroundJob(asynchExecution.Id);
                provider.Commit();
            }
            catch (Exception)
            {
                provider.Rollback(true);
                throw;
            }
        }

        /// <summary>
        /// Enables asynch executions when background scheduler picks it
        /// </summary>
        /// <param name="idWfClass">Id WfClass</param>
        /// <param name="idTask">Id Task</param>
        public void EnableAsynchExecutions(int idWfClass, int idTask)
        {
            var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            try
            {
                provider.BeginTransaction();
                // Each row of each returned table stands for one work item of the class and task.
                var dataSet = _asynchExecutionDA.RequeueAsynchWorkitems(idWfClass, idTask);
                foreach (DataTable data in dataSet.Tables)
                {
                    foreach (DataRow row in data.Rows)
                    {
                        // A null, DBNull or empty job id counts as no job, so a row holding ""
                        // gets a new background job.
                        var jobId = (row["backgroundJobId"] != DBNull.Value && row["backgroundJobId"] != null
                                     && row["backgroundJobId"].ToString().Length > 0) ? row["backgroundJobId"].ToString() : null;
                        if (jobId != null) _schedulerExecution.RequeueJob(jobId);
                        else RegisterBackgroundJob(Convert.ToInt64(row["idAsynchWorkitem"]));
                    }
                }
                provider.Commit();
            }
            catch (Exception)
            {
                provider.Rollback(true);
                throw;
            }
        }

        /// <summary>
        /// RegisterBackgroundJob to Execute Asynch Workitem
        /// </summary>
        /// <param name="idAsynchWorkitem">Id Asynchs Workitem to be executed</param>
        private void RegisterBackgroundJob(long idAsynchWorkitem)
        {
            // Loads the work item's job info first because it is passed into the queued call,
            // whose first argument is null. The returned job id is saved so a later enable
            // requeues that job instead of creating another.
            var jobInfo = _asynchExecutionDA.GetAsynchWorkitemInfo(idAsynchWorkitem);
            var jobId = _schedulerExecution.EnqueueJob<IWFBackgroundExecution>
                (obj => obj.DoAsynchExecutionsJob(null, jobInfo));
            _asynchExecutionDA.setBackgroundJob(idAsynchWorkitem, jobId);
        }
    }

    /// <summary>
    /// Exception that represents a deadLock problem on database connection
    /// </summary>
    internal class DeadLockException : Exception
    {
        public DeadLockException(String message, Exception ex) : base(message, ex) { }
    }
}

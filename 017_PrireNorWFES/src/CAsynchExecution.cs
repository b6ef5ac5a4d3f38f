using PrireNor.Defs;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.VOs;
using PrireNor.WFES.DA;
using Polly;
using System;
using System.Data;
using Prirenor.Settings;
using PrireNor.Web.Interfaces.WorkflowEngine;
using EAsynchWorkitemState = Prirenor.UtilCommon.Scheduler.Enum.EAsynchWorkitemState;

namespace PrireNor.WFES
{
    /// <summary>
    /// Class to execute asynch workitem
    /// </summary>
    public sealed class CAsynchExecution : IAsynchExecutionRef
    {
        protected const int RETRYINTERVAL = 2; //DefaultRetryInterval in seconds
        protected const int NUMBEROFRETRIES = 3; //If the number of retries is not assigned, we assume 3
        protected const int DEFAULT_TIMEOUT_SECONDS = 10 * 60; //10 minutos

        public string SUCESSFUL_MESSAGE = "Process successful";
        private readonly CAsynchExecutionDA asynchExecutionDA = new CAsynchExecutionDA();
        private AsynchTaskManager _taskManager = new AsynchTaskManager();
        /// <summary>
        /// Database writes are retried up to AWExecutionRetries times (20 by default). The wait
        /// grows by only 1 ms per attempt: 501 ms, 502 ms, and so on.
        /// </summary>
        public Policy AsynchWorkitemRetryPolicy = Policy.Handle<Exception>().WaitAndRetry(
            retryCount: CSettingsFactory.GetValue<int>("AWExecutionRetries", 20),
            sleepDurationProvider: (retryAttempt) => TimeSpan.FromMilliseconds(500 + retryAttempt));
        public long Id { get; }
        public CProcess Process { get; }
        public long IdWorkitem { get; }
        public int CurrentRetries { get; private set; }
        public bool Enabled { get; private set; }
        public DateTime CreationDate { get; }

        /// <summary>
        /// Last process date for asynch execution
        /// </summary>
        public DateTime LastProcessDate { get; }
        public EAsynchWorkitemState State { get; private set; }
        public bool Processing { get; private set; }
        public CTask AsynchTask { get; }
        public int RetryInterval { get; }
        public int NumberOfRetries { get; }
        public int TimeoutSeconds { get; }

        /// <summary>
        /// Flag to indicate if this asynch execution is for sub-process creation
        /// </summary>
        public bool IsAsynchSubProcess { get; }

        /// <summary>
        /// Workflow id used for asynchronous case creation
        /// </summary>
        public int? IdWorkflow { get; private set; }
        public int? IdWfClass { get; }

        /// <summary>
        /// Contains the required setup data for asynchronous subprocess creation
        /// </summary>
        public CSubProcessContext Context { get; }
        /// <summary>
        /// Contains the case creation required data for asychronous case creation
        /// </summary>
        public Byte[] CreationContext { get; }

        /// <summary>
        /// Type of execution 
        /// 
        /// </summary>
        public EAsynchExecutionType Type { get; }

        /// <summary>
        /// Hangfire Background Job Id
        /// 
        /// </summary>
        public string BackgroundJobId { get; }
        
        /// <summary>
        /// Parametrized constructor method
        /// </summary>
        /// <param name="drAsynchExecution">Datarow to initialize asynch execution instance</param>
        /// <param name="process">Current process</param>
        public CAsynchExecution(DataRow drAsynchExecution, CProcess process)
        {
            this.Process = process;
            // A null idWorkitem or idTask becomes -1. That task id is then looked up, and the
            // lookup may return no task.
            var idWorkitemVal = !UtilCommons.IsNull(drAsynchExecution["idWorkitem"]) ? Convert.ToInt64(drAsynchExecution["idWorkitem"]) : -1;
            var idTask = !UtilCommons.IsNull(drAsynchExecution["idTask"]) ? Convert.ToInt32(drAsynchExecution["idTask"]) : -1;
            var task = process?.ProcessDefinition.getTask(idTask);

            Id = Convert.ToInt64(drAsynchExecution["idAsynchWorkitem"]);
            IdWorkitem = idWorkitemVal;
            AsynchTask = task ?? null;
            CurrentRetries = Convert.ToInt32(drAsynchExecution["awCurrentRetries"]);
            Enabled = Convert.ToBoolean(drAsynchExecution["awEnabled"]);
            CreationDate = Convert.ToDateTime(drAsynchExecution["awCreationDate"]);
            LastProcessDate = !UtilCommons.IsNull(drAsynchExecution["awLastProcessDate"]) ? Convert.ToDateTime(drAsynchExecution["awLastProcessDate"]) : DateTime.MinValue;
            State = (EAsynchWorkitemState)Convert.ToInt32(drAsynchExecution["awState"]);
            Processing = Convert.ToBoolean(drAsynchExecution["awProcessing"]);
            // Retry interval, retry count and timeout come from the task when there is one;
            // otherwise the defaults are 2 s, 3 retries and 600 s.
            RetryInterval = AsynchTask != null ? AsynchTask.RetryInterval : RETRYINTERVAL;
            NumberOfRetries = AsynchTask != null ? AsynchTask.NumberOfRetries : NUMBEROFRETRIES;
            TimeoutSeconds = AsynchTask != null ? AsynchTask.TimeoutSeconds : DEFAULT_TIMEOUT_SECONDS;
            Type = EAsynchExecutionType.AsynchWorkitem;
            // The bAsynchSubProcess column is optional; if the column is missing, the row is read
            // as not being a subprocess.
            IsAsynchSubProcess = drAsynchExecution.Table.Columns.Contains("bAsynchSubProcess") && Convert.ToBoolean(drAsynchExecution["bAsynchSubProcess"]);
            if (IsAsynchSubProcess)
            {
                Context = drAsynchExecution["awSubProcessContext"] != DBNull.Value ? (CSubProcessContext)UtilCommons.ByteArray2Object((byte[])drAsynchExecution["awSubProcessContext"]) : null;
                Type = EAsynchExecutionType.SubProcessCreation;
            }

            IdWfClass = UtilCommons.IsNull(drAsynchExecution["idWFClass"]) ? (int?)null : Convert.ToInt32(drAsynchExecution["idWFClass"]);
            // A non-null IdWFClass marks a case creation. It is checked after the subprocess flag,
            // so it overrides SubProcessCreation as the Type.
            if (IdWfClass != null)
            {
                IdWorkflow = UtilCommons.IsNull(drAsynchExecution["idWorkflow"]) ? (int?)null : Convert.ToInt32(drAsynchExecution["idWorkflow"]);
                //Context
                CreationContext = drAsynchExecution["awCaseCreationContext"] != DBNull.Value ? (byte[])drAsynchExecution["awCaseCreationContext"] : null;
                Type = EAsynchExecutionType.CasesCreation;
            }
            //Hangfire
            if (drAsynchExecution.Table.Columns.Contains("backgroundJobId") &&
                drAsynchExecution["backgroundJobId"] != DBNull.Value)
            {
                BackgroundJobId = drAsynchExecution["backgroundJobId"].ToString();
            }
            
        }

        /// <summary>
        /// Parametrized constructor method
        /// </summary>
        /// <param name="asynchWorkitemInfo">Data for asynch execution instance</param>
        /// <param name="process">Current process</param>
        public CAsynchExecution(AsynchWorkitemVO asynchWorkitemInfo, CProcess process)
        {
            Process = process;
            long idWorkitemVal = asynchWorkitemInfo.IdWorkItem.HasValue ? asynchWorkitemInfo.IdWorkItem.Value : -1;
            int idTask = asynchWorkitemInfo.IdTask.HasValue ? asynchWorkitemInfo.IdTask.Value : -1;
            var task = process?.ProcessDefinition.getTask(idTask);

            Id = asynchWorkitemInfo.IdAsynchWorkItem;
            IdWorkitem = idWorkitemVal;
            AsynchTask = task ?? null;
            CurrentRetries = asynchWorkitemInfo.CurrentRetries;
            Enabled = asynchWorkitemInfo.Enabled;
            CreationDate = asynchWorkitemInfo.CreationDate;
            LastProcessDate = asynchWorkitemInfo.LastProcessDate.HasValue ? asynchWorkitemInfo.LastProcessDate.Value : DateTime.MinValue;
            State = (EAsynchWorkitemState)asynchWorkitemInfo.State;
            Processing = asynchWorkitemInfo.Processing;
            RetryInterval = AsynchTask != null ? AsynchTask.RetryInterval : RETRYINTERVAL;
            NumberOfRetries = AsynchTask != null ? AsynchTask.NumberOfRetries : NUMBEROFRETRIES;
            TimeoutSeconds = AsynchTask != null ? AsynchTask.TimeoutSeconds : DEFAULT_TIMEOUT_SECONDS;
            Type = EAsynchExecutionType.AsynchWorkitem;

            IsAsynchSubProcess = asynchWorkitemInfo.IsAsynchSubprocess;
            if (IsAsynchSubProcess)
            {
                Context = asynchWorkitemInfo.AsynchSubprocessContext != null ? (CSubProcessContext)UtilCommons.ByteArray2Object(asynchWorkitemInfo.AsynchSubprocessContext) : null;
                Type = EAsynchExecutionType.SubProcessCreation;
            }

            IdWfClass = asynchWorkitemInfo.IdWFClass;
            if (IdWfClass != null)
            {
                // Same precedence as the DataRow constructor: a workflow class makes this a case
                // creation, whatever the subprocess flag says.
                IdWorkflow = asynchWorkitemInfo.IdWorkflow;
                CreationContext = asynchWorkitemInfo.AsynchCaseCreationContext != null ? asynchWorkitemInfo.AsynchCaseCreationContext : null;
                Type = EAsynchExecutionType.CasesCreation;

            }
        }

        /// <summary>
        /// Enabled the asynchronous execution
        /// </summary>
        internal void enableAsynchWorkitem()
        {
            Enabled = true;
            var modifiedDbState = _taskManager.enableAsynchWorkitem(new CAsynchExecutionDA.AsynchExecutionStateVO());
            SynchronizeDB(modifiedDbState);
        }

        /// <summary>
        /// Data defined by the task manager thta should be changed to enable the process
        /// </summary>
        /// <param name="dbState">The actual state of the temporal DB data that will change</param>
        /// <returns>A DB data that should be saved to enabled the process</returns>
        internal CAsynchExecutionDA.AsynchExecutionStateVO setEnabledState(CAsynchExecutionDA.AsynchExecutionStateVO dbState)
        {
            Enabled = true;
            return _taskManager.setEnabledState(dbState);
        }

        /// <summary>
        /// Data defined by the task manager that should be changed to disable the process
        /// </summary>
        /// <param name="dbState">The actual state of the temporal DB data that will change</param>
        /// <returns>A DB data that should be saved to disable the process</returns>
        internal CAsynchExecutionDA.AsynchExecutionStateVO disableAsynchExecution(CAsynchExecutionDA.AsynchExecutionStateVO dbState)
        {
            Enabled = false;
            return _taskManager.disableAsynchExecution(dbState);
        }

        /// <summary>
        /// Disable asynchronous execution
        /// </summary>
        internal void disableAsynchExecution()
        {
            var modifiedDbState = disableAsynchExecution(new CAsynchExecutionDA.AsynchExecutionStateVO());
            SynchronizeDB(modifiedDbState);
        }
        /// <summary>
        /// Change current asynchronous execution state
        /// </summary>
        /// <param name="eNewState">New state</param>
        public void setAsynchExecutionState(EAsynchWorkitemState eNewState)
        {
            State = eNewState;
            var dbState = new CAsynchExecutionDA.AsynchExecutionStateVO { State = eNewState };

            SynchronizeDB(dbState);

            // Only the Running state is also recorded in the running table, and only after the
            // state row has been saved.
            if (State == EAsynchWorkitemState.ImmediateProcessing)
            {
                asynchExecutionDA.insertAsynchWorkitemRunning(Id);
            }
            
           
        }

        /// <summary>
        /// Change current asynchronous execution state
        /// </summary>
        /// <param name="eNewState">New state</param>
        internal CAsynchExecutionDA.AsynchExecutionStateVO setAsynchExecutionState(CAsynchExecutionDA.AsynchExecutionStateVO dbState, EAsynchWorkitemState eNewState, bool forceDBSync = false)
        {
            State = eNewState;
            dbState.State = eNewState;

            // A forced sync is written without a transaction and skips the running-table insert,
            // even for Running.
            if (forceDBSync)
            {
                SynchronizeDB(dbState, true);
                return dbState;
            }

            if (State == EAsynchWorkitemState.ImmediateProcessing)
            {
                SynchronizeDB(dbState);
                asynchExecutionDA.insertAsynchWorkitemRunning(Id);
                // Once the Running state has been saved, a fresh state object is returned so the
                // caller does not write the same changes twice.
                dbState = new CAsynchExecutionDA.AsynchExecutionStateVO();
            }

            return dbState;
        }

        internal void setBackgroundJob(string jobId)
        {
            asynchExecutionDA.setBackgroundJob(Id, jobId);
        }

        /// <summary>
        /// Modifies the processing state of the data for database
        /// </summary>
        /// <param name="dbState">The actual state of the temporal DB data that will change</param>
        /// <param name="bNewProcessing">The new processing state</param>
        /// <returns>A DB data that defines the new processing state</returns>
        internal CAsynchExecutionDA.AsynchExecutionStateVO setProcessingState(CAsynchExecutionDA.AsynchExecutionStateVO dbState, bool bNewProcessing)
        {
            Processing = bNewProcessing;

            if (Processing)
            {
                // Each switch into processing counts as one more attempt.
                CurrentRetries++;
            }
            return _taskManager.setProcessingState(dbState, Processing, CurrentRetries, RetryInterval);
        }

        /// <summary>
        /// Modifies the processing and the enabled states of the data for database
        /// </summary>
        /// <param name="dbState">The actual state of the temporal DB data that will change</param>
        /// <param name="bNewProcessing">The new processing state</param>
        /// <param name="bEnabledState">The new enabled state</param>
        /// <returns>A DB data that defines the new processing and enabled states</returns>
        internal CAsynchExecutionDA.AsynchExecutionStateVO setProcessingAndEnabledState(CAsynchExecutionDA.AsynchExecutionStateVO dbState, bool bNewProcessing, bool? bEnabledState = null)
        {
            if (bEnabledState != null)
            {
                Enabled = (bool)bEnabledState;
                dbState.Enabled = bEnabledState;
            }
            
            Processing = bNewProcessing;

            if (Processing)
            {
                CurrentRetries++;
            }
            dbState.CurrentRetries = CurrentRetries;
            // The next process date is built from now plus the retry interval, which defaults to 2
            // s when there is no task.
            var numer = AsynchTask != null ? AsynchTask.RetryInterval : RETRYINTERVAL;
            dbState.ProcessDate = new CAsynchExecutionDA.NextProcessDateInfo(DateTime.Now, numer);
            dbState.IsProcessing = Processing;

            return dbState;
        }

        public bool verifyAsynchWorkitemRunning()
        {
            return asynchExecutionDA.verifyAsynchWorkitemRunning(Id);
        }

        public void updatePendingAsynchExecution()
        {
            asynchExecutionDA.updatePendingAsynchExecution(Id);
        }

        /// <summary>
        /// Synchronizes the new state with the data base
        /// </summary>
        /// <param name="dbState">The state will be updated int it</param>
        /// <param name="asTransactionless">If this is a transaction or it's not</param>
        internal void SynchronizeDB(CAsynchExecutionDA.AsynchExecutionStateVO dbState, bool asTransactionless = false)
        {
            // The counter counts attempts: a value above 1 means at least one retry, which is
            // logged only in the scheduler context.
            var AsynchWorkitemRetryNumber = 0;
            // ExecuteAndCapture does not rethrow; if every retry fails, the failure is logged
            // and then thrown to the caller.
            var result = AsynchWorkitemRetryPolicy.ExecuteAndCapture(() => {
                AsynchWorkitemRetryNumber++;
                asynchExecutionDA.modifyAsynchExecution(Id, dbState, asTransactionless);
            });
            if (AsynchWorkitemRetryNumber > 1 && CAppSettings.PrireNorApplicationContext == ePrireNorApplication.Scheduler)
            {
                UtilCommons.WriteErrorInEventLog(UtilServer.GetSchedulerServiceName(), $"IdAsynchExecution:{Id} - dbState:{dbState} - AsynchWorkitemRetryNumber:{AsynchWorkitemRetryNumber} - Result:{result.Outcome.ToString()}");
            }
            if (result.Outcome == OutcomeType.Failure)
            {
                throw result.FinalException;
            }
        }

        public void addAsynchExecutionRetry(string sMessage)
        {
            asynchExecutionDA.addAsynchExecutionRetry(Id, sMessage);
        }

        public DataTable getRetriesLog()
        {
            return asynchExecutionDA.getAsynchExecutionRetriesLog(Id);
        }

        public DataRow getLastRetryLog()
        {
            return asynchExecutionDA.getLastRetryLog(Id);
        }
        public DataRow getLastRetryLog(long idAsynchWorkitem)
        {
            return asynchExecutionDA.getLastRetryLog(idAsynchWorkitem);
        }
       
    }

    /// <summary>
    /// Class that knows the state of the database for Async execution
    /// </summary>
    internal class AsynchTaskManager
    {
        /// <summary>
        /// DB state once the process has been enabled
        /// </summary>
        /// <param name="dbState">Actual DB state</param>
        /// <returns>The state of the DB after the operation</returns>
        internal CAsynchExecutionDA.AsynchExecutionStateVO setEnabledState(CAsynchExecutionDA.AsynchExecutionStateVO dbState)
        {
            dbState.Enabled = true;
            return dbState;
        }

        /// <summary>
        /// DB state once the process has been disable
        /// </summary>
        /// <param name="dbState">Actual DB state</param>
        /// <returns>The state of the DB after the operation</returns>
        internal CAsynchExecutionDA.AsynchExecutionStateVO disableAsynchExecution(CAsynchExecutionDA.AsynchExecutionStateVO dbState)
        {
            // Disabling also sets the state back to Pending and clears the processing flag.
            dbState.Enabled = false;
            dbState.State = EAsynchWorkitemState.Pending;
            dbState.IsProcessing = false;
            return dbState;
        }

        /// <summary>
        /// DB state once the process has been enabled
        /// </summary>
        /// <param name="dbState">Actual DB state</param>
        /// <returns>The state of the DB after the operation</returns>
        internal CAsynchExecutionDA.AsynchExecutionStateVO enableAsynchWorkitem(CAsynchExecutionDA.AsynchExecutionStateVO dbState)
        {
            dbState.Enabled = true;
            dbState.State = EAsynchWorkitemState.Pending;
            dbState.IsProcessing = false;
            return dbState;
        }

        /// <summary>
        /// DB state once the processing state has been changed
        /// </summary>
        /// <param name="dbState">Actual DB state</param>
        /// <param name="newProcessing">last processor</param>
        /// <param name="newCurrentRetries">Last try</param>
        /// <param name="retryInterval">Last retry interval</param>
        /// <returns>The state of the DB after the operation</returns>
        internal CAsynchExecutionDA.AsynchExecutionStateVO setProcessingState(CAsynchExecutionDA.AsynchExecutionStateVO dbState, bool newProcessing, int newCurrentRetries, int retryInterval)
        {
            dbState.CurrentRetries = newCurrentRetries;
            dbState.ProcessDate = new CAsynchExecutionDA.NextProcessDateInfo(DateTime.Now, retryInterval);
            dbState.IsProcessing = newProcessing;
            return dbState;
        }
    }
}

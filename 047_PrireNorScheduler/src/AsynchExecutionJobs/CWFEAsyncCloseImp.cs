namespace PrireNor.Scheduler.AsynchExecutionJobs
{
    using System;

    using Prirenor.Injection.Attributes;
    using Prirenor.Interfaces.Settings;
    using Prirenor.Metadata.Configuration;
    using Prirenor.Settings;
    using Prirenor.UtilCommon.Logger.EventLogCore;
    using Prirenor.UtilCommon.Scheduler.Interfaces;

    using PrireNor.Defs;
    using PrireNor.Globalization;
    using PrireNor.Log;
    using PrireNor.Scheduler.DA;

    using Prirenor.Injection.ServiceLocator;

    /// <summary>
    /// The former implementation used by the Scheduler engine to maintain the platform up to date. Based on range-hours itself to make clean to the system, plus custom functions
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    [Obsolete("Scheduler 1.0 former implementation - Scheduler 2.0 uses a different mechanism for cleaning up the system : CleanTablesRecurrentServices")]
    public class CWFEAsyncCloseImp : IAsynchExecutionJobs
    {
        private static readonly Action EMPTY_ACTION = () => { };

        /// <summary>
        /// The core service used to write in the windows event logs
        /// </summary>
        private readonly IEventLogService _eventLogService;

        /// <summary>
        /// The Core service used to manage the web.config and intrinsic variables of the system
        /// </summary>
        private readonly ISettingsValueService _SettingsValueService;

        /// <summary>
        /// This property specifies the total actions that this class has
        /// </summary>
        private int _actionCount = 0;

        /// <summary>
        /// This property specifies the current action being executed
        /// </summary>
        private int _currentAction = 1;

        /// <summary>
        /// Receives each finished cleanup action during Execute(timeRanges, updateFunction); null otherwise
        /// </summary>
        private Action<PrireNor.Scheduler.Migrators.MigrationProgressUpdate> _progressUpdate;

        /// <summary>
        /// Assigns <see href="IEventLogService">IEventLogService</see> and  <see href="ISettingsValueService"> ISettingsValueService</see>
        /// </summary>
        /// <param name="eventLogService">The core service used to write in the windows event logs</param>
        /// <param name="SettingsValueService">The Core service used to manage the web.config and intrinsic variables of the system</param>
        public CWFEAsyncCloseImp(
                                 IEventLogService eventLogService,
                                 ISettingsValueService SettingsValueService)
        {
            _eventLogService = eventLogService;

            _SettingsValueService = SettingsValueService;
        }

        /// <summary>
        /// Executes the implementation
        /// </summary>
        /// <param name="startHour">It specifies the start hour of the execution</param>
        /// <param name="endHour">It specifies the end hour of the execution</param>
        [Obsolete]
        public void Execute(TimeSpan startHour, TimeSpan endHour)
        {
            IOperationalRange timeRanges = new OperationalRange(startHour, endHour);

            // Batch size comes from "AsyncClose_RecordsPerIteration", default 200.
            int iMaxRecords = GetMaxBlocks(200);

            WFEAsyncClose(timeRanges, iMaxRecords);
        }

        /// <summary>
        /// Counts how many records in the scope of this implementation would be affected if the implementation is executed
        /// </summary>
        /// <returns>the amount of records that would be cleaned if this job is ran at the moment</returns>
        public int GetAmountOfWorkToDo()
        {
            int maxCasesPerIteration = GetMaxBlocks(200);

            // Uses the same sizes as a real run: the full batch and a quarter of it. With the
            // default that is 200 and 50, so the count reflects what one pass would reach rather
            // than the whole backlog.
            return CWFEAsyncCloseDA.CountAllCaseDataPendingCleanup(maxCasesPerIteration, maxCasesPerIteration / 4);
        }

        /// <summary>
        /// Executes the implementation
        /// </summary>
        /// <param name="timeRanges">instance of <see cref="IOperationalRange"/> which retrieves all the ranges of time in which the service can run</param>
        public void Execute(IOperationalRange timeRanges)
        {
            // Resets the progress counters so a reused instance starts each run at action 1 of a
            // fresh count.
            this._actionCount = 0;
            this._currentAction = 1;

            int iMaxRecords = GetMaxBlocks(200);

            WFEAsyncClose(timeRanges, iMaxRecords);
        }

        /// <summary>
        /// Executes the implementation as Execute(timeRanges) does, reporting every cleanup action, once run,
        /// to updateFunction (the clean-cases migrator's progress); a null updateFunction reports nothing.
        /// </summary>
        public void Execute(IOperationalRange timeRanges, Action<PrireNor.Scheduler.Migrators.MigrationProgressUpdate> updateFunction)
        {
            _progressUpdate = updateFunction;
            try
            {
                Execute(timeRanges);
            }
            finally
            {
                _progressUpdate = null;
            }
        }

        /// <summary>
        /// Method used to get amount of maximum registers to read on each iteration of each to-do task
        /// </summary>
        /// <param name="defaultValue">Extra param used to give a default value to maximum number of blocks used</param>
        /// <returns>Maximum number of registers to execute as value</returns>
        private static int GetMaxBlocks(int defaultValue)
        {
            // Read on every call rather than cached, so a changed setting takes effect on the next
            // run.
            return CSettingsFactory.Settings.GetValue<int>("AsyncClose_RecordsPerIteration", defaultValue);
        }

        #region Private methods

        /// <summary>
        /// This method cleans the system in all the "dirt" generated by the BPM Platform, it has many functions
        /// but they are merged because they must be performed in the same schedule to improve the platform performance
        /// </summary>
        /// <param name="timeRanges">instance of <see cref="IOperationalRange"/> which retrieves all the ranges of time in which the service can run</param>
        /// <param name="iMaxRecords">this parameter is used to determine the amount of registers that must be manipulated when this service is executed</param>
        [Obsolete]
        private void WFEAsyncClose(IOperationalRange timeRanges, int iMaxRecords)
        {
            // Archiving cases and cleaning the file upload log get a quarter of the batch size,
            // and the integer division rounds down. With the default of 200 that is 50, and any
            // setting below 4 gives 0 for these two steps.
            int maxRecordsForHeavyOperations = iMaxRecords / 4;
            var serverType = GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service.GetValue(PrirenorInfoKeys.ServerType, null, false);

            // Runs the cleanup only when this node is not flagged as a slave scheduler
            // ("DisableAsynchCaseClosing" is not "1"), or when the server type reported by the
            // info manager is "2". On a slave node of any other type the whole list is skipped,
            // and only the key limit check below runs.
            if (!IS_SLAVE_SCHEDULER ||
                (!string.IsNullOrWhiteSpace(serverType) && serverType == "2"))
            {
                // The actions run strictly in this order, one after another, on the same thread.
                // Several steps act on rows left behind by earlier ones, such as scopes and jobs
                // of workitems and cases closed above. Reordering the list changes what each pass
                // can find.
                CleanupAction[] dbCleanupActions = new[]
                                                   {
                            new CleanupAction("Delete canceled event workitems", () => CWFEAsyncCloseDA.DeleteCancelWorkitemsByEventsBasedExc(timeRanges, iMaxRecords)),
                            new CleanupAction("Archive closed workitems", () => CWFEAsyncCloseDA.CloseWorkitems(timeRanges, iMaxRecords)),
                            new CleanupAction("Delete scopes from closed workitems", () => CWFEAsyncCloseDA.DeleteBAScope(timeRanges, iMaxRecords)),
                            new CleanupAction("Delete scope logs from closed workitems", () => CWFEAsyncCloseDA.DeleteBAScopeLog(timeRanges, iMaxRecords)),
                            new CleanupAction("Delete scopes from closed cases", () => CWFEAsyncCloseDA.DeleteScopeForClosedCases(timeRanges, iMaxRecords)),
                            new CleanupAction("Delete inactive scope logs", () => CWFEAsyncCloseDA.DeleteTable("BAScopeLog", "DISABLED", timeRanges, iMaxRecords)),
                            new CleanupAction("Delete inactive scopes", () => CWFEAsyncCloseDA.DeleteTable("BASCOPE", "DISABLED", timeRanges, iMaxRecords)),
                            new CleanupAction("Clean closed assignation data", () => CWFEAsyncCloseDA.CleanCurrentAssignee(timeRanges, iMaxRecords)),
                            new CleanupAction("Clean file upload log", () => CWFEAsyncCloseDA.DeleteFileUpLog(timeRanges, maxRecordsForHeavyOperations)),
                            new CleanupAction("Delete canceled workitems", () => CWFEAsyncCloseDA.DeleteCancelledWorkitems(timeRanges, iMaxRecords)),
                            new CleanupAction("Cancel jobs for closed Cases", () => CWFEAsyncCloseDA.CancelJobsForClosedCases(timeRanges, iMaxRecords)),
                            new CleanupAction("Cancel split exit counters for closed Workitems", () => CWFEAsyncCloseDA.DeleteSplitExitCounterForClosedWorkitems(timeRanges, iMaxRecords)),
                            new CleanupAction("Delete JobRunning records for closed workitems", () => CWFEAsyncCloseDA.DeleteJobRunningRecordsForClosedWorkitems(timeRanges, iMaxRecords)),
                            new CleanupAction("Cancel jobs for closed workitems", () => CWFEAsyncCloseDA.CancelJobsForDeletedWorkitems(timeRanges, iMaxRecords)),
                            new CleanupAction("Disable async executions for deleted workitems", () => CWFEAsyncCloseDA.DisableAsynchExecutionsForDeletedWorkitems(timeRanges, iMaxRecords)),
                            new CleanupAction("Delete async executions for deleted workitems", () => CWFEAsyncCloseDA.DeleteAsynchExecutionForDeletedWorkitems(timeRanges, iMaxRecords)),
                            new CleanupAction("Archive closed cases", () => CWFEAsyncCloseDA.CloseCases(timeRanges, maxRecordsForHeavyOperations)),
                            new CleanupAction("Delete inactive custom jobs", () => CWFEAsyncCloseDA.DeleteJobs(true, timeRanges, iMaxRecords)),
                            new CleanupAction("Delete inactive jobs", () => CWFEAsyncCloseDA.DeleteTable("JOB", "DELETED", timeRanges, iMaxRecords)),
                            new CleanupAction("Delete discarded bascopelog from cases", () => CWFEAsyncCloseDA.DeleteBAScopeLogFromCaseScopes(timeRanges, iMaxRecords)),
                            new CleanupAction("Reset database execution plans", GetDropExecutionPlanAction()),                            
                            new CleanupAction("Cleaning a batch of records from BACACHESYNC", () => CWFEAsyncCloseDA.DeleteTable("BACACHESYNC", "DELETED", iMaxRecords)),
                            new CleanupAction("Setting next batch of records as deleted from BACACHESYNC", () => CWFEAsyncCloseDA.UpdateTableColumn("BACACHESYNC", "DELETED", "1", timeRanges, iMaxRecords)),
                            new CleanupAction("Clear inactive users from assignation log", () => CWFEAsyncCloseDA.DeleteNotActivatorUsersFromAssignationLog(timeRanges)),
                            new CleanupAction("Clean OAuth Authorization Codes", () => OAuthCleaningDA.CleanOAuthAuthorizationCodes(timeRanges, iMaxRecords)),
                            new CleanupAction("Clean OAuth Server Access Tokens", () => OAuthCleaningDA.CleanOldOAuthServerAccessTokens(timeRanges, iMaxRecords)),
                            new CleanupAction("Clean OAuth Server Tokens With Expiration Time", () => OAuthCleaningDA.CleanOAuthServerAccessTokensWithExpiredTimeToArchive(timeRanges, iMaxRecords)),
                        };
 
                // Calculate the action count
                this._actionCount = dbCleanupActions.Length;

                foreach (var dbAction in dbCleanupActions)
                {
                    // Waits 500 ms before every action, the first one included, so a full pass
                    // adds about 27 × 0.5 s = 13.5 s of idle time on top of the database work.
                    System.Threading.Thread.Sleep(DELAY_BETWEEN_REQUESTS);
                    // Each action catches its own failures, so one failing step is logged and the
                    // next one still runs.
                    ExecuteAndCatchDBException(dbAction);
                }
            }

            // Runs after the cleanup block, whether or not cleanup took place, and also on slave
            // nodes.
            ReachingKeyLimit.GetInstance().Execute(_eventLogService);
        }

        private Action GetDropExecutionPlanAction()
        {
            // Dropping the execution plan is only done when "EngineRunningInCloud" is false, with
            // false as the default. Otherwise a no-op keeps the list the same length.
            if (!_SettingsValueService.GetValidValue<bool>("EngineRunningInCloud", false))
            {
                return () => CWFEAsyncCloseDA.DropExecutionPlanFoBascopelog();
            }

            // Shared no-op delegate. Running it still counts as a step and still costs the delay.
            return EMPTY_ACTION;
        }

        private void ExecuteAndCatchDBException(CleanupAction dbAction)
        {
            try
            {
                // Any exception, not only database ones, is caught here and turned into a log
                // entry.
                dbAction.Action();
            }
            catch (Exception ex)
            {
                // The same text goes to the scheduler trace and to the Windows event log under the
                // scheduler service name.
                string exception = UtilServer.ExtractException(ex);
                CHelperTrace.LogSchedulerError(exception);
                _eventLogService.WriteErrorInEventLog(UtilServer.GetSchedulerServiceName(), exception);
            }

            // Advances even when the action threw, so the counter tracks attempted steps, not
            // successful ones.
            _currentAction++;
            _progressUpdate?.Invoke(new PrireNor.Scheduler.Migrators.MigrationProgressUpdate { CurrentTask = dbAction.Name });
        }

        #region Variables

        /// <summary>
        /// Delay in milliseconds between each cleanup action
        /// </summary>
        private const int DELAY_BETWEEN_REQUESTS = 500;

        /// <summary>
        /// Indicates if it is a slave scheduler and therefore it does not take care or do not want to execute this implementation because another engine embedding scheduler is doing this job
        /// </summary>
        private static bool IS_SLAVE_SCHEDULER = CSettingsFactory.Settings["DisableAsynchCaseClosing"] == "1";
        #endregion

        #endregion
    }

    /// <summary>
    /// Pairs a display name with the delegate that performs one cleanup step. The name is what a
    /// progress report (Execute with an update function) shows for the step.
    /// </summary>
    internal class CleanupAction
    {
        public string Name
        {
            get; set;
        }
        public Action Action
        {
            get; set;
        }
        public CleanupAction(string name, Action action)
        {
            Name = name;
            Action = action;
        }
    }
}

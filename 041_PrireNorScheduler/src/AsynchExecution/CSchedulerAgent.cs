/*
 * Runs the scheduler's recurring work on a System.Timers.Timer. Each tick records the run time,
 * syncs the cache, reads a culture name from the production catalog in the database, applies it to
 * the running thread, and hands the task list built in the constructor to the attached runner.
 * start() builds the runner through ScheduledServicesBuilder, starts the timer and then the async
 * work-item runner. stop() halts the timer and, when graceful close is on, reports success only
 * once the immediate queue is empty and every worker thread is free. EnableSingleEvent and
 * RunSingleEvent let a caller drive runs by hand instead.
 */
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Scheduler;
using PrireNor.Scheduler.Statistics;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Threading;
using System.Timers;
using JSON = Prirenor.UtilCommon.JSON;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.AsynchExecution
{
    /// <summary>
    /// Scheduler agent driven by a System.Timers.Timer: each tick refreshes the business culture
    /// and hands the fixed task list to the current runner. Enabled means "has a runner" in RestService
    /// mode and "timer is ticking" in every other mode.
    /// </summary>
    public class CSchedulerAgent : ISchedulerAgent
    {
        private const string SCHEDULER_AGENT_NAME = "SchedulerAgent";
        /// <summary>
        /// Database functions that turn the catalog's binary content into text;
        /// GetCultureBusinessConfiguration picks the Oracle or SQL Server name from the
        /// connection's provider type.
        /// </summary>
        private const string BLOB_TO_CLOB_ORACLE = "FNBA_DB_BLOBTOCLOB";
        private const string CLOB_TO_BLOB_ORACLE = "FNBA_DB_CLOBTOBLOB";
        private const string BLOB_TO_CLOB_SQL_SERVER = "dbo.fnBA_DB_BlobToClob";
        private const string CLOB_TO_BLOB_SQL_SERVER = "dbo.fnBA_DB_ClobToBlob";
        /// <summary>
        /// Read once, when the type is first used, with a default of true; when false, stop() halts
        /// only the timer and reports success at once.
        /// </summary>
        private static bool DO_GRACEFUL_CLOSE { get; } =
            Prirenor.Settings.CAppSettingsExtensions.GetBoolean(Prirenor.Settings.CSettingsFactory.Settings, "GracefulCloseScheduler", true);

        /// <summary>
        /// The setting is in seconds and is stored in milliseconds, but the constructor overwrites
        /// it with the configuration service's TimerInterval, e.g. 30 becomes 30000.
        /// </summary>
        public long Interval { get; private set; } =
            Prirenor.Settings.CAppSettingsExtensions.GetValue<long>(Prirenor.Settings.CSettingsFactory.Settings, "PrirenorSchedulerInterval", 0L) * 1000L;
        private System.Timers.Timer timer;
        private readonly System.Collections.Generic.List<PrireNor.Scheduler.ISchedulableJobRunner> _tasks;
        private readonly InstantiationMode _instanceMode;
        private readonly global::PrireNor.Scheduler.ISchedulerConfigurationService _configuration;
        /// <summary>
        /// Attached by EnableTimer or EnableSingleEvent and cleared by DisableSingleEvent; while it
        /// is null, a tick still syncs the cache and the culture but runs no tasks.
        /// </summary>
        private ISchedulerRunner _runner;
        private PrireNor.Scheduler.Statistics.ISchedulerStatistics statistics;

        // Added to resolve the culture where prirenor application will be executed
        private System.Globalization.CultureInfo defaultCulture = new System.Globalization.CultureInfo("en-US", false);

        /// <summary>
        /// Set at the start of each timer tick, before the tasks run; RunSingleEvent does not touch
        /// it, so status reports the last timer tick.
        /// </summary>
        private System.DateTime SchedulerLastRanAt { get; set; }

        /// <summary>
        /// IsSchedulerAgentRunning, IsSchedulerAgentStopped, GetStatus and CurrentState all read
        /// this property, so they share its per-mode rule.
        /// </summary>
        public bool Enabled
        {
            get
            {
                // RestService mode counts as enabled once a runner is attached, even while the timer
                // is stopped by EnableSingleEvent.
                switch (_instanceMode)
                {
                    case InstantiationMode.RestService:
                        return _runner != null;
                    case InstantiationMode.WindowsService:
                    case InstantiationMode.WebAppService:
                        return this.timer != null && this.timer.Enabled;
                    default:
                        return this.timer != null && this.timer.Enabled;
                }
            }
        }

        /// <summary>
        /// The task list is built here and kept for the agent's whole life, and the timer is
        /// created but not started.
        /// </summary>
        internal CSchedulerAgent(ISchedulerConfigurationService configuration,
            InstantiationMode instantiationMode)
        {
            _configuration = configuration;
            statistics = new PrireNor.Scheduler.Statistics.SchedulerStatistics();
            this._instanceMode = instantiationMode;
            var tasksFactory = new global::PrireNor.Scheduler.SchedulableTaskFactory(configuration);
            _tasks = tasksFactory.GetAllTasks();

            // Calculate interval based on the configuration service
            this.Interval = configuration.CurrentConfiguration.TimerInterval * 1000;

            // System.Timers.Timer rejects an interval of zero or less, so TimerInterval must be
            // positive at this point; AutoReset makes the ticks repeat until the timer is
            // disabled.
            this.timer = new System.Timers.Timer(Interval);
            this.timer.Elapsed += onTimedEvent;
            this.timer.AutoReset = true;
        }

        /// <summary>
        /// Attaches the runner first, so a tick that fires once the timer is enabled already sees
        /// it; when the timer has to be rebuilt, a configured interval of zero or less keeps the
        /// previous Interval.
        /// </summary>
        internal void EnableTimer(ISchedulerRunner newTasksRunner)
        {
            _runner = newTasksRunner;
            if (timer == null)
            {
                if (_configuration.CurrentConfiguration.TimerInterval > 0)
                {
                    this.Interval = _configuration.CurrentConfiguration.TimerInterval * 1000;
                }
                this.timer = new System.Timers.Timer(Interval);
                this.timer.Elapsed += onTimedEvent;
                this.timer.AutoReset = true;
            }
            this.timer.Enabled = true;
        }

        /// <summary>
        /// Stops the ticks but leaves the runner attached, so in RestService mode Enabled still
        /// reports true.
        /// </summary>
        internal void DisableTimer()
        {
            timer.Enabled = false;
        }

        internal void EnableActorModel()
        {

        }

        internal void DisableActorModel()
        {

        }

        /// <summary>
        /// The timer is stopped, so tasks run only when a caller invokes RunSingleEvent.
        /// </summary>
        internal void EnableSingleEvent(ISchedulerRunner newTasksRunner)
        {
            _runner = newTasksRunner;
            if (timer != null)
            {
                timer.Stop();
            }
        }

        /// <summary>
        /// With no runner, later runs only sync the cache and the culture.
        /// </summary>
        internal void DisableSingleEvent()
        {
            _runner = null;
        }

        /// <summary>
        /// Runs synchronously on the caller's thread, sets that thread's culture, and does not
        /// update SchedulerLastRanAt.
        /// </summary>
        internal void RunSingleEvent()
        {
            RunEvent();
        }

        public SchedulerAgentStatus GetStatus(DateTime fromDate, DateTime toDate)
        {
            SchedulerAgentStatus agentStatus = new SchedulerAgentStatus()
            {
                Name = SCHEDULER_AGENT_NAME,
                LastRanAt = SchedulerLastRanAt,
                Enabled = Enabled
            };

            // Detail mirrors Enabled, so in RestService mode it reports Running whenever a runner is
            // set, whatever the timer state.
            if (IsSchedulerAgentRunning())
                agentStatus.Detail = SchedulerAgentStatusDetail.RUNNING;
            else
                agentStatus.Detail = SchedulerAgentStatusDetail.STOPPED;

            // The three figures are computed by the statistics object over the fromDate to toDate
            // range given by the caller.
            agentStatus.AsyncTasksCreatedByMinute = statistics.AsyncTasksCreatedByMinute(fromDate, toDate);
            agentStatus.AsyncTasksProcessedByMinute = statistics.AsyncTasksProcessedByMinute(fromDate, toDate);
            agentStatus.AverageTimeInProcessingQueue = statistics.AverageTimeInProcessingQueue(fromDate, toDate);

            return agentStatus;
        }

        public bool IsSchedulerAgentStopped()
        {
            return !Enabled;
        }

        public bool IsSchedulerAgentRunning()
        {
            return Enabled;
        }

        #region Private Class Methods

        /// <summary>
        /// The runner is built before the timer starts, and the async worker starts last.
        /// </summary>
        private void start() 
        {
            ScheduledServicesBuilder.BuildRunner(this, _configuration);
            timer.Start();

            // Start asynch worker
            CAsynchWorkItemRunnerImproved.Start();
        }

        /// <summary>
        /// Returning false tells the caller that work is still pending, so it can call again until
        /// the queue drains.
        /// </summary>
        private bool stop()
        {            
            timer.Stop();
            if (! DO_GRACEFUL_CLOSE)
            {
                return true;
            }
            // Stop asynch worker
            CAsynchWorkItemRunnerImproved.Stop();            
            return CAsyncImmediateProcessingQueue.Count == 0 && CAsynchWIRunnerThreadCounter.AreAllThreadsFree();
        }

        private void onTimedEvent(object source, ElapsedEventArgs e)
        {
            // The last run time is taken before RunEvent, so it records when the tick began.
            CHelperTrace.setBegin("onTimedEvent", 0);            
            SchedulerLastRanAt = DateTime.Now;            
            // We have to wait the end of the execution of the tasks to allow new iteration on the timer to run
            RunEvent();            
        }

        

        /// <summary>
        /// Returns an empty string when there is no row or no globalCulture key, and null when the
        /// query or the parse throws; RunEvent treats both results as "keep the current culture".
        /// </summary>
        private string GetCultureBusinessConfiguration()
        {
            try
            {
                using (IDataProvider connection = PrireNor.Defs.UtilServer.CreateDataProvider())
                {
                    string culture = "";
                    int variablesType = 254; // production variables
                    string fnToUse = connection.DatabaseConfiguration.ProviderType.Equals(EProviderType.Oracle) ? BLOB_TO_CLOB_ORACLE : BLOB_TO_CLOB_SQL_SERVER;
                    // Only the function name is placed into the SQL text, and it is one of the two
                    // constants; the object type is bound as the @objType parameter.
                    string query = $"SELECT {fnToUse}(objContentResolved) FROM BABIZAGICATALOG WHERE objType = @objType";
                    
                    // Adding parameters
                    connection.AddParameter("@objType", EDataType.Int, 4, variablesType);
                    object resultQuery = connection.RunQueryScalar(query);

                    // Each value contains a a JSON
                    if (resultQuery != null)
                    {
                        // The scalar holds the catalog's content as JSON text.
                        var objJSON = new JSON.JSONObject(resultQuery.ToString());

                        // Get catalog
                        if (objJSON.has("globalCulture"))
                        {
                            culture = objJSON.getString("globalCulture").ToString();
                        }
                    }
                    return culture;
                }
            }
            catch (Exception e)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<ILoggerFacade>.Service
                    .RegisterEventLogAndTrace(e);

                return null;
            }
        }

        /// <summary>
        /// Run the tasks that should be executed
        /// </summary>
        private void RunEvent()
        {
            // Check Cache synchronization
            CCacheManager.CheckCacheSynchronization();

            string ConfigCulture = GetCultureBusinessConfiguration();
            // Null or empty keeps the previous culture, and an unknown name is logged and also
            // keeps it.
            if (!string.IsNullOrEmpty(ConfigCulture))
            {
                try
                {
                    defaultCulture = new CultureInfo(ConfigCulture);
                }
                catch (CultureNotFoundException e)
                {
                    ServiceLocator.GlobalLazyComponentForLegacyCode<ILoggerFacade>.Service
                        .RegisterEventLogAndTrace(e);
                }
            }

            try
            {
                // The culture goes on whichever thread runs this call, a pool thread for a timer
                // tick or the caller's thread for RunSingleEvent, so the tasks format values with
                // it.
                Thread.CurrentThread.CurrentCulture = this.defaultCulture;
                Thread.CurrentThread.CurrentUICulture = this.defaultCulture;
                if (_runner != null)
                {
                    _runner.RunTasks(GetTasks());
                }
            }
            catch (Exception e)
            {
                // Failures from the tasks are logged here and not rethrown, so the forced
                // collection below still runs.
                ServiceLocator.GlobalLazyComponentForLegacyCode<ILoggerFacade>.Service
                    .RegisterEventLogAndTrace(e);
            }

            // When the configuration asks for it, each run ends with a full collection, and
            // WaitForPendingFinalizers blocks until the finalizers have run.
            if (_configuration.CurrentConfiguration.ForceGarbageCollection)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        private System.Collections.Generic.List<PrireNor.Scheduler.ISchedulableJobRunner> GetTasks()
        {
            // Returns the same list instance on every call.
            return _tasks;
        } 
        #endregion

        #region Interface Implementation

        ESchedulerState ISchedulerAgent.CurrentState => Enabled ? ESchedulerState.Running : ESchedulerState.Stopped;

        /// <summary>
        /// Always returns true; a failure inside start() comes out as an exception before either
        /// log entry is written.
        /// </summary>
        bool ISchedulerAgent.Start()
        {
            start();
            CHelperTrace.LogSchedulerInfo($"Prirenor Scheduler Agent successfully started - Interval={Interval} milliseconds");
            CSchedulerService.WriteEntryService(PrireNor.Defs.UtilServer.GetSchedulerServiceName(), $"Scheduler Agent successfully started - Interval={Interval} milliseconds", System.Diagnostics.EventLogEntryType.Information);
            return true;
        }

        bool ISchedulerAgent.Stop()
        {
            return stop();
        }

        /// <summary>
        /// Pause and Resume flip only the timer; the runner and the async worker are left as they
        /// are.
        /// </summary>
        bool ISchedulerAgent.Pause()
        {
            timer.Enabled = false;
            return true;
        }

        bool ISchedulerAgent.Resume()
        {
            timer.Enabled = true;
            return true;
        }

        /// <summary>
        /// Nothing to do: the constructor already builds the timer and the task list.
        /// </summary>
        void ISchedulerAgent.Initialize()
        {
        }

        /// <summary>
        /// Not supported; callers get NotImplementedException (as the v1 agent).
        /// </summary>
        void ISchedulerAgent.UpdateSettings(object newValue)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}

using Prirenor.DA;
using Prirenor.Injection;
using PrireNor.BL;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;
using PrireNor.EntityManager.Util;
using PrireNor.Scheduler;
using System;
using System.Diagnostics;
using System.Timers;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.AsynchExecution.Agents
{
    /// <summary>
    /// Provides functionality for the maintenance windows agent.
    /// </summary>
    public class SchedulerRestartAgent
    {
        #region Fields

        private const bool FORCE_SEARCH_VALUE_IN_DB = true;
        /// <summary>
        /// The {0} placeholder receives the run time formatted as MM/dd/yyyy HH:mm:ss.
        /// </summary>
        private const string RESTART_AGENT_STOP_MESSAGE = "Prirenor Scheduler Service: Restart agent is stopping Scheduler agent at time: {0}";
        private const string RESTART_AGENT_RESTART_MESSAGE = "Prirenor Scheduler Service: Restart agent is restarting Scheduler agent at time: {0}";
        private const string SCHEDULER_AGENT_NAME = "SchedulerRestartAgent";

        /// <summary>
        /// Static, so it is shared by all agent instances together with the static processing flag.
        /// </summary>
        private static readonly object _maintenanceWindowLock = new object();

        /// <summary>
        /// Defines the database connection for scheduler.
        /// </summary>
        private Prirenor.DA.CConfiguration SCH_CONNECTION;

        private readonly Timer timer;
        private readonly CSchedulerService schService;
        private ISchedulerAgent schedulerAgent;
        private ISchedulerConfigurationService _configuration;
        private DateTime lastAgentRan;

        /// <summary>
        /// Defines the restart agent is processing flag.
        /// </summary>
        static bool processing = false;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the timer event should occur repeatedly (true)
        /// or only once (false).
        /// </summary>
        public bool AutoReset { get; set; } = true;

        #endregion Properties

        /// <summary>
        /// Initializes a new instance of the <see cref="SchedulerRestartAgent" /> class.
        /// </summary>
        /// <param name="schService">The main scheduler service object.</param>
        public SchedulerRestartAgent(CSchedulerService schService)
        {
            this.schService = schService;
            timer = new Timer();
        }

        /// <summary>
        /// Gets the agent interval.
        /// </summary>
        private double Interval
        {
            get;
            set;
        }

        /// <summary>
        /// Gets if the agent is enabled.
        /// </summary>
        private bool Enabled
        {
            get
            {
                return timer.Enabled;
            }
        }

        /// <summary>
        /// Starts the maintenance windows agent: reads the configuration, hooks the timer and the
        /// cache refresh event and starts ticking.
        /// </summary>
        public void Start()
        {
            SCH_CONNECTION = new Prirenor.DA.CConfiguration();
            _configuration = SchedulerConfigurationBuilder.Build(ESchedulerConfigurationType.FromConfigFile);
            CRemoteCache.ApplicationRefreshEvent += DeleteComponentLibraryFlag;
            timer.Elapsed += onTimedEvent;
            Interval = GetDefaultConfigurationInterval();
            timer.AutoReset = AutoReset;
            timer.Interval = Interval;
            timer.Start();
        }

        /// <summary>
        /// Stop the scheduler execution
        /// </summary>
        public bool Stop()
        {
            timer.Stop();
            return true;
        }

        /// <summary>
        /// Gets the status of this agent
        /// </summary>
        /// <returns>Returns the agent status</returns>
        public SchedulerAgentStatus GetStatus()
        {
            // Built from the timer state only; the detail value does not reflect scheduler task
            // results.
            SchedulerAgentStatus ret = new SchedulerAgentStatus { Name = SCHEDULER_AGENT_NAME, LastRanAt = lastAgentRan, Enabled = this.Enabled };

            if (this.Enabled)
            {
                ret.Detail = SchedulerAgentStatusDetail.RUNNING;
            }
            else
            {
                ret.Detail = SchedulerAgentStatusDetail.STOPPED;
            }

            return ret;
        }

        /// <summary>
        /// Execute the job when the interval has passed.
        /// </summary>
        /// <param name="source">The request from where the timer was triggered.</param>
        /// <param name="e">The arguments passed.</param>
        private void onTimedEvent(object source, ElapsedEventArgs e)
        {
            // The lock combined with the processing flag makes overlapping timer ticks return at
            // once instead of queueing behind the running one.
            lock (_maintenanceWindowLock)
            {
                if (processing)
                {
                    return;
                }

                try
                {
                    processing = true;

                    // Debug statement
                    CHelperTrace.setBegin("SchedulerRestartAgent_onTimedEvent");

                    // Define the last time the agent ran.
                    lastAgentRan = DateTime.Now;

                    // Read once per tick, so the stop branch and the restart branch see the same
                    // value.
                    bool forceRestart = GetForceRestartFlag();

                    // Acts only when an agent has been set and the timer is running. Any agent
                    // state other than Running or Stopped is ignored.
                    if (schedulerAgent != null && schedulerAgent.CurrentState == ESchedulerState.Running && Enabled)
                    {
                        if (PrirenorInfoUtil.MaintenanceWindowStarting(true) || forceRestart)
                        {
                            // Log the stop message
                            WriteLogs(string.Format(RESTART_AGENT_STOP_MESSAGE, lastAgentRan.ToString("MM/dd/yyyy HH:mm:ss")));

                            // Stopping the scheduler execution task
                            schService.OnAgentStop();
                        }
                    }
                    else if (schedulerAgent != null && schedulerAgent.CurrentState == ESchedulerState.Stopped && Enabled)
                    {
                        // Restart happens when the maintenance window ends, or immediately when
                        // the flag is set.
                        if (PrirenorInfoUtil.MaintenanceWindowFinish(true) || forceRestart)
                        {
                            // Stop force restart
                            CCacheManager.GlobalCache.Remove("FORCE_SCHEDULER_RESTART_FLAG", "FORCE_SCHEDULER_RESTART_FLAG");

                            // Reset scheduler version to force the scheduler to regenerate the cache.
                            PrirenorInfoUtil.ResetSchedulerVersionKey();

                            // Log the restart message
                            WriteLogs(string.Format(RESTART_AGENT_RESTART_MESSAGE, lastAgentRan.ToString("MM/dd/yyyy HH:mm:ss")));

                            // Starting the scheduler execution
                            schService.OnAgentRestart();

                            // Stop the restart agent
                            Stop();
                        }
                    }
                }
                finally
                {
                    // Reset in finally so that an exception on one tick does not block every later
                    // tick.
                    processing = false;
                }
            }
        }

        private bool GetForceRestartFlag()
        {
            object data = CCacheManager.GlobalCache.GetData("FORCE_SCHEDULER_RESTART_FLAG", "FORCE_SCHEDULER_RESTART_FLAG");
            var forceRestart = false;
            if (data != null)
            {
                // A stored value that cannot be converted to a boolean throws here.
                forceRestart = Convert.ToBoolean(data);
            }

            return forceRestart;
        }


        /// <summary>
        /// Method that store log messages in the scheduler log file.
        /// </summary>
        /// <param name="logMessage">The log message to write.</param>
        private void WriteLogs(string logMessage)
        {           
            // Store the message in the scheduler log
            CHelperTrace.LogSchedulerInfo(logMessage);
            // Also writes to the Windows event log under the configured service name.
            CSchedulerService.WriteEntryService(UtilServer.GetSchedulerServiceName(), logMessage, EventLogEntryType.Information);            
        }

        /// <summary>
        /// Gets the value of default configuration interval.
        /// </summary>
        /// <returns>Returns the value of default configuration interval.</returns>
        private int GetDefaultConfigurationInterval()
        {
            if (ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessEnvironmentService>.Service.GetCurrentEnvironment().EnvType == EnvironmentType.DEVELOPMENT)
            {
                // Development environments poll every second regardless of configuration.
                return 1000;
            }

            // TimerInterval is in seconds, so a setting of 30 gives 30000 ms.
            return _configuration.CurrentConfiguration.TimerInterval * 1000;
        }

        /// <summary>
        /// Method use for tess purposes.
        /// </summary>
        /// <param name="agent">The scheduler agent.</param>
        internal void SetAgent(ISchedulerAgent agent)
        {
            this.schedulerAgent = agent;
        }

        /// <summary>
        /// Deletes the component library flag.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="prefix">The prefix.</param>
        /// <param name="key">The key.</param>
        private void DeleteComponentLibraryFlag(string command, string prefix, string key)
        {
            // "*" acts as a wildcard for both the prefix and the key.
            if (prefix == "*" || prefix == "FLAG_FILE")
            {
                if (key == "*" || key == "COMPONENT_LIBRARY_FLAG")
                {
                    // Force to generate a new file in the work queue       
                    CBLWFES.DeleteComponentLibraryFlag();
                }
            }
        }
    }
}

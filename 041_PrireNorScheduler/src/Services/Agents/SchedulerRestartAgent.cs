/*
 * Runs a timer-driven agent and reports its state. The constructor keeps the launching service and
 * creates the timer. Start loads the file-based configuration, converts its interval from seconds
 * to milliseconds and starts the timer, which raises onTimedEvent on each tick. Stop halts the
 * timer, and GetStatus derives running or sleeping from whether the timer is enabled. SetAgent
 * stores an ISchedulerAgent in schedulerAgent.
 */
using System;
using System.Diagnostics;
using System.Timers;
using PrireNor.Defs;
using PrireNor.Commons;

namespace PrireNor.Scheduler.Services.Agents
{
    public partial class SchedulerRestartAgent
    {
        #region Private variables
        private const bool FORCE_SEARCH_VALUE_IN_DB = true;        
        private const string RESTART_AGENT_RESTART_MESSAGE = "Prirenor Scheduler Restart Agent - Restarting Scheduler Agent At: {0}";
        private const string RESTART_AGENT_STOP_MESSAGE = "Prirenor Scheduler Restart Agent - Stopping Scheduler Agent At: {0}";
        private const string SCHEDULER_AGENT_NAME = "SchedulerRestartAgent";

        readonly Timer timer;
        private readonly CSchedulerService schService;
        private ISchedulerAgent schedulerAgent;
        private Prirenor.DA.CConfiguration SCH_CONNECTION;
        private ISchedulerConfigurationService _configuration;
        private DateTime lastAgentRan;
        #endregion

        #region Constructors
        /// <summary>
        /// Instantiates a new instance of the lightweight scheduler agent.
        /// </summary>
        /// <param name="schService">The scheduler service that launches the agent.</param>
        public SchedulerRestartAgent(CSchedulerService schService)
        {
            this.schService = schService;
            timer = new Timer();
        }

        #endregion 

        #region Private Properties

        private double Interval { get; set; }
        public bool AutoReset { get; set; } = true;
        private bool Enabled
        {
            // This is true only between Start and Stop. It is false before Start has run.
            get { return timer.Enabled; }
        }
        #endregion

        /// <summary>
        /// Initializes the lightweight scheduler agent.
        /// </summary>
        public void Start()
        {
            SCH_CONNECTION = new Prirenor.DA.CConfiguration();            
            _configuration = SchedulerConfigurationBuilder.Build(ESchedulerConfigurationType.File);
            // The handler is attached in Start rather than in the constructor, so no tick can fire
            // before the configuration is loaded.
            timer.Elapsed += onTimedEvent;                                   
            // TimerInterval is read as seconds and converted to the milliseconds that
            // System.Timers.Timer expects, so 30 becomes 30000.
            Interval = (_configuration.CurrentConfiguration.TimerInterval * 1000);
            AutoReset = true;
            // System.Timers.Timer throws ArgumentException for an interval of zero or less, so a
            // configured TimerInterval of 0 makes Start fail here.
            timer.Interval = Interval;
            timer.Start();                        
        }

        public bool Stop()
        {
            // Once the timer stops, Enabled turns false and GetStatus reports sleeping. The method
            // returns true in every case.
            timer.Stop();
            return true;
        }

        public SchedulerAgentStatus GetStatus()
        {
            var agentStatus = new SchedulerAgentStatus { Name = SCHEDULER_AGENT_NAME, LastRanAt = lastAgentRan, Enabled = Enabled };

            if (Enabled)
            {
                agentStatus.Detail = SchedulerAgentStatusDetail.running;
            }
            else
            {
                agentStatus.Detail = SchedulerAgentStatusDetail.sleeping;
            }
            return agentStatus;
        }


        #region Private Methods

        /// <summary>
        /// Writes log messages into the windows event log or the trace file.
        /// </summary>
        /// <param name="logMessage"></param>
        private void WriteLogs(string logMessage)
        {
            // Write log
            CHelperTrace.LogSchedulerInfo(logMessage);
            // Each message goes to the trace log and also to the event log under the scheduler
            // service's name.
            CSchedulerService.WriteEntryService(UtilServer.GetSchedulerServiceName(), logMessage, EventLogEntryType.Information);
        }
        #endregion

        /// <summary>
        /// Sets the scheduler agent that will be run.
        /// </summary>
        /// <param name="agent">The scheduler agent to be set.</param>
        internal void SetAgent(ISchedulerAgent agent)
        {
            schedulerAgent = agent;
        }
    }
}

/*
 * Runs a fixed set of scheduled job runners, either on each tick of a repeating
 * System.Timers.Timer or once on demand, by handing them to whatever ISchedulerRunner was attached
 * through EnableTimer or EnableSingleEvent. All runners are built in the private constructor from
 * the shared configuration. The public constructors add the async execution runner, and one of
 * them also builds the timer. On each tick, onTimedEvent records the time and calls RunEvent,
 * which fixes the thread culture, builds a fresh task list and passes it to the runner, logging
 * rather than rethrowing failures. Whether the agent counts as enabled depends on the
 * instantiation mode, and GetStatus combines that with the statistics collected in
 * SchedulerStatistics.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Timers;
using PrireNor.Defs;
using PrireNor.Cache;
using PrireNor.Scheduler.Email;
using PrireNor.Scheduler.AsynchExecutionJobs;
using PrireNor.Scheduler.Arguments;
using PrireNor.Scheduler.Replication;
using PrireNor.Scheduler.Statistics;
using Prirenor.Metadata.Scheduler;
using Prirenor.Injection;
using PrireNor.Scheduler.JobsMetadataExecution;
using System.Threading;
using System.Diagnostics;
using Prirenor.Diagnostics.Collector;

namespace PrireNor.Scheduler.Services
{
    public class CSchedulerAgent : ISchedulerAgent
    {
        private const string SCHEDULER_AGENT_NAME = "SchedulerAgent";
        private System.Timers.Timer timer;
        /// <summary>
        /// Milliseconds between ticks; the default 3,600,000 is one hour, and configuration
        /// replaces it with TimerInterval seconds times 1000, so a TimerInterval of 60 gives 60000.
        /// </summary>
        public long Interval { get; private set; } = 3600000; //Default 1h

        //Services
        private readonly CJobRunner jobRunner;
        private readonly CAsynchWorkItemRunner asynchWorkitemRunner;
        private readonly CAsynchExecuteJobsRunner asynchWFERunner;
        private readonly CRepRunner repRunner;
        private readonly ScheduleRunner schedRunner;
        private readonly CAsynchEcmRunner asynchEcmRunner;
        private readonly EmailAccountBrowser emailAccountBrowser;
        private readonly EmailProcessor emailProcessor;
        /// <summary>
        /// Adapters that let the Data and Process job instances from the job facade sit in the same
        /// task list as the other runners.
        /// </summary>
        private readonly ISchedulableJobRunner _dataTriggerRunner = new SchedulableRunnerAdapter(ServiceLocator.GlobalLazyComponentForLegacyCode<IJobFacade>().Service.GetJobInstance(JobType.Data));
        private readonly ISchedulableJobRunner _processTriggerRunner = new SchedulableRunnerAdapter(ServiceLocator.GlobalLazyComponentForLegacyCode<IJobFacade>().Service.GetJobInstance(JobType.Process));

        private readonly ISchedulableJobRunner _ldapSynchRunner;
        private readonly CSchedulerService m_oService;
        private readonly InstantiationMode _instanceMode;
        private readonly ISchedulerConfigurationService _configuration;
        private PrireNor.Scheduler.Statistics.ISchedulerStatistics statistics;

        private ISchedulerRunner _runner;

        /// <summary>
        /// Set only by timer ticks in onTimedEvent, not by RunSingleEvent, so it stays
        /// DateTime.MinValue until the first tick.
        /// </summary>
        private DateTime SchedulerLastRanAt { get; set; }

        /// <summary>
        /// Reported through GetStatus, IsSchedulerAgentRunning/Stopped and CurrentState.
        /// </summary>
        public bool Enabled
        {
            get
            {
                switch (_instanceMode)
                {
                    case InstantiationMode.RestService:
                        // No timer drives runs in this mode, so the agent counts as enabled while
                        // a runner is attached by EnableSingleEvent and until DisableSingleEvent
                        // clears it.
                        return (_runner != null);
                    case InstantiationMode.WindowsService:
                    case InstantiationMode.AppService:
                    default:
                        // Any mode other than RestService lands here; it is false when no timer
                        // has been created yet.
                        return timer != null && timer.Enabled;
                }
            }
        }

        /// <summary>
        /// Create new agent for the service
        /// </summary>
        internal CSchedulerAgent(CSchedulerService oService, IAsynchExecutionJobFactory asynchExecutionJobFactory, ISchedulerConfigurationService configuration, InstantiationMode instantiationMode) : this(configuration, instantiationMode)
        {
            // The field is readonly and the private constructor leaves it unset, so each public
            // constructor must assign it.
            asynchWFERunner = new CAsynchExecuteJobsRunner(asynchExecutionJobFactory, configuration);
            // TimerInterval is read as seconds; unlike EnableTimer, this constructor takes the
            // value without a check for zero or less.
            Interval = configuration.CurrentConfiguration.TimerInterval * 1000;
            timer = new System.Timers.Timer(Interval);
            timer.Elapsed += new ElapsedEventHandler(onTimedEvent);
            // AutoReset makes the timer fire every Interval, not once.
            timer.AutoReset = true;
            m_oService = oService;
        }

        /// <summary>
        /// This form leaves timer and m_oService null; the timer is created later by EnableTimer.
        /// </summary>
        internal CSchedulerAgent(IAsynchExecutionJobFactory asynchExecutionJobFactory, ISchedulerConfigurationService configuration, InstantiationMode instantiationMode) : this(configuration, instantiationMode)
        {
            asynchWFERunner = new CAsynchExecuteJobsRunner(asynchExecutionJobFactory, configuration);
        }

        /// <summary>
        /// Shared setup for both public constructors: every runner gets the same configuration
        /// service, and the instantiation mode decides how Enabled is computed.
        /// </summary>
        private CSchedulerAgent(ISchedulerConfigurationService configuration, InstantiationMode instantiationMode)
        {
            _configuration = configuration;
            jobRunner = new CJobRunner(configuration);
            asynchWorkitemRunner = new CAsynchWorkItemRunner(configuration);
            repRunner = new CRepRunner(configuration);
            schedRunner = new ScheduleRunner(configuration);
            asynchEcmRunner = new CAsynchEcmRunner(configuration);
            emailAccountBrowser = new EmailAccountBrowser(configuration);
            emailProcessor = new EmailProcessor(configuration);
            _dataTriggerRunner = new SchedulableRunnerAdapter(ServiceLocator.GlobalLazyComponentForLegacyCode<IJobFacade>().Service.GetJobInstance(JobType.Data));
            _processTriggerRunner = new SchedulableRunnerAdapter(ServiceLocator.GlobalLazyComponentForLegacyCode<IJobFacade>().Service.GetJobInstance(JobType.Process));
            _ldapSynchRunner = new LDAPSynchRunner(configuration);
            statistics = new SchedulerStatistics();
            _instanceMode = instantiationMode;
        }

        #region Methods to Start and Stop the scheduler

        /// <summary>
        /// Attaches the runner that receives the task list on each tick and creates the timer on
        /// the first call only. A later call reuses the existing timer and its interval. A
        /// TimerInterval of zero or less keeps the current Interval, which is one hour unless a
        /// constructor already set it.
        /// </summary>
        internal void EnableTimer(ISchedulerRunner newTasksRunner)
        {
            _runner = newTasksRunner;
            if (timer == null)
            {
                if (_configuration.CurrentConfiguration.TimerInterval > 0)
                {
                    Interval = _configuration.CurrentConfiguration.TimerInterval * 1000;
                }
                timer = new System.Timers.Timer(Interval);
                timer.Elapsed += new ElapsedEventHandler(onTimedEvent);
                timer.AutoReset = true;
            }
            timer.Enabled = true;
        }

        internal void DisableTimer()
        {
            // Only stops the ticks; the attached runner stays, so RunSingleEvent can still run
            // tasks.
            timer.Enabled = false;
        }
        internal void EnableActorModel()
        {
        }
        internal void DisableActorModel()
        {
        }
        #endregion
        #region Methods to Start and Stop the scheduler when execution is triggered as API call

        /// <summary>
        /// Used when runs are triggered by an API call: attaches the runner and stops any timer, so
        /// timed ticks do not run next to on-demand runs.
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
        /// With no runner, RunEvent still checks cache synchronization and may force a collection,
        /// but it runs no tasks; in RestService mode Enabled becomes false.
        /// </summary>
        internal void DisableSingleEvent()
        {
            _runner = null;
        }

        /// <summary>
        /// Runs on the caller's thread and does not update SchedulerLastRanAt.
        /// </summary>
        internal void RunSingleEvent()
        {
            RunEvent();
        }
        #endregion

        #region Public Methods
        public SchedulerAgentStatus GetStatus(DateTime stadisticsStartDate, DateTime stadisticsEndDate)
        {
            var status = new SchedulerAgentStatus()
            {
                Name = SCHEDULER_AGENT_NAME,
                LastRanAt = SchedulerLastRanAt,
                Enabled = this.Enabled
            };
            if (IsSchedulerAgentRunning())
            {
                status.Detail = SchedulerAgentStatusDetail.Running;
            }
            else
            {
                status.Detail = SchedulerAgentStatusDetail.Stopped;
            }

            // Each statistic covers only the window between the two given dates.
            status.AsyncTasksCreatedByMinute = statistics.AsyncTasksCreatedByMinute(stadisticsStartDate, stadisticsEndDate);
            status.AsyncTasksProcessedByMinute = statistics.AsyncTasksProcessedByMinute(stadisticsStartDate, stadisticsEndDate);
            status.AverageTimeInProcessingQueue = statistics.AverageTimeInProcessingQueue(stadisticsStartDate, stadisticsEndDate);
            return status;
        }

        public bool IsSchedulerAgentStopped()
        {
            return !Enabled;
        }

        public bool IsSchedulerAgentRunning()
        {
            return Enabled;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Asks ScheduledServicesBuilder to build the runner for this agent before starting the
        /// timer.
        /// </summary>
        private void start()
        {
            ScheduledServicesBuilder.BuildRunner(this, _configuration);
            timer.Start();
        }

        private void stop()
        {
            timer.Stop();
        }

        /// <summary>
        /// System.Timers.Timer raises this on a thread-pool thread, and with AutoReset the next
        /// tick does not wait for this one to finish.
        /// </summary>
        private void onTimedEvent(object source, ElapsedEventArgs e)
        {
            CHelperTrace.setBegin("onTimedEvent", 0);
            SchedulerLastRanAt = DateTime.Now;
            RunEvent();
        }

        private void RunEvent()
        {
            // Runs before and outside the try block, so it happens even without a runner, and a
            // failure here is not logged by the catch below.
            CCacheManager.CheckCacheSynchronization();

            try
            {
                // Thread-pool threads carry no fixed culture; pinning en-US gives every run the
                // same formatting and parsing, and MultipleThreadSchedulerRunner copies these
                // values onto its worker tasks.
                Thread.CurrentThread.CurrentCulture = defaultCulture;
                Thread.CurrentThread.CurrentUICulture = defaultCulture;
                if (_runner != null)
                {
                    _runner.RunTasks(GetTasks());
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so one bad run does not stop later ticks.
                ServiceLocator.GlobalLazyComponentForLegacyCode<ILoggerFacade>().Service.RegisterEventLogAndTrace(ex);
            }

            // Only when configured, after every run, including runs that failed.
            if (_configuration.CurrentConfiguration.ForceGarbageCollection)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Builds a new list on every call, so the two threaded runners below are new objects each
        /// time, while the eleven fixed runners are the same instances on every tick. For example,
        /// a custom MaxThreads of 4 and an internal MaxThreads of 0 give twelve entries.
        /// </summary>
        private List<ISchedulableJobRunner> GetTasks()
        {
            // The order here is the order in which a runner receives the tasks.
            var result = new List<ISchedulableJobRunner>(new ISchedulableJobRunner[] { _ldapSynchRunner, repRunner, asynchWorkitemRunner, asynchWFERunner, schedRunner, asynchEcmRunner, emailProcessor, emailAccountBrowser, _dataTriggerRunner, _processTriggerRunner, jobRunner });

            int customJobsThreads = _configuration.CurrentConfiguration.CustomJobConfiguration.MaxThreads;
            int internalJobsThreads = _configuration.CurrentConfiguration.InternalJobConfiguration.MaxThreads;

            if (customJobsThreads > 0)
            {
                result.Add(new CThreadedCustomJobRunner(_configuration));
            }

            if (internalJobsThreads > 0)
            {
                result.Add(new CThreadedJobRunner(_configuration));
            }

            return result;
        }

        /// <summary>
        /// Maps the mode-dependent Enabled flag onto the two scheduler states.
        /// </summary>
        ESchedulerState ISchedulerAgent.CurrentState { get { return Enabled ? ESchedulerState.STARTED : ESchedulerState.STOPPED; } }

        bool ISchedulerAgent.Start()
        {
            start();
            CHelperTrace.LogSchedulerInfo(string.Format("Scheduler Agent successfully started\r\nInterval={0}", Interval));
            // The same start message goes to both the trace and the Windows event log under the
            // scheduler service name.
            CSchedulerService.WriteEntryService(UtilServer.GetSchedulerServiceName(), string.Format("Scheduler Agent successfully started\r\nInterval={0}", Interval), EventLogEntryType.Information);
            return true;
        }

        bool ISchedulerAgent.Stop()
        {
            stop();
            return true;
        }

        /// <summary>
        /// Pause and Resume only toggle the timer; the attached runner and the interval stay as
        /// they are.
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

        void ISchedulerAgent.UpdateSettings(object newValue)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Built with useUserOverride false, so user overrides of the regional settings on the
        /// machine do not change the en-US formats.
        /// </summary>
        private static System.Globalization.CultureInfo defaultCulture = new System.Globalization.CultureInfo("en-US", false);
        #endregion
    }
}

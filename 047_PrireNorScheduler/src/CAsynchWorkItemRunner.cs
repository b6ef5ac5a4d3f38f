/*
 * Runs the scheduler job that processes asynchronous workflow executions. RunCurrentJobs either
 * hands the whole run to CAsynchWorkItemRunnerImproved, when a static setting is on, or takes the
 * older path. The older path checks the time window of the asynch close system job, unless a
 * maintenance setting overrides it. It then loads the scheduler credential and either calls the
 * workflow facade once on the calling thread or queues one thread-pool callback per available
 * thread. Each pool callback increments a shared counter before its facade call and decrements it
 * afterwards. Exceptions are written to the event log and not passed on to the caller.
 */
using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection;
using Prirenor.Settings;
using PrireNor.Web.Interfaces.WorkflowEngine;
using System;
using System.Threading;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// This class is responible for running jobs that execute asynchronous activities
    /// related with available workitems in the user sessions
    /// </summary>
    internal class CAsynchWorkItemRunner : BaseSchedulableJobRunner
    {
        #region Attributes

        /// <summary>
        /// Instance field overwritten on each threaded run with the counter's available-thread
        /// figure, which sets how many callbacks are queued.
        /// </summary>
        private int iAvailableThreads;

        /// <summary> 
        /// local instance of the manger that provide the scheduler logic
        /// </summary>
        private readonly IWorkflowEngineSchedulerFacade _workflowManagerFacade;

        /// <summary>
        /// Re-read from settings on every old-path run; when true, the time-range check no longer
        /// blocks execution.
        /// </summary>
        private bool timerExecutionWithMaintenanceTask;

        #endregion Attributes

        #region Setting

        /// <summary>
        /// The configuration goes to the base class, which supplies the _configuration used by
        /// ExecuteAsMultiThread and IsEnabled.
        /// </summary>
        public CAsynchWorkItemRunner(ISchedulerConfigurationService configuration, IWorkflowEngineSchedulerFacade workflowManagerFacade) : base(configuration)
        {
            _workflowManagerFacade = workflowManagerFacade;
        }

        /// <summary>
        /// Any positive MaxThreads selects threaded mode. Zero or a negative value gives a single
        /// synchronous facade call.
        /// </summary>
        private bool ExecuteAsMultiThread()
        {
            return (_configuration.CurrentConfiguration.AsynchWIConfiguration.MaxThreads > 0);
        }

        /// <summary>
        /// Static and assigned only here, so it is read once when the type initializes. It defaults
        /// to true, and later changes to the setting are not seen.
        /// </summary>
        private static bool SCHEDULER_ASYNC_IMPROVEMEMENT = CSettingsFactory.Settings.GetBoolean("SchedulerAsyncImprovement", true);

        #endregion Setting

        #region TMethods

        public override void RunCurrentJobs()
        {
            try
            {
                // When this is on, the old path is skipped entirely, including its time-range
                // check.
                if (SCHEDULER_ASYNC_IMPROVEMEMENT)
                {
                    PrireNor.Scheduler.CAsynchWorkItemRunnerImproved.RunCurrentJobs();
                    return;
                }
                RuntCurrentJobsOld();
            }
            catch (Exception ex)
            {
                UtilServer.WriteExceptionInEventLog(UtilServer.GetSchedulerServiceName(), ex);
            }
        }

        private void RuntCurrentJobsOld()
        {
            CSystemJobsTimeRangesHelper timeRangesHelper = new CSystemJobsTimeRangesHelper();
            timerExecutionWithMaintenanceTask = CSettingsFactory.GetValue<bool>("TimerExecutionWithMaintenanceTask");
            // IsNotRunningAsynchCloseJob returns true when no WFEAsyncClose system job exists or
            // when its hours fail validation. Either that or the override setting lets the run
            // proceed.
            if (timeRangesHelper.IsNotRunningAsynchCloseJob() || timerExecutionWithMaintenanceTask)
            {
                var credential = GetSchedulerCredentials();

                if (ExecuteAsMultiThread())
                {
                    RunThreadedAsynchWorkitems(credential);
                }
                else
                {
                    // Passes false here, whereas the pool callbacks in RunAsyncJob pass true.
                    _workflowManagerFacade.DoAsynchExecutionsJob(credential, false);
                }
            }
        }

        /// <summary>
        /// An empty or missing REMOTE_USER setting uses LoadAdmonCredential. Otherwise the setting
        /// is split into domain and user name for LoadCredential. Both results go through an "as"
        /// cast, so a returned object of another type yields null.
        /// </summary>
        internal static CCredential GetSchedulerCredentials()
        {
            string user = CSettingsFactory.Settings["REMOTE_USER"];
            var authService = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service;

            CCredential credential;

            if (string.IsNullOrEmpty(user))
            {
                credential = authService.LoadAdmonCredential() as CCredential;
            }
            else
            {
                string domain = authService.ExtractDomain(user);
                string userName = authService.ExtractUsername(user);
                credential = authService.LoadCredential(domain, userName) as CCredential;
            }

            return credential;
        }

        /// <summary>
        /// Updates the counter's MaxThreads from configuration on each run before reading how many
        /// threads are available. Zero queues nothing.
        /// </summary>
        private void RunThreadedAsynchWorkitems(CCredential credential)
        {
            try
            {
                //---Set the threads count and looks if there are availables thread
                CAsynchWIRunnerThreadCounter.MaxThreads = _configuration.CurrentConfiguration.AsynchWIConfiguration.MaxThreads;
                iAvailableThreads = CAsynchWIRunnerThreadCounter.AvailableThreads;
                if (iAvailableThreads > 0)
                {
                    var OBJACTION = new WaitCallback(this.RunAsyncJob);
                    for (int x = 0; x < iAvailableThreads; x++)
                    {
                        _ = ThreadPool.QueueUserWorkItem(OBJACTION, credential);
                        // The sleep follows every queued callback, including the last, so 3
                        // available threads block this thread for about 6 seconds.
                        Thread.Sleep(2000);
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticEvent.DiagnoseException(ex);
                UtilServer.WriteExceptionInEventLog(UtilServer.GetSchedulerServiceName(), ex);
            }
        }

        /// <summary>
        /// The increment comes before the cast and the facade call, and the decrement is in
        /// finally. This keeps the shared count balanced even when either one throws.
        /// </summary>
        private void RunAsyncJob(object objCredential)
        {
            try
            {
                CAsynchWIRunnerThreadCounter.IncrementCount();

                CCredential credential = (CCredential)objCredential;
                _workflowManagerFacade.DoAsynchExecutionsJob(credential, true);
            }
            catch (Exception ex)
            {
                UtilServer.WriteExceptionInEventLog(UtilServer.GetSchedulerServiceName(), ex);
            }
            finally
            {
                CAsynchWIRunnerThreadCounter.DecrementCount();
            }
        }

        #endregion TMethods

        #region Properties

        /// <summary>
        /// Gets a value indicating whether [must have exclusive access].
        /// </summary>
        /// <value>
        /// <c>true</c> if [must have exclusive access]; otherwise, <c>false</c>.
        /// </value>
        public override bool MustHaveExclusiveAccess => false;

        /// <summary>
        /// Determines whether enabled
        /// </summary>
        public override bool IsEnabled => _configuration.CurrentConfiguration.EnableAsynchWIProcessing;

        /// <summary>
        /// Gets a value indicating whether [do monitor].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [do monitor]; otherwise, <c>false</c>.
        /// </value>
        public override bool DoMonitor => true;

        #endregion Properties
    }
}

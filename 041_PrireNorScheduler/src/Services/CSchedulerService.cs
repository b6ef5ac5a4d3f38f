/*
 * Hosts the scheduler as a Windows service, and also lets a web app host drive the same start and
 * stop logic. OnStart runs DelayedServiceInitialization on a dedicated task and waits at most 60
 * seconds for it. That initialization starts diagnostics, obtains the injected application from
 * CSchedulerStarterHelper, builds the agent through SchedulerAgentFactory, hands it to the restart
 * agent and starts both. OnStop stops both agents and collects their exceptions instead of
 * throwing. OnAgentRestart tears down and rebuilds the same instance in AppService mode. The
 * static helpers write to the event log and the trace, and each falls back to another log when its
 * first target fails.
 */
using PrireNor.Defs;
using PrireNor.Scheduler.Services.Agents;
using PrireNor.Commons.Logger.EventLogCore;
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection;
using Prirenor.Metadata.Diagnostics.Query;
using Prirenor.Metadata.Interfaces;
using Prirenor.UtilCommon;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;
using System.Threading.Tasks;
using LanguageExt;
using static LanguageExt.Prelude;

namespace PrireNor.Scheduler.Services
{
    public class CSchedulerService : ServiceBase
    {
        #region Class Related stuff
        public const string GenericSchedulerEventSource = "PrireNorSchedulers";

        /// <summary>
        /// The application built by the starter helper; Dispose returns it to ApplicationFactory.
        /// </summary>
        private PrirenorSchedulerApplication _injector;
        private ISchedulerAgent _schedulerAgent;
        /// <summary>
        /// Created in constructor(), so each call to constructor() replaces it with a new restart
        /// agent bound to this service.
        /// </summary>
        private SchedulerRestartAgent _schedulerRestartAgent;

        #endregion

        #region Constructor(s) & Destructor

        private System.ComponentModel.Container components = null;

        public CSchedulerService()
        {
            InitializeComponent();
            constructor();
        }

        public CSchedulerService(string sServiceName)
        {
            InitializeComponent();
            this.ServiceName = sServiceName;
            constructor();
        }

        /// <summary>
        /// Called by both constructors and again by OnAgentRestart; pause and continue are allowed,
        /// although OnPause and OnContinue do nothing.
        /// </summary>
        public void constructor()
        {
            this.AutoLog = false;
            this.CanPauseAndContinue = true;
            this.CanShutdown = true;
            this.CanStop = true;
            _schedulerRestartAgent = new SchedulerRestartAgent(this);
        }

        #endregion

        #region Visual Controls Related stuff

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Also called by OnAgentRestart, which then rebuilds components and the restart agent on
        /// the same instance.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                if (_injector != null)
                {
                    Prirenor.DependencyInjector.ApplicationFactory.Instance.DisposeApplication(_injector);
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The extra 60 seconds requested from the service control manager match the delay task
        /// below. OnStart blocks until initialization finishes or 60 seconds pass, whichever comes
        /// first; initialization is not cancelled and keeps running afterwards. For example, if it
        /// takes 90 seconds, OnStart returns at 60, the success message then says "over the
        /// expected time", and a failure after 60 seconds stops the service.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            RequestAdditionalTime(60000);
            PrireNor.Commons.Logger.EventLogUtilCommons.WriteInformation(GenericSchedulerEventSource, "Scheduler starting procedures initiated");
            var self = this;
            Task.Run(async () =>
            {
                var delayTask = Task.Delay(60000);
                // LongRunning gives initialization its own thread instead of a pool thread.
                var startTask = Task.Factory.StartNew(() => DelayedServiceInitialization(self, delayTask), TaskCreationOptions.LongRunning);
                await Task.WhenAny(startTask, delayTask);
            }).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Web-app start: initializes synchronously in AppService mode, then starts the restart
        /// agent here. The restart agent is started even when initialization failed, because
        /// ServiceInitializationAsWebApp catches its own errors.
        /// </summary>
        public void OnStartAsWebApp()
        {
            UtilServer.InitializeSchedulerName("SchedulerWebApp");
            var self = this;
            ServiceInitializationAsWebApp(self);
            self._schedulerRestartAgent.Start();
        }

        /// <summary>
        /// Each stop runs inside its own Try, so a failure stopping the main agent does not skip
        /// the restart agent, and the null-conditional skips agents that were never created.
        /// LanguageExt Lst is immutable, which is why each AddRange result is reassigned; Match
        /// turns success into an empty list and failure into a one-item list.
        /// </summary>
        protected override void OnStop()
        {
            var exceptions = List<Exception>();
            exceptions = exceptions.AddRange(Try(() => _schedulerAgent?.Stop()).Match(r => Lst<Exception>.Empty, e => List(e)));
            exceptions = exceptions.AddRange(Try(() => _schedulerRestartAgent?.Stop()).Match(r => Lst<Exception>.Empty, e => List(e)));
            // Falls back to a fixed name if looking up the service name throws, so the messages
            // below still have a source.
            var schedulerName = Try(() => UtilServer.GetSchedulerServiceName()).IfFail("PrirenorScheduler");

            if (!exceptions.Any())
            {
                SafeLogInTrace("Prirenor Scheduler Service was stopped successfully", TraceLevel.Info, schedulerName);
                WriteEntryService(schedulerName, "Prirenor Scheduler Service was stopped successfully", EventLogEntryType.Information);
            }
            else
            {
                // Each collected exception is sent to diagnostics, the event log and the trace in
                // turn.
                foreach (var ex in exceptions)
                {
                    var backendMessage = ("Prirenor Scheduler Service could not stop : " + ex.Message + "\r\n" + "Stack Trace: " + ex.StackTrace);
                    SafeDiagnoseException(ex, schedulerName);
                    WriteEntryService(schedulerName, backendMessage, EventLogEntryType.Error);
                    SafeLogInTrace(backendMessage, TraceLevel.Error, schedulerName);
                }
            }
        }

        public void OnStopAsWebApp()
        {
            OnStop();
        }

        protected override void OnPause()
        {
            //Do nothing
        }

        protected override void OnContinue()
        {
            //Do nothing
        }

        /// <summary>
        /// Called for an in-process restart: disposes the components and the injected application,
        /// then repeats setup and start as a web app. The agent is therefore rebuilt in AppService
        /// mode even when the service started as a Windows service.
        /// </summary>
        internal void OnAgentRestart()
        {
            Dispose(disposing: true);
            this.InitializeComponent();
            constructor();
            var self = this;
            ServiceInitializationAsWebApp(self);
            self._schedulerRestartAgent.Start();
        }

        public SchedulerWebApp.SchedulerWebAppStatus GetSchWebAppStatus(DateTime stadisticsStartDate, DateTime stadisticsEndDate)
        {
            return new SchedulerWebApp.SchedulerWebAppStatus()
            {
                SchedulerAgentsStatus = GetAgentsStatus(stadisticsStartDate, stadisticsEndDate),
                Version = "11.2.0.2088"
            };
        }

        /// <summary>
        /// The main agent's status comes first and the restart agent's second.
        /// </summary>
        private List<SchedulerAgentStatus> GetAgentsStatus(DateTime stadisticsStartDate, DateTime stadisticsEndDate)
        {
            return new List<SchedulerAgentStatus>
            {
                _schedulerAgent.GetStatus(stadisticsStartDate, stadisticsEndDate),
                _schedulerRestartAgent.GetStatus()
            };
        }

        /// <summary>
        /// The service name must come from the command line before ServiceBase.Run; any failure is
        /// logged and rethrown, so the process ends with the error.
        /// </summary>
        private static void Main(string[] args)
        {
            UtilServer.InitializeSchedulerName(GetServiceName(args));
            try
            {
                ServiceBase.Run(new ServiceBase[] { new CSchedulerService(UtilServer.GetSchedulerServiceName()) });
            }
            catch (Exception e)
            {
                SafeDiagnoseException(e, GenericSchedulerEventSource);
                UtilCommons.WriteErrorInEventLog(GenericSchedulerEventSource, String.Format("{0}\n\n\n{1}", e.Message, e.StackTrace));
                throw;
            }
        }

        /// <summary>
        /// A failure to write the trace is reported to the event log instead of reaching the
        /// caller.
        /// </summary>
        private static void SafeLogInTrace(string message, TraceLevel traceLevel, string schedulerName)
        {
            try
            {
                if (traceLevel == TraceLevel.Error)
                {
                    CHelperTrace.LogSchedulerError(message);
                }
                else
                {
                    CHelperTrace.LogSchedulerInfo(message);
                }
            }
            catch (Exception e)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>().Service.WriteErrorInEventLog(schedulerName, string.Format("Can't write in Traces destination, encountered error {0}\n{1}", e.Message, e.StackTrace));
            }
        }

        /// <summary>
        /// A failure of the diagnostics service is reported to the event log instead of reaching
        /// the caller.
        /// </summary>
        private static void SafeDiagnoseException(Exception ex, string schedulerName)
        {
            try
            {
                DiagnosticEvent.DiagnoseException(ex);
            }
            catch (Exception e)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>().Service.WriteErrorInEventLog(schedulerName, string.Format("Can't write to Diagnostics Service, encountered error {0}\n{1}", e.Message, e.StackTrace));
            }
        }

        /// <summary>
        /// Takes the text after the first argument that starts with "-s", ignoring case. For
        /// example, "-sNightly" gives "Nightly", while a bare "-s" or no such argument gives an
        /// empty name, which is logged and thrown.
        /// </summary>
        private static string GetServiceName(string[] args)
        {
            string serviceName = null;
            foreach (var argument in args)
            {
                if (argument.StartsWith("-s", StringComparison.OrdinalIgnoreCase))
                {
                    serviceName = argument.Substring(2);
                    break;
                }
            }
            if (string.IsNullOrEmpty(serviceName))
            {
                string errorMessage = string.Format("Service arguments does not contains service name in format \"-s<ServiceName>\" (Arguments: \"{0}\")", string.Join(" ", args));
                UtilCommons.WriteErrorInEventLog(GenericSchedulerEventSource, errorMessage);
                throw new Exception(errorMessage);
            }

            return serviceName;
        }

        /// <summary>
        /// If the event log service fails, both the original message and the error are written
        /// under the generic scheduler source.
        /// </summary>
        internal static void WriteEntryService(string serviceName, string message, EventLogEntryType entryType)
        {
            try
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>().Service.WriteEntryServiceInEventLog(serviceName, message, entryType);
            }
            catch (Exception e)
            {
                Commons.Logger.EventLogUtilCommons.WriteError(CSchedulerService.GenericSchedulerEventSource, message);
                Commons.Logger.EventLogUtilCommons.WriteError(CSchedulerService.GenericSchedulerEventSource, string.Format("{0}\n{1}", e.Message, e.StackTrace));
            }
        }

        /// <summary>
        /// Runs on the long-running task started by OnStart; delayTask tells it whether the
        /// 60-second window has already passed.
        /// </summary>
        private static void DelayedServiceInitialization(CSchedulerService service, Task delayTask)
        {
            try
            {
                // The lambda expects exactly one CollectorThresholds record, since Single throws
                // on none or several.
                PrirenorDiagnostics.Start(() => ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>()
                    .Service
                    .GetByQuery<Prirenor.Metadata.Diagnostics.CollectorThresholds>(DiagnosticQueries.AllCollectorThresholds)
                    .Single()
                    .Content
                );

                var starter = new CSchedulerStarterHelper();
                var injector = starter.Run();
                var agent = SchedulerAgentFactory.BuildAgent(SchedulerAgentVersion.SchedulerAgentAsTimedService, InstantiationMode.WindowsService, service, injector);
                // The restart agent receives the agent, and the fields are set before Start, so
                // OnStop and GetAgentsStatus can already reach the agent while it starts.
                service._schedulerRestartAgent.SetAgent(agent);
                service._injector = injector;
                service._schedulerAgent = agent;
                agent.Start();
                service._schedulerRestartAgent.Start();
                WriteEntryService(GenericSchedulerEventSource, "Agents started successfully", EventLogEntryType.Information);

                // An unfinished delay task means OnStart is still waiting, so the start counts as
                // within the expected time.
                if (!delayTask.IsCompleted)
                {
                    CHelperTrace.LogSchedulerInfo("Prirenor Scheduler Service was started succesfully\r\n");
                    WriteEntryService(UtilServer.GetSchedulerServiceName(), "Prirenor Scheduler Service was started succesfully\r\n", EventLogEntryType.Information);
                }
                else
                {
                    CHelperTrace.LogSchedulerInfo("Prirenor Scheduler Service was started succesfully over the expected time\r\n");
                    WriteEntryService(UtilServer.GetSchedulerServiceName(), "Prirenor Scheduler Service was started succesfully over the expected time\r\n", EventLogEntryType.Information);
                }
            }
            catch (Exception ex)
            {
                SafeDiagnoseException(ex, GenericSchedulerEventSource);
                var backendMessage = ("Prirenor Scheduler Service could not start : " + ex.Message + "\r\n" + "Stack Trace: " + ex.StackTrace);
                WriteEntryService(UtilServer.GetSchedulerServiceName(), backendMessage, EventLogEntryType.Error);
                try
                {
                    CHelperTrace.LogSchedulerError(backendMessage);
                }
                catch (Exception ex2)
                {
                    WriteEntryService(UtilServer.GetSchedulerServiceName(), String.Format("Error trying to write to Trace file: {0}", ex2.Message), EventLogEntryType.Error);
                }
                // Within the window the failure is only logged, because OnStart is still running.
                // Once the window has passed, OnStart has already returned, so the service is
                // stopped with an error exit code.
                if (delayTask.IsCompleted)
                {
                    TerminateServiceAfterStartUp(service);
                }
            }
        }

        /// <summary>
        /// Same steps as DelayedServiceInitialization but in AppService mode, with no time window;
        /// it neither starts the restart agent nor terminates the service, and errors are only
        /// logged.
        /// </summary>
        private static void ServiceInitializationAsWebApp(CSchedulerService service)
        {
            try
            {
                PrirenorDiagnostics.Start(() => ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>()
                    .Service
                    .GetByQuery<Prirenor.Metadata.Diagnostics.CollectorThresholds>(DiagnosticQueries.AllCollectorThresholds)
                    .Single()
                    .Content
                );

                var starter = new CSchedulerStarterHelper();
                var injector = starter.Run();
                var agent = SchedulerAgentFactory.BuildAgent(SchedulerAgentVersion.SchedulerAgentAsTimedService, InstantiationMode.AppService, service, injector);
                service._schedulerRestartAgent.SetAgent(agent);
                service._injector = injector;
                service._schedulerAgent = agent;
                agent.Start();
                CHelperTrace.LogSchedulerInfo("Prirenor Scheduler Service was started succesfully\r\n");
                WriteEntryService(UtilServer.GetSchedulerServiceName(), "Prirenor Scheduler Service was started succesfully\r\n", EventLogEntryType.Information);
            }
            catch (Exception ex)
            {
                SafeDiagnoseException(ex, GenericSchedulerEventSource);
                var backendMessage = ("Prirenor Scheduler Service could not start : " + ex.Message + "\r\n" + "Stack Trace: " + ex.StackTrace);
                WriteEntryService(UtilServer.GetSchedulerServiceName(), backendMessage, EventLogEntryType.Error);
                SafeLogInTrace(backendMessage, TraceLevel.Error, GenericSchedulerEventSource);
            }
        }

        /// <summary>
        /// A nonzero ExitCode reports the failure to the service control manager, and Stop leads to
        /// OnStop, which stops whatever agents were created.
        /// </summary>
        private static void TerminateServiceAfterStartUp(CSchedulerService service)
        {
            if (service != null)
            {
                service.ExitCode = -1;
                service.Stop();
            }
        }
        #endregion
    }
}

/*
 * Hosts the scheduler as a Windows service, with a second entry point for a web application. Main
 * takes the service name from the command line and runs the service. OnStart starts initialization
 * on a background thread and waits up to 60 seconds for it. Initialization builds the injector,
 * creates an agent for the version read from the info manager, passes it to the restart agent and
 * starts both. Stopping stops the diagnostics consumer, repeats the agent's Stop until its work
 * drains, stops the restart agent, logs any failures, stops the close-work-item manager and
 * disposes. The restart agent's callbacks OnAgentRestart and OnAgentStop either restart the host
 * or stop the work. Event-log helpers fall back to a generic source when writing fails.
 */
using PrireNor.Defs;
using PrireNor.Scheduler;
using PrireNor.Scheduler.AsynchExecution.Agents;
using PrireNor.Scheduler.Statistics;
using Prirenor.DependencyInjector;
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Configuration;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.Settings;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.WFES.WFE;
using LanguageExt;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using static LanguageExt.Prelude;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.AsynchExecution
{    
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class CSchedulerService : ServiceBase
    {
        /// <summary>
        /// Assigned during initialization, and disposed through ApplicationFactory in Dispose.
        /// </summary>
        public PrirenorSchedulerApplication _injector;
        public const string GENERIC_SCH_EVENT_SOURCE = "PrireNorSchedulers";

        /// <summary>
        /// Null until DelayedServiceInitialization or ServiceInitialization assigns it, which is
        /// why the stop paths check it for null.
        /// </summary>
        private ISchedulerAgent _schedulerAgent;

        /// <summary>
        /// Created in the constructor unless a maintenance window is being loaded, and given the
        /// main agent through SetAgent before either agent starts.
        /// </summary>
        private SchedulerRestartAgent _schedulerRestartAgent;

        /// <summary>
        /// Looked up in the scheduler project folder by CallExecutableFileToRestartScheduler.
        /// </summary>
        public const string SCH_RESTART_FILE_NAME = "RestartSch.bat";

        /// <summary>
        /// Set only by OnStartAsWebApp; it chooses how OnAgentRestart restarts the host and enables
        /// the version-2 branch in OnAgentStop.
        /// </summary>
        private bool isWebApp = false;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Must be set by the web host before a restart; OnAgentRestart calls it directly when
        /// isWebApp is true.
        /// </summary>
        public Action UnloadAppDomain { get; set; }
        public ISchedulerAgent Agent => _schedulerAgent;

        public CSchedulerService()
        {
            InitializeComponent();
            constructor();
        }

        /// <summary>
        /// Pause, continue, shutdown and stop requests are all accepted from the Service Control
        /// Manager.
        /// </summary>
        private void constructor(bool isLoadingMaintenanceWindow = false)
        {
            this.AutoLog = false;
            this.CanPauseAndContinue = true;
            this.CanShutdown = true;
            this.CanStop = true;
            if (!isLoadingMaintenanceWindow)
            {
                _schedulerRestartAgent = new SchedulerRestartAgent(this);
            }
        }

        /// <summary>
        /// Initialize the component.
        /// </summary>
        private void InitializeComponent()
        {
            // 
            // CSchedulerService
            // 
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // Disposal of the injector is handed to the factory that created it.
                if (_injector != null)
                {
                    ApplicationFactory.Instance.DisposeApplication(_injector);
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Configure the scheduler agent
        /// </summary>
        /// <param name="args"></param>
        protected override void OnStart(string[] args)
        {
            // Asks the Service Control Manager for 60 s to match the startup wait below, so a slow
            // start is not killed as hung. Mono's mono-service has no such manager and does not implement the call.
            try { RequestAdditionalTime(60000); } catch (NotImplementedException) { }
            CSchedulerService thisService = this;
            // Initialization runs on a long-running thread while this thread blocks on WhenAny, so
            // OnStart returns when initialization ends or after 60 s, whichever comes first. In
            // the second case initialization keeps going, and it checks the same delay task to
            // decide how to report its result.
            Task.Run(async () =>
            {
                // timeout: 60 seconds
                Task delay = Task.Delay(60000);
                Task innerTask = Task.Factory.StartNew(() =>
                {
                    DelayedServiceInitialization(thisService, delay);
                }, TaskCreationOptions.LongRunning);

                await Task.WhenAny(innerTask, delay).ConfigureAwait(false);
            }).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Runs initialization synchronously on the caller's thread, with no timeout, in
        /// WebAppService mode.
        /// </summary>
        public void OnStartAsWebApp()
        {
            CSchedulerService thisService = this;
            isWebApp = true;
            ServiceInitialization(thisService, false);
        }

        protected override void OnStop()
        {
            StopSchedulerService();
        }

        public void StopSchedulerService()
        {
            // The diagnostics consumer is stopped first. Errors from both agents are then
            // collected and logged together before the work-item manager stops and the service
            // disposes.
            PrirenorDiagnostics.StopConsumer();

            Lst<Exception> exceptions = Prelude.List<Exception>();
            exceptions = TryStopSchedulerAgent(exceptions, "Stopping Prirenor Scheduler Service ");
            exceptions = TryStopSchedulerRestartAgent(exceptions);
            ValidateStopExceptions(exceptions, "Prirenor Scheduler Service was stopped successfully");

            ServiceLocator.GlobalLazyComponentForLegacyCode<ICloseWorkItemManagerAsync>.Service.Stop();

            // Disposes the components and the injector, so the service cannot be started again
            // afterward.
            Dispose(true);
        }
        /// <summary>
        /// Pause and continue requests are accepted because CanPauseAndContinue is true, but these
        /// handlers change nothing.
        /// </summary>
        protected override void OnPause()
        {
            
        }
        protected override void OnContinue()
        {            
        }

        /// <summary>
        /// In a web app the host unloads its app domain; as a Windows service an external batch
        /// file restarts the process.
        /// </summary>
        internal void OnAgentRestart()
        {
            if (isWebApp)
            {
                UnloadAppDomain();
            }
            else
            {
                CallExecutableFileToRestartScheduler();
            }
        }

        internal void OnAgentStop()
        {
            // When the host is a web app and SchedulerVersion is "2", only the Hangfire manager is
            // stopped.
            var prirenorMode = ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service.GetValue(PrirenorInfoKeys.SchedulerVersion, null, false);
            if (isWebApp && !string.IsNullOrWhiteSpace(prirenorMode) && prirenorMode == "2")
            {
                StopHangfireService();
                return;
            }

            // Stops only the scheduler agent; the restart agent, the diagnostics and the service
            // process keep running.
            Lst<Exception> exceptions = Prelude.List<Exception>();
            exceptions = TryStopSchedulerAgent(exceptions, "Stopping work in Prirenor Scheduler Service");

            ValidateStopExceptions(exceptions, "Prirenor Scheduler Service work was stopped successfully");
        }

        /// <summary>
        /// Ejecuta un archivo .bat para restablecer el servicio del Scheduler
        /// </summary>
        private static void CallExecutableFileToRestartScheduler()
        {
            string fileName = Path.Combine(CPathManager.CombinePath(CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.Scheduler), string.Empty), SCH_RESTART_FILE_NAME);
            // When the batch file is missing, nothing is run and nothing is logged.
            if (File.Exists(fileName))
            {
                try
                {
                    int exitCode;
                    int numTries = 0;

                    // Try again if the scheduler can't be restarted
                    do
                    {
                        // The batch file gets the service name as its only argument, and the loop
                        // repeats while the exit code is nonzero, at most four runs: after the
                        // fourth, numTries is 4 and the condition numTries <= 3 fails.
                        numTries++;
                        WriteEntryService(UtilServer.GetSchedulerServiceName(), $"Executing Prirenor Scheduler Service restart: application shutting down ({numTries})", EventLogEntryType.Information);

                        // Initialize the process class
                        Process process = new Process();

                        // Configure system call
                        // It's required to restart the file .bat outside the service or it'll be not possible due is a system call (In the same time), so the parameters words as following
                        // Start another .bat file then kills the scheduler, then Windows kills the third .bat file, then launches the Scheduler again.
                        // It's possible to stop the service from the Windows Service Interface.
                        ProcessStartInfo pInfo = new ProcessStartInfo()
                        {
                            CreateNoWindow = true,
                            FileName = fileName,
                            Arguments = string.Format("{0}", UtilServer.GetSchedulerServiceName()),
                            LoadUserProfile = false,
                            UseShellExecute = false,
                            WindowStyle = ProcessWindowStyle.Hidden
                        };

                        process.StartInfo = pInfo;
                        process.Start();

                        // Blocks until the batch file exits, so its exit code can decide whether
                        // to retry.
                        process.WaitForExit();

                        exitCode = process.ExitCode;
                    }
                    while (exitCode != 0 && numTries <= 3);

                    WriteEntryService(UtilServer.GetSchedulerServiceName(), "ERROR: Cannot be possible restart the Prirenor Scheduler Service, try again the process or contact the Prirenor Scheduler Administrator for a manual restart.", EventLogEntryType.Error);

                }
                catch (Exception)
                {
                    WriteEntryService(UtilServer.GetSchedulerServiceName(), "ERROR: Cannot be possible restart the Prirenor Scheduler Service, try again the process or contact the Prirenor Scheduler Administrator for a manual restart.", EventLogEntryType.Error);
                }
            }
        }

        public SchedulerWebApp.SchedulerWebAppStatus GetSchWebAppStatus(DateTime fromDate, DateTime toDate)
        {
            return new SchedulerWebApp.SchedulerWebAppStatus()
            {
                SchedulerAgentsStatus = GetAgentsStatus(fromDate, toDate),
                Version = "11.2.5.1148"
            };
        }

        /// <summary>
        /// The main agent's status comes first, then the restart agent's.
        /// </summary>
        private List<SchedulerAgentStatus> GetAgentsStatus(DateTime fromDate, DateTime toDate)
        {
            return new List<SchedulerAgentStatus> { _schedulerAgent.GetStatus(fromDate, toDate),
                                                      _schedulerRestartAgent.GetStatus()};
        }

        private static void Main(string[] args)
        {
            // The service name has to be registered before anything calls GetSchedulerServiceName,
            // and GetServiceName throws if the -s argument is missing.
            PrireNor.Defs.UtilServer.InitializeSchedulerName(GetServiceName(args));
            try
            {
                CSchedulerService osh = new CSchedulerService();
                osh.ServiceName = PrireNor.Defs.UtilServer.GetSchedulerServiceName();
                System.ServiceProcess.ServiceBase.Run(new System.ServiceProcess.ServiceBase[] { osh });
            }
            catch (Exception e)
            {
                // The failure is logged to the diagnostics service and the event log, then
                // rethrown so the process ends with the error.
                SafeDiagnoseException(e, UtilServer.GetSchedulerServiceName());
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service
                    .WriteErrorInEventLog(PrireNor.Defs.UtilServer.GetSchedulerServiceName(), $"{e.Message}\n\n\n{e.StackTrace}");
                throw;
            }
        }

        /// <summary>
        /// A failure to write the trace goes to the event log and is not thrown, so the caller's
        /// logging sequence can continue.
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
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service
                    .WriteErrorInEventLog(schedulerName, $"Can't write in Traces destination, encountered error {e.Message}: {e.StackTrace}");
            }
        }

        private static void SafeDiagnoseException(Exception ex, string schedulerName)
        {
            try
            {
                DiagnosticEvent.DiagnoseException(ex);
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service
                    .WriteErrorInEventLog(schedulerName, $"Error: {ex.Message}: {ex.StackTrace}");
            }
            catch (Exception e)
            {
                // When the diagnostics library itself failed to initialize, a short entry is
                // written instead of the full error from the failed write.
                if (e.GetType() == typeof(TypeInitializationException) &&
                    e.Source.Contains("Prirenor.Diagnostics"))
                {
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service
                        .WriteErrorInEventLog(schedulerName, $"Error: {ex.InnerException.Message}");
                }
                else
                {
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service
                        .WriteErrorInEventLog(schedulerName, $"Can't write to Diagnostics Service, encountered error {e.Message}: {e.StackTrace} - Original Exception: {ex.Message}: {ex.StackTrace}");
                }
            }
        }

        /// <summary>
        /// Takes the first argument that starts with "-s" in any letter case, so "-sMyScheduler"
        /// gives "MyScheduler". A bare "-s" gives an empty name and throws, just as a missing
        /// argument does; the attempt to write the event-log entry first may itself fail, and that
        /// failure is ignored.
        /// </summary>
        private static string GetServiceName(string[] args)
        {
            string serviceName = null;
            foreach (string arg in args)
            {
                if (arg.StartsWith("-s", StringComparison.OrdinalIgnoreCase))
                {
                    serviceName = arg.Substring(2);
                    break;
                }
            }

            if (string.IsNullOrEmpty(serviceName))
            {
                string msgExceptionText = $"Service arguments does not contains service name in format \"-s<ServiceName>\" (Arguments: \"{string.Join(" ", args)}\")";
                try
                {
                    EventLog.WriteEntry(GENERIC_SCH_EVENT_SOURCE, msgExceptionText);
                }
                catch (Exception) { }

                throw new Exception(msgExceptionText);
            }

            return serviceName;
        }

        /// <summary>
        /// When the service's own source cannot be written, both the message and the write error go
        /// to the generic source.
        /// </summary>
        internal static void WriteEntryService(string serviceName, string message, EventLogEntryType entryType)
        {
            try
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service
                    .WriteEntryServiceInEventLog(serviceName, message, entryType);
            }
            catch (Exception e)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service
                    .WriteErrorInEventLog(GENERIC_SCH_EVENT_SOURCE, message);
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service
                    .WriteErrorInEventLog(GENERIC_SCH_EVENT_SOURCE, $"{e.Message}: {e.StackTrace}");
            }
        }

        private static void DelayedServiceInitialization(CSchedulerService service, Task delayTask)
        {
            try
            {
                CSchedulerStarterHelper starterHelper = new CSchedulerStarterHelper();
                PrirenorSchedulerApplication _injector = starterHelper.Run();
                // The version is read through the info manager that starterHelper.Run makes
                // available, and the restart agent receives the agent before either one starts.
                ISchedulerAgent agent = SchedulerAgentFactory.BuildAgent(GetSchedulerVersion(), InstantiationMode.WindowsService);
                service._schedulerRestartAgent.SetAgent(agent);


                service._injector = _injector;
                service._schedulerAgent = agent;

                service._schedulerAgent.Start();

                service._schedulerRestartAgent.Start();
                WriteEntryService(UtilServer.GetSchedulerServiceName(), "Prirenor Scheduler Agents started successfully", EventLogEntryType.Information);

                // A delay task that is still pending means startup finished inside the 60 s that
                // OnStart waited.
                if (!delayTask.IsCompleted)
                {
                    CHelperTrace.LogSchedulerInfo("Prirenor Scheduler Service was started succesfully");
                    WriteEntryService(UtilServer.GetSchedulerServiceName(), "Prirenor Scheduler Service was started succesfully", EventLogEntryType.Information);
                }
                else
                {
                    CHelperTrace.LogSchedulerInfo("Prirenor Scheduler Service was started succesfully over the expected time");
                    WriteEntryService(UtilServer.GetSchedulerServiceName(), "Prirenor Scheduler Service was started succesfully over the expected time", EventLogEntryType.Information);
                }
            }
            catch (Exception ex)
            {
                SafeDiagnoseException(ex, UtilServer.GetSchedulerServiceName());
                string msgException = $"Prirenor Scheduler Service could not start: {ex.Message}. Stack Trace: {ex.StackTrace}";
                WriteEntryService(UtilServer.GetSchedulerServiceName(), msgException, EventLogEntryType.Error);
                try
                {
                    CHelperTrace.LogSchedulerError(msgException);
                }
                catch (Exception e)
                {
                    if (e.GetType() == typeof(TypeInitializationException) &&
                        e.Source.Contains("Prirenor.Diagnostics"))
                    {
                        ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service
                            .WriteErrorInEventLog(UtilServer.GetSchedulerServiceName(), $"Error: {ex.InnerException.Message}");
                    }
                    else
                    {
                        WriteEntryService(UtilServer.GetSchedulerServiceName(), $"Error trying to write to Trace file: {e.Message}", EventLogEntryType.Error);
                    }
                }

                // The service is stopped only when the 60 s wait has already ended, since OnStart
                // has then returned and the service counts as running.
                if (delayTask.IsCompleted)
                {
                    TerminateServiceAfterStartUp(service);
                }
            }
        }

        /// <summary>
        /// Without a maintenance window, the agent runs in WebAppService mode alongside the restart
        /// agent; with one, it runs in a managed mode with no restart agent.
        /// </summary>
        private void ServiceInitialization(CSchedulerService service, bool isLoadingMaintenanceWindow)
        {
            try
            {
                CSchedulerStarterHelper starterHelper = new CSchedulerStarterHelper();
                service._injector = starterHelper.Run();

                if (!isLoadingMaintenanceWindow)
                {
                    ISchedulerAgent agent = SchedulerAgentFactory.BuildAgent(GetSchedulerVersion(), InstantiationMode.WebAppService);
                    service._schedulerAgent = agent;
                    service._schedulerRestartAgent.SetAgent(agent);

                    service._schedulerAgent.Start();
                    service._schedulerRestartAgent.Start();
                }
                else
                {
                    InstantiationMode mode = isWebApp ? InstantiationMode.ManagedWebAppService : InstantiationMode.ManagedService;
                    ISchedulerAgent agent = SchedulerAgentFactory.BuildAgent(GetSchedulerVersion(), mode);
                    service._schedulerAgent = agent;
                    service._schedulerAgent.Start();
                }

                CHelperTrace.LogSchedulerInfo("Prirenor Scheduler Service was started succesfully");
                WriteEntryService(UtilServer.GetSchedulerServiceName(), "Prirenor Scheduler Service was started succesfully", EventLogEntryType.Information);

            }
            catch (Exception ex)
            {
                SafeDiagnoseException(ex, UtilServer.GetSchedulerServiceName());
                string msgException = $"Prirenor Scheduler Service could not start: {ex.Message}. Stack Trace: {ex.StackTrace}";
                WriteEntryService(UtilServer.GetSchedulerServiceName(), msgException, EventLogEntryType.Error);
                SafeLogInTrace(msgException, TraceLevel.Error, UtilServer.GetSchedulerServiceName());
            }
        }

        /// <summary>
        /// The stored value is cast directly to the version enum, and a string that TryParse cannot
        /// read yields 0.
        /// </summary>
        private static SchedulerAgentVersion GetSchedulerVersion()
        {
            int intValue = 1;
            int.TryParse(ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service
                .GetValue(PrirenorInfoKeys.SchedulerVersion, null, true), out intValue);
            return (SchedulerAgentVersion)intValue;
        }

        /// <summary>
        /// The exit code of -1 is reported to the Service Control Manager, and Stop leads to OnStop
        /// and so to StopSchedulerService.
        /// </summary>
        private static void TerminateServiceAfterStartUp(CSchedulerService service)
        {
            if (service != null)
            {
                service.ExitCode = -1;
                service.Stop();
            }
        }

        private void StopHangfireService()
        {
            // If the service name cannot be resolved, "PrirenorScheduler" is used so that logging
            // can still go ahead.
            string serviceName = Try(() => UtilServer.GetSchedulerServiceName()).IfFail("PrirenorScheduler");
            WriteEntryService(serviceName, "Stopping Prirenor Scheduler Service ", EventLogEntryType.Information);
            ServiceLocator.GlobalLazyComponentForLegacyCode<IHangfireManager>.Service.Stop();
            SafeLogInTrace("Prirenor Scheduler Service was stopped successfully", TraceLevel.Info, serviceName);
            WriteEntryService(serviceName, "Prirenor Scheduler Service was stopped successfully", EventLogEntryType.Information);
        }

        private Lst<Exception> TryStopSchedulerAgent(Lst<Exception> exceptions, string stoppingMessage)
        {
            // The first Stop call runs inside Try, so a throw is recorded and not raised; a null
            // agent produces no exception.
            exceptions = exceptions.AddRange(Try(() => _schedulerAgent?.Stop())
                .Match(r => Lst<Exception>.Empty, e => List(e)));

            WriteEntryService(UtilServer.GetSchedulerServiceName(), stoppingMessage, EventLogEntryType.Information);
            // Stop is called again until it returns true, and each round asks the Service Control
            // Manager for 3 more seconds and sleeps 3 s. For example, work that needs 7 s to drain
            // takes about three rounds.
            while (_schedulerAgent != null && !_schedulerAgent.Stop())
            {
                try { RequestAdditionalTime(3000); } catch (NotImplementedException) { }
                CHelperTrace.LogSchedulerInfo(string.Format("Prirenor Scheduler Service - Waiting 3 more seconds. Thread amount {0}, left {1} async workitems to process",
                    CAsynchWIRunnerThreadCounter.ThreadsCounter,
                    CAsyncImmediateProcessingQueue.Count));

                WriteEntryService(UtilServer.GetSchedulerServiceName(), $"Prirenor Scheduler Service - Waiting 3 more seconds" , EventLogEntryType.Information);
                System.Threading.Thread.Sleep(3000);
            }

            return exceptions;
        }

        private Lst<Exception> TryStopSchedulerRestartAgent(Lst<Exception> exceptions)
        {
            // A null restart agent produces no exception, so nothing is recorded for it.
            exceptions = exceptions.AddRange(Try(() => _schedulerRestartAgent?.Stop())
                .Match(r => Lst<Exception>.Empty, e => List(e)));

            return exceptions;
        }

        private static void ValidateStopExceptions(Lst<Exception> exceptions, string stopMessage)
        {
            string serviceName = Try(() => UtilServer.GetSchedulerServiceName()).IfFail("PrirenorScheduler");

            // Every failure is sent to diagnostics, the event log and the trace; the success
            // message is written only when there were none.
            if (exceptions.Any())
            {
                foreach (Exception e in exceptions)
                {
                    string msgException = $"Prirenor Scheduler Service could not stop: {e.Message}. Stack Trace: {e.StackTrace}";
                    SafeDiagnoseException(e, serviceName);
                    WriteEntryService(serviceName, msgException, EventLogEntryType.Error);
                    SafeLogInTrace(msgException, TraceLevel.Error, serviceName);
                }
            }
            else
            {
                SafeLogInTrace(stopMessage, TraceLevel.Info, serviceName);
                WriteEntryService(serviceName, stopMessage, EventLogEntryType.Information);
            }
        }

    }
}

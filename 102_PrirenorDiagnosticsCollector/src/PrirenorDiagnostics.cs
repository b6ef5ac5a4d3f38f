using System;
using System.Linq;
using Prirenor.Diagnostics.Collector.Counters;
using Prirenor.Diagnostics.Collector.Errors;
using Prirenor.Settings;
using Prirenor.UtilCommon;

namespace Prirenor.Diagnostics.Collector
{
    /// <summary>
    /// The collector's entry points: the hosts open and close a root around each request or job
    /// and report exceptions; the collector logs its own troubles and starts its background
    /// services through here.
    /// </summary>
    public static class PrirenorDiagnostics
    {
        /// <summary>
        /// Opens the root of the current request or thread and returns its root event.
        /// </summary>
        public static DiagnosticEvent Start()
        {
            return TrackingContextProvider.GetCurrentContext().OpenRoot();
        }

        /// <summary>
        /// Finishes the bottom event of the current stack, which completes every event still open
        /// above it, then drops the root.
        /// </summary>
        public static void Finish()
        {
            var stack = TrackingContextProvider.GetCurrentContext().GetCurrentStack();
            if (stack.Count > 0)
            {
                stack.Last().Dispose();
            }
            TrackingContextProvider.CloseRoot();
        }

        public static void ReportException(Exception ex)
        {
            DiagnosticEvent.DiagnoseException(ex);
        }

        /// <summary>
        /// Reloads the settings when the catalog changed them after this server last loaded them.
        /// </summary>
        public static void SynchronizeSettings(string updateTimeStampText)
        {
            DiagnosticsSettings.SynchronizeSettings(updateTimeStampText);
        }

        public static void StopConsumer()
        {
            ErrorLogConsumer.Stop();
        }

        /// <summary>
        /// Starts the error-log consumer and the performance counters monitor; each returns at
        /// once when it is switched off or already running.
        /// </summary>
        public static void StartBackgroundServices()
        {
            ErrorLogConsumer.Start();
            CountersMonitor.Start();
        }

        /// <summary>
        /// The "EngineRunningInCloud" setting; missing or not a boolean reads as false.
        /// </summary>
        public static bool IsCloud()
        {
            return CSettingsFactory.GetBoolean("EngineRunningInCloud", false);
        }

        /// <summary>
        /// A report of this node and of the events traced on the current request or thread.
        /// </summary>
        public static ErrorReport GetErrorReport()
        {
            return new ErrorReport()
            {
                EnvironmentInfo = new ErrorReportEnvironmentInfo()
                {
                    DateTime = DateTime.Now,
                    MachineName = DiagnosticsSettings.MachineName,
                    SourceType = DiagnosticsSettings.SourceType.ToString(),
                    SourceID = DiagnosticsSettings.SourceID,
                    ProjectName = DiagnosticsSettings.ProjectName
                },
                TracingInfo = TrackingContextProvider.GetCurrentContext()?.GetTracingInfo()
            };
        }

        /// <summary>
        /// Writes to the event log; a failure to write is dropped.
        /// </summary>
        public static void AttemptInformationLog(string message)
        {
            try
            {
                UtilCommons.WriteInformationInEventLog(nameof(PrirenorDiagnostics), message);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes to the event log as an error; a failure to write is dropped.
        /// </summary>
        public static void AttemptExceptionLog(string message)
        {
            try
            {
                UtilCommons.WriteErrorInEventLog(nameof(PrirenorDiagnostics), message);
            }
            catch (Exception)
            {
            }
        }
    }
}

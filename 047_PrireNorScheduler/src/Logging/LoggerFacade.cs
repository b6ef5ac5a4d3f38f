using System;
using System.IO;
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Settings;
using Prirenor.UtilCommon.Logger.EventLogCore;

namespace PrireNor.Scheduler.Logging
{
    /// <summary>
    /// Routes scheduler errors to diagnostics, the Windows event log and optionally the trace, all
    /// under the scheduler service name.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class LoggerFacade : ILoggerFacade
    {
        /// <summary>
        ///     Register an event log in the windows environment.
        /// </summary>
        /// <param name="ex">the exception to save</param>
        public void RegisterEventLog(Exception ex)
        {
            PrirenorDiagnostics.ReportException(ex);
            var exceptionAsText = global::PrireNor.Defs.UtilServer.ExtractException(ex);
            GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(global::PrireNor.Defs.UtilServer.GetSchedulerServiceName(), exceptionAsText);
        }

        /// <summary>
        ///     Log an exception in the any compatible trace provider
        /// </summary>
        /// <param name="ex">the exception to save</param>
        public void RegisterEventLogAndTrace(Exception ex)
        {
            // Same as RegisterEventLog but also writes the text to the scheduler trace before the
            // event log.
            PrirenorDiagnostics.ReportException(ex);
            var exceptionAsText = global::PrireNor.Defs.UtilServer.ExtractException(ex);
            CHelperTrace.LogSchedulerError(exceptionAsText);
            GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(global::PrireNor.Defs.UtilServer.GetSchedulerServiceName(), exceptionAsText);
        }

        /// <summary>
        ///     Log a message in a temporary file
        /// </summary>
        /// <param name="sEntry">the message</param>
        public void Log(object sEntry)
        {
            // All failures are swallowed, so logging can never break the caller; lost entries are
            // not reported.
            try
            {
                // Append with shared read/write lets several writers and readers use the file at
                // once; the file is named after the scheduler service in the temp folder.
                using (var fs = new FileStream(
                    Path.GetTempPath() + global::PrireNor.Defs.UtilServer.GetSchedulerServiceName() + ".log",
                    FileMode.Append,
                    FileAccess.Write,
                    FileShare.ReadWrite))
                {
                    using (var m_streamWriter = new StreamWriter(fs))
                    {
                        // A null sEntry throws here and is silently dropped by the catch.
                        m_streamWriter.Write(FormattedDateNow() + ": [" + sEntry.ToString() + "]\r\n");
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        ///     Formatted date using the settings instanced.
        /// </summary>
        /// <returns>return the date formatted by key: EnabledMillisecondsTrace key in the setting.</returns>
        private static string FormattedDateNow()
        {
            // Only the exact setting value "1" turns on the millisecond format; anything else uses
            // the culture default format.
            var milliseconds = CSettingsFactory.Settings["EnabledMillisecondsTrace"] == "1" ?
                "yyyy-MM-dd HH:mm:ss.fff" : string.Empty;

            if (!string.IsNullOrEmpty(milliseconds))
            {
                return DateTime.Now.ToString(milliseconds);
            }

            return DateTime.Now.ToString();
        }
    }
}

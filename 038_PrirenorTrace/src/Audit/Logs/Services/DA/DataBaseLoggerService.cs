/*
 * Writes audit events to the database when their trace level is enabled, tagging each one with the
 * client app taken from the validator.
 */
using Prirenor.Trace.Audit.Logs.Model;
using Prirenor.Trace.Audit.Logs.Services.DA.Util;
using LanguageExt;
using static LanguageExt.Prelude;

namespace Prirenor.Trace.Audit.Logs.Services.DA
{
    internal class DataBaseLoggerService : IAuditLoggerService
    {
        private readonly string _clientApp;

        /// <summary>
        /// An invalid validator leaves _clientApp null; Log still runs, and the client column then
        /// gets an empty string.
        /// </summary>
        public DataBaseLoggerService(IAuditLogValidator auditLog)
        {
            if (!auditLog.IsValid)
            {
                return;
            }

            this._clientApp = auditLog.ClientApp;
        }

        public void Log<T>(ILogEvent<T> logEvent)
        {
            if (IsTraceEnabled(logEvent))
            {
                var log = DataBaseEventEntity.FromEvent(logEvent, this._clientApp);
                AuditLogDA.SaveLog(log);
            }
        }

        /// <summary>
        /// Returns false for a null event or when either Option is None; otherwise TraceManager
        /// decides for that trace and level.
        /// </summary>
        private static bool IsTraceEnabled<T>(ILogEvent<T> logEvent)
        {
            var isTraceEnabled = false;

            logEvent?.GetTraceType().IfSome(trace =>
            {
                logEvent.GetTraceLevel().IfSome(level =>
                {
                    isTraceEnabled = TraceManager.GetTrace(trace).IsLevelEnabled(level);
                });
            });

            return isTraceEnabled;
        }
    }
}

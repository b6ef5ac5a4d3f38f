/*
 * Declares the single entry point that takes a typed audit event for logging.
 */
using Prirenor.Trace.Audit.Logs.Model;

namespace Prirenor.Trace.Audit.Logs
{
    public interface IAuditLogger
    {
        void Log<T>(ILogEvent<T> logEvent);
    }
}

/*
 * Internal service contract that accepts a typed audit event for logging.
 */
using Prirenor.Trace.Audit.Logs.Model;

namespace Prirenor.Trace.Audit.Logs.Services
{
    internal interface IAuditLoggerService
    {
        void Log<T>(ILogEvent<T> @event);
    }
}

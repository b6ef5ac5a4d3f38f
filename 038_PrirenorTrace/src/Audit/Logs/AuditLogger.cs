using System.Collections.Generic;
using System.Threading.Tasks;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Trace.Audit.Logs.Model;
using Prirenor.Trace.Audit.Logs.Services;

namespace Prirenor.Trace.Audit.Logs
{
    /// <summary>
    ///     Method to log an event of the system to do an audit of the system.
    /// </summary>
    internal class AuditLogger : IAuditLogger
    {
        private readonly List<IAuditLoggerService> _loggers;

        public AuditLogger(List<IAuditLoggerService> loggers)
        {
            _loggers = loggers;
        }

        public void Log<T>(ILogEvent<T> logEvent)
        {
            // Fire-and-forget: the caller never waits. A failing service is reported through
            // System.Diagnostics.Trace and does not stop the services after it in the list.
            Task.Run(() =>
            {
                try
                {
                    _loggers?.ForEach(l =>
                    {
                        try
                        {
                            l.Log(logEvent);
                        }
                        catch (System.Exception ex)
                        {
                            System.Diagnostics.Trace.TraceError("Audit logger service {0} failed: {1}", l?.GetType().FullName, ex);
                        }
                    });
                }
                catch (System.Exception)
                {
                    // ignore
                }
            });
        }
    }

    /// <summary>
    /// This class is a Service Locator to get access of the AuditLogServices of the IAuditLogger interface.
    /// The one of the things why we say that is a bad practice is because it can bring a bad naming for implementation.
    /// </summary>
    public class AuditLoggerServiceLocator : GlobalLazyComponentForLegacyCode<IAuditLogger>
    {
    }
}

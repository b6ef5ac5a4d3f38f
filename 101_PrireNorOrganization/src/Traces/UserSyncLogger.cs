using Prirenor.Trace;
using System;
using System.Web;

namespace PrireNor.Organization.Traces
{
    /// <summary>
    /// Implements the IUserSyncLogger interface to log the synchronization process with the PrireNor tracing infrastructure
    /// </summary>
    public class UserSyncLogger : IUserSyncLogger
    {
        private readonly PrireNorTraces _prireNorTraces;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserSyncLogger"/> class.
        /// </summary>
        /// <param name="prireNorTraces">The prireNorTraces.</param>
        public UserSyncLogger(PrireNorTraces prireNorTraces)
        {
            _prireNorTraces = prireNorTraces;
        }

        /// <summary>
        /// Traces the information.
        /// </summary>
        /// <param name="message">The message.</param>
        public void TraceInfo(string message)
        {
            GetTraceInstance(_prireNorTraces).TraceInformation(MessageFormat(message));
        }

        /// <summary>
        /// Traces the error.
        /// </summary>
        /// <param name="message">The message.</param>
        public void TraceError(string message)
        {
            GetTraceInstance(_prireNorTraces).TraceError(MessageFormat(message));
        }

        /// <summary>
        /// Traces the warning.
        /// </summary>
        /// <param name="message">The message.</param>
        public void TraceWarning(string message)
        {
            GetTraceInstance(_prireNorTraces).TraceWarning(MessageFormat(message));
        }

        /// <summary>
        /// Gets the trace instance.
        /// </summary>
        /// <param name="trace">The trace.</param>
        /// <returns></returns>
        private Tracer GetTraceInstance(PrireNorTraces trace)
        {
            // The tracer is looked up on every call rather than stored, so each message goes to
            // whatever tracer the manager currently holds for this trace.
            return TraceManager.GetTrace(trace);
        }

        /// <summary>
        /// Messages the format.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        private string MessageFormat(string message)
        {
            // Outside a web request there is no HttpContext, so the request ID falls back to an
            // empty Guid instead of throwing; inside a request it is whatever was stored under
            // "authRequestId", which may be null and then prints as blank.
            var requestId = HttpContext.Current == null ? Guid.Empty : HttpContext.Current.Items["authRequestId"];
            // Every message gets the same "[USER-SYNC-SCIM]" prefix and request ID so lines from
            // one sync request can be grouped, e.g. "[USER-SYNC-SCIM] Request ID:abc, Message:
            // done.".
            var messageFormat = "[USER-SYNC-SCIM] " + $"Request ID:{requestId}, " + "Message: " + message + ".";
            return messageFormat;
        }
    }
}

/*
 * Wraps the platform trace API so callers can log errors, information and warnings to the category
 * chosen at construction. Each message is prefixed with "[SAP-CP]".
 */
using Prirenor.Trace;

namespace PrireNor.Interop.SapCloud
{
    public class SapCPLogger: ISapCPLogger
    {
        private readonly PrireNorTraces _prireNorTraces;

        public SapCPLogger(PrireNorTraces prireNorTraces)
        {
            _prireNorTraces = prireNorTraces;
        }
        
        public void TraceError(string message)
        {
            GetTraceInstance(_prireNorTraces).TraceError(MessageFormat(message));
        }

        public void TraceInfo(string message)
        {
            GetTraceInstance(_prireNorTraces).TraceInformation(MessageFormat(message));
        }

        public void TraceWarning(string message)
        {
            GetTraceInstance(_prireNorTraces).TraceWarning(MessageFormat(message));
        }

        /// <summary>
        /// The tracer is looked up on every call rather than cached.
        /// </summary>
        private Tracer GetTraceInstance(PrireNorTraces trace)
        {
            return TraceManager.GetTrace(trace);
        }

        /// <summary>
        /// For example, "timeout" becomes "[SAP-CP], Message: timeout."; the period is added even
        /// if the message already has one.
        /// </summary>
        private string MessageFormat(string message)
        {
            return $"[SAP-CP], " + $@"Message: {message}.";
        }
    }
}

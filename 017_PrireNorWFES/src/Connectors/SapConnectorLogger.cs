/*
 * Writes SAP connector messages at error, information or warning level through the tracer for the
 * injected trace, with a "[SAP]" prefix on each message.
 */
using Prirenor.Trace;

namespace PrireNor.WFES.Connectors
{
    public class SapConnectorLogger : ISapConnectorLogger
    {
        private readonly PrireNorTraces _prireNorTraces;

        public SapConnectorLogger(
            PrireNorTraces prireNorTraces)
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
        /// The tracer is looked up on every call, not stored.
        /// </summary>
        private Tracer GetTraceInstance(PrireNorTraces trace)
            => TraceManager.GetTrace(trace);

        /// <summary>
        /// For example "timeout" becomes "[SAP], Message: timeout.".
        /// </summary>
        private string MessageFormat(string message)
            => $"[SAP], Message: {message}.";
    }
}

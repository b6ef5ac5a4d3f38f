/*
 * Writes OAuth2 messages at information, warning or error level to the trace chosen at
 * construction. Each message is prefixed with the current request's authRequestId so that entries
 * from one authorization request can be grouped.
 */
using System;
using System.Web;
using Prirenor.Trace;
using Prirenor.UtilCommon;

namespace PrireNor.OAuth2.Traces
{
    public class OAuth2Logger : IOAuth2Logger
    {
        private readonly PrireNorTraces _prireNorTraces;

        public OAuth2Logger(PrireNorTraces prireNorTraces)
        {
            _prireNorTraces = prireNorTraces;
        }

        public void TraceInfo(string message)
        {
            GetTraceInstance(_prireNorTraces).TraceInformation(MessageFormat(message));
        }

        public void TraceError(string message)
        {
            GetTraceInstance(_prireNorTraces).TraceError(MessageFormat(message));
        }

        public void TraceWarning(string message)
        {
            GetTraceInstance(_prireNorTraces).TraceWarning(MessageFormat(message));
        }

        private Tracer GetTraceInstance(PrireNorTraces trace)
        {
            return TraceManager.GetTrace(trace);
        }

        private string MessageFormat(string message)
        {
            // Outside a web request the id is Guid.Empty, and a missing item prints as empty; e.g.
            // "hi" becomes "[OAUTH2] Request ID:<id>, Message: hi.".
            object requestId = HttpContext.Current == null ? Guid.Empty : HttpContext.Current.Items["authRequestId"];
            return $"[OAUTH2] Request ID:{requestId}, " + $"Message: {message}.";
        }
    }
}

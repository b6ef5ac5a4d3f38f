/*
 * Formats authentication trace messages and sends them to a tracer chosen by the injected trace
 * identifier. Each public method looks up the tracer from TraceManager on every call. It then
 * prefixes the message with the request ID, client IP, URL, and the active authentication type and
 * subtype, read from the options manager at that moment.
 */
using System;
using System.Web;
using Prirenor.Trace;
using PrireNor.Authentication.Options;

namespace PrireNor.Authentication
{
    public class AuthenticationLogger : IAuthenticationLogger
    {
        private readonly PrireNorTraces _prireNorTraces;
        private readonly IOptionsManager _optionsManager;

        public AuthenticationLogger(IOptionsManager optionsManager, PrireNorTraces prireNorTraces)
        {
            _prireNorTraces = prireNorTraces;
            _optionsManager = optionsManager;
        }

        public void TraceInfo(string message)
        {
            var trace = GetTraceInstance(_prireNorTraces);
            trace.TraceInformation(MessageFormat(message));
        }

        public void TraceError(string message)
        {
            var trace = GetTraceInstance(_prireNorTraces);
            trace.TraceError(MessageFormat(message));
        }

        public void TraceWarning(string message)
        {
            var trace = GetTraceInstance(_prireNorTraces);
            trace.TraceWarning(MessageFormat(message));
        }

        private Tracer GetTraceInstance(PrireNorTraces trace)
        {
            return TraceManager.GetTrace(trace);
        }

        private string MessageFormat(string message)
        {
            // Outside a request HttpContext.Current is null, so the request ID falls back to
            // Guid.Empty and the URL to an empty string instead of throwing.
            var authRequestId = HttpContext.Current == null ? Guid.Empty : HttpContext.Current.Items["authRequestId"];
            var url = HttpContext.Current == null || HttpContext.Current.Request == null || HttpContext.Current.Request.Url == null ? string.Empty : HttpContext.Current.Request.Url.ToString();
            // HostIp tolerates a null context and then yields 127.0.0.1.
            var hostIp = HttpContext.Current.HostIp();
            return $@"Request ID:{authRequestId}, IP:{hostIp}, URL:{url}, AthenticationType: {_optionsManager.Options.Active}, AuthenticationSubType:{_optionsManager.Options.ActiveSubtype}, Message: {message}";
        }
    }
}

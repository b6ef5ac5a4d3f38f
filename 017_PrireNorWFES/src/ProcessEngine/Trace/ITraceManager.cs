/*
 * Trace session: begin it, log information or errors at a TraceLevel, then end it.
 */
using System.Diagnostics;

namespace PrireNor.WFES.ProcessEngine.Trace
{
    public interface ITraceManager
    {
        void BeginTrace(string info);

        void TraceInformation(TraceLevel traceLevel, string info);

        void TraceError(TraceLevel traceLevel, string info);

        void TraceEnd();
    }
}

/*
 * Wraps the Workflow tracer, fetched once per instance in the constructor. Information and error
 * messages are written only when the given level is enabled on that tracer. BeginTrace and
 * TraceEnd forward without any level check.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Trace;

namespace PrireNor.WFES.ProcessEngine.Trace
{
    using System.Diagnostics;


    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class TraceManager : ITraceManager
    {
        private Tracer _tracer;

        public TraceManager()
        {
            this._tracer = Prirenor.Trace.TraceManager.GetTrace(PrireNorTraces.Workflow);
        }

        #region ITraceManager Members

        public void BeginTrace(string info)
        {
            this._tracer.Begin(info);
        }

        public void TraceInformation(TraceLevel traceLevel, string info)
        {
            // A message whose level is not enabled is dropped without notice.
            if (this._tracer.IsLevelEnabled(traceLevel))
            {
                this._tracer.TraceInformation(info);
            }
        }

        public void TraceError(TraceLevel traceLevel, string info)
        {
            if (this._tracer.IsLevelEnabled(traceLevel))
            {
                this._tracer.TraceError(info);
            }
        }

        public void TraceEnd()
        {
            this._tracer.End();
        }

        #endregion
    }
}

using PrireNor.Defs.Traces;
using System.Diagnostics;
using PrireNor.Interop.InterfaceConnectors.Model;
using Prirenor.Trace;
using PrireNor.Web.Interfaces.MappingComponent.Model;

namespace PrireNor.Interop.Rpa
{
    /// <summary>
    /// Maps RPA payloads to trace output. Only the JSON overloads of the before and after events
    /// write anything; the XML-only overloads, error and metadata handlers do nothing.
    /// </summary>
    public class RpaMappingTracer : IMappingTracer
    {
        private const string InputsMessage = "Prirenor RPA Input";
        private const string OutputsMessage = "Prirenor RPA Output";
        private const string InputsTrasnformedMessage = "Prirenor RPA Input Transformed";
        private const string OutputsTrasnformedMessage = "Prirenor RPA Output Transformed";

        private readonly ExecutionPhase _phase;

        private readonly string _radNumber;

        private readonly string _rpaName;

        private readonly string _processName;

        /// <summary>
        /// Picks the cloud or on-premise strategy once per tracer instance. Mapping data is written
        /// through it as a separate file with the title and RAD number attached.
        /// </summary>
        private readonly ITraceStrategy<RpaMappingTraceProperties> _traceStrategy = TraceStrategyBuilder.GetStrategy<RpaMappingCloudTraceStrategy, RpaMappingOnPremiseTraceStrategy, RpaMappingTraceProperties>();

        public RpaMappingTracer(ExecutionPhase phase, string radNumber, string rpaName, string processName)
        {
            this._phase = phase;
            this._radNumber = radNumber;
            this._rpaName = rpaName;
            this._processName = processName;
        }

        /// <summary>
        /// Gets a value indicating whether should trace before trasformation or not
        /// </summary>
        /// <returns>True if should trace, false otherwise</returns>
        public bool ShouldTraceOnBeforeTransformation()
        {
            // Input and output traces are checked together because this method has no phase. It
            // returns true if either is enabled at Info, even when only the other phase's trace
            // would write.
            var tracerInput = TraceManager.GetTrace(PrireNorTraces.Rpa_Request);
            var tracerOutput = TraceManager.GetTrace(PrireNorTraces.Rpa_Response);

            return tracerInput.IsLevelEnabled(TraceLevel.Info) ||
                    tracerOutput.IsLevelEnabled(TraceLevel.Info);
        }

        /// <summary>
        /// Gets a value indicating whether should trace after trasformation or not
        /// </summary>
        /// <returns>True if should trace, false otherwise</returns>
        public bool ShouldTraceOnAfterTransformation()
        {
            var tracerInput = TraceManager.GetTrace(PrireNorTraces.Rpa_RequestTransformed);
            var tracerOutput = TraceManager.GetTrace(PrireNorTraces.Rpa_ResponseTransformed);

            return tracerInput.IsLevelEnabled(TraceLevel.Info) ||
                   tracerOutput.IsLevelEnabled(TraceLevel.Info);
        }

        /// <summary>
        /// Gets a value indicating whether should trace on mapping metadata transformation or not
        /// </summary>
        /// <returns>True if should trace, false otherwise</returns>
        public bool ShouldTraceOnMetadataLoadTransformation()
        {
            // Always false, so callers never need to build metadata payloads for this tracer.
            return false;
        }

        /// <summary>
        /// Handles trace before trasformation event
        /// </summary>
        /// <param name="xmlMappingData">Submit data xml</param>
        public void OnTraceBeforeTransformation(string xmlMappingData)
        {
        }

        /// <summary>
        /// Handles trace before trasformation event
        /// </summary>
        /// <param name="xmlMappingData">Submit data xml</param>
        /// <param name="jsonData">Submit data json</param>
        public void OnTraceBeforeTransformation(string xmlMappingData, string jsonData)
        {
            var tracerInput = TraceManager.GetTrace(PrireNorTraces.Rpa_Request);
            var tracerOutput = TraceManager.GetTrace(PrireNorTraces.Rpa_Response);
            // The phase decides which trace is used. Input traffic goes to Rpa_Request and output
            // traffic goes to Rpa_Response. A phase that is neither writes nothing.
            if (_phase == ExecutionPhase.Inputs && tracerInput.IsLevelEnabled(TraceLevel.Info))
            {
                Trace(InputsMessage, tracerInput, jsonData);
            }
            else if (_phase == ExecutionPhase.Outputs && tracerOutput.IsLevelEnabled(TraceLevel.Info))
            {
                Trace(OutputsMessage, tracerOutput, jsonData);
            }
        }

        /// <summary>
        /// Handles trace after trasformation event
        /// </summary>
        /// <param name="xmlMappingData">Submit data xml</param>
        public void OnTraceAfterTransformation(string xmlMappingData)
        {
        }

        /// <summary>
        /// Handles trace after trasformation event
        /// </summary>
        /// <param name="xmlMappingData">Submit data xml</param>
        /// <param name="jsonData">Submit data json</param>
        public void OnTraceAfterTransformation(string xmlMappingData, string jsonData)
        {
            var tracerInput = TraceManager.GetTrace(PrireNorTraces.Rpa_RequestTransformed);
            var tracerOutput = TraceManager.GetTrace(PrireNorTraces.Rpa_ResponseTransformed);
            // This follows the same phase routing as before transformation, but uses the
            // _TRANSFORMED trace keys so raw and transformed payloads can be enabled separately.
            if (_phase == ExecutionPhase.Inputs && tracerInput.IsLevelEnabled(TraceLevel.Info))
            {
                Trace(InputsTrasnformedMessage, tracerInput, jsonData);
            }
            else if (_phase == ExecutionPhase.Outputs && tracerOutput.IsLevelEnabled(TraceLevel.Info))
            {
                Trace(OutputsTrasnformedMessage, tracerOutput, jsonData);
            }
        }

        public void OnTraceBeforeTransformation(string xmlMappingData, string jsonData, string ContentType)
        {
        }

        public void OnTraceAfterTransformation(string xmlMappingData, string jsonData, string ContentType)
        {
        }

        /// <summary>
        /// Handles trace when an error occurs in the current mapping
        /// </summary>
        /// <param name="errorMessage">Error message</param>
        public void OnMappingError(string errorMessage)
        {
        }

        /// <summary>
        /// Handles trace metadata load
        /// </summary>
        /// <param name="jsonMappingMetadata">Json mapping metadata</param>
        public void OnMappingMetadataLoad(string jsonMappingMetadata)
        {
        }

        private void Trace(string traceTitle, Tracer tracer, string data)
        {
            // The short title goes to the regular tracer, while the full JSON payload goes only to
            // the strategy, with the tracer's own level.
            tracer.TraceInformation(traceTitle);
           _traceStrategy.Trace(new RpaMappingTraceProperties
            {
                Level = tracer.Level,
                Extension = "json",
                RadNumber = _radNumber,
                RpaName = _rpaName,
                ProcessName = _processName,
                Title = traceTitle
            }, data);
        }
    }
}

/*
 * Receives callbacks from the mapping component around each transformation. It writes the JSON
 * payload to the connector trace when the matching trace is enabled at Info level. The phase given
 * at construction decides whether input or output traces apply, and the title codes IN0/IN1 or
 * OU0/OU1 mark data before and after transformation. Each trace writes the title to the tracer and
 * sends the payload, labeled with case, radication number, connector and action, to a cloud or
 * on-premise strategy picked once in the constructor.
 */
using System.Diagnostics;
using PrireNor.Defs.Traces;
using Prirenor.Trace;
using PrireNor.Interop.InterfaceConnectors.Model;
using PrireNor.Interop.InterfaceConnectors.Trace;

using PrireNor.Web.Interfaces.MappingComponent.Model;

#pragma warning disable 1591
namespace PrireNor.Interop.InterfaceConnectors
{
    public class ConnectorsMappingTracer : IMappingTracer
    {
        /// <summary>
        /// In these title codes, digit 0 marks data before transformation and 1 after; they also
        /// become the Title of the trace properties.
        /// </summary>
        private const string InputsMessage = "IN0"; // Original data inputs going to a connector
        private const string OutputsMessage = "OU0"; // Original connector outputs coming from a connector
        private const string InputsTrasnformedMessage = "IN1"; // Transformed data inputs going to a connector
        private const string OutputsTrasnformedMessage = "OU1"; // Transformed connector outputs coming from a connector
        private readonly ExecutionPhase _phase;
        private readonly string _radNumber;
        private readonly string _connectorName;
        private readonly string _actionName;
        private readonly string _idCase;
        private readonly ITraceStrategy<ConnectorTraceProperties> _traceStrategy;
        
        public ConnectorsMappingTracer(ExecutionPhase phase, string radNumber, string idCase, string connectorName, string actionName)
        {
            _phase = phase;
            _radNumber = radNumber;
            _connectorName = connectorName;
            _actionName = actionName;
            // TraceStrategyBuilder chooses between the cloud and the on-premise strategy; the
            // choice is fixed for this tracer's lifetime.
            _traceStrategy = TraceStrategyBuilder.GetStrategy<ConnectorCloudTraceStrategy, ConnectorOnPremiseTraceStrategy, ConnectorTraceProperties>();
            _idCase = idCase;
        }

        public bool ShouldTraceOnBeforeTransformation()
        {
            var traceInput = TraceManager.GetTrace(PrireNorTraces.Connectors_ExternalConnectors_Inputs);
            var traceOutput = TraceManager.GetTrace(PrireNorTraces.Connectors_ExternalConnectors_Outputs);
            // True when either the input or the output trace is enabled, regardless of phase. The
            // OnTrace methods check the phase themselves, so an enabled trace of the other phase
            // leads to a call that writes nothing.
            return traceInput.IsLevelEnabled(TraceLevel.Info) || traceOutput.IsLevelEnabled(TraceLevel.Info);
        }

        public bool ShouldTraceOnAfterTransformation()
        {
            var traceInput = TraceManager.GetTrace(PrireNorTraces.Connectors_ExternalConnectors_InputsTransformed);
            var traceOutput = TraceManager.GetTrace(PrireNorTraces.Connectors_ExternalConnectors_OutputsTransformed);
            return traceInput.IsLevelEnabled(TraceLevel.Info) || traceOutput.IsLevelEnabled(TraceLevel.Info);
        }

        /// <summary>
        /// Always false, and OnMappingMetadataLoad is empty, so metadata loads are never traced
        /// here.
        /// </summary>
        public bool ShouldTraceOnMetadataLoadTransformation()
        {
            return false;
        }

        public void OnTraceBeforeTransformation(string xmlMappingData)
        {
            // Not used - intentionally left blank.
        }

        /// <summary>
        /// Only this two-argument overload and its after-transformation counterpart write. The XML
        /// mapping data is ignored, and at most one branch runs, chosen by the phase.
        /// </summary>
        public void OnTraceBeforeTransformation(string xmlMappingData, string jsonData)
        {
            var traceInput = TraceManager.GetTrace(PrireNorTraces.Connectors_ExternalConnectors_Inputs);
            var traceOutput = TraceManager.GetTrace(PrireNorTraces.Connectors_ExternalConnectors_Outputs);

            if (_phase == ExecutionPhase.Inputs && traceInput.IsLevelEnabled(TraceLevel.Info))
            {
                Trace(InputsMessage, traceInput, jsonData);
            }
            else if (_phase == ExecutionPhase.Outputs && traceOutput.IsLevelEnabled(TraceLevel.Info))
            {
                Trace(OutputsMessage, traceOutput, jsonData);
            }
        }

        public void OnTraceAfterTransformation(string xmlMappingData)
        {
            // Not used - intentionally left blank.
        }

        public void OnTraceAfterTransformation(string xmlMappingData, string jsonData)
        {
            var traceInput = TraceManager.GetTrace(PrireNorTraces.Connectors_ExternalConnectors_InputsTransformed);
            var traceOutput = TraceManager.GetTrace(PrireNorTraces.Connectors_ExternalConnectors_OutputsTransformed);

            if (_phase == ExecutionPhase.Inputs && traceInput.IsLevelEnabled(TraceLevel.Info))
            {
                Trace(InputsTrasnformedMessage, traceInput, jsonData);
            }
            else if (_phase == ExecutionPhase.Outputs && traceOutput.IsLevelEnabled(TraceLevel.Info))
            {
                Trace(OutputsTrasnformedMessage, traceOutput, jsonData);
            }
        }

        /// <summary>
        /// The content-type overloads do nothing, so payloads reported through them are not traced.
        /// </summary>
        public void OnTraceBeforeTransformation(string xmlMappingData, string jsonData, string ContentType)
        {
        }

        public void OnTraceAfterTransformation(string xmlMappingData, string jsonData, string ContentType)
        {
        }

        public void OnMappingError(string errorMessage)
        {
            // Not used - intentionally left blank.
        }

        public void OnMappingMetadataLoad(string jsonMappingMetadata)
        {
            // Not used - intentionally left blank.
        }

        /// <summary>
        /// The tracer gets only the title line. The payload goes through the strategy, which builds
        /// its file name from these properties.
        /// </summary>
        private void Trace(string traceTitle, Tracer tracer, string data)
        {
            tracer.TraceInformation(traceTitle);
            _traceStrategy.Trace(new ConnectorTraceProperties
            {
                RadNumber = _radNumber,
                IdCase = _idCase,
                ConnectorName = _connectorName,
                ActionName = _actionName,
                Title = traceTitle
            }, data);
        }
    }
}
#pragma warning restore 1591

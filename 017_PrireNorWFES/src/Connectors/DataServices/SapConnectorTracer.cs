/*
 * Receives callbacks from the mapping component while connector data is transformed, and writes
 * the data before and after transformation to the trace matching the phase it was created with.
 * Each callback looks up the relevant pair of traces by name and checks whether the Info level is
 * enabled. It then passes a title and the data to Trace, which logs the title and hands the
 * payload, with RadNumber and the SAP function name, to a trace strategy. SapConnectorManager
 * creates one tracer per import or export mapping call.
 */
using PrireNor.Defs.Traces;
using Prirenor.Trace;
using PrireNor.Web.Interfaces.MappingComponent.Model;
using System.Diagnostics;

namespace PrireNor.WFES.Connectors.DataServices
{
    public class SapConnectorTracer : IMappingTracer
    {
        private const string ImportMessage = "Prirenor SAP Import";

        private const string ExportMessage = "Prirenor SAP Export";

        private const string ImportTrasnformedMessage = "Prirenor SAP Import Transformed";

        private const string ExportTrasnformedMessage = "Prirenor SAP Export Transformed";

        public SapPhase Phase { get; set; }
        public string RadNumber { get; set; }

        public string SAPFuction { get; set; }

        /// <summary>
        /// Resolved once per tracer through TraceStrategyBuilder from a cloud and an on-premise
        /// strategy type; every traced payload goes through it.
        /// </summary>
        private readonly ITraceStrategy<SapConnectorTraceProperties> _traceStrategy = TraceStrategyBuilder.GetStrategy<SapConnectorCloudTraceStrategy, SapConnectorOnPremiseTraceStrategy, SapConnectorTraceProperties>();
        public SapConnectorTracer(SapPhase phase, string radNumber, string sapFuction = null)
        {
            this.Phase = phase;
            this.RadNumber = radNumber;
            this.SAPFuction = sapFuction;
        }

        public void OnTraceBeforeTransformation(string xmlMappingData)
        {
            this.OnTraceBeforeTransformation(xmlMappingData, string.Empty);
        }

        /// <summary>
        /// jsonData is not traced; only xmlMappingData reaches the trace.
        /// </summary>
        public void OnTraceBeforeTransformation(string xmlMappingData, string jsonData)
        {
            var importTrace = TraceManager.GetTrace(PrireNorTraces.Connectors_SAP_Import);
            var exportTrace = TraceManager.GetTrace(PrireNorTraces.Connectors_SAP_Export);
            // Only the trace for the current Phase is checked, so an import tracer never writes to
            // the export trace even when that trace is enabled.
            if (this.Phase == SapPhase.Import && importTrace.IsLevelEnabled(TraceLevel.Info))
            {
                this.Trace(ImportMessage, importTrace, xmlMappingData);
            }
            else if (this.Phase == SapPhase.Export && exportTrace.IsLevelEnabled(TraceLevel.Info))
            {
                this.Trace(ExportMessage, exportTrace, xmlMappingData);
            }
        }

        public void OnTraceAfterTransformation(string xmlMappingData)
        {
            this.OnTraceAfterTransformation(xmlMappingData, string.Empty);
        }

        public void OnTraceAfterTransformation(string xmlMappingData, string jsonData)
        {
            var importTrace = TraceManager.GetTrace(PrireNorTraces.Connectors_SAP_ImportTransformed);
            var exportTrace = TraceManager.GetTrace(PrireNorTraces.Connectors_SAP_ExportTransformed);
            if (this.Phase == SapPhase.Import && importTrace.IsLevelEnabled(TraceLevel.Info))
            {
                this.Trace(ImportTrasnformedMessage, importTrace, xmlMappingData);
            }
            else if (this.Phase == SapPhase.Export && exportTrace.IsLevelEnabled(TraceLevel.Info))
            {
                this.Trace(ExportTrasnformedMessage, exportTrace, xmlMappingData);
            }
        }

        /// <summary>
        /// ContentType is dropped, so the three-argument overloads behave exactly like the
        /// two-argument ones.
        /// </summary>
        public void OnTraceBeforeTransformation(string xmlMappingData, string jsonData, string ContentType)
        {
            this.OnTraceBeforeTransformation(xmlMappingData, jsonData);
        }

        public void OnTraceAfterTransformation(string xmlMappingData, string jsonData, string ContentType)
        {
            this.OnTraceAfterTransformation(xmlMappingData, jsonData);
        }

        public void OnMappingError(string errorMessage)
        {
         
        }

        public void OnMappingMetadataLoad(string jsonMappingMetadata)
        {
           
        }

        /// <summary>
        /// Returns true if either phase's trace is enabled, whatever the Phase. An export tracer
        /// may therefore be called while only the import trace is on, and the callback then writes
        /// nothing.
        /// </summary>
        public bool ShouldTraceOnBeforeTransformation()
        {
            var importTrace = TraceManager.GetTrace(PrireNorTraces.Connectors_SAP_Import);
            var exportTrace = TraceManager.GetTrace(PrireNorTraces.Connectors_SAP_Export);
            return importTrace.IsLevelEnabled(TraceLevel.Info) || exportTrace.IsLevelEnabled(TraceLevel.Info);
        }

        public bool ShouldTraceOnAfterTransformation()
        {
            var importTrace = TraceManager.GetTrace(PrireNorTraces.Connectors_SAP_ImportTransformed);
            var exportTrace = TraceManager.GetTrace(PrireNorTraces.Connectors_SAP_ExportTransformed);
            return importTrace.IsLevelEnabled(TraceLevel.Info) || exportTrace.IsLevelEnabled(TraceLevel.Info);
        }

        /// <summary>
        /// Metadata loads are never requested for tracing.
        /// </summary>
        public bool ShouldTraceOnMetadataLoadTransformation()
        {
            return false;
        }

        /// <summary>
        /// Data starting with '&lt;' is tagged xml and anything else json; for example,
        /// "&lt;Root/&gt;" gives xml and "{}" gives json. A null data string throws at StartsWith.
        /// The tracer's configured level is passed on with the payload.
        /// </summary>
        private void Trace(string traceTitle, Tracer tracer, string data)
        {
            tracer.TraceInformation(traceTitle);
            _traceStrategy.Trace(new SapConnectorTraceProperties
            {
                Level = tracer.Level,
                Extension = data.StartsWith("<") ? "xml" : "json",
                RadNumber = RadNumber,
                Function = SAPFuction,
                Title = traceTitle
            }, data);
        }
    }
}

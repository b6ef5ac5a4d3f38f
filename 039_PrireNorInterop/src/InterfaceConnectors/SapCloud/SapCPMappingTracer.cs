/*
 * Records the data a mapping reads or produces while the SAP cloud connector runs, in trace
 * output. Phase picks the trace categories: the import pair is used around the mapping that builds
 * the request, and the export pair around the mapping that stores the response. Each active hook
 * checks whether the phase's category has Info enabled. If it does, the hook writes a short title
 * to that Tracer and hands the full payload, with the case number and function name, to the shared
 * trace strategy. Several interface overloads are left empty and record nothing.
 */
using PrireNor.Interop.InterfaceConnectors.Trace;
using Prirenor.Trace;
using PrireNor.Web.Interfaces.MappingComponent.Model;
using System;

namespace PrireNor.Interop.InterfaceConnectors.SapCloud
{
    /// <summary>
    /// Decides which pair of trace categories and titles a tracer uses; the manager builds an
    /// Import tracer for the input mapping and an Export tracer for the output mapping.
    /// </summary>
    public enum SapCloudPhase { Import, Export }

    public class SapCloudMappingTracer : IMappingTracer
    {
        private static readonly object _lockWritingTrace = new object();

        /// <summary>
        /// Read on every hook call, so changing it after construction redirects later traces to the
        /// other phase's categories.
        /// </summary>
        public SapCloudPhase Phase { get; set; }
        public string RadNumber { get; set; }
        /// <summary>
        /// Passed to the trace strategy as SapFunction; the manager fills it with the action
        /// instance's display name, and it may stay null.
        /// </summary>
        public string SAPCloudFuction { get; set; }
                
        /// <summary>
        /// Titles written both to the Tracer and as the strategy's Title; the IN pair belongs to
        /// the Import phase, the OU pair to Export, with 0 before and 1 after transformation.
        /// </summary>
        private const string ImportMessage = "IN0";
        private const string ImportTrasnformedMessage = "IN1";
        private const string ExportMessage = "OU0";
        private const string ExportTrasnformedMessage = "OU1";

        /// <summary>
        /// Resolved once per tracer instance through TraceStrategyBuilder, and every Trace call on
        /// this instance goes through it.
        /// </summary>
        private readonly PrireNor.Defs.Traces.ITraceStrategy<SapTraceProperties> _traceStrategy = PrireNor.Defs.Traces.TraceStrategyBuilder.GetStrategy<SapCloudTraceStrategy, SapOnPremiseTraceStrategy, SapTraceProperties>();

        public SapCloudMappingTracer(SapCloudPhase phase, string radNumber, string sapCloudFuction = null)
        {
            Phase = phase;
            RadNumber = radNumber;
            SAPCloudFuction = sapCloudFuction;
        }

        public void OnTraceBeforeTransformation(string xmlMappingData, string jsonData, string ContentType)
        {
        }

        public void OnTraceAfterTransformation(string xmlMappingData, string jsonData, string ContentType)
        {
        }

        /// <summary>
        /// Forwards an empty payload, so the strategy receives an empty string and, since it does
        /// not start with "&lt;", the Extension becomes "json".
        /// </summary>
        public void OnTraceBeforeTransformation(string xmlMappingData)
        {
            OnTraceBeforeTransformation(xmlMappingData, string.Empty);
        }

        public void OnTraceBeforeTransformation(string xmlMappingData, string jsonData)
        {
            Tracer traceImport = TraceManager.GetTrace(PrireNorTraces.Connectors_SAPCloud_Import);
            Tracer traceExport = TraceManager.GetTrace(PrireNorTraces.Connectors_SAPCloud_Export);
            // The else-if means at most one category is written per call, and only the one
            // matching Phase; an enabled category of the other phase is ignored.
            if (Phase == SapCloudPhase.Import && traceImport.IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
            {
                Trace(ImportMessage, traceImport, jsonData);
            }
            else if (Phase == SapCloudPhase.Export && traceExport.IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
            {
                Trace(ExportMessage, traceExport, jsonData);
            }
        }

        public void OnTraceAfterTransformation(string xmlMappingData)
        {
        }
        public void OnTraceAfterTransformation(string xmlMappingData, string jsonData)
        {
            Tracer traceImport = TraceManager.GetTrace(PrireNorTraces.Connectors_SAPCloud_ImportTransformed);
            Tracer traceExport = TraceManager.GetTrace(PrireNorTraces.Connectors_SAPCloud_ExportTransformed);
            if (Phase == SapCloudPhase.Import && traceImport.IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
            {
                Trace(ImportTrasnformedMessage, traceImport, jsonData);
            }
            else if (Phase == SapCloudPhase.Export && traceExport.IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
            {
                Trace(ExportTrasnformedMessage, traceExport, jsonData);
            }
        }

        public void OnMappingError(string errorMessage)
        {
        }

        /// <summary>
        /// Reuses the transformed categories and titles, so metadata entries carry the same IN1/OU1
        /// title as after-transformation entries.
        /// </summary>
        public void OnMappingMetadataLoad(string jsonMappingMetadata)
        {
            Tracer traceImport = TraceManager.GetTrace(PrireNorTraces.Connectors_SAPCloud_ImportTransformed);
            Tracer traceExport = TraceManager.GetTrace(PrireNorTraces.Connectors_SAPCloud_ExportTransformed);
            if (Phase == SapCloudPhase.Import && traceImport.IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
            {
                Trace(ImportTrasnformedMessage, traceImport, jsonMappingMetadata);
            }
            else if (Phase == SapCloudPhase.Export && traceExport.IsLevelEnabled(System.Diagnostics.TraceLevel.Info))
            {
                Trace(ExportTrasnformedMessage, traceExport, jsonMappingMetadata);
            }
        }

        /// <summary>
        /// True when either category is enabled, whatever the Phase, so a caller may prepare data
        /// that the phase-specific check in the hook then skips.
        /// </summary>
        public bool ShouldTraceOnBeforeTransformation()
        {
            Tracer traceImport = TraceManager.GetTrace(PrireNorTraces.Connectors_SAPCloud_Import);
            Tracer traceExport = TraceManager.GetTrace(PrireNorTraces.Connectors_SAPCloud_Export);
            return traceImport.IsLevelEnabled(System.Diagnostics.TraceLevel.Info) || traceExport.IsLevelEnabled(System.Diagnostics.TraceLevel.Info);
        }

        public bool ShouldTraceOnAfterTransformation()
        {
            Tracer traceImport = TraceManager.GetTrace(PrireNorTraces.Connectors_SAPCloud_ImportTransformed);
            Tracer traceExport = TraceManager.GetTrace(PrireNorTraces.Connectors_SAPCloud_ExportTransformed);
            return traceImport.IsLevelEnabled(System.Diagnostics.TraceLevel.Info) || traceExport.IsLevelEnabled(System.Diagnostics.TraceLevel.Info);
        }

        public bool ShouldTraceOnMetadataLoadTransformation()
        {
            // Always false, regardless of trace settings.
            return false;
        }

        private void Trace(string traceTitle, Tracer tracer, string data)
        {
            tracer.TraceInformation(traceTitle);
            // The extension is guessed from the first character: "<root/>" gives "xml", while
            // "{...}" or an empty string gives "json".
            _traceStrategy.Trace(new SapTraceProperties { Title = traceTitle, RadNumber = RadNumber, SapFunction = SAPCloudFuction, Extension = data.StartsWith("<") ? "xml" : "json" } , data);
        }
    }
}

/*
 * Writes Forms Recognizer mapping payloads to trace output around a transformation. Each hook
 * picks the import or export trace channel from Phase and acts only when that channel has Info
 * enabled. It then writes a short title to the channel and passes the payload, together with the
 * rad number and function, to a trace strategy picked at construction. Payloads from before the
 * transformation go to the plain channels, while payloads from after it and loaded mapping
 * metadata go to the "Transformed" channels. The overloads that take a content type, the error
 * hook and the single-argument after hook write nothing.
 */
using System.Diagnostics;
using PrireNor.Defs.Traces;
using PrireNor.Interop.InterfaceConnectors.Trace;
using PrireNor.Web.Interfaces.MappingComponent.Model;

namespace PrireNor.Interop.InterfaceConnectors.FormsRecognizer
{
    public class FormsRecognizerMappingTracer : IMappingTracer
    {
        private static readonly object _lockWritingTrace = new object();

        /// <summary>
        /// Title for import payloads before transformation; the titles below cover export before,
        /// and import or export after transformation.
        /// </summary>
        private const string ImportMessage = "IN0";

        private const string ExportMessage = "OU0";

        private const string ImportTrasnformedMessage = "IN1";

        private const string ExportTrasnformedMessage = "OU1";

        public FormsRecognizerPhase Phase { get; set; }

        public string RadNumber { get; set; }

        public string FormsRecognizerFunction { get; set; }

        /// <summary>
        /// Built once per tracer instance; TraceStrategyBuilder decides between the cloud and
        /// on-premise strategy types.
        /// </summary>
        private readonly ITraceStrategy<FormsRecognizerTraceProperties> _traceStrategy = TraceStrategyBuilder.GetStrategy<FormsRecognizerCloudTraceStrategy, FormsRecognizerOnPremiseTraceStrategy, FormsRecognizerTraceProperties>();


        /// <summary>
        /// formsRecognizerFunction is optional and stays null when it is left out, so the trace
        /// properties then carry a null Function.
        /// </summary>
        public FormsRecognizerMappingTracer(FormsRecognizerPhase phase, string radNumber, string formsRecognizerFunction = null)
        {
            Phase = phase;
            RadNumber = radNumber;
            FormsRecognizerFunction = formsRecognizerFunction;
        }

        /// <summary>
        /// Passes an empty payload, so only the title and an empty "json" payload are traced.
        /// </summary>
        public void OnTraceBeforeTransformation(string xmlMappingData) => OnTraceBeforeTransformation(xmlMappingData, string.Empty);

        /// <summary>
        /// Only jsonData is traced; xmlMappingData is ignored. A Phase other than Import or Export
        /// traces nothing.
        /// </summary>
        public void OnTraceBeforeTransformation(string xmlMappingData, string jsonData)
        {
            var importTracer = Prirenor.Trace.TraceManager.GetTrace(Prirenor.Trace.PrireNorTraces.Connectors_FormsRecognizer_Import);
            var exportTracer = Prirenor.Trace.TraceManager.GetTrace(Prirenor.Trace.PrireNorTraces.Connectors_FormsRecognizer_Export);

            if (Phase == FormsRecognizerPhase.Import && importTracer.IsLevelEnabled(TraceLevel.Info))
            {
                this.Trace(ImportMessage, importTracer, jsonData);
            }
            else if (Phase == FormsRecognizerPhase.Export && exportTracer.IsLevelEnabled(TraceLevel.Info))
            {
                this.Trace(ExportMessage, exportTracer, jsonData);
            }
        }

        public void OnTraceAfterTransformation(string xmlMappingData)
        {
        }

        /// <summary>
        /// Same selection as before the transformation, but on the "Transformed" channels with the
        /// IN1 or OU1 title.
        /// </summary>
        public void OnTraceAfterTransformation(string xmlMappingData, string jsonData)
        {
            var importTracer = Prirenor.Trace.TraceManager.GetTrace(Prirenor.Trace.PrireNorTraces.Connectors_FormsRecognizer_ImportTransformed);
            var exportTracer = Prirenor.Trace.TraceManager.GetTrace(Prirenor.Trace.PrireNorTraces.Connectors_FormsRecognizer_ExportTransformed);

            if (Phase == FormsRecognizerPhase.Import && importTracer.IsLevelEnabled(TraceLevel.Info))
            {
                this.Trace(ImportTrasnformedMessage, importTracer, jsonData);
            }
            else if (Phase == FormsRecognizerPhase.Export && exportTracer.IsLevelEnabled(TraceLevel.Info))
            {
                this.Trace(ExportTrasnformedMessage, exportTracer, jsonData);
            }
        }

        public void OnTraceBeforeTransformation(string xmlMappingData, string jsonData, string ContentType)
        {
        }

        public void OnTraceAfterTransformation(string xmlMappingData, string jsonData, string ContentType)
        {
        }

        public void OnMappingError(string errorMessage)
        {
        }

        /// <summary>
        /// Traces the mapping metadata through the same channels and titles as the
        /// after-transformation hook.
        /// </summary>
        public void OnMappingMetadataLoad(string jsonMappingMetadata)
        {
            var importTracer = Prirenor.Trace.TraceManager.GetTrace(Prirenor.Trace.PrireNorTraces.Connectors_FormsRecognizer_ImportTransformed);
            var exportTracer = Prirenor.Trace.TraceManager.GetTrace(Prirenor.Trace.PrireNorTraces.Connectors_FormsRecognizer_ExportTransformed);

            if (Phase == FormsRecognizerPhase.Import && importTracer.IsLevelEnabled(TraceLevel.Info))
            {
                this.Trace(ImportTrasnformedMessage, importTracer, jsonMappingMetadata);
            }
            else if (Phase == FormsRecognizerPhase.Export && exportTracer.IsLevelEnabled(TraceLevel.Info))
            {
                this.Trace(ExportTrasnformedMessage, exportTracer, jsonMappingMetadata);
            }
        }


        /// <summary>
        /// True when either channel is enabled, whatever the Phase. With only the export channel
        /// on, an import-phase tracer still reports true, yet OnTraceBeforeTransformation then
        /// writes nothing.
        /// </summary>
        public bool ShouldTraceOnBeforeTransformation()
        {
            var importTracer = Prirenor.Trace.TraceManager.GetTrace(Prirenor.Trace.PrireNorTraces.Connectors_FormsRecognizer_Import);
            var exportTracer = Prirenor.Trace.TraceManager.GetTrace(Prirenor.Trace.PrireNorTraces.Connectors_FormsRecognizer_Export);

            return (importTracer.IsLevelEnabled(TraceLevel.Info)
                   || exportTracer.IsLevelEnabled(TraceLevel.Info));
        }

        public bool ShouldTraceOnAfterTransformation()
        {
            var importTracer = Prirenor.Trace.TraceManager.GetTrace(Prirenor.Trace.PrireNorTraces.Connectors_FormsRecognizer_ImportTransformed);
            var exportTracer = Prirenor.Trace.TraceManager.GetTrace(Prirenor.Trace.PrireNorTraces.Connectors_FormsRecognizer_ExportTransformed);

            return (importTracer.IsLevelEnabled(TraceLevel.Info)
                   || exportTracer.IsLevelEnabled(TraceLevel.Info));
        }

        /// <summary>
        /// Always false, so callers that check it skip the metadata-load hook.
        /// </summary>
        public bool ShouldTraceOnMetadataLoadTransformation()
        {
            return (false);
        }

        /// <summary>
        /// The title goes to the tracer itself, and the payload goes only through the strategy.
        /// </summary>
        private void Trace(string traceTitle, Prirenor.Trace.Tracer tracer, string data)
        {
            tracer.TraceInformation(traceTitle);

            // The extension comes from the first character: "<root/>" gives "xml", while "{...}",
            // an empty string or leading whitespace gives "json". Level is copied from the
            // tracer's current level.
            _traceStrategy.Trace(new FormsRecognizerTraceProperties()
            {
                Level = tracer.Level,
                Extension = data.StartsWith("<") ? "xml" : "json",
                RadNumber = RadNumber,
                Function = FormsRecognizerFunction,
                Title = traceTitle

            }, data);
        }
    }
}

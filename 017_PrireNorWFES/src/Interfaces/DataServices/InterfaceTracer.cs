/*
 * Writes interface request and response payloads to trace channels before and after a mapping
 * transformation, and when the mapping metadata is loaded. The IsRequest flag picks which channel
 * of each request/response pair an event uses, and an event writes only when that channel has Info
 * enabled. The content type decides whether the JSON or the XML payload is written and which
 * extension it gets. All writes go through the private Trace method, which logs a title to the
 * channel and hands the data to the trace strategy with a file name prefix built from RadNumber
 * and the title.
 */
using PrireNor.Defs.Traces;
using RestServiceVO = PrireNor.Interop.CRestService;
using PrireNor.Web.Interfaces.MappingComponent.Model;
using PrireNor.WFES.Interfaces.Trace;
using Prirenor.Trace;
using System;
using System.Diagnostics;
using PrireNor.Interop.ServiceInvokator;

namespace PrireNor.WFES.Interfaces.DataServices
{
    public class InterfaceTracer : IMappingTracer
    {
        #region Constants

        /// <summary>
        /// These titles are logged as they are, and with their spaces removed they also become part
        /// of the trace file name prefix.
        /// </summary>
        private const string Request = "Prirenor SOA Request";
        private const string Response = "Prirenor SOA Response";
        private const string RequestTrasnformed = "Prirenor SOA Request Transformed";
        private const string ResponseTrasnformed = "Prirenor SOA Response Transformed";
        private const string RequestMapping = "Prirenor SOA Request Mapping";
        private const string ResponseMapping = "Prirenor SOA Response Mapping";

        #endregion Constants

        #region Properties

        /// <summary>
        /// When true, events use the request channels, and when false the response channels; the
        /// radNumber-only constructor leaves it false, so that instance traces responses.
        /// </summary>
        public bool IsRequest { get; set; }
        public string RadNumber { get; set; }
        /// <summary>
        /// Defaults to "XML"; any value other than exactly "JSON" makes the events write the XML
        /// payload with the "xml" extension.
        /// </summary>
        private String ContentType = "XML";
        /// <summary>
        /// Initialized once per instance; TraceStrategyBuilder returns one of the cloud or
        /// on-premise strategies named in its type arguments.
        /// </summary>
        private readonly ITraceStrategy<InterfaceTraceProperties> _traceStrategy = TraceStrategyBuilder.GetStrategy<InterfaceCloudTraceStrategy, InterfaceOnPremiseTraceStrategy, InterfaceTraceProperties>();


        #endregion Properties

        #region Constructors

        public InterfaceTracer(string radNumber) {
            RadNumber = radNumber;
        }

        public InterfaceTracer(bool isRequest, string radNumber)
        {
            IsRequest = isRequest;
            RadNumber = radNumber;
        }

        public InterfaceTracer(bool isRequest, string radNumber, string contentType)
        {
            IsRequest = isRequest;
            RadNumber = radNumber;

            // A null content type keeps the "XML" default; otherwise the value goes through
            // GetContentType and ToString, and the result is later compared with "JSON".
            ContentType = contentType == null ? ContentType : RestServiceVO.GetContentType(contentType).ToString();
        }

        #endregion Constructors

        #region Interface Implementation

        /// <summary>
        /// Traces the before transformation.
        /// </summary>
        /// <param name="xmlMappingData">The XML mapping data.</param>
#pragma warning disable 612 , 618
        public void OnTraceBeforeTransformation(string xmlMappingData)
        {
            // Passes empty JSON data together with the field's content type, so with "JSON" this
            // overload traces an empty payload.
            OnTraceBeforeTransformation(xmlMappingData, string.Empty, ContentType);
        }
#pragma warning restore 612 , 618

        /// <summary>
        /// The ContentType parameter hides the field, so the caller's value decides JSON or XML
        /// here, not the one given to the constructor.
        /// </summary>
        public void OnTraceBeforeTransformation(string xmlMappingData, string jsonData, string ContentType)
        {
            var requestTrace = TraceManager.GetTrace(PrireNorTraces.Connectors_Interfaces_Request);
            var responseTrace = TraceManager.GetTrace(PrireNorTraces.Connectors_Interfaces_Response);

            // At most one channel is written per call. If IsRequest is true but the request
            // channel is off, nothing is traced, because the response branch requires IsRequest to
            // be false.
            if (IsRequest && requestTrace.IsLevelEnabled(TraceLevel.Info))
            {
                if (ContentType == "JSON")
                {
                    Trace(Request, requestTrace, jsonData, "json");
                }
                else
                {
                    Trace(Request, requestTrace, xmlMappingData, "xml");
                }
            }
            else if (!IsRequest && responseTrace.IsLevelEnabled(TraceLevel.Info))
            {
                
                if (ContentType == "JSON")
                {
                    Trace(Response, responseTrace, jsonData, "json");
                }
                else
                {
                    Trace(Response, responseTrace, xmlMappingData, "xml");
                }
            }
        }

        /// <summary>
        /// Unlike the other events, this one ignores IsRequest and can write both the request and
        /// the response, each gated by its own channel.
        /// </summary>
        public void OnTraceWhenErrorHappens(string request, string response, ServiceInvokatorContext context)
        {
            var requestTrace = TraceManager.GetTrace(PrireNorTraces.Connectors_Interfaces_Request);
            var responseTrace = TraceManager.GetTrace(PrireNorTraces.Connectors_Interfaces_Response);
            if (requestTrace.IsLevelEnabled(TraceLevel.Info))
            {
                // The request trace puts URL, method, headers and body on separate lines, so the
                // failed call can be read back from a single trace.
                var requestValue = $"URL: {context.FullUrl}\r\nMethod: {context.MethodName}\r\nHeaders: {context.RequestHeaderValues}\r\nBody: {request}";
                // An empty extension is passed, and isError makes Trace append "_ERROR" to the
                // title.
                Trace(Request, requestTrace, requestValue, string.Empty, true);
            }

            if (responseTrace.IsLevelEnabled(TraceLevel.Info))
            {
                var responseValue = $"Status Code: {context.HttpResult.HttpStatusCode}\r\nBody: {response}";
                Trace(Response, responseTrace, responseValue, string.Empty, true);
            }
        }

        /// <summary>
        /// Traces the before transformation.
        /// </summary>
        /// <param name="xmlMappingData">The XML mapping data.</param>
        /// <param name="jsonData">The json data.</param>
        public void OnTraceBeforeTransformation(string xmlMappingData, string jsonData)
        {
            OnTraceBeforeTransformation(xmlMappingData, jsonData, ContentType);
        }

        /// <summary>
        /// Traces the after transformation.
        /// </summary>
        /// <param name="xmlMappingData">The XML mapping data.</param>
        /// <param name="jsonData">The json data.</param>
        public void OnTraceAfterTransformation(string xmlMappingData, string jsonData)
        {
            OnTraceAfterTransformation(xmlMappingData, jsonData, ContentType);
        }

        /// <summary>
        /// Traces the after transformation.
        /// </summary>
        /// <param name="xmlMappingData">The XML mapping data.</param>
#pragma warning disable 612 , 618
        public void OnTraceAfterTransformation(string xmlMappingData)
        {
            OnTraceAfterTransformation(xmlMappingData, string.Empty, ContentType);
        }
#pragma warning restore 612 , 618

        /// <summary>
        /// Works the same way as the before-transformation overload, but uses the transformed
        /// channels and titles.
        /// </summary>
        public void OnTraceAfterTransformation(string xmlMappingData, string jsonData, string ContentType)
        {
            var requestTrace = TraceManager.GetTrace(PrireNorTraces.Connectors_Interfaces_RequestTransformed);
            var responseTrace = TraceManager.GetTrace(PrireNorTraces.Connectors_Interfaces_ResponseTransformed);

            if (IsRequest && requestTrace.IsLevelEnabled(TraceLevel.Info))
            {
                if (ContentType == "JSON")
                {
                    Trace(RequestTrasnformed, requestTrace, jsonData, "json");
                }
                else
                {
                    Trace(RequestTrasnformed, requestTrace, xmlMappingData, "xml");
                }
            }
            else if (!IsRequest && responseTrace.IsLevelEnabled(TraceLevel.Info))
            {
                if (ContentType == "JSON")
                {
                    Trace(ResponseTrasnformed, responseTrace, jsonData, "json");
                }
                else
                {
                    Trace(ResponseTrasnformed, responseTrace, xmlMappingData, "xml");
                }
            }

        }

        /// <summary>
        /// Traces the when an error happens.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        public void OnMappingError(string errorMessage)
        {
        }

        /// <summary>
        /// Traces the mapping metadata load.
        /// </summary>
        /// <param name="jsonMappingMetadata">The json mapping metadata.</param>
        public void OnMappingMetadataLoad(string jsonMappingMetadata)
        {
            var requestTrace = TraceManager.GetTrace(PrireNorTraces.Connectors_Interfaces_requestMapping);
            var responseTrace = TraceManager.GetTrace(PrireNorTraces.Connectors_Interfaces_responseMapping);

            // Mapping metadata is always written as JSON, whatever the content type.
            if (IsRequest && requestTrace.IsLevelEnabled(TraceLevel.Info))
            {
                Trace(RequestMapping, requestTrace, jsonMappingMetadata, "json");
            }
            else if (!IsRequest && responseTrace.IsLevelEnabled(TraceLevel.Info))
            {
                Trace(ResponseMapping, responseTrace, jsonMappingMetadata, "json");
            }
        }

        /// <summary>
        /// Determines whether [should trace on before transformation].
        /// </summary>
        public bool ShouldTraceOnBeforeTransformation()
        {
            var requestTrace = TraceManager.GetTrace(PrireNorTraces.Connectors_Interfaces_Request);
            var responseTrace = TraceManager.GetTrace(PrireNorTraces.Connectors_Interfaces_Response);
            // Returns true if either channel is enabled, regardless of IsRequest, so a caller may
            // prepare data that this instance then does not write.
            return requestTrace.IsLevelEnabled(TraceLevel.Info) || responseTrace.IsLevelEnabled(TraceLevel.Info);
        }

        /// <summary>
        /// Determines whether [should trace on after transformation].
        /// </summary>
        public bool ShouldTraceOnAfterTransformation()
        {
            var requestTrace = TraceManager.GetTrace(PrireNorTraces.Connectors_Interfaces_RequestTransformed);
            var responseTrace = TraceManager.GetTrace(PrireNorTraces.Connectors_Interfaces_ResponseTransformed);
            return requestTrace.IsLevelEnabled(TraceLevel.Info) || responseTrace.IsLevelEnabled(TraceLevel.Info);
        }

        /// <summary>
        /// Determines whether [should trace on metadata load transformation].
        /// </summary>
        /// <returns>bool</returns>
        public bool ShouldTraceOnMetadataLoadTransformation()
        {
            var requestTrace = TraceManager.GetTrace(PrireNorTraces.Connectors_Interfaces_requestMapping);
            var responseTrace = TraceManager.GetTrace(PrireNorTraces.Connectors_Interfaces_responseMapping);
            return requestTrace.IsLevelEnabled(TraceLevel.Info) || responseTrace.IsLevelEnabled(TraceLevel.Info);
        }

        #endregion Interface Implementation

        #region Methods

        /// <summary>
        /// Traces the specified trace title.
        /// </summary>
        /// <param name="traceTitle">The trace title.</param>
        /// <param name="tracer">The tracer.</param>
        /// <param name="data">The data.</param>
        /// <param name="extension">The extension.</param>
        private void Trace(String traceTitle, Tracer tracer, string data, string extension, bool isError=false)
        {
            // Example: with RadNumber "R1", the title "Prirenor SOA Request" and isError true, the
            // channel logs "Prirenor SOA Request_ERROR" and the strategy receives the prefix
            // "R1_PrirenorSOARequest_ERROR".
            if (isError)
            { 
                traceTitle += "_ERROR";
            }
            tracer.TraceInformation(traceTitle);
            // Spaces are stripped only after the channel has logged the readable title; the
            // stripped form is used only for the name prefix.
            traceTitle = traceTitle.Replace(" ", string.Empty);
            _traceStrategy.Trace(new InterfaceTraceProperties{Extension = extension, NamePrefix = RadNumber + "_" + traceTitle}, data);

        }
        #endregion Methods
    }
}

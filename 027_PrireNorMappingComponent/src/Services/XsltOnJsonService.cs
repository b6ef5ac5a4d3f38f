namespace PrireNor.MappingComponent.Services
{
    using PrireNor.WFES.Interfaces.DataServices;
    using global::PrireNor.Web.Interfaces.MappingComponent.Model;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Xml.Xsl;

    [Serializable]
    [Prirenor.Injection.Attributes.DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class XsltOnJsonService : IXsltOnJsonService
    {
        private readonly IJSONConvertService _jsonConvertService;

        /// <summary>
        /// Initializes a new instance of the <see cref="XsltOnJsonService"/> class.
        /// </summary>
        /// <param name="jsonConvertService">The json convert service.</param>
        public XsltOnJsonService(IJSONConvertService jsonConvertService)
        {
            _jsonConvertService = jsonConvertService;
        }

        /// <summary>
        /// Transforms the specified input json using the specified xsl transformation, after the transformation, if indicated, 
        /// the namespaces are removed from the xml.
        /// </summary>
        /// <param name="inputJson">The input json.</param>
        /// <param name="xsl">The xsl.</param>
        /// <param name="sourceIsPrirenor">if set to <c>true</c> [source is prirenor].</param>
        /// <param name="mappingTracer">The mapping tracer.</param>
        /// <param name="removeNameSpacesFromXml">if set to <c>true</c> [remove name spaces from XML].</param>
        /// <returns>The json transformed.</returns>
        public string Transform(string inputJson, string xsl, bool sourceIsPrirenor, IMappingTracer mappingTracer, string radNumber = "", bool removeNameSpacesFromXml = false)
        {
            string result = string.Empty;

            /* initialize xml document */
            XmlDocument xmlDocument = new XmlDocument();

            if (!string.IsNullOrEmpty(inputJson))
            {
                if (mappingTracer.ShouldTraceOnBeforeTransformation())
                {
                    // The input is wrapped in a single "tracecontainer" property so that the XML
                    // conversion has exactly one root element.
                    var jsonTraceContainer = string.Format("{{ \"tracecontainer\":{0} }}", inputJson);
                    var xmlTrace = _jsonConvertService.JSONtoXML(jsonTraceContainer, string.Empty).OuterXml;
                    mappingTracer.OnTraceBeforeTransformation(xmlTrace, string.Empty, "xml");
                }

                /* convert the json obtained from prirenor */
                xmlDocument = _jsonConvertService.JSONtoXML(inputJson, string.Empty);

                /* transform the xml by by using xslt after the transform, if remove declaration namespaces is true, the namespaces are
                * removed from the Xml*/
                var xmlTransformed = this.ApplyXslt(xmlDocument.OuterXml, xsl);
                // The transform output is reloaded into a DOM so that namespaces can be removed
                // and Json.NET can serialize it.
                XmlDocument xmlDocumentForConvert = new XmlDocument();
                xmlDocumentForConvert.LoadXml(xmlTransformed);

                if (removeNameSpacesFromXml)
                {
                    // Only element nodes below the first child are visited; for a document
                    // starting with an XML declaration, FirstChild is that declaration and no
                    // element is reached.
                    removeNamespaces(xmlDocumentForConvert.FirstChild);
                }
                
                /* performs the convert of the xml transform to json */
                result = JsonConvert.SerializeXmlNode(xmlDocumentForConvert);

                if (mappingTracer.ShouldTraceOnAfterTransformation())
                {
                    // The tracer receives the value of the first property of the result, or the
                    // whole result when it does not parse as a JSON object.
                    var realRequest = getRealRequest(result);
                    mappingTracer.OnTraceAfterTransformation(xmlTransformed, realRequest);
                }

                return result;
            }

            return string.Empty;
        }

        /// <summary>
        /// Removes the namespaces in an Xml.
        /// </summary>
        /// <param name="xml">The XML.</param>
        private void removeNamespaces(XmlNode xml)
        {
            if (xml.Attributes != null)
            {
                // Only the default "xmlns" attribute is removed; prefixed namespace declarations
                // stay.
                xml.Attributes.Remove(xml.Attributes["xmlns"]);
            }

            if (xml.HasChildNodes)
            {
                foreach (XmlNode child in xml.ChildNodes)
                {
                    if (child.NodeType == XmlNodeType.Element)
                    {
                        removeNamespaces(child);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the real request that was received in the web service.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>The request using xmlTransformed or sourceJson.</returns>
        private static string getRealRequest(string request)
        {
            string realRequest = request;
            var jsonRequest = getJsonChild(realRequest);
            if (jsonRequest != null)
            {
                // Takes the value of the first property, which strips the single root element name
                // that SerializeXmlNode adds.
                realRequest = ((JProperty)jsonRequest.First).Value.ToString();
            }

            return realRequest;
        }

        /// <summary>
        /// Gets the json child.
        /// </summary>
        /// <param name="trace">The trace.</param>
        /// <returns>The json child or null</returns>
        private static JObject getJsonChild(string trace)
        {
            JObject json = null;
            try
            {
                // Parse failures are swallowed so the caller falls back to the raw string.
                json = JObject.Load(new JsonTextReader(new StringReader(trace)));
            }
            catch (Exception)
            { }
            return json;
        }

        /// <summary>
        /// Apply XSLT on a given Xml
        /// </summary>
        /// <param name="xml">The xml.</param>
        /// <param name="xsl">The XSL.</param>
        /// <returns>The xml content transformed by xslt</returns>
        private string ApplyXslt(string xml, string xsl)
        {
            byte[] Xml;
            if (!string.IsNullOrEmpty(xml))
            {
                Xml = UTF8Encoding.UTF8.GetBytes(xml);
            }
            else
            {
                Xml = UTF8Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><doc></doc>");
            }

            var xmlStream = new MemoryStream(Encoding.UTF8.GetBytes(xsl));

            MemoryStream outgoingStream;
            var createdXml = new MemoryStream(Xml);

            var xmlTextReader = new XmlTextReader(xmlStream);
            // A null resolver stops the stylesheet reader from fetching external resources while
            // loading.
            xmlTextReader.XmlResolver = null;

            var sourceXml = new System.Xml.XPath.XPathDocument(createdXml);
            var targetXSl = new System.Xml.Xsl.XslCompiledTransform();
            targetXSl.Load(xmlTextReader);
            outgoingStream = new MemoryStream();
            XmlWriter outgoingXmlStream = new XmlTextWriter(outgoingStream, UTF8Encoding.UTF8);
            targetXSl.Transform(sourceXml, outgoingXmlStream);
            outgoingXmlStream.Flush();
            // The stream is rewound after flushing, otherwise reading would start at the end and
            // return nothing.
            outgoingStream.Position = 0;
            var transworkflow = new StreamReader(outgoingStream).ReadToEnd();
            
            return transworkflow;
        }
    }
}

/*
 * Sends a SOAP request built from the "xmlData" request parameter through the injected request
 * wrapper. Invoke rejects any verb but POST, parses the body, and detects SOAP 1.1 or 1.2 from the
 * envelope namespace declared on the root. It then chooses the matching content type and adds a
 * SOAPAction header only in the SOAP 1.1 case that needs it. The wrapper's response text is
 * returned unchanged.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using System.Net;

namespace Prirenor.AutoTesting.Scenario.Runner.Caller
{
    internal class SoapCaller : ICaller
    {
        private enum SoapVersion
        {
            Soap11,
            Soap12
        }

        private readonly IRequestWrapper _requestWrapper;

        public SoapCaller(IRequestWrapper requestWrapper)
        {
            _requestWrapper = requestWrapper;
        }

        /// <summary>
        /// Gets the SOAP action of the given XML
        /// </summary>
        /// <param name="xmlData">SOAP XML to read</param>
        /// <returns>The url of the action defined in the request</returns>
        private string GetSoapAction(XDocument xmlData)
        {
            var ns = XNamespace.Get("http://schemas.xmlsoap.org/soap/envelope/");

            // Utils.CreateUri builds the action URI from the namespace and local name of the first
            // element inside the SOAP 1.1 Body. This lookup uses only the 1.1 namespace, which
            // matches its single caller.
            var url = xmlData.Root
                            .Elements(ns + "Body")
                            .Elements()
                            .Select(x => Utils.CreateUri(x.Name.NamespaceName, x.Name.LocalName))
                            .FirstOrDefault();

            if (url == null)
            {
                throw new ArgumentException("There isn't any SOAP action defined in the XML body", "SOAPAction");
            }

            return url.ToString();
        }

        /// <summary>
        /// Gets the XML data from the parameters
        /// </summary>
        /// <param name="parameters">Request parameters</param>
        /// <returns>The Xml loaded in the parameters</returns>
        private XDocument GetXmlData(IDictionary<string, string> parameters)
        {
            // A missing parameter throws ArgumentException. XML that does not parse is rethrown as
            // a plain Exception, with the parse error as its inner exception.
            if (!parameters.ContainsKey("xmlData"))
            {
                throw new ArgumentException("There is no body for the SOAP request", "xmlData");
            }

            try
            {
                var xml = parameters["xmlData"];
                var doc = XDocument.Parse(xml);
                return doc;
            }
            catch (System.Xml.XmlException ex)
            {
                throw new Exception("The body of the request is not a valid XML", ex);
            }
        }

        /// <summary>
        /// Creates the SOAP headers based on the SOAP version and the XML being sent
        /// </summary>
        /// <param name="soapVersion">The soap version we will use</param>
        /// <param name="xmlData">The XML to be sent</param>
        /// <returns></returns>
        private NameValueCollection CreateHeaders(SoapVersion soapVersion, XDocument xmlData)
        {
            var headers = new NameValueCollection();

            // SOAP 1.2 requests never get a SOAPAction header. For SOAP 1.1 the header is skipped
            // when the body text contains one particular "soa" namespace declaration. This is a
            // plain text match, so the same namespace declared with another prefix or other
            // quoting still gets the header.
            if (soapVersion == SoapVersion.Soap11 && !xmlData.ToString().Contains("xmlns:soa=\"http://SOA.PrireNor/\""))
            {
                var soapAction = GetSoapAction(xmlData);
                headers.Add("SOAPAction", soapAction);
            }

            return headers;
        }

        /// <summary>
        /// Verifies if the XML is a valid SOAP XML
        /// </summary>
        /// <param name="xmlData">The XML to verify</param>
        /// <returns>The SOAP version of the request</returns>
        private SoapVersion GetSoapVersion(XDocument xmlData)
        {
            // SOAP 1.1 is checked first. GetPrefixOfNamespace looks for a prefix bound to the
            // envelope namespace, so an envelope declared only as the default namespace, with no
            // prefix, counts as neither version and throws.
            var soap11Prefix = xmlData.Root.GetPrefixOfNamespace(XNamespace.Get("http://schemas.xmlsoap.org/soap/envelope/"));
            if (string.IsNullOrEmpty(soap11Prefix))
            {
                var soap12Prefix = xmlData.Root.GetPrefixOfNamespace(XNamespace.Get("http://www.w3.org/2003/05/soap-envelope"));
                if (string.IsNullOrEmpty(soap12Prefix))
                {
                    throw new Exception("The xml data is not a SOAP 1.1 or SOAP 1.2 valid message");
                }

                return SoapVersion.Soap12;
            }

            return SoapVersion.Soap11;
        }

        /// <summary>
        /// Executes the request to the specified address and using the given method and parameters
        /// </summary>
        /// <param name="method">The request verb</param>
        /// <param name="host">The host to use</param>
        /// <param name="handler">The url to invoke </param>
        /// <param name="parameters">The request parameters</param>
        /// <returns>The data of the response</returns>
        public string Invoke(RequestVerb method, string host, string handler, Dictionary<string, string> parameters, CookieContainer container, int timeOut)
        {

            if (method != RequestVerb.Post)
            {
                throw new ArgumentException("SOAP Request must be POST", method.ToString());
            }

            var url = Utils.CreateUri(host, handler);
            var xmlData = GetXmlData(parameters);

            //Verify what are we dealing with SOAP version 1.1 or 1.2
            var soapVersion = this.GetSoapVersion(xmlData);
            // For example, a 1.1 envelope is sent as "text/xml; charset=utf-8" and a 1.2 one as
            // "application/soap+xml; charset=utf-8".
            var contentType = (soapVersion == SoapVersion.Soap11 ? "text/xml" : "application/soap+xml") + "; charset=utf-8";
            var headers = this.CreateHeaders(soapVersion, xmlData);

            // XDocument.ToString drops the XML declaration, so the body sent is only the indented
            // element tree. method.ToString() yields "Post", which the wrapper upper-cases.
            var data = _requestWrapper.Execute(url.ToString(), method.ToString(), xmlData.ToString(), contentType, timeOut, headers, container);
            return data;
        }
    }
}

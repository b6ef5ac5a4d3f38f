using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.RPA.BluePrism;
using Prirenor.Trace;
using PrireNor.Interop.Rpa.Logger;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using DefObj = PrireNor.Defs;
using Util = Prirenor.UtilCommon;
namespace PrireNor.Interop.Rpa.BluePrism
{
    /// <summary>
    /// Class that allows us to invoke Blue Prism processes
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class BluePrismProcessInvokatorManager : IBluePrismProcessInvokatorManager
    {
        /// <summary>
        /// Tracer
        /// </summary>
        private readonly Tracer _trace;

        public BluePrismProcessInvokatorManager()
        {
            _trace = TraceManager.GetTrace(PrireNorTraces.Rpa);
        }

        /// <summary>
        /// Method that allows us to invoke Blue Prism processes
        /// </summary>
        /// <returns>The result of invoking the process</returns>
        /// <param name="bluePrismConnection">Blue Prism connection data</param>
        /// <param name="body">Body that's going to be passed to Blue Prism before invoking it</param>
        /// <param name="process">Process getting invoked</param>
        /// <param name="webProxy">WebProxy to use when the invocation is made</param>
        public string Invoke(BluePrismConnection bluePrismConnection, string body, string process, WebProxy webProxy)
        {
            // The server value is used as given, so it must not end with a slash or the path would
            // contain "//ws/".
            string url = bluePrismConnection.Server + "/ws/" + process;
            string responseText = string.Empty;

            // The diagnostic scope records the target URL and the elapsed time of the whole call,
            // failures included.
            using (((DiagnosticEvent)(ExternalTime)"Service")["RestURL", url])
            {
                try
                {
                    responseText = GetResponse(bluePrismConnection, body, process, url, webProxy);
                }
                catch (Exception ex)
                {
                    // The logger is created only on failure, so successful calls never build it.
                    var log = new RpaLogManager("BluePrism", TraceManager.GetTrace(PrireNorTraces.Rpa));

                    var webException = ex as WebException;

                    ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>
                        .Service.WriteErrorInEventLog(responseText == string.Empty ? "ERROR: " + url + "\n\rStackTrace:\n\r" + DefObj.UtilServer.ExtractException(ex) : responseText);

                    log.WriteError(ex.Message);

                    // A timeout can surface as a WebException or wrapped as the inner exception of
                    // another one; both cases become a validation error with a localized message.
                    if ((webException != null && webException.Status == WebExceptionStatus.Timeout) ||
                         (ex.InnerException != null && ex.InnerException.GetType() == typeof(WebException) && ((WebException)ex.InnerException).Status == WebExceptionStatus.Timeout))
                    {
                        throw new DefObj.CValidationException(
                            DefObj.BaseApplicationException.ENumberError.eDataProcessingError,
                            Prirenor.UtilCommon.CResources.GetResourceString("CWebService_WebServiceInvocationTimedOut", "The operation has timed out"),
                            false);
                    }
                    else
                    {
                        // Anything other than a timeout goes back to the caller after it has been
                        // written to the event log and the RPA log.
                        throw ex;
                    }
                }
                finally
                {
                    // Runs on success and on every failure path, so the end time is always
                    // recorded.
                    InterfaceErrorLogger.SetEndTime(7000);
                }
            }

            return responseText;
        }

        /// <summary>
        /// Creates the request and waits for the response from the SOAP service.
        /// </summary>
        /// <returns>Service XML response</returns>
        /// <param name="bluePrismConnection">Blue Prism connection data</param>
        /// <param name="body">SOAP envelope sent to the service</param>
        /// <param name="process">Process getting invoked</param>
        /// <param name="url">Url of the service</param>
        /// <param name="webProxy">WebProxy to use when the invocation is made</param>
        private string GetResponse(BluePrismConnection bluePrismConnection, string body, string process, string url, WebProxy webProxy)
        {
            string soapResult = null;
            // A null resolver stops external entities or DTDs named in the XML from being fetched.
            XmlDocument soapEnvelopeXml = new XmlDocument() { XmlResolver = null };
            // A malformed body throws an XmlException here, before any connection is opened.
            soapEnvelopeXml.LoadXml(body);
            HttpWebRequest webRequest = CreateWebRequest(bluePrismConnection, process, url, webProxy);
            InsertSoapEnvelopeIntoWebRequest(soapEnvelopeXml, webRequest);

            // This blocks the calling thread until the server answers or the timeout above
            // elapses. EndGetResponse throws a WebException for non-success HTTP status codes.
            IAsyncResult asyncResult = webRequest.BeginGetResponse(null, null);
            if (!asyncResult.AsyncWaitHandle.WaitOne(webRequest.Timeout))
            {
                webRequest.Abort();
                throw new WebException("The operation has timed out", WebExceptionStatus.Timeout);
            }

            using (WebResponse webResponse = webRequest.EndGetResponse(asyncResult))
            {
                using (StreamReader rd = new StreamReader(webResponse.GetResponseStream()))
                {
                    soapResult = rd.ReadToEnd();

                    // Checked while the reply is still open. A SOAP fault is thrown as a
                    // SoapException, which Invoke logs and rethrows.
                    ValidExceptionInXMLResponse(soapResult);
                }
            }

            return soapResult;
        }

        /// <summary>
        /// Method that allows us to insert the SOAP XML Block into request
        /// </summary>
        /// <param name="soapEnvelopeXml">Soap envelope xml.</param>
        /// <param name="webRequest">Web request object.</param>
        private void InsertSoapEnvelopeIntoWebRequest(XmlDocument soapEnvelopeXml, HttpWebRequest webRequest)
        {
            using (Stream stream = webRequest.GetRequestStream())
            {
                soapEnvelopeXml.Save(stream);
            }
        }

        /// <summary>
        /// Method that allows us to generate the web request against the service
        /// </summary>
        /// <returns>The web request.</returns>
        /// <param name="bluePrismConnection">Blue Prism conneciton object</param>
        private HttpWebRequest CreateWebRequest(BluePrismConnection bluePrismConnection, string process, string url, WebProxy webProxy)
        {
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
            webRequest.Proxy = webProxy;
            webRequest.Method = "POST";
            // 20 * 60 * 60 * 1000 = 72,000,000 ms, so a call may wait up to 20 hours before the
            // request reports a timeout.
            webRequest.Timeout = 20 * 60 * 60 * 1000;
            webRequest.ContentType = "text/xml";
            // Each call opens a new connection and closes it afterwards.
            webRequest.KeepAlive = false;

            // Basic authentication encodes "user:password" as ISO-8859-1 bytes in Base64.
            // Characters outside that code page are not kept as written.
            string credentials = Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(
                bluePrismConnection.UserNameOrEmailAddress + ":" + bluePrismConnection.Password));

            webRequest.Headers.Add("Authorization", "Basic " + credentials);

            return webRequest;
        }

        /// <summary>
        /// Method that allows us to check if exists any kind of exception in the XML SOAP response
        /// </summary>
        /// <param name="response">Response's XML.</param>
        private void ValidExceptionInXMLResponse(string response)
        {
            List<string> exceptions = new List<string>();
            XmlDocument xml = new XmlDocument() { XmlResolver = null };
            // A reply that is not well-formed XML throws an XmlException rather than returning raw
            // text.
            xml.LoadXml(response);
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(xml.NameTable);
            nsmgr.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");

            // Only faults in the SOAP 1.1 envelope namespace match this path. Every matching fault
            // is collected, not just the first.
            XmlNodeList soapFaultsNodes = xml.SelectNodes("//soap:Envelope/soap:Body/soap:Fault", nsmgr);
            if (soapFaultsNodes != null && soapFaultsNodes.Count > 0)
            {
                foreach (XmlNode soapException in soapFaultsNodes)
                {
                    exceptions.Add(soapException.InnerText);
                }

                // Texts of all faults are joined with commas into a single message.
                throw new System.Web.Services.Protocols.SoapException(string.Join(",", exceptions), null);
            }
        }
    }
}

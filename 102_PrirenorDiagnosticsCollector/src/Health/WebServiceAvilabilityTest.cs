/*
 * Probes a SOAP web service by POSTing an empty body with a SOAPAction header built from the
 * method name. A normal response means available. On a WebException the service still counts as
 * available if it sent back a body that parses as XML, such as a SOAP fault; it is unavailable
 * when there is no response at all or the body is not XML. The idea is that a server answering in
 * XML is up even when the call itself fails.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;

namespace Prirenor.Diagnostics.Collector.Health
{
    /// <summary>
    /// Encapsulates the aggregation of Webservice availability checks.
    /// </summary>
    public class WebServiceAvilabilityTest : IAvailabilityTest
    {
        #region IAvailabilityTest Implementation
        private string webserviceurl;
        private string methodname;

        public string Name
        {
            get { return "WebService"; }
        }

        public string Details
        {
            get { return String.Format("ServiceURL:{0}  WebMethod:{1} ", webserviceurl, methodname); }
        }

        public WebServiceAvilabilityTest(string webServiceUrl, string methodName)
        {
            webserviceurl = webServiceUrl;
            methodname = methodName;
        }

        public bool IsAvailable()
        {
            // Create and the header setup run before the try, so a bad URL throws to the caller
            // instead of returning false.
            WebRequest webrequest = WebRequest.Create(webserviceurl);
            webrequest.Method = "POST";
            webrequest.ContentType = "application/soap+xml";
            webrequest.Headers.Add("SOAPAction", "\"http://tempuri.org/" + methodname + "\"");
            try
            {
                // Opening the request stream is inside the try, so connection failures there
                // return false.
                webrequest.GetRequestStream().Close();
                WebResponse response = webrequest.GetResponse();
                response.Close();
                return true;
            }
            catch (WebException ex)
            {
                WebResponse response = ex.Response;
                // No response object means the request never got an HTTP answer, for example a DNS
                // failure or a refused connection.
                if (response == null)
                    return false;
                Stream steam = response.GetResponseStream();
                // Reads the whole body, whatever ContentLength reports.
                MemoryStream body = new MemoryStream();
                steam.CopyTo(body);
                Byte[] buffer = body.ToArray();
                steam.Close();
                String ServiceResult = System.Text.Encoding.UTF8.GetString(buffer);
                try
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    // A null XmlResolver stops LoadXml from fetching external DTDs or entities
                    // that the response body refers to.
                    xmlDocument.XmlResolver = null;
                    xmlDocument.LoadXml(ServiceResult);
                    return true; //La respuesta está en formato XML
                }
                catch
                {
                    return false;
                }
            }
        }
        #endregion
    }
}

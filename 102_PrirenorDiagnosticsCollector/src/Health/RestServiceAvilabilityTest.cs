/*
 * Probes a REST endpoint with a TRACE request: a completed response counts as available, and a
 * WebException counts as unavailable.
 */
using System;
using System.Net;


namespace Prirenor.Diagnostics.Collector.Health
{
    /// <summary>
    /// Encapsulates the aggregation of REST Service availability checks.
    /// </summary>
    public class RestServiceAvilabilityTest : IAvailabilityTest
    {
        #region IAvailabilityTest Implementation
        private string restserviceurl;

        public string Name
        {
            get { return "REST"; }
        }

        public string Details
        {
            get { return String.Format("ServiceURL:{0}", restserviceurl); }
        }

        public RestServiceAvilabilityTest(string restServiceUrl, string methodName)
        {
            restserviceurl = restServiceUrl;
        }

        public bool IsAvailable()
        {
            // Request stream access happens inside the try, so connection failures there return
            // false.
            WebRequest webrequest = WebRequest.Create(restserviceurl);
            webrequest.Method = "TRACE";
            webrequest.ContentType = "plain/text";
            try
            {
                webrequest.GetRequestStream().Close();
                // For HTTP, GetResponse throws a WebException on error status codes, so only a
                // success status reaches return true; the stream and response are closed to free
                // the connection.
                webrequest.GetResponse().Close();
                return true;
            }
            catch (WebException)
            {
                return false;
            }
        }
        #endregion
    }
}

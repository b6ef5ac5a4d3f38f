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

        /// <summary>
        /// methodName is accepted but not used by this test.
        /// </summary>
        public RestServiceAvilabilityTest(string restServiceUrl, string methodName)
        {
            restserviceurl = restServiceUrl;
        }

        public bool IsAvailable()
        {
            // Request stream access happens outside the try, so failures there propagate to the
            // caller instead of returning false.
            WebRequest webrequest = WebRequest.Create(restserviceurl);
            webrequest.Method = "TRACE";
            webrequest.ContentType = "plain/text";
            webrequest.GetRequestStream().Close();
            try
            {
                // Only a WebException counts as unavailable; any response without one counts as
                // available.
                webrequest.GetResponse();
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

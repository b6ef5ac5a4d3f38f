/*
 * Sends one HTTP request and returns the response body as text. Execute configures the request
 * from its arguments, writes the body for POST, then reads the whole response as UTF-8. Callers
 * that pass the same CookieContainer across calls share cookies between those requests.
 */
using System;
using System.Net;
using System.Text;
using Prirenor.Injection.Attributes;
using System.Collections.Specialized;
using System.IO;

namespace Prirenor.AutoTesting.Scenario.Runner
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class RequestWrapper : IRequestWrapper
    {
        /// <summary>
        /// Execute a request to the given request uri; the request avoids certificate errors
        /// </summary>
        /// <param name="requestUri">The target request uri</param>
        /// <param name="method">The request verb ex: GET, POST, PUT, DELETE</param>
        /// <param name="requestBody">The dynamic data to send</param>
        /// <param name="contentType">The content type of the request</param>
        /// <param name="headers">The additional headers for the request</param>
        /// <param name="cookieContainer">The cookieContainer to store with the request</param>
        /// <returns>The request response or other relevant information.</returns>
        public string Execute(string requestUri, string method, string requestBody, string contentType, int timeOut, NameValueCollection headers, CookieContainer cookieContainer)
        {
            // If the URI's scheme does not produce an HttpWebRequest, an empty string is returned
            // and nothing is sent.
            if (!(WebRequest.Create(requestUri) is HttpWebRequest request))
            {
                return string.Empty;
            }

            request.ServerCertificateValidationCallback =
                        (sender, certificate, chain, errors) =>
                        {
                            return true;
                        };
            // Keep-alive is off, so each call uses a new connection.
            request.KeepAlive = false;
            // Upper-casing matters because WritePostData compares against "POST" exactly, while
            // callers pass values such as "Post".
            request.Method = method.ToUpper();
            request.Headers.Add(headers);

            // A timeout of zero or less keeps the request's default timeout.
            if (timeOut > 0)
            {
                request.Timeout = timeOut;
            }

            if (cookieContainer != null)
            {
                request.CookieContainer = cookieContainer;
            }

            WritePostData(requestBody, contentType, request);

            var response = GetResponseString(request);
            return response;
        }

        private static void WritePostData(string requestBody, string contentType, HttpWebRequest request)
        {
            // Only POST gets a body; every other verb sends none, whatever requestBody holds.
            if (request.Method != "POST")
            {
                return;
            }

            var data = Encoding.UTF8.GetBytes(requestBody);
            // ContentLength is the UTF-8 byte count, not the character count; for example, "é"
            // counts as 2.
            request.ContentLength = data.Length;
            request.ContentType = contentType;

            var requestStream = request.GetRequestStream();
            requestStream.Write(data, 0, data.Length);
            requestStream.Close();

        }

        private static string GetResponseString(HttpWebRequest request)
        {
            // Get the response.
            var responseString = string.Empty;

            // GetResponse throws WebException for error status codes, so those responses never
            // reach the reading code below.
            using (var response = request.GetResponse() as HttpWebResponse)
            {
                if (response == null)
                {
                    return responseString;
                }

                var stream = response.GetResponseStream();
                if (stream == null)
                {
                    return responseString;
                }

                // UTF-8 is the default, but a byte order mark in the body overrides it.
                using (var sr = new StreamReader(stream, Encoding.UTF8, true))
                {
                    responseString = sr.ReadToEnd();
                }
            }

            return responseString;
        }
    }
}

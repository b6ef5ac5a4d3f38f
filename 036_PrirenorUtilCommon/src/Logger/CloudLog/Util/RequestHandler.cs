/*
 * Wraps a single HTTP request: the constructor creates the message with its method, URL and extra
 * headers, callers add authorization, Accept and body, and Execute sends it through one static
 * HttpClient and reads the whole reply into a RequestHandlerResponse.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Prirenor.UtilCommon.Logger.CloudLog.Util
{
    /// <summary>
    /// Status is the HttpStatusCode name, such as "OK" or "NotFound", not the number; Response
    /// keeps the raw message for callers that need headers.
    /// </summary>
    public class RequestHandlerResponse
    {
        public string Status;
        public string Content;
        public bool IsSuccessStatusCode;
        public HttpResponseMessage Response;
        
        public RequestHandlerResponse()
        {
        }
    }

    /// <summary>
    /// One instance per request. All instances, and BatchHandler, share one HttpClient, and
    /// headers passed in go on this instance's request only.
    /// </summary>
    class RequestHandler
    {
        private string url;
        /// <summary>
        /// Static so every request in the process reuses one client and its connections.
        /// </summary>
        internal static readonly HttpClient SharedClient = new HttpClient();
        private HttpRequestMessage request;
        private Dictionary<string, string> headers;

        public RequestHandler(string url, HttpMethod method, Dictionary<string, string> headers = null)
        {
            this.url = url;
            this.headers = headers;
            this.PrepareBuildRequest(method);
        }

        private void PrepareBuildRequest(HttpMethod method)
        {
            this.request = new HttpRequestMessage(method, url);

            if (this.headers != null)
            {
                foreach (var header in this.headers)
                {
                    // Headers.Add rejects content headers such as Content-Type; those must go
                    // through SetRequestContent.
                    this.request.Headers.Add(header.Key, header.Value);
                }
            }
            else
            {
                this.headers = new Dictionary<string, string>();
            }
        }

        public void AddAuthorization(string scheme)
        {
            this.request.Headers.Add("Authorization", scheme);
        }

        public void SetAcceptHeader(string value)
        {
            this.request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(value));
        }

        public void SetRequestContent(string content, string contentType)
        {
            this.request.Content = new StringContent(content, Encoding.UTF8, contentType);
        }

        /// <summary>
        /// Reads the body as a string whatever the status, so failures still carry the service's
        /// error text.
        /// </summary>
        public async Task<RequestHandlerResponse> Execute()
        {
            HttpResponseMessage message = await SharedClient.SendAsync(this.request);

            return new RequestHandlerResponse()
            {
                Status = message.StatusCode.ToString(),
                Content = await message.Content.ReadAsStringAsync(),
                IsSuccessStatusCode = message.IsSuccessStatusCode,
                Response = message
            };
        }
    }
}

/*
 * Sends HTTP requests through a fresh HttpClient on every call, routed through an optional proxy
 * given at construction. ExecuteBatch only forwards to the private SendAsync, which builds the
 * client, applies the timeout and non-empty headers, sends, and disposes the client when done. The
 * proxy is the only state kept between calls.
 */
namespace Prirenor.Commons.Util.Helper
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Http;
    using System.Threading.Tasks;

    public class HttpClientHelper : IHttpClientHelper
    {
        /// <summary>
        /// Set once by the constructor; null means requests go out without an explicit proxy.
        /// </summary>
        private WebProxy _webProxy;

        public HttpClientHelper(WebProxy webProxy = null)
        {
            this._webProxy = webProxy;
        }

        public async Task<HttpResponseMessage> ExecuteBatch(
            HttpRequestMessage httpRequestMessage,
            TimeSpan timeOut,
            Dictionary<string, string> headers)
        {
            return await this.SendAsync(httpRequestMessage, timeOut, headers);
        }
        
        private async Task<HttpResponseMessage> SendAsync(
            HttpRequestMessage httpRequestMessage,
            TimeSpan timeout,
            Dictionary<string, string> headers)
        {
            // A new client per call means no connection reuse between calls; passing true lets
            // disposing the client also dispose the proxy handler.
            using (var client = this._webProxy != null ? new HttpClient(new HttpClientHandler { Proxy = this._webProxy }, true) : new HttpClient())
            {
                // The timeout covers the whole send, including reading the body, because the
                // content is read before the task completes.
                client.Timeout = timeout;

                // A null headers dictionary is allowed and just adds nothing.
                if (headers != null)
                {
                    foreach (var header in headers)
                    {
                        // Headers with a null or empty value are skipped;
                        // DefaultRequestHeaders.Add can throw for names that are invalid or belong
                        // on content, such as Content-Type.
                        if (!string.IsNullOrEmpty(header.Value))
                        {
                            client.DefaultRequestHeaders.Add(header.Key, header.Value);
                        }                        
                    }
                }
                
                try
                {
                    // ResponseContentRead buffers the whole body before returning, so the caller
                    // gets the response with its content already loaded.
                    return await client.SendAsync(httpRequestMessage, HttpCompletionOption.ResponseContentRead);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
    }
}

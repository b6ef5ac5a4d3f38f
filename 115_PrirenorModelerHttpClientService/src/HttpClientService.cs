// Part Prirenor.Modeler.HttpClientService (no other folder declares this namespace): the members the
// catalog client (014 Proxy/CatalogServer, CatalogClientConfiguration) calls, over System.Net.Http.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Prirenor.Modeler.HttpClientService.Enums;

namespace Prirenor.Modeler.HttpClientService.Enums
{
    /// <summary>
    /// ExecuteHttpRequest sends each member's name as the HTTP method through ToString, so the
    /// names must stay spelled exactly as the verbs.
    /// </summary>
    public enum RequestMethod
    {
        GET,
        POST,
        PUT,
        DELETE
    }
}

namespace Prirenor.Modeler.HttpClientService
{
    /// <summary>
    /// Proxy used by every request of one HttpClientService.
    /// </summary>
    public class ProxySettings
    {
        public string Address { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// This is passed as WebProxy's bypass-on-local flag, so local addresses skip the proxy
        /// when it is true.
        /// </summary>
        public bool BypassOnLocal { get; set; }
    }

    /// <summary>
    /// One request: where, how, the headers and the body.
    /// </summary>
    public class RequestConfiguration
    {
        public RequestConfiguration()
        {
            // Headers starts as an empty map so ExecuteHttpRequest can loop over it without a null
            // check. Assigning null to Headers makes that loop throw.
            Headers = new Dictionary<string, string>();
        }

        public Uri URL { get; set; }
        public RequestMethod Method { get; set; }
        public Dictionary<string, string> Headers { get; set; }
        public string AcceptHeader { get; set; }
        public string ContentTypeHeader { get; set; }
        public string JsonContent { get; set; }
    }

    /// <summary>
    /// Status and body of an answered request; ErrorDescription holds the body of a failed one.
    /// </summary>
    public class HttpResponse
    {
        public HttpStatusCode StatusCode { get; set; }
        public string Response { get; set; }
        public string ErrorDescription { get; set; }
    }

    /// <summary>
    /// Sends requests through one shared HttpClient.
    /// </summary>
    public class HttpClientService
    {
        /// <summary>
        /// InitializeHttpClientServiceWithProxy replaces this client, so any setting on the earlier
        /// client, such as a timeout, is lost. Set the proxy first, then the timeout.
        /// </summary>
        private HttpClient _client = new HttpClient();

        public void InitializeHttpClientServiceWithProxy(ProxySettings proxySettings)
        {
            var proxy = new WebProxy(proxySettings.Address, proxySettings.BypassOnLocal);
            // Credentials are attached only when a user name is given; without one, no credentials
            // are set on the proxy.
            if (proxySettings.UserName != null)
            {
                proxy.Credentials = new NetworkCredential(proxySettings.UserName, proxySettings.Password);
            }
            _client = new HttpClient(new HttpClientHandler { Proxy = proxy, UseProxy = true });
        }

        public void InitializeHttpClientServiceWithTimeout(TimeSpan timeout)
        {
            // HttpClient rejects property changes once it has sent a request, so this must run
            // before the first ExecuteHttpRequest.
            _client.Timeout = timeout;
        }

        public async Task<HttpResponse> ExecuteHttpRequest(RequestConfiguration requestConfiguration)
        {
            using (var request = new HttpRequestMessage(new HttpMethod(requestConfiguration.Method.ToString()), requestConfiguration.URL))
            {
                foreach (var header in requestConfiguration.Headers)
                {
                    // TryAddWithoutValidation skips, rather than throws on, headers this
                    // collection does not accept, such as Content-Type. The content type goes
                    // through ContentTypeHeader instead.
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                if (requestConfiguration.AcceptHeader != null)
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(requestConfiguration.AcceptHeader));
                }
                if (requestConfiguration.JsonContent != null)
                {
                    // A body is attached only when JsonContent is set. It is encoded as UTF-8,
                    // with ContentTypeHeader as the media type, or application/json when that is
                    // null.
                    request.Content = new StringContent(requestConfiguration.JsonContent, Encoding.UTF8, requestConfiguration.ContentTypeHeader ?? "application/json");
                }

                // Non-success status codes do not throw here. Only failures to send, including a
                // timeout, surface as exceptions.
                using (var response = await _client.SendAsync(request).ConfigureAwait(false))
                {
                    var body = response.Content == null ? null : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    // The body goes to Response on a success status and to ErrorDescription
                    // otherwise. For example, a 404 with body "missing" gives Response null and
                    // ErrorDescription "missing".
                    return new HttpResponse
                    {
                        StatusCode = response.StatusCode,
                        Response = response.IsSuccessStatusCode ? body : null,
                        ErrorDescription = response.IsSuccessStatusCode ? null : body
                    };
                }
            }
        }
    }
}

/*
 * Builds one HTTP request from a URL, method, headers, optional authorization, accept type and
 * UTF-8 body, then sends it synchronously through an HttpClient that all instances share. It
 * returns the status, the body text and the raw response.
 */
using System.Collections.Generic;
using System.Net.Http;

namespace Prirenor.Diagnostics.Collector.Storages.AzureTableStorage
{
	public class RequestHandler
	{
		private readonly string _url;
		/// <summary>
		/// One static client is reused by every handler, so connections are pooled instead of
		/// opened for each request.
		/// </summary>
		private static readonly HttpClient _sharedClient = new HttpClient();
		private readonly HttpRequestMessage _request;
		private readonly Dictionary<string, string> _headers;

        /// <summary>
        /// Headers go on this handler's request message only.
        /// </summary>
        public RequestHandler(string url, HttpMethod method, Dictionary<string, string> headers = null)
        {
            _url = url;
            // Each handler owns a single request message; HttpClient refuses to send the same
            // message twice, so Execute can succeed only once per instance.
            _request = new HttpRequestMessage(method, _url);
            _headers = headers ?? new Dictionary<string, string>();

            foreach (var header in _headers)
            {
                // Headers.Add validates each name, so content headers such as Content-Type throw
                // here; set them through SetRequestContent instead.
                _request.Headers.Add(header.Key, header.Value);
            }
        }

        public void AddAuthorization(string scheme)
		{
			_request.Headers.Add("Authorization", scheme);
		}

		public void SetAcceptHeader(string value)
		{
			_request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue(value));
		}

		public void SetRequestContent(string content, string contentType)
		{
			_request.Content = new StringContent(content, System.Text.Encoding.UTF8, contentType);
		}

		public RequestHandlerResponse Execute()
		{
            // Result blocks the calling thread until the response arrives, and again while the
            // body is read.
            var response = _sharedClient.SendAsync(_request).Result;

            return new RequestHandlerResponse
            {
                Status = response.StatusCode.ToString(),
                Content = response.Content.ReadAsStringAsync().Result,
                IsSuccessStatusCode = response.IsSuccessStatusCode,
				Response = response
            };
        }
	}
}

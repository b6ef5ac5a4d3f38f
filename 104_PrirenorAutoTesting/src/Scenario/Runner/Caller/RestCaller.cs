using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;

namespace Prirenor.AutoTesting.Scenario.Runner.Caller
{
    /// <summary>
    /// Sends every call as a form-encoded body through the request wrapper and returns the response
    /// content.
    /// </summary>
    internal class RestCaller : ICaller
    {
        private readonly IRequestWrapper _requestWrapper;

        public RestCaller(IRequestWrapper requestWrapper)
        {
            _requestWrapper = requestWrapper;
        }

        private NameValueCollection CreateHeaders()
        {
            // Every call asks for US English responses.
            var headers = new NameValueCollection { { "Accept-Language", "en-us" } };;
            return headers;
        }

        /// <summary>
        /// The invoke.
        /// </summary>
        /// <param name="method">
        /// The method.
        /// </param>
        /// <param name="host">
        /// The host.
        /// </param>
        /// <param name="handler">
        /// The handler.
        /// </param>
        /// <param name="parameters">
        /// The parameters.
        /// </param>
        /// <param name="container"> </param>
        /// <param name="timeOut"> </param>
        /// <returns>
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// Server URL is not found. Please check your configuration file.
        /// </exception>
        /// <exception cref="Exception">
        /// Exception downloading web file, getting HTTP response.
        /// </exception>
        public string Invoke(
            RequestVerb method, string host, string handler, Dictionary<string, string> parameters, CookieContainer container, int timeOut)
        {
            var uri = Utils.CreateUri(host, handler);

            // Prepare Data
            var data = Utils.EncodeFormData(parameters);
            // Fresh headers for each call, so one call's headers are never shared with another.
            var headers = CreateHeaders();

            // Execute
            var content = _requestWrapper.Execute(uri.ToString(), method.ToString(), data, "application/x-www-form-urlencoded", timeOut, headers, container);

            return content;
        }
    }
}

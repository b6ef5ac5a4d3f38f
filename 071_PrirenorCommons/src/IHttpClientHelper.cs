/*
 * Abstraction for sending one HTTP request with a per-call timeout and extra headers, so callers
 * can depend on it instead of on HttpClient directly.
 */
namespace Prirenor.Commons
{
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading.Tasks;

    public interface IHttpClientHelper
    {
        Task<HttpResponseMessage> ExecuteBatch(
            HttpRequestMessage httpRequestMessage,
            TimeSpan timeOut,
            Dictionary<string, string> headers);
    }
}

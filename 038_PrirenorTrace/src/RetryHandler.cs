/*
 * An HTTP message handler that resends a request through the inner handler until it gets a success
 * status, for at most four sends, and returns the last response either way.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.Threading;

namespace Prirenor.Trace
{
    public class RetryHandler : DelegatingHandler
    {
        private const int _maxRetries = 4;

        public RetryHandler(HttpMessageHandler innerHandler)
                : base(innerHandler)
        {
        }

        protected async override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            HttpResponseMessage response = null;
            // With _maxRetries at 4 this gives four sends in total; an exception from the inner
            // handler leaves the loop at once.
            for (var i = 0; i < _maxRetries; i++)
            {
                response = await base.SendAsync(request, cancellationToken);
                if (response.IsSuccessStatusCode)
                {
                    return response;
                }
            }

            return response;
        }
    }
}

/*
 * Checks an HTTP response for success like HttpClient's own EnsureSuccessStatusCode, but treats
 * 400 as non-failing and maps 401 to its own exception. It returns the same response, so a call
 * can be chained before reading the content.
 */
namespace Prirenor.Commons.Util.Helper
{
    using System;
    using System.Net;
    using System.Net.Http;

    public static class HttpResponseMessageExtension
    {
        public static HttpResponseMessage EnsureSuccessStatusCodeMessage(this HttpResponseMessage httpResponseMessage)
        {
            // Any 2xx and 400 Bad Request pass through unchanged, so the caller must still look at
            // StatusCode to tell them apart.
            if (httpResponseMessage.IsSuccessStatusCode || httpResponseMessage.StatusCode == HttpStatusCode.BadRequest)
            {
                return httpResponseMessage;
            }

            // A 401 throws UnauthorizedAccessException with no message, not HttpRequestException.
            if (httpResponseMessage.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new UnauthorizedAccessException();
            }

            // Any other code throws; for example, a 404 with reason "Not Found" gives "Response
            // status code does not indicate success: NotFound (Not Found)".
            throw new HttpRequestException(string.Format("Response status code does not indicate success: {0} ({1})", httpResponseMessage.StatusCode, httpResponseMessage.ReasonPhrase));
        }
    }
}

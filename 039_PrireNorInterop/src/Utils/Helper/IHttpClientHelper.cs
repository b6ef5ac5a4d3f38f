using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace PrireNor.Interop.Utils.Helper
{
    /// <summary>
    /// Interface IHttpClientHelper
    /// </summary>
    public interface IHttpClientHelper
    {
        /// <summary>
        /// Posts the asynchronous.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="timeout">The timeout.</param>
        /// <param name="postData">The post data.</param>
        /// <param name="headers">The headers.</param>
        /// <returns></returns>
        Task<HttpResponseMessage> PostAsync(string url, System.TimeSpan timeout, Dictionary<string, string> postData, Dictionary<string, string> headers);

        /// <summary>
        /// Gets the asynchronous.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="timeout">The timeout.</param>
        /// <param name="headers">The headers.</param>
        /// <returns></returns>
        Task<HttpResponseMessage> GetAsync(string url, System.TimeSpan timeout, Dictionary<string, string> headers);

        /// <summary>
        /// Executes the large content post asynchronous.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="timeout">The timeout.</param>
        /// <param name="postData">The post data.</param>
        /// <returns></returns>
        Task<HttpResponseMessage> ExecuteLargeContentPostAsync(string url, System.TimeSpan timeout, StringContent postData);
    }
}

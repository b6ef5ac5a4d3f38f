using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Prirenor.Injection.Attributes;

namespace PrireNor.Interop.Utils.Helper
{
    /// <summary>
    /// The connectors' calls to the connector web app: the post data goes as a form
    /// (application/x-www-form-urlencoded, as the large-content post is built), each call with its
    /// own timeout and headers, sent by 071's HttpClientHelper.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class HttpClientHelper : IHttpClientHelper
    {
        private readonly Prirenor.Commons.IHttpClientHelper _sender = new Prirenor.Commons.Util.Helper.HttpClientHelper();

        public Task<HttpResponseMessage> PostAsync(string url, TimeSpan timeout, Dictionary<string, string> postData, Dictionary<string, string> headers)
        {
            // FormUrlEncodedContent refuses values longer than the escaping limit, so the form is
            // written out as the large-content post does.
            var form = new System.Text.StringBuilder();
            foreach (var pair in postData ?? new Dictionary<string, string>())
            {
                form.Append(form.Length > 0 ? "&" : string.Empty)
                    .Append(System.Net.WebUtility.UrlEncode(pair.Key)).Append('=').Append(System.Net.WebUtility.UrlEncode(pair.Value));
            }

            return _sender.ExecuteBatch(new HttpRequestMessage(HttpMethod.Post, url) { Content = new StringContent(form.ToString(), null, "application/x-www-form-urlencoded") }, timeout, headers);
        }

        public Task<HttpResponseMessage> GetAsync(string url, TimeSpan timeout, Dictionary<string, string> headers)
        {
            return _sender.ExecuteBatch(new HttpRequestMessage(HttpMethod.Get, url), timeout, headers);
        }

        public Task<HttpResponseMessage> ExecuteLargeContentPostAsync(string url, TimeSpan timeout, StringContent postData)
        {
            return _sender.ExecuteBatch(new HttpRequestMessage(HttpMethod.Post, url) { Content = postData }, timeout, null);
        }
    }
}

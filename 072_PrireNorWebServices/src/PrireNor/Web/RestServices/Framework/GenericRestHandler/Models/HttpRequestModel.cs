/*
 * Holds an incoming request's method, path, and lazily computed body, form and query values, plus
 * the full HttpContext through CustomRequestModel.
 */
namespace Prirenor.Web.RestServices.Framework.GenericRestHandler.Models
{
    using System;
    using System.Collections.Specialized;

    public class HttpRequestModel
    {
        public HttpRequestModel()
        {
        }

        public string HttpMethod { get; set; }

        public string UrlPath { get; set; }

        public Lazy<string> Body { get; set; }

        public Lazy<NameValueCollection> Form { get; set; }
        
        public Lazy<NameValueCollection> QueryString { get; set; }

        public ICustomHttpRequestModel CustomRequestModel { get; set; }
    }
}

using System.Net;

namespace Prirenor.Catalog.Entities
{
    /// <summary>
    /// Holds an HTTP response's body text, status code and an error description.
    /// </summary>
    public class ResponseObject
    {
        public string Response { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string ErrorDescription { get; set; }
    }
}

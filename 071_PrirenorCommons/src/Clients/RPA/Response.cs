/*
 * Plain result holder that pairs a success flag with the response text and its HTTP status code.
 */
namespace Prirenor.Commons.Clients.RPA
{
    using System.Net;

    public class Response
    {
        public bool Ok { get; set; }
        public string Content { get; set; }
        public HttpStatusCode StatusCode { get; set; }
    }
}

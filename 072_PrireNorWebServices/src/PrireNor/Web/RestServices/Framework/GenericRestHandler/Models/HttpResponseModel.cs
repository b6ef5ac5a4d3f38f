/*
 * Describes a response to return. The constructor sets status 200, an empty header dictionary and
 * IsCustomResponse false. Callers can add headers but cannot replace the dictionary.
 */
namespace Prirenor.Web.RestServices.Framework.GenericRestHandler.Models
{
    using System.Collections.Generic;

    public class HttpResponseModel
    {
        public HttpResponseModel()
        {
            Headers = new Dictionary<string, string>();
            IsCustomResponse = false;
            HttpStatusCode = 200;
        }

        public string ContentType { get; set; }
        
        public Dictionary<string, string> Headers { get; private set; }

        public byte[] Content { get; set; }

        public bool IsCustomResponse { get; set; }

        public int HttpStatusCode { get; set; }
    }
}

/*
 * Groups a web service's kind, HTTP verb and record action enums with an interface giving its
 * address, method, credentials and Process call.
 */
using System.Net;

namespace Prirenor.BusinessEntities.Systems
{
    public enum WebServiceType
    {
        SOAP,
        REST
    }

    public enum HttpMethod
    {
        GET,
        POST,
        PUT,
        DELETE
    }

    /// <summary>
    /// With no explicit values, APPEND is zero and so the default.
    /// </summary>
    public enum NewRecordAction
    {
        APPEND,
        REPLACE,
        REPLACEWITHCHILDREN
    }

    public interface IWebService
    {
        string URL { get; }
        /// <summary>
        /// Exposed as a string, not as the HttpMethod enum declared here.
        /// </summary>
        string Method { get; }
        WebServiceType WSType { get; }
        NetworkCredential Credentials { get; }

        void Process();
    }
}

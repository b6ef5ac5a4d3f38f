using System.Net;
namespace PrireNor.BusinessEntities.Systems
{
    /// <summary>
    /// Defines common attributes and methods required by both SOAP and REST web services
    /// </summary>
    public interface IWebService
    {
        /// <summary>
        /// Gets the URL Destination of the source code
        /// </summary>
        /// <returns>URL the source code is saved at</returns>
        string URL { get; }

        /// <summary>
        /// Gets the method to be used (GET, POST, etc.). In the case of SOAP, it is a constant representing POST
        /// </summary>
        /// <returns>Method used to call source code</returns>
        string Method { get; }

        /// <summary>
        /// Gets the type of web service (SOAP or REST)
        /// </summary>
        WebServiceType WSType { get; }

        /// <summary>
        /// Gets user credentials used to connect to the URL, null if not required or not supported
        /// </summary>
        NetworkCredential Credentials { get; }

        /// <summary>
        /// Processes web service call
        /// </summary>
        void Process();
    }
}

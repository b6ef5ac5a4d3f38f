using System;
using System.Net;

namespace Prirenor.Commons.Clients.RPA.UiPath
{
    /// <summary>
    /// UiPath service exception
    /// </summary>
    public class UiPathServiceException : Exception
    {
        /// <summary>
        /// Read-only, set only by the constructor.
        /// </summary>
        public HttpStatusCode StatusCode { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="statusCode">Http status code</param>
        public UiPathServiceException(string message, HttpStatusCode statusCode = HttpStatusCode.OK) : base(message)
        {
            this.StatusCode = statusCode;
        }
    }
}

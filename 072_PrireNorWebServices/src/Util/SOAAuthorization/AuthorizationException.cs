using System.Web;

namespace PrireNor.Web.Services.Util.SOAAuthorization
{
    /// <summary>
    /// Handles the exceptions about authorization in SOA
    /// </summary>
    internal class AuthorizationException : HttpException
    {
        /// <summary>
        /// Constructor of the exception class
        /// </summary>
        public AuthorizationException() : base() { }

        /// <summary>
        /// Constructor of the exception class
        /// </summary>
        /// <param name="message">The message of the exception</param>
        public AuthorizationException(string message) : base() { }
        
        /// <summary>
        /// Constructor of the exception class
        /// </summary>
        /// <param name="httpCode">HTTP code</param>
        /// <param name="message">The message of the exception</param>
        public AuthorizationException(int httpCode, string message) : base(httpCode, message) { }
    }
}

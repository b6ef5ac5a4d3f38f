/*
 * Exception that carries a status code and a reason phrase. Its message reads "StatusCode: {code},
 * Reason: {reason}". When no phrase is given, the reason is taken from the HttpStatusCode member
 * name for that code, so 404 gives "NotFound".
 */
using System;
using System.Net;

namespace PrireNor.Web.Services
{
    public class DocumentManagerException : Exception
    {
        private int _statusCode;
        private string _reasonPhrase;

        /// <summary>
        /// Enum.GetName returns null for a code with no HttpStatusCode member, such as 999. In that
        /// case the Reason part of the message is empty.
        /// </summary>
        private static string DefaultReason(int statusCode) 
        {
            return Enum.GetName(typeof(HttpStatusCode), statusCode);
        }

        public DocumentManagerException() : base()
        {
        }

        public DocumentManagerException(int statusCode) : base(string.Format("StatusCode: {0}, Reason: {1}", statusCode, DefaultReason(statusCode)))
        {
            _statusCode = statusCode;
            _reasonPhrase = DefaultReason(statusCode);
        }

        public DocumentManagerException(int statusCode, string reasonPhrase) : base(string.Format("StatusCode: {0}, Reason: {1}", statusCode, reasonPhrase))
        {
            _statusCode = statusCode;
            _reasonPhrase = reasonPhrase;
        }
    }
}

using System;
using System.Net;

namespace Prirenor.Cloud.Catalog.Common.Exceptions.Proxy
{
    /// <summary>
    /// Base exception class from the proxy.
    /// </summary>
    public class CatalogProxyException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogProxyException"/> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="inner">The inner exception.</param>
        public CatalogProxyException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogProxyException"/> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        public CatalogProxyException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Server error seen by the proxy; Detail and Code are filled only by the overloads that take
    /// them, otherwise null.
    /// </summary>
    public class CatalogServerException : CatalogProxyException
    {
        /// <summary>
        /// Gets the detail of the exception.
        /// </summary>
        /// <value>
        /// The detail of the exception.
        /// </value>
        public string Detail { get; internal set; }

        /// <summary>
        /// Gets the code of the exception.
        /// </summary>
        /// <value>
        /// The code of the exception.
        /// </value>
        public string Code { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogServerException"/> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        public CatalogServerException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogServerException"/> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="detail">The detailed error message.</param>
        public CatalogServerException(string message, string detail)
            : base(message)
        {
            // This overload sets no Code, so Code stays null.
            this.Detail = detail;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogServerException"/> class.
        /// </summary>
        /// <param name="code">The exception code</param>
        /// <param name="message">The exception message.</param>
        /// <param name="detail">The detailed error message.</param>
        public CatalogServerException(string code, string message, string detail)
            : base(message)
        {
            // Only this overload sets both Detail and Code.
            this.Detail = detail;
            this.Code = code;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogServerException"/> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="inner">The inner exception.</param>
        public CatalogServerException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Exception thrown when the connection to the server times out.
    /// </summary>
    public class CatalogServerTimeoutException : CatalogProxyException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogServerTimeoutException"/> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        public CatalogServerTimeoutException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Exception thrown when the server rejects the credentials used on the call.
    /// </summary>
    public class CatalogServerUnauthorizedException : CatalogProxyException
    {
        /// <summary>
        /// Keeps the HTTP status received, so callers can tell different authorization failures
        /// apart.
        /// </summary>
        public HttpStatusCode Code { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogServerUnauthorizedException"/> class.
        /// </summary>
        public CatalogServerUnauthorizedException(HttpStatusCode code)
            : base("Could not connect to the server due to authorization issues")
        {
            // The message is fixed, so the status code is the only detail carried.
            this.Code = code;
        }
    }

    /// <summary>
    /// Generic server exception thrown when is not possible to identify the specific failure.
    /// </summary>
    public class CatalogServerUnknownException : CatalogProxyException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogServerUnknownException"/> class.
        /// </summary>
        /// <param name="inner">The inner exception and message.</param>
        public CatalogServerUnknownException(Exception inner)
            : base("There was an error connecting to the server", inner)
        {
            // Returning a generic message because we hide the connection errors from the user
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogServerUnknownException"/> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        public CatalogServerUnknownException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// HTTP error from the proxy; the message is fixed and only the code varies.
    /// </summary>
    public class CatalogProxyHttpException : CatalogProxyException
    {
        /// <summary>
        /// Gets the code.
        /// </summary>
        /// <value>
        /// The code.
        /// </value>
        public string Code { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogProxyHttpException"/> class.
        /// </summary>
        /// <param name="code">The code.</param>
        public CatalogProxyHttpException(string code)
            : base("A client http error has ocurred")
        {
            // The code is stored as a string, not as an HttpStatusCode.
            this.Code = code;
        }
    }

    /// <summary>
    /// Represents an exception thrown when executing a change set that contains no objects in the JSON.
    /// </summary>

    public class CatalogNoObjectsFoundInChangesetException : CatalogProxyException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogNoObjectsFoundInChangesetException" /> class.
        /// </summary>
        public CatalogNoObjectsFoundInChangesetException()
            : base("Cannot execute changeset because there are no objects in the JSON")
        { }
    }
}

namespace Prirenor.Cloud.Catalog.Common.Exceptions
{
    using System;

    /// <summary>
    /// Exception class that allow to server implementation controll the exceptions raised at Prirenor.Cloud.Catalog.Common.Server
    /// </summary>
    public class CatalogServiceException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the CatalogServiceException class.
        /// </summary>
        /// <param name="message">The exception message</param>
        public CatalogServiceException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the CatalogServiceException class.
        /// </summary>
        /// <param name="code">The exception code</param>
        /// <param name="message">The exception message</param>
        public CatalogServiceException(string code, string message)
            : base(message)
        {
            // Code is only set by these overloads; the message-only constructor leaves it null.
            this.Code = code;
        }

        /// <summary>
        /// Initializes a new instance of the CatalogServiceException class.
        /// </summary>
        /// <param name="code">The exception code</param>
        /// <param name="message">The exception message</param>
        /// <param name="inner">The inner exception</param>
        public CatalogServiceException(string code, string message, Exception inner)
            : base(message, inner)
        {
            // Keeps the code alongside the inner exception so callers can branch on the code
            // without unwrapping.
            this.Code = code;
        }

        /// <summary>
        /// Gets or Sets the exception code
        /// </summary>
        public string Code { get; set; }
    }
}

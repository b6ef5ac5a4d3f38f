namespace Prirenor.Cloud.Catalog.Common.Exceptions.Client
{
    using System;

    /// <summary>
    /// Base exception for comunicating with the server
    /// </summary>
    public class CatalogServerException : CatalogClientException
    {
        /// <summary>
        /// Gets the detail of the exception.
        /// </summary>
        /// <value>
        /// The detail of the exception.
        /// </value>
        public string Detail { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the CatalogServerException class.
        /// </summary>
        /// <param name="message">The exception message</param>
        public CatalogServerException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the CatalogServerException class.
        /// </summary>
        /// <param name="message">The exception message</param>
        /// <param name="detail">The detailed error message.</param>
        public CatalogServerException(string message, string detail)
            : base(message)
        {
            // Detail is set only here; the other overloads leave it null.
            this.Detail = detail;
        }

        /// <summary>
        /// Initializes a new instance of the CatalogServerException class.
        /// </summary>
        /// <param name="message">The exception message</param>
        /// <param name="inner">The inner exception</param>
        public CatalogServerException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}

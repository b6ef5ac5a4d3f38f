namespace Prirenor.Cloud.Catalog.Common.Exceptions.Client
{
    using System;

    /// <summary>
    /// This exception is thrown when there was an error in the execution and the proper reason could not be identified.
    /// </summary>
    public class CatalogClientException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogClientException"/> class.
        /// </summary>
        /// <param name="message">The exception  message.</param>
        /// <param name="inner">The inner exception.</param>
        public CatalogClientException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogClientException"/> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        public CatalogClientException(string message)
            : base(message)
        {
        }
    }
}

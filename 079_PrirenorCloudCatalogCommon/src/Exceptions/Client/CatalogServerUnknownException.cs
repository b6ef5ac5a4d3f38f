namespace Prirenor.Cloud.Catalog.Common.Exceptions.Client
{
    using System;

    /// <summary>
    /// Generic server exception thrown when is not possible to identify the specific failure.
    /// </summary>
    public class CatalogServerUnknownException : CatalogServerException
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
}

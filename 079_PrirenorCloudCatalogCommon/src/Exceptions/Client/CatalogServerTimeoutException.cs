namespace Prirenor.Cloud.Catalog.Common.Exceptions.Client
{
    /// <summary>
    /// Exception thrown when the connection to the server times out.
    /// </summary>
    public class CatalogServerTimeoutException : CatalogServerException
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
}

namespace Prirenor.Cloud.Catalog.Common.Exceptions.Client
{
    /// <summary>
    /// Exception thrown when the server rejects the credentials used on the call.
    /// </summary>
    public class CatalogServerUnauthorizedException : CatalogServerException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogServerUnauthorizedException"/> class.
        /// </summary>
        public CatalogServerUnauthorizedException()
            : base("Could not connect to the server due to authorization issues")
        {

        }
    }
}

namespace Prirenor.Cloud.Catalog.Common.Exceptions
{
    /// <summary>
    /// A CQL query that could not be parsed or run by the catalog store.
    /// </summary>
    public class CatalogCQLException : CatalogServiceException
    {
        public CatalogCQLException(string message, string code)
            : base(code, message)
        {
        }
    }
}

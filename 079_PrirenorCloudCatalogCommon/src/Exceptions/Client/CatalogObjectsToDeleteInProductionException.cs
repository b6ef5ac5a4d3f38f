namespace Prirenor.Cloud.Catalog.Common.Exceptions.Client
{

    /// <summary>
    /// Represents  an exception thrown when executing  a change set there are objects to delete in production.
    /// </summary>
    public class CatalogObjectsToDeleteInProductionException : CatalogClientException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogObjectsToDeleteInProductionException" /> class.
        /// </summary>
        public CatalogObjectsToDeleteInProductionException()
            : base("Cannot execute changeset because there are objects to deleted that exist in production")
        { }
    }
}

namespace Prirenor.Cloud.Catalog.Common.Exceptions.Client
{
    /// <summary>
    /// Represents an exception thrown when executing a change set that contains no objects in the JSON.
    /// </summary>
    public class CatalogNoObjectsFoundInChangesetException : CatalogClientException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogNoObjectsFoundInChangesetException" /> class.
        /// </summary>
        public CatalogNoObjectsFoundInChangesetException()
            : base("Cannot execute changeset because there are no objects in the JSON")
        { }
    }
}

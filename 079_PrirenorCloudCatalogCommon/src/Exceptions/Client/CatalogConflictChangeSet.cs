namespace Prirenor.Cloud.Catalog.Common.Exceptions.Client
{
    /// <summary>
    /// Represents an exception thrown when executing  a change set and conflicts are found on the change set definition.
    /// </summary>
    public class CatalogConflictChangeSet : CatalogClientException
    {
        /// <summary>
        /// The change set id is reported so the conflicting set can be traced.
        /// </summary>
        public CatalogConflictChangeSet(int changesetId)
            : base(string.Format("Cannot execute changeset because there are a conflict, please check the change set Id: {0}", changesetId))
        {
        }
    }
}

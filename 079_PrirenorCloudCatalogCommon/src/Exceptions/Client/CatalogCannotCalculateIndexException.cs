using System;

namespace Prirenor.Cloud.Catalog.Common.Exceptions.Client
{
    /// <summary>
    /// Represents an exception thrown when an index cannot be calculated because the parent id of an object doesn't exist.
    /// </summary>
    public class CatalogCannotCalculateIndexException : CatalogClientException
    {
        /// <summary>
        /// The guid identifies the object whose parent id could not be found.
        /// </summary>
        public CatalogCannotCalculateIndexException(Guid objGuid)
            : base(String.Format("Cannot calculate an index because the parent id doesn't exist, please check the object with guid: {0}", objGuid))
        {
        }

        /// <summary>
        /// Same message as above, keeping the failure that caused it as the inner exception.
        /// </summary>
        public CatalogCannotCalculateIndexException(Guid objGuid, Exception inner)
            : base(String.Format("Cannot calculate an index because the parent id doesn't exist, please check the object with guid: {0}", objGuid), inner)
        {
        }
    }
}

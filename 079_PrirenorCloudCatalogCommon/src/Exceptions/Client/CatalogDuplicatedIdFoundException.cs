using System;

namespace Prirenor.Cloud.Catalog.Common.Exceptions.Client
{
    /// <summary>
    /// Represents an exception thrown when executing  a change set and duplicated guids are found on the change set definition.
    /// </summary>
    public class CatalogDuplicatedIdFoundException : CatalogClientException
    {
        /// <summary>
        /// The offending guid goes into the message so the duplicate can be found in the change
        /// set.
        /// </summary>
        public CatalogDuplicatedIdFoundException(Guid duplicatedGuid)
            : base(String.Format("Cannot execute changeset because there are duplicated guids, please check the guid: {0}", duplicatedGuid))
        {
        }
    }
}

/*
 * Raised when the store services return no metadata store for an object type.
 */
using System;

namespace Prirenor.MD.CatalogServices.Exceptions
{
    [Serializable]
    public class MetadataStoreNotFoundException : Exception
    {
        public MetadataStoreNotFoundException(string message)
            : base(message)
        { }
    }
}

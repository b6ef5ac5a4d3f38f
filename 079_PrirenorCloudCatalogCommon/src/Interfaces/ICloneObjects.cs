/*
 * Clones the given dependencies into catalog objects, recording Guid pairs in a mapping passed by
 * reference.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.Cloud.Catalog.Common.Interfaces
{
    public interface ICloneObjects
    {
        List<CatalogObject> Clone(object dependencies, ref Dictionary<Guid, Guid> clonedGuidMapping);
    }
}

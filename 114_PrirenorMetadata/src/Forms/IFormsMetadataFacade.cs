using System;
using System.Collections.Generic;
using Prirenor.Catalog;

namespace Prirenor.Metadata.Forms
{
    /// <summary>
    /// Reads forms metadata from the catalog.
    /// </summary>
    public interface IFormsMetadataFacade
    {
        IList<Form> GetByParentId(Guid parentId, Objects type, LoadType loadType);

        /// <summary>The form version of the entity (072's EntityHandlerFacade.MigratedEntity).</summary>
        int GetFormVersion(Guid entityGuid);
    }
}

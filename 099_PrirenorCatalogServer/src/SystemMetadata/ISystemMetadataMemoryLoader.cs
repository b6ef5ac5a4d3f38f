/*
 * Declares loading system metadata as catalog object lists: all of it, for one workspace Guid, or
 * for one Objects type.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.Catalog.Server.SystemMetadata
{
    public interface ISystemMetadataMemoryLoader
    {
        List<CatalogObject> LoadSystemMetadata();

        List<CatalogObject> LoadSystemMetadataWithWorkspace(Guid workspace);

        List<CatalogObject> LoadSystemMetadata(Objects type);
    }
}

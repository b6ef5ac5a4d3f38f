/*
 * Declares loading every system metadata resource into one list.
 */
using Prirenor.Catalog.Server.SystemMetadata.Entities;
using System.Collections.Generic;

namespace Prirenor.Catalog.Server.SystemMetadata.LoaderResources
{
    public interface ISystemMetadaResourcesLoader
    {
        List<SystemMetadataResource> LoadResources();
    }
}

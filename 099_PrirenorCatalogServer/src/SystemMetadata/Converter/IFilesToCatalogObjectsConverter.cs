/*
 * Declares conversion of one system metadata resource into catalog objects for a given workspace
 * Guid.
 */
using Prirenor.Catalog.Server.SystemMetadata.Entities;
using System;
using System.Collections.Generic;

namespace Prirenor.Catalog.Server.SystemMetadata.Converter
{
    public interface IFilesToCatalogObjectsConverter
    {
        List<CatalogObject> Convert(SystemMetadataResource systemMetadataResources, Guid workSpaceGuid);
    }
}

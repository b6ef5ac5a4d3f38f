/*
 * Contract that reads Guids from one metadata object adapter into the supplied string-keyed Guid
 * lists.
 */
using Prirenor.Catalog.Entities;
using Prirenor.Interfaces.MetadataManager;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Process
{
    interface IRelationalLoader
    {
        void LoadGuidFromCatalogObject(Dictionary<string, List<Guid>> relationalObjectsGuid, MetadataObjectAdapter catalogObject);
    }
}

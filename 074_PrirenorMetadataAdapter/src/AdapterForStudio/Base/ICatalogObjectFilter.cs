/*
 * Contract that derives a Guid-keyed map of process catalog objects from the Guid-keyed map of
 * metadata adapters to merge.
 */
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
    internal interface ICatalogObjectFilter
    {
        Dictionary<Guid, MetaDataCatalogObject> GetProcessesCatalogObjects(Dictionary<Guid, MetadataObjectAdapter> catalogObjectsToMerge);
    }
}

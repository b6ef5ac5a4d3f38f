/*
 * Selects from the merged catalog objects the entries whose Type is listed in _processesType. It
 * returns them keyed by the same Guid and cast to MetaDataCatalogObject.
 */
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class CatalogObjectFilter : ICatalogObjectFilter
    {
        private readonly Objects[] _processesType;

        public Dictionary<System.Guid, MetaDataCatalogObject> GetProcessesCatalogObjects(Dictionary<System.Guid, MetadataObjectAdapter> catalogObjectsToMerge)
        {
            // The cast throws for any selected value that is not a MetaDataCatalogObject.
            return catalogObjectsToMerge.Where(co => _processesType.Contains(co.Value.Type))
                .ToDictionary(p => p.Key, p => (MetaDataCatalogObject)p.Value);
        }
    }
}

using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Process.Catalog;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process
{
    /// <summary>
    /// Turns process catalog objects into relational objects. relationalObjects holds the objects
    /// already created, keyed by Guid.
    /// </summary>
    internal interface IProcessAdapter
    {
        /// <summary>
        /// Overload for MetaDataCatalogObject inputs; the other overload takes plain CatalogObject
        /// inputs plus an adjustment utility.
        /// </summary>
        List<IRelationalObject> CreateRelationalObjects(Dictionary<Guid, MetaDataCatalogObject> processesCatalogObjects, Dictionary<Guid, IRelationalObject> relationalObjects);
        
        /// <summary>
        /// Creates relational objects based on dictionary of Catalog objects
        /// </summary>
        /// <param name="processesCatalogObjects">Catalog objects dictionary</param>
        /// <param name="relationalObjects">the elements that already have been relationologized</param>
        /// <param name="relationalObjectUtil">Utility class to mahe adjustments before adapting</param>
        /// <returns></returns>
        List<IRelationalObject> CreateRelationalObjects(
            Dictionary<Guid, CatalogObject> processesCatalogObjects, 
            Dictionary<Guid, IRelationalObject> relationalObjects,
            IRelationalObjectUtil relationalObjectUtil
            );
    }
}

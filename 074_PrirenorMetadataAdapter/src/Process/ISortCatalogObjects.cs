using Prirenor.Catalog;
using Prirenor.Metadata.Process.Catalog;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process
{
    /// <summary>
    /// Provides the service to sort catalog objects
    /// </summary>
    internal interface ISortCatalogObjects
    {
        /// <summary>
        /// Sorts the specified processes catalog objects.
        /// </summary>
        /// <param name="processesCatalogObjects">The processes catalog objects.</param>
        /// <returns></returns>
        SortedList<int, MetaDataCatalogObject> Process(Dictionary<Guid, MetaDataCatalogObject> processesCatalogObjects);

        /// <summary>
        /// Sorts the specified processes catalog objects.
        /// </summary>
        /// <param name="processesCatalogObjects">The processes catalog objects.</param>
        /// <returns></returns>
        SortedList<int, CatalogObject> Process(Dictionary<Guid, CatalogObject> processesCatalogObjects);
    }
}

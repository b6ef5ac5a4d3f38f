/*
 * Builds a catalog DataTable and a tags DataTable from a list of catalog objects, each built with
 * a root object guid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.Catalog;


namespace Prirenor.MD.PersistenceServices.Catalog.SystemMetadata.ConverterCatalogObjects
{
    internal interface IConverterCatalogObjectsToDataTable
    {
        DataTable GetCatalogDataTable(List<CatalogObject> catalogObjects, Guid rootObject);

        DataTable GetTagsDataTable(List<CatalogObject> catalogObjects, Guid rootObject);
    }
}

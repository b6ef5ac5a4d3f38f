/*
 * Declares how catalog query results become objects. DataTable rows are turned into CatalogObject
 * instances, references and localizable properties, and the reference and localizable lists are
 * then merged onto a list of catalog objects, once with a Select and once without. Tag values come
 * from a separate table and are applied to objects looked up in a Guid-keyed dictionary.
 * BuildCatalogObject handles a single DataRow.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.Catalog;

namespace Prirenor.MD.Catalog.QueryLanguage
{
    public interface IObjectBuilder
    {
        List<CatalogObject> BuildCatalogObjects(DataTable catalogTable);

        List<Prirenor.Catalog.Entities.Reference> BuildReferences(DataTable referenceTable);

        List<Prirenor.Catalog.Entities.LocalizableProperty> BuildLocalizable(DataTable localizableTable);

        /// <summary>
        /// Update the references with the returned information
        /// </summary>
        void UpdateCatalogObjectReferences(List<CatalogObject> catalogObjectList, List<Prirenor.Catalog.Entities.Reference> references, Prirenor.Catalog.Entities.Select select);

        /// <summary>
        /// Update references when de select statement requires them
        /// </summary>
        void UpdateCatalogObjectReferences(List<CatalogObject> catalogObjectList, List<Prirenor.Catalog.Entities.Reference> references);

        /// <summary>
        /// Update the localizable
        /// </summary>
        void UpdateCatalogObjectLocalizable(List<CatalogObject> catalogObjectList, List<Prirenor.Catalog.Entities.LocalizableProperty> localizables);

        void BuildAndUpdateTagValues(Dictionary<Guid, CatalogObject> catalogObjects, DataTable tagValueDataTable);

        CatalogObject BuildCatalogObject(DataRow catalogRow);
    }
}

/*
 * Builds catalog objects, references and localizable properties from DataTable query results. It
 * then attaches references and localizable values to already built catalog objects; the Update
 * methods take the same list types that the Build methods return.
 */
using System.Collections.Generic;
using System.Data;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.MD.Catalog.QueryLanguage;

namespace Prirenor.MD.Catalog.QueryLanguage
{
    public interface IObjectBuilder
    {
        List<CatalogObject> BuildCatalogObjects(DataTable catalogTable);

        List<Reference> BuildReferences(DataTable referenceTable);

        List<LocalizableProperty> BuildLocalizable(DataTable localizableTable);

        void UpdateCatalogObjectReferences(List<CatalogObject> catalogObjectList, List<Reference> references, Select select);

        void UpdateCatalogObjectLocalizable(List<CatalogObject> catalogObjectList, List<LocalizableProperty> localizables);

    }

}

/*
 * Declares steps that add data to lists of catalog objects: indexes, index names, tags and
 * references. The plain methods use a Select with an IQueryBuilder, while the ByIndex methods take
 * an already loaded DataTable.
 */
using System.Collections.Generic;
using Prirenor.Catalog.Entities;
using Prirenor.DA;
using System.Data;
using Prirenor.Catalog;
using Prirenor.MD.Catalog.QueryLanguage;

namespace Prirenor.MD.PersistenceServices.Catalog
{
    public interface IDataBaseQLHelper
    {
        void LoadIndexes(List<CatalogObject> catalogObjects, Select select, IQueryBuilder queryBuilder);

        void LoadIndexesNames(List<CatalogObject> queryObjects);

        void LoadTagsByIndexes(List<CatalogObject> catalogObjects, DataTable catalogTagsDataTable);

        void LoadReferences(List<CatalogObject> catalogObjectList, IQueryBuilder queryBuilder, Select select, Prirenor.Catalog.BackwardCompatibility.Interfaces.IFileRepository repository);

        void LoadReferencesByIndex(List<CatalogObject> catalogObjectList, DataTable catalogReferencesDataTable);
    }
}

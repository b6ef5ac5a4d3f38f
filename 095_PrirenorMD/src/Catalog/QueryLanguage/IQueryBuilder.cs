/*
 * Declares builders that return query text for loading the catalog, plus three properties giving
 * the names of the catalog, reference and tag value tables. The Build methods take a Select, lists
 * or arrays of ids, or no input at all. Most of them also take an IDataProvider, and those based
 * on a Select also take an IFileRepository. BuildSelectIndexesOracle returns an array of strings
 * instead of a single string.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Entities;
using Prirenor.DA;

namespace Prirenor.MD.Catalog.QueryLanguage
{
    public interface IQueryBuilder
    {
        string CatalogTableName { get; }
        string ReferencesTableName { get; }
        string TagValuesTableName { get; }
        string BuildLoadTagsQuery(Select select, IDataProvider dataProvider,  IFileRepository repository);
        string BuildLoadTagsQueryByIndex();
        string BuildReferenceIdQuery(Select select, IDataProvider dataProvider, IFileRepository repository);
        string BuildReferenceIdQueryByIndex();
        string BuildSelectObjectsTree(Guid[] ids, IDataProvider dataProvider);
        string BuildSelectReferencesToObjects(Guid[] ids, IDataProvider dataProvider);
        string BuildSelectSql(Select select, IDataProvider dataProvider, IFileRepository repository);
        string BuildSelectIndexesSql(Select select, IDataProvider dataProvider, IFileRepository repository);
        string BuildGuidObjectQuery(List<string> objectsIds);
        string[] BuildSelectIndexesOracle(Select select, IDataProvider dataProvider, IFileRepository repository);
    }
}

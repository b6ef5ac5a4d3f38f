/*
 * Produces SQL text for reading the catalog: the main select, tags, reference ids, localizable
 * values, object trees, and references to given ids. Select-based builders take the query, a data
 * provider and a file repository; id-based ones take an array of Guids. Four name properties
 * expose table names alongside the builders.
 */
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Entities;
using Vision.DA;

namespace Prirenor.MD.Catalog.QueryLanguage
{
    public interface IQueryBuilder
    {
        string CatalogTableName { get; }
        string ReferencesTableName { get; }
        string TagValuesTableName { get; }
        string LocalizableTableName { get; }

        string BuildLoadTagsQuery(Select select, IDataProvider dataProvider, IFileRepository repository);

        string BuildReferenceIdQuery(Select select, IDataProvider dataProvider, IFileRepository repository);

        string BuildLocalizableQuery(Select select, IDataProvider dataProvider, IFileRepository repository);

        string BuildSelectObjectsTree(System.Guid[] ids, IDataProvider dataProvider);

        string BuildSelectReferencesToObjects(System.Guid[] ids, IDataProvider dataProvider);

        string BuildSelectSql(Select select, IDataProvider dataProvider, IFileRepository repository);

        /// <summary>
        /// Unlike the other builders, this one takes object ids as strings and has no data provider
        /// argument.
        /// </summary>
        string BuildGuidObjectQuery(System.Collections.Generic.List<string> objectsIds);
    }
}

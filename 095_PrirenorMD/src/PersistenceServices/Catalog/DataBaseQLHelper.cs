/*
 * Loads tag values and references for catalog objects and hands the rows to IObjectBuilder, which
 * writes them onto the objects. LoadIndexes and LoadReferences build a query with the caller's
 * IQueryBuilder, run it on a data provider taken fresh from the factory for that call, and dispose
 * the provider afterwards. The ByIndex variants take a DataTable the caller already holds and run
 * no query. LoadIndexesNames fills each tag's IndexName from the schema the repository loads for
 * the object's type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Catalog.QueryLanguage;
using Prirenor.MD.Persistence;
using Prirenor.Settings;

namespace Prirenor.MD.PersistenceServices.Catalog
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class DataBaseQLHelper : IDataBaseQLHelper
    {
        private IFileRepository _repository;

        private IObjectBuilder _objectBuilder;
        private IDataProviderFactory _dataProviderFactory;

        public DataBaseQLHelper(IFileRepository repository, IObjectBuilder objectBuilder, IDataProviderFactory dataProviderFactory)
        {
            this._repository = repository;
            this._objectBuilder = objectBuilder;
            this._dataProviderFactory = dataProviderFactory;
        }

        /// <summary>
        /// Loads tags for objects that match with search criteria
        /// </summary>
        public void LoadIndexes(List<CatalogObject> catalogObjects, Select select, IQueryBuilder queryBuilder)
        {
            // An empty list returns before a provider is created or a query runs.
            if (catalogObjects.Count == 0) return;
            var dataProvider = _dataProviderFactory.GetDataProvider();
            var query = queryBuilder.BuildLoadTagsQuery(select, dataProvider, this._repository);

            // Keyed by Id, so when two objects share an Id only the first goes into the map, and
            // the builder sees at most one object per Id.
            var objectsDic = new Dictionary<Guid, CatalogObject>();
            catalogObjects.ForEach((co) =>
                                    {
                                        if (!objectsDic.ContainsKey(co.Id))
                                            objectsDic.Add(co.Id, co);
                                    });

            DataSet data = new DataSet();
            try
            {
                // The string indexer gives null when the returned DataSet has no table of that
                // name, and that null is passed on to the builder unchanged.
                DataTable table = dataProvider.RunQuery(query, queryBuilder.TagValuesTableName, false, data).Tables[queryBuilder.TagValuesTableName];
                _objectBuilder.BuildAndUpdateTagValues(objectsDic, table);
            }
            finally
            {
                // The provider and DataSet are disposed and the map cleared whether or not the
                // query or the builder throws.
                dataProvider.Dispose();
                data.Dispose();
                objectsDic.Clear();
            }
        }

        /// <summary>
        /// Loads tags for objects that match with search criteria
        /// </summary>
        public void LoadTagsByIndexes(List<CatalogObject> catalogObjects, DataTable catalogTagsDataTable)
        {
            if (catalogObjects.Count == 0) return;

            var objectsDic = new Dictionary<Guid, CatalogObject>();
            catalogObjects.ForEach((co) =>
            {
                if (!objectsDic.ContainsKey(co.Id))
                    objectsDic.Add(co.Id, co);
            });

            DataSet data = new DataSet();
            try
            {
                _objectBuilder.BuildAndUpdateTagValues(objectsDic, catalogTagsDataTable);
            }
            finally
            {
                data.Dispose();
                objectsDic.Clear();
            }
        }

        /// <summary>
        /// Load the Indexes' names.
        /// </summary>
        /// <param name="queryObjects">Query objects.</param>
        public void LoadIndexesNames(List<CatalogObject> queryObjects)
        {
            foreach (var query in queryObjects)
            {
                foreach (var index in query.Tags)
                {
                    // GetTagName loads the schema again for every tag, so an object with three
                    // tags causes three LoadSchema calls.
                    index.IndexName = GetTagName(query.Type, index.TagType);
                }
            }
        }

        /// <summary>
        /// Loads references for objects that match with search criteria
        /// </summary>
        public void LoadReferences(List<CatalogObject> catalogObjectList, IQueryBuilder queryBuilder, Select select, IFileRepository repository)
        {
            List<CatalogObject> catalogObjectsWithoutReferences;

            // Only the exact setting value "false" makes every object count as lacking references.
            // Any other value keeps just the objects whose StringContentResolved is null or empty.
            if ("false".Equals(CSettingsFactory.Settings["SaveContentResolved"]))
            {
                catalogObjectsWithoutReferences = catalogObjectList;
            }
            else
            {
                catalogObjectsWithoutReferences =
                    catalogObjectList.Where(o => string.IsNullOrEmpty(o.StringContentResolved)).ToList();
            }

            // With nothing to resolve, no provider is created and no query runs.
            if (!catalogObjectsWithoutReferences.Any()) return;

            var dataProvider = _dataProviderFactory.GetDataProvider();

            var referencesList = new List<Reference>();

            // Uses the repository argument, not the injected _repository.
            var query = queryBuilder.BuildReferenceIdQuery(select, dataProvider, repository);

            var data = new DataSet();
            try
            {
                var references = dataProvider.RunQuery(query, queryBuilder.ReferencesTableName, false, data).Tables[queryBuilder.ReferencesTableName];

                // With no references table, the empty list is still passed on, so
                // UpdateCatalogObjectReferences runs either way.
                if (references != null)
                {
                    referencesList = _objectBuilder.BuildReferences(references);
                }

                // The whole catalogObjectList is passed here along with select, not only the
                // filtered subset.
                _objectBuilder.UpdateCatalogObjectReferences(catalogObjectList, referencesList, select);
            }
            finally
            {
                dataProvider.Dispose();
                data.Dispose();
            }
        }

        /// <summary>
        /// Loads references for objects that match with search criteria
        /// </summary>
        public void LoadReferencesByIndex(List<CatalogObject> catalogObjectList, DataTable catalogReferencesDataTable)
        {
            // A null table gives an empty reference list, and this overload calls
            // UpdateCatalogObjectReferences without a Select.
            var referencesList = new List<Reference>();
            if (catalogReferencesDataTable != null)
            {
                referencesList = _objectBuilder.BuildReferences(catalogReferencesDataTable);
            }

            _objectBuilder.UpdateCatalogObjectReferences(catalogObjectList, referencesList);
        }

        #region Private methods

        /// <summary>
        /// Casts _repository to IRepository, which throws InvalidCastException if the injected
        /// repository does not implement it. Returns an empty string when the schema is null or
        /// holds no tag with the given Id.
        /// </summary>
        private string GetTagName(Objects type, Guid id)
        {
            var schema = ((IRepository)_repository).LoadSchema(type);
            if (schema != null)
            {
                var tag = schema.Tags.Find((tag) => tag.Id.CompareTo(id) == 0);
                if (tag != null)
                    return tag.Name;
            }

            return string.Empty;
        }

        #endregion

    }
}

/*
 * Turns "merge" actions of a change set into inserts or updates by checking which of their ids
 * already exist in stored catalog data. GetMergeExistingObjectsIds queries the catalog table or
 * the override table, chosen on each call by environment and upgrade state, and returns the guids
 * it finds. GetParsedAction then uses that list to rewrite a single action, so the list can be
 * fetched once and reused for every merge action.
 */
using Prirenor.MD.Deployment;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.Catalog.Entities;
using Prirenor.MD.Catalog.QueryLanguage;
using Prirenor.MD.Persistence;
using Prirenor.MD.PersistenceServices.Catalog.QueryLanguage;
using Prirenor.MD.PersistenceServices.Util;
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.PersistenceServices.Catalog
{
    /// <summary>
    /// MergeActionsParser
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class MergeActionsParser : IMergeActionsParser
    {
        private readonly IDataProviderFactory _dataProviderFactory;
        private readonly IQueryBuilder _queryBuilder;
        private readonly IQueryBuilder _queryBuilderOverride;
        private readonly IEnvironmentServices _environmentServices;
        private readonly IResolvePersistence _resolvePersistence;

        /// <summary>
        /// Constructor method
        /// </summary>
        public MergeActionsParser(
            IDataProviderFactory dataProviderFactory,
            IQueryBuilderFactory queryBuilderFactory,
            IEnvironmentServices environmentServices,
            IResolvePersistence resolvePersistence)
        {
            _dataProviderFactory = dataProviderFactory;
            // Both builders are created once here; which one is used is decided on each call in
            // GetMergeExistingObjectsIds.
            _queryBuilder = queryBuilderFactory.GetInstance(CatalogPersisterType.Catalog);
            _queryBuilderOverride = queryBuilderFactory.GetInstance(CatalogPersisterType.Override);
            _environmentServices = environmentServices;
            _resolvePersistence = resolvePersistence;
        }

        /// <summary>
        /// Get the list of id's in the changesSet Actions
        /// </summary>
        public List<Guid> GetMergeExistingObjectsIds(ChangeSet changeSet)
        {
            var resultList = new List<Guid>();
            // The match on "merge" is exact and case-sensitive, so an action written "Merge" is
            // left out; ids are lowercased before they reach the query builder.
            var list = changeSet.Actions.FindAll(a=>a.Action.Equals("merge")).ConvertAll(e => e.Id.ToLower());

            // With no merge actions no data provider is opened and an empty list is returned.
            if (list.Count > 0)
            {
                DataSet ds = null;
                var dataProvider = _dataProviderFactory.GetDataProvider();

                try
                {
                    if (IsDevelopmentEnvironment())
                    {
                        string query = _queryBuilder.BuildGuidObjectQuery(list);
                        // The table name given to RunQuery must match the name read from ds.Tables
                        // below.
                        ds = dataProvider.RunQuery(query, "BABIZAGICATALOG");

                        foreach (DataRow dr in ds.Tables["BABIZAGICATALOG"].Rows)
                        {
                            // Guid.Parse throws on a value that is not a guid; the finally block
                            // still disposes the provider and data set.
                            resultList.Add(Guid.Parse(dr["guidObject"].ToString()));
                        }
                    }
                    else
                    {
                        string query = _queryBuilderOverride.BuildGuidObjectQuery(list);
                        ds = dataProvider.RunQuery(query, "BAOVERRIDE");

                        foreach (DataRow dr in ds.Tables["BAOVERRIDE"].Rows)
                        {
                            resultList.Add(Guid.Parse(dr["guidObject"].ToString()));
                        }
                    }
                }
                finally
                {
                    dataProvider.Dispose();
                    ds?.Dispose();
                }
            }

            return resultList;
        }

        /// <summary>
        /// Get the ChangeSetActions parsed
        /// </summary>
        public ChangeSetAction GetParsedAction(ChangeSetAction changeSetAction, List<Guid> mergeActionsExintingObjects)
        {
            // Guid equality ignores letter case, so an Id of "ABC…" still matches a stored "abc…";
            // a found id gives "update", otherwise "insert". The action is changed in place, and
            // new Guid throws if Id is not a guid.
            changeSetAction.Action = mergeActionsExintingObjects.Contains(new Guid(changeSetAction.Id)) ? "update" : "insert";

            return changeSetAction;
        }
        private bool IsDevelopmentEnvironment()
        {
            // An upgrade in progress sends queries to the catalog table even outside development.
            return _environmentServices.IsDevelopmentEnvironment() || _resolvePersistence.IsUpgrading;
        }
    }
}

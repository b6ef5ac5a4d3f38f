/*
 * Runs an entity query for a root entity that may be virtual, keeping externally sourced instances
 * in step with the local store. When the entity is virtual and the query involves attributes that
 * QueryEngineSynchronizerUtil.HasNonVirtualizedAttribs reports, PreProcess first queries the
 * external source, adding id columns if missing, and passes the rows to
 * CEMUtil.UpdateInstancesCache. BuildEntityResolver then targets the local destination.
 * PostProcess renames the local result's columns, runs CEMUtil.CheckDeletedInstancesInExtSrc and
 * clears the extended properties of the added id columns. PostProcess reads _entity and
 * _addedIdParameters, which only PreProcess sets under the same condition, so it must run after
 * PreProcess.
 */
using System.Collections.Generic;
using System.Data;
using PrireNor.EntityManager;
using PrireNor.WFES.Query.Facade.Services;
using PrireNor.WFES.Query.Facade;
using Prirenor.Injection.Factories;

namespace PrireNor.WFES.Query.Engine
{
    internal class QueryEngineSynchronizer : IQueryEngineSynchronizer
    {
        private readonly IQueryParametersBuilder _queryParametersBuilder;
        private readonly IQueryFilterParser _queryFilterParser;
        private readonly IQueryParser _queryParser;
        private readonly IQueryBuilder _queryBuilder;
        private readonly IEntityDestinationResolverFactory _entityDestinationResolverFactory;

        /// <summary>
        /// Computed once in the constructor, so later changes to the query parameters do not alter
        /// whether synchronization happens.
        /// </summary>
        private bool _shouldSyncrhonize;
        private CEntity _rootEntity;
        private CEntityClassInterface _entity;
        private EntityQueryParameters _queryParameters;
        private List<OutputInfo> _addedIdParameters;

        public static QueryEngineSynchronizer CreateInstance(IQueryParametersBuilder queryParametersBuilder,
            IQueryFilterParser queryFilterParser, IQueryParser queryParser, IQueryBuilder queryBuilder, IEntityDestinationResolverFactory entityDestinationResolverFactory,
            CEntity rootEntity, EntityQueryParameters queryParameters)
        {
            return new QueryEngineSynchronizer(queryParametersBuilder, queryFilterParser, queryParser, queryBuilder, entityDestinationResolverFactory, rootEntity, queryParameters);
        }

        private QueryEngineSynchronizer(IQueryParametersBuilder queryParametersBuilder,
            IQueryFilterParser queryFilterParser, IQueryParser queryParser, IQueryBuilder queryBuilder, IEntityDestinationResolverFactory entityDestinationResolverFactory,
            CEntity rootEntity, EntityQueryParameters queryParameters)
        {
            _queryParametersBuilder = queryParametersBuilder;
            _queryFilterParser = queryFilterParser;
            _queryParser = queryParser;
            _queryBuilder = queryBuilder;
            _entityDestinationResolverFactory = entityDestinationResolverFactory;
            _rootEntity = rootEntity;
            _queryParameters = queryParameters;
            // Writes into the caller's EntityQueryParameters, so from here on that object carries
            // the root entity's external source filter.
            _queryParameters.ExternalFilter = _rootEntity.ExternalSourceFilter;


            _shouldSyncrhonize = ShouldSynchronize();
        }

        


        public void PreProcess()
        {
            // With OnlyLocalInstances set, no external query is made even when synchronizing, and
            // PostProcess skips its work under the same test.
            if (_shouldSyncrhonize && !_queryParameters.OnlyLocalInstances)
            {
                _addedIdParameters = QueryEngineSynchronizerUtil.AddIdParametersIfNotPresent(_rootEntity, _queryParameters);
                var externalQueryResult = ExternalQuery();

                _entity = new CEntityClassInterface(_queryParameters.RootEntity);

                CEMUtil.UpdateInstancesCache(_entity, externalQueryResult.Data);
            }
        }

        public void PostProcess(List<QueryMDParameter> parameters, DataTable dtLocalInstances, EEntityDestinationType entityDestinationType)
        {
            if (_shouldSyncrhonize && !_queryParameters.OnlyLocalInstances)
            {
                QueryEngineSynchronizerUtil.RenameColumns(QueryEngineSynchronizerUtil.GetColumnNames(_rootEntity, parameters, entityDestinationType), dtLocalInstances);
                CEMUtil.CheckDeletedInstancesInExtSrc(_entity, null, dtLocalInstances);

                // Each added id XPath must name a column of the local table. A missing one makes
                // Columns[...] return null, and the Clear call then throws.
                _addedIdParameters.ForEach(idParameter => dtLocalInstances.Columns[idParameter.XPath].ExtendedProperties.Clear());
            }
        }

        public IEntityResolver BuildEntityResolver()
        {
            // Cases: a non-virtual entity uses Local; a virtual, synchronizing entity uses Local,
            // because its external rows were passed to the instance cache; a virtual entity
            // without synchronization uses External. OnlyLocalInstances plays no part in this
            // choice.
            EEntityDestinationType destinationType = !_rootEntity.IsVirtual || _shouldSyncrhonize ? EEntityDestinationType.Local : EEntityDestinationType.External;
            return new EntityResolver(_rootEntity, _entityDestinationResolverFactory.GetInstance(destinationType), _queryParameters.ShowDisabledInstances, true);
        }

        public QueryResult ExecuteQuery(EntityQueryParameters queryParameters, List<QueryMDParameter> parameters, IEntityResolver entityResolver)
        {
            var metadata = _queryParser.CreateMetadata(entityResolver, parameters);
            // Metadata is built first because both the select filter and the query text depend on
            // it. The resolver supplies the database properties and the runner, so this one method
            // serves both the external query and the caller's query.
            var selectFilter = QueryEngineSynchronizerUtil.CreateFilter(_queryFilterParser, entityResolver, queryParameters, metadata);

            var result = _queryBuilder.BuildQuery(entityResolver.DatabaseProperties, metadata, parameters, selectFilter, queryParameters);
            var queryRunner = entityResolver.GetQueryRunner();
            var queryResult = queryRunner.RunQuery(queryParameters, result);
            // Paging is applied after the run to the in-memory table, using the query parameters
            // passed as the argument.
            queryResult.Data = queryResult.PaginateResult(queryResult.Data, (int)queryParameters.CurrentPage, queryParameters.PageSize, queryParameters.AllowAllResults);
            return queryResult;
        }

        private bool ShouldSynchronize()
        {
            // Synchronization applies only when the root entity is virtual and the helper finds
            // attributes needing it for these parameters.
            return _rootEntity.IsVirtual && QueryEngineSynchronizerUtil.HasNonVirtualizedAttribs(_rootEntity, _queryParameters);
        }

        private QueryResult ExternalQuery()
        {
            var externalQueryParameters = QueryEngineSynchronizerUtil.GetExternalQueryParameters(_rootEntity, _queryParameters);
            var externalEntityResolver = new EntityResolver(_rootEntity, _entityDestinationResolverFactory.GetInstance(EEntityDestinationType.External), _queryParameters.ShowDisabledInstances, true);
            // The external parameters are built with a null credential, so their search criteria
            // get no credential.
            var parameters = _queryParametersBuilder.BuildQueryParams(externalQueryParameters, externalEntityResolver, null);

            var externalQueryResult = ExecuteQuery(externalQueryParameters, parameters, externalEntityResolver);
            // The column map is taken from the parameters before PostProcessResults runs on the
            // result. The renaming applied afterwards uses the same helpers PostProcess later
            // applies to the local table.
            var mapColumnNames = QueryEngineSynchronizerUtil.GetColumnNames(_rootEntity, parameters,
                externalEntityResolver.GetEntityDestinationType());

            externalEntityResolver.PostProcessResults(externalQueryResult, parameters);

            QueryEngineSynchronizerUtil.RenameColumns(mapColumnNames, externalQueryResult.Data);
            return externalQueryResult;
        }


    }
}

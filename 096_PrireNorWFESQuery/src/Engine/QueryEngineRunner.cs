/*
 * Runs one entity query end to end. Query loads the root entity and creates a synchronizer for it,
 * then calls the steps in a fixed order: pre-processing, building the entity resolver, and
 * building query parameters from that resolver and the caller's credential. It then executes the
 * query, post-processes the results through the resolver and finally runs the synchronizer's
 * post-processing. The order matters because the parameters need the resolver, and the last step
 * needs the results after the resolver has processed them.
 */
using Prirenor.Injection.Attributes;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.WFES.Query.Facade.Services;

namespace PrireNor.WFES.Query.Engine
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class QueryEngineRunner : IQueryEngineRunner
    {
        private readonly IQueryParametersBuilder _queryParametersBuilder;
        private readonly IQueryFilterParser _queryFilterParser;
        private readonly IQueryParser _parser;
        private readonly IQueryBuilder _builder;
        private readonly IEntityDestinationResolverFactory _destinationResolverFactory;

        public QueryEngineRunner(IQueryFilterParser queryFilterParser,
                                 IQueryParser parser,
                                 IQueryBuilder builder,
                                 IQueryParametersBuilder queryParametersBuilder,
                                 IEntityDestinationResolverFactory destinationResolverFactory)
        {
            _queryFilterParser = queryFilterParser;
            _parser = parser;
            _builder = builder;
            _queryParametersBuilder = queryParametersBuilder;
            _destinationResolverFactory = destinationResolverFactory;
        }

        public QueryResult Query(EntityQueryParameters queryParameters, ICredential credential)
        {
            var entity = CEntityManager.GetEntity(queryParameters.RootEntity);
            IQueryEngineSynchronizer runner = QueryEngineSynchronizer.CreateInstance(_queryParametersBuilder, _queryFilterParser, _parser,
                                                                _builder, _destinationResolverFactory, entity, queryParameters);

            runner.PreProcess();

            IEntityResolver resolver = runner.BuildEntityResolver();
            var parameters = _queryParametersBuilder.BuildQueryParams(queryParameters, resolver, credential);

            QueryResult result = runner.ExecuteQuery(queryParameters, parameters, resolver);
            resolver.PostProcessResults(result, parameters);
            // result.Data is read here, after PostProcessResults, so the final step receives the
            // post-processed table and parameters.
            runner.PostProcess(parameters, result.Data, resolver.GetEntityDestinationType());

            return result;
        }
    }
}

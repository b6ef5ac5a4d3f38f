/*
 * Turns a list of CQueryParam filters and outputs for one root entity into a built subquery.
 * BuildSubQuery drives the steps in order: it keeps that entity's parameters, maps them to engine
 * filters and output paths, makes an entity resolver and metadata parameters, builds the query
 * text, and then writes the resulting column aliases back onto the caller's CQueryParam objects
 * while collecting those whose columns are encrypted. The instance holds only the injected
 * services, so calls share no per-query state.
 */
using Prirenor.Injection.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.EntityManager;
using PrireNor.WFES.Query.Engine;
using PrireNor.WFES.Query.Facade;
using PrireNor.WFES.Query.Facade.Services;
using PrireNor.Web.Interfaces.QueryEngine.Model;

namespace PrireNor.WFES.Query
{
    /// <summary>
    /// Registered as the default implementation, with one shared instance.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class QueryEngineAdapter : IQueryEngineAdapter
    {
        private readonly IQueryParametersBuilder _queryParametersBuilder;
        private readonly IQueryFilterParser _queryFilterParser;
        private readonly IQueryParser _parser;
        private readonly IQueryBuilder _builder;
        private readonly IEntityDestinationResolverFactory _destinationResolverFactory;

        public QueryEngineAdapter(IQueryFilterParser queryFilterParser, IQueryParser parser, IQueryBuilder builder, IQueryParametersBuilder queryParametersBuilder, IEntityDestinationResolverFactory destinationResolverFactory)
        {
            _queryFilterParser = queryFilterParser;
            _parser = parser;
            _builder = builder;
            _queryParametersBuilder = queryParametersBuilder;
            _destinationResolverFactory = destinationResolverFactory;
        }

        public SubQueryResult BuildSubQuery(int idRootEntity, List<CQueryParam> queryParams, IParameterManager parameterManager, bool onlyInstancesFoundInExtSource = true, bool showDisabledInstances = false, bool includeFilterProcessing = true)
        {
            // A parameter with no RootEntityId is treated as belonging to this root entity; ones
            // tied to another entity are dropped.
            var entityParams = queryParams.Where(obj => obj.RootEntityId == null || obj.RootEntityId == idRootEntity).ToList();
            var queryParameters = BuildQueryParameters(idRootEntity, entityParams, includeFilterProcessing);
            var entityResolver = BuildEntityResolver(queryParameters.RootEntity, onlyInstancesFoundInExtSource, showDisabledInstances);
            var queryParametersMd = _queryParametersBuilder.BuildQueryParams(queryParameters, entityResolver, null);
            var result = Build(queryParameters, queryParametersMd, entityResolver, parameterManager);
            // Runs after the query is built because it reads the output relations of the metadata
            // parameters; it also sets DisplayAttrib on the CQueryParam objects, which are the
            // caller's own instances.
            result.EncryptedParameters = PostProcessParameters(queryParametersMd, entityParams);
            return result;
        }

        private EntityQueryParameters BuildQueryParameters(int idRootEntity, List<CQueryParam> queryParams, bool includeFilterProcessing = true)
        {
            // ShowDisabledInstances is fixed to false here; the caller's flag reaches the query
            // only through the entity resolver. No extra where clause is set, so Build parses a
            // null clause.
            var queryParameters = new EntityQueryParameters
            {
                RootEntity = idRootEntity,
                ShowDisabledInstances = false,
                AditionalWhereClause = null,
                Filters = new List<QueryParameter>()
            };

            // With filter processing off, the query keeps the empty filter list and carries only
            // output paths.
            if (includeFilterProcessing)
            {
                // Only parameters with Count above zero become filters; Sort and unrecognised
                // parameter types map to null and are dropped.
                queryParameters.Filters = queryParams
                    .Where(param => param.Count > 0)
                    .Select(param => ProcessQueryParameter(param))
                    .Where(f => f != null)
                    .ToList();
            }

            // Output, sort and auxiliary parameters become output paths ordered by OutputOrder,
            // and OrderBy keeps input order for ties. PostProcessParameters uses the same test, so
            // each path output here is looked up again there.
            queryParameters.OutputXPaths = queryParams
                 .Where(p => p.OutputOrder > 0 || p.SortOrder > 0 || p.Auxiliar)
                 .OrderBy(p => p.OutputOrder)
                 .Select(p => new OutputInfo() { XPath = p.AttributePath }).ToList();

            // The sorted list is always empty, so sort-only parameters reach the engine only as
            // output paths.
            queryParameters.SortedXPaths = new List<QuerySortInfo>();
            return queryParameters;
        }

        private static QueryParameter ProcessQueryParameter(CQueryParam param)
        {
            switch (param.ParameterType)
            {
                case EParamType.Input:
                    var value = param.Values.ToArray();
                    // For Equal, a single value with NullValue set becomes a null test: "NULL" in
                    // any letter case, e.g. "null", means IS NULL, and any other value means IS
                    // NOT NULL. Without NullValue, or with several values, it is an exact match.
                    if (param.SearchType == ESearchType.Equal)
                    {
                        if (param.NullValue && param.Values.Count == 1)
                        {
                            if (value[0].ToString().ToUpper() == "NULL")
                            {
                                // IS NULL
                                return new IsNullQueryParam()
                                {
                                    XPath = param.AttributePath,
                                    Value = value
                                };
                            }

                            // IS NOT NULL
                            return new IsNotNullQueryParam()
                            {
                                XPath = param.AttributePath,
                                Value = value
                            };
                        }
                        // EXACT
                        return new ExactQueryParam()
                        {
                            XPath = param.AttributePath,
                            Value = value
                        };
                    }

                    if (param.SearchType == ESearchType.Containing)
                    {
                        // WILDCARD
                        return new WildcardQueryParam()
                        {
                            XPath = param.AttributePath,
                            Value = value
                        };
                    }

                    if (param.SearchType == ESearchType.NotEqual)
                    {
                        // NOT EXACT
                        return new NotExactQueryParam()
                        {
                            XPath = param.AttributePath,
                            Value = value
                        };
                    }

                    // Any search type not matched by these checks falls back to an approximate
                    // match.
                    if (param.SearchType == ESearchType.NotEqualOrNull)
                    {
                        // NOT EXACT OR NULL
                        return new NotExactOrNullQueryParam()
                        {
                            XPath = param.AttributePath,
                            Value = value
                        };
                    }

                    // APPROX
                    return new ApproxQueryParam()
                    {
                        XPath = param.AttributePath,
                        Value = value
                    };
                case EParamType.Range:
                    // Only the first value is read, as a CFilterRange supplying both bounds of the
                    // between filter.
                    var range = param.Values[0] as CFilterRange;
                    return new BetweenParameter()
                    {
                        XPath = param.AttributePath,
                        FromValue = range.From,
                        ToValue = range.To
                    };
                // Sort parameters produce no filter; the caller removes the null.
                case EParamType.Sort:
                    return null;
                default:
                    return null;
            }
        }

        private SubQueryResult Build(
            EntityQueryParameters queryParameters,
            List<QueryMDParameter> parameters,
            IEntityResolver entityResolver,
            IParameterManager parameterManager)
        {
            // The metadata feeds both the filter parser and the query builder, so it is created
            // first.
            var metadata = _parser.CreateMetadata(entityResolver, parameters);
            // Create a filter top node
            var filterReturn = _queryFilterParser.ParseFilter(
                entityResolver,
                queryParameters.AditionalWhereClause,
                metadata,
                0);
            var query = _builder.BuildQuery(
                entityResolver.DatabaseProperties,
                metadata,
                parameters,
                filterReturn, queryParameters, parameterManager);

            // Only the query text is set; BuildSubQuery fills EncryptedParameters afterwards.
            return new SubQueryResult()
            {
                SubQuery = query.Query,
            };
        }

        private static List<CQueryParam> PostProcessParameters(List<QueryMDParameter> parameters, List<CQueryParam> queryParams)
        {
            var encryptedParamColections = new List<CQueryParam>();

            foreach (var param in queryParams)
            {
                // Same selection as the output paths, so only parameters that were sent as outputs
                // are examined.
                if (param.OutputOrder > 0
                    || param.SortOrder > 0
                    || param.Auxiliar)
                {
                    // Gets a reference to the internal param subquery value
                    var parameter = parameters
                        .Find(p => p.OriginalXPath == param.AttributePath || p.XPath == param.AttributePath);
                    // Gets the associated output column and update the display name
                    var rel = parameter?.OutRelation as ColumnRelation;
                    // A plain column relation gives the result alias, and an encrypted column type
                    // also adds the parameter to the returned list. Otherwise a business-key
                    // relation supplies the alias of its first key column; with no match,
                    // DisplayAttrib is left as it was.
                    if (rel != null)
                    {
                        param.DisplayAttrib = rel.Column.ColumnAlias;

                        if (rel.Column.ColumnType.IsEncrypted)
                        {
                            encryptedParamColections.Add(param);
                        }
                    }
                    else
                    {
                        var busKey = parameter?.OutRelation as BusinessKeyRelation;

                        if (busKey != null)
                        {
                            param.DisplayAttrib = busKey.BusinessKey[0].ColumnAlias;
                        }
                    }
                }
            }
            // Empty when no output column is encrypted, never null.
            return encryptedParamColections;
        }
        /// <summary>
        /// Build the entity resolver
        /// </summary>
        private IEntityResolver BuildEntityResolver(
            int idEntity,
            bool onlyInstancesFoundInExtSource,
            bool showDisabledInstances)
        {
            // The destination resolver is always the CaseQueryAdapter kind; the constructor takes
            // showDisabledInstances before onlyInstancesFoundInExtSource, the reverse of this
            // method's parameters.
            return new EntityResolver(
                        CEntityManager.GetEntity(idEntity),
                        _destinationResolverFactory.GetInstance(EEntityDestinationType.CaseQueryAdapter),
                        showDisabledInstances,
                        onlyInstancesFoundInExtSource);
        }
    }
}

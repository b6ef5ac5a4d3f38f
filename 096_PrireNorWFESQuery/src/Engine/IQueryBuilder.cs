using PrireNor.WFES.Query.Facade.Services;
using System.Collections.Generic;
using Prirenor.DA;

namespace PrireNor.WFES.Query.Engine
{
    internal interface IQueryBuilder
    {
        /// <summary>
        /// Builds a new query using the metadata provided
        /// </summary>
        /// <param name="metadata">The query metadata</param>
        /// <param name="parameters">The query parameters, necessary to build the columns for running the query</param>
        /// <param name="filter">The query filter</param>
        /// <returns>A new query using the infraestructure specified in QueryDefs.EPersintanceMode and QueryDefs.EDatabaseType</returns>
        QueryBuilderServiceResult BuildQuery(IDatabaseConstants dbProperties, QueryMetadata metadata, List<QueryMDParameter> parameters, QueryFilterReturn filter, EntityQueryParameters queryParameters);

        /// <summary>
        /// Builds a new query using the metadata provided
        /// </summary>
        /// <param name="metadata">The query metadata</param>
        /// <param name="parameters">The query parameters, necessary to build the columns for running the query</param>
        /// <param name="filter">The query filter</param>
        /// <param name="queryParameters">The parameters of the query</param>
        /// <param name="parameterManager">The parameter manager. If null then a new one will be created.</param>
        QueryBuilderServiceResult BuildQuery(IDatabaseConstants dbProperties, QueryMetadata metadata, List<QueryMDParameter> parameters, QueryFilterReturn filter, EntityQueryParameters queryParameters, IParameterManager parameterManager);
    }
}

/*
 * Runs a built query with the entity query parameters and returns its results.
 */
using PrireNor.WFES.Query.Facade.Services;

namespace PrireNor.WFES.Query.Engine
{
    internal interface IQueryRunner
    {
        QueryResult RunQuery(EntityQueryParameters queryParameters, QueryBuilderServiceResult result);
    }
}

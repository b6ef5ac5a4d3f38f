/*
 * Builds entity query parameters from either a query definition or a name-value collection.
 */
using PrireNor.Web.Interfaces.QueryEngine.Model;
using System.Collections.Specialized;

namespace PrireNor.WFES.Query.Facade.Services
{
    internal interface IEntityParametersBuilder
    {
        EntityQueryParameters BuildParameters(EntityQueryDefinition entQuery);
        EntityQueryParameters BuildParameters(NameValueCollection entQuery);
    }
}

/*
 * Builds the query parameter list from entity query parameters, the entity resolver and the
 * credential.
 */
using Prirenor.DA;
using PrireNor.Defs;
using PrireNor.WFES.Query.Facade.Services;
using System.Collections.Generic;

namespace PrireNor.WFES.Query.Engine
{
    internal interface IQueryParametersBuilder
    {
        List<QueryMDParameter> BuildQueryParams(EntityQueryParameters queryParameters, IEntityResolver resolver, ICredential credential);
    }
}

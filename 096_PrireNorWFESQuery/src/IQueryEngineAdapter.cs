/*
 * Builds a subquery for a root entity id from query parameters, registering values in the
 * parameter manager. The three flags default to true, false and true.
 */
using System.Collections.Generic;
using PrireNor.WFES.Query.Engine;
using PrireNor.Web.Interfaces.QueryEngine.Model;

namespace PrireNor.WFES.Query
{
    internal interface IQueryEngineAdapter
    {
        SubQueryResult BuildSubQuery(
            int idRootEntity,
            List<CQueryParam> queryParams,
            IParameterManager parameterManager,
            bool OnlyInstancesFoundInExtSource = true,
            bool showDisabledInstances = false,
            bool includeFilterProcessing = true);
    }
}

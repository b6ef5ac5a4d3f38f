/*
 * Declares pre- and post-processing steps, a factory for the entity resolver, and query execution
 * against that resolver. PostProcess takes the query parameters, a table of local instances and
 * the entity destination type.
 */
using PrireNor.Defs;
using PrireNor.WFES.Query.Facade.Services;
using System.Collections.Generic;
using System.Data;

namespace PrireNor.WFES.Query.Engine
{
    internal interface IQueryEngineSynchronizer
    {
        void PreProcess();
        void PostProcess(List<QueryMDParameter> parameters, DataTable dtLocalInstances, EEntityDestinationType entityDestinationType);
        IEntityResolver BuildEntityResolver();
        QueryResult ExecuteQuery(EntityQueryParameters queryParameters, List<QueryMDParameter> parameters, IEntityResolver entityResolver);
    }
}

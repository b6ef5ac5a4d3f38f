/*
 * Runs an analysis-cases query: asks the shared query factory for an ANALYSISCASES processor bound
 * to the injected authorization service and the caller's credential, turns the definition into
 * form-style parameters, and wraps the resulting data set in a paged results handler. A new
 * instance is created per dependency, and all three overloads end in the same path.
 */
using Prirenor.Injection.Attributes;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.WFES.Query.Facade.Localization;
using PrireNor.WFES.Query.Processor;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.QueryEngine.Result;
using System.Threading;

namespace PrireNor.WFES.Query.Facade
{
    [DefaultLifetimeScope(LifetimeScopeType.InstancePerDependency)]
    internal class AnalysisCasesQueryFacade : IInternalQueryFacade
    {
        private IBLAuthorization _auth;

        public AnalysisCasesQueryFacade(IBLAuthorization auth)
        {
            _auth = auth;
        }

        public QueryResultsHandler ExecuteQuery(PrireNor.Authentication.CCredential credential, IQueryDefinition def)
        {
            return ExecuteQuery(credential, def, false);
        }

        public QueryResultsHandler ExecuteQuery(PrireNor.Authentication.CCredential credential, 
            IQueryDefinition def, 
            bool eventsAsTasks)
        {
            IQueryProcessor query = CQueryFactory.getQueryFactory().getQuery(EQueryType.ANALYSISCASES, 
                _auth, 
                credential, 
                Thread.CurrentThread.CurrentUICulture, 
                Thread.CurrentThread.CurrentUICulture);

            CBaseQuery baseQuery;

            var paramsColl = def.ResolveParameters(new ParametersAssembler());

            // Arguments are evaluated left to right, so query.ExecuteQuery fills baseQuery through
            // its out parameter before ResolveResults is called on it; no column metadata is
            // passed to the handler.
            return new QueryResultsHandler(query.ExecuteQuery(out baseQuery, paramsColl), baseQuery.ResolveResults(), 
                    def.Configuration.PageSize, null);
        }

        public QueryResultsHandler ExecuteQuery(PrireNor.Authentication.CCredential credential,
            IQueryDefinition def, CultureInformation culture, CultureInformation? cultureIn = null)
        {
            return ExecuteQuery(credential, def, false);
        }
    }
}

/*
 * Runs a case query: it gets a cases processor from the query factory, copies the definition's
 * configuration flags onto it, and executes it with the parameters that the definition resolves
 * through an internal-XPath assembler. From the DataSet it returns, it wraps the result in a
 * results handler. For a QueryDefinition, that handler gets column metadata built from the
 * CASETABLE table. Both ExecuteQuery overloads end in the same two-argument path.
 */
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.WFES.Query.Processor;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.Web.Interfaces.QueryEngine.Result;

namespace PrireNor.WFES.Query.Facade
{
    [DefaultLifetimeScope(LifetimeScopeType.LifetimeScoped)]
    internal class CaseQueryFacade : IInternalQueryFacade
    {
        private readonly IBLAuthorization _auth;

        public CaseQueryFacade(IBLAuthorization auth)
        {
            _auth = auth;
        }

        /// <summary>
        /// The culture arguments are not passed on. The processor always gets the current thread's
        /// UI culture instead.
        /// </summary>
        public QueryResultsHandler ExecuteQuery(CCredential credential, IQueryDefinition def, CultureInformation culture, CultureInformation? cultureIn = null)
        {
            return this.ExecuteQuery(credential, def);
        }

        public QueryResultsHandler ExecuteQuery(CCredential credential, IQueryDefinition def)
        {
            // The factory is asked for an EQueryType.CASES processor. The rest of the method casts
            // it to CCasesQueryProcessor, so any other processor type makes those casts throw
            // InvalidCastException.
            IQueryProcessor casesProcessor = CQueryFactory.getQueryFactory().getQuery(EQueryType.CASES, _auth, credential, System.Threading.Thread.CurrentThread.CurrentUICulture, System.Threading.Thread.CurrentThread.CurrentUICulture);
            System.Collections.Specialized.NameValueCollection collection = def.ResolveParameters(new ParametersAssemblerForInternalXPaths());

            // The six flags from here down are only switched on, never off, so a false setting
            // leaves the processor's own default. The five properties after them are copied as
            // they are, false included.
            if (def.Configuration.ShowEventsAsTasks)
            {
                ((CCasesQueryProcessor)casesProcessor).ShowEventsAsTasks = true;
            }

            if (def.Configuration.includeRecompileOption)
            {
                ((CCasesQueryProcessor)casesProcessor).IncludeRecompileOption = true;
            }

            if (def.Configuration.OnlyFavorites)
            {
                ((CCasesQueryProcessor)casesProcessor).OnlyFavorites = true;
            }

            if (def.Configuration.AvoidCreateTemporalCaseTable)
            {
                ((CCasesQueryProcessor)casesProcessor).AvoidCreateTemporalcaseTable = true;
            }

            if (def.Configuration.AvoidPlans)
            {
                ((CCasesQueryProcessor)casesProcessor).AvoidPlans = true;
            }

            if (def.Configuration.AvoidLiveProcesses)
            {
                ((CCasesQueryProcessor)casesProcessor).AvoidLiveProcesses = true;
            }

            ((CCasesQueryProcessor)casesProcessor).ShowDisabledInstances = def.Configuration.ShowDisabledInstances;
            ((CCasesQueryProcessor)casesProcessor).OnlyInstancesFoundInExtSource = def.Configuration.OnlyInstancesFoundInExtSource;
            ((CCasesQueryProcessor)casesProcessor).OnlyForOData = def.Configuration.OnlyForOData;
            ((CCasesQueryProcessor)casesProcessor).CasesOnlyForOData = def.Configuration.CasesOnlyForOData;
            ((CCasesQueryProcessor)casesProcessor).IsQueryForm = def.Configuration.IsQueryForm;

            CBaseQuery query;
            System.Data.DataSet output = null;

            // Only a CaseQueryDefinition carries SmartInboxInfo. It is also the only case that
            // passes a NullQueryCacheManager to ExecuteQuery; other definitions use the overload
            // without a cache manager argument.
            if (def is CaseQueryDefinition)
            {
                ((CCasesQueryProcessor)casesProcessor).SmartInboxInfo = ((CaseQueryDefinition)def).SmartInboxInfo;
                output = casesProcessor.ExecuteQuery(out query, collection, new NullQueryCacheManager<System.Data.DataSet>());
            }
            else
            {
                output = casesProcessor.ExecuteQuery(out query, collection);
            }

            // The metadata assembler reads this table's columns, so a QueryDefinition result
            // depends on the processor having produced a table named CASETABLE.
            System.Data.DataTable caseDataTable = output.Tables["CASETABLE"];

            QueryResultsHandler qrh = null;
            var qdef = def as QueryDefinition;
            // QueryDefinition results get a CasesQueryResultHandler, which also receives the
            // assembled column metadata. Any other definition gets the plain handler with only the
            // data, the resolved results and the page size.
            if (qdef != null)
            {
                var metadataAssembler = new QueryResultMetadataAssembler(qdef, caseDataTable);
                var resultMetadata = metadataAssembler.GetQueryResultMetadata();
                qrh = new CasesQueryResultHandler(output, query.ResolveResults(), def.Configuration.PageSize, resultMetadata.Columns);
            }
            else
            {
                qrh = new QueryResultsHandler(output, query.ResolveResults(), def.Configuration.PageSize);
            }

            return qrh;
        }
    }
}

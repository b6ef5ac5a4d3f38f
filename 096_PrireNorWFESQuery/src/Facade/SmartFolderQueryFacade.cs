using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web;
using System.Threading;
using System.Data;
using PrireNor.Defs;
using PrireNor.Authentication;

namespace PrireNor.WFES.Query.Facade
{
    /// <summary>
    /// Provides a facade for query execution capabilities.
    /// </summary>
    public class SmartFolderQueryFacade
    {
        private IBLAuthorization _auth;

        /// <summary>
        /// Initializes an instance of the facade
        /// </summary>
        /// <param name="auth"><see cref="IBLAuthorization"/> module.</param>
        public SmartFolderQueryFacade(IBLAuthorization auth)
        {
            _auth = auth;
        }

        /// <summary>
        /// Executes the query using a set of passed parameters and building the results into an object model.
        /// </summary>
        /// <param name="credential">Current application user credentials.</param>
        /// <param name="def">Query definition.</param>
        /// <param name="blWP">Instnace of portal business logic helper to complete the query execution processing.</param>
        /// <returns>Results of the query execution.</returns>
        public QueryResultsHandler ExecuteQuery(CCredential credential, QueryDefinition def, PrireNor.Defs.IBLWorkPortal blWP)
        {
            return ExecuteQuery(credential, def, blWP, false);
        }

        public QueryResultsHandler ExecuteQuery(CCredential credential, QueryDefinition def, PrireNor.Defs.IBLWorkPortal blWP, bool eventsAsTasks)
        {
            CBaseQuery resultMetadata = null;

            // The UI culture is also used as the currency culture.
            var processor = new PrireNor.WFES.Query.Processor.CWPFolderQueryProcessor(
                                        _auth,
                                        credential,
                                        Thread.CurrentThread.CurrentUICulture,
                                        Thread.CurrentThread.CurrentUICulture);
            // The work portal must be set before the query runs, because ConfigQuery uses it to
            // list the folder's cases.
            processor.oBLWorkPortal = blWP;
            ParametersAssembler builder = new ParametersAssembler();
            var nvKeyValuesList = builder.ProcessQueryDefinition(def);
            if (eventsAsTasks)
            {
                processor.ShowEventsAsTasks = true;
            }
            // No cache is used, so every call runs the query again.
            var ds = processor.ExecuteQuery(out resultMetadata, nvKeyValuesList, new Processor.NullQueryCacheManager<DataSet>());

            // The metadata object is filled in by ExecuteQuery through the out parameter; no extra
            // column metadata is passed.
            return new QueryResultsHandler(ds, resultMetadata.ResolveResults(), def.Configuration.PageSize, null);
        }
    }
}

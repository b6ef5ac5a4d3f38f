/*
 * Executes a query definition for a credential and culture, with an optional second culture, and
 * returns a results handler.
 */
using PrireNor.Authentication;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.QueryEngine.Result;
using PrireNor.WFES.Query.Facade;

namespace PrireNor.WFES.Query
{
    internal interface IInternalQueryFacade
    {
        QueryResultsHandler ExecuteQuery(CCredential credential, IQueryDefinition def, CultureInformation culture, CultureInformation? cultureIn = null);
    }
}

/*
 * Adapts any IQueryDecorator into an IInternalQueryFacade: the constructor hands the wrapped
 * service to the decorator, and each query is forwarded to the decorator unchanged.
 */
using PrireNor.Authentication;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.QueryEngine.Result;
using PrireNor.WFES.Query.Facade;

namespace PrireNor.WFES.Query
{
    internal class GenericQueryDecorator<D, T> : IInternalQueryFacade where D : IQueryDecorator where T : IInternalQueryFacade
    {
        private readonly D _decorator;

        public GenericQueryDecorator(D decorator, T service)
        {
            _decorator = decorator;
            // The service is set once here, before any ExecuteQuery can reach the decorator.
            _decorator.SetService(service);
        }

        public QueryResultsHandler ExecuteQuery(CCredential credential, IQueryDefinition def, CultureInformation culture, CultureInformation? cultureIn = null)
        {
            return _decorator.ExecuteQuery(credential, def,culture, cultureIn);
        }
    }
}

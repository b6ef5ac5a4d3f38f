/*
 * A query facade that wraps another facade, which is supplied through SetService.
 */
using PrireNor.Authentication;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.QueryEngine.Result;

namespace PrireNor.WFES.Query
{
    internal interface IQueryDecorator : IInternalQueryFacade
    {
        void SetService(IInternalQueryFacade service);
    }
}

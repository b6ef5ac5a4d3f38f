using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.Web.Interfaces.QueryEngine.Result;

namespace PrireNor.WFES.Query
{
    /// <summary>
    /// The work item query members of the query facade (QueryFacade), which 094's IQueryFacade cannot
    /// hold because IWorkItemQuery and its CQueryParam stand in this part.
    /// </summary>
    public interface IWorkItemQueryFacade : IQueryFacade
    {
        IWorkItemQuery CreateWorkItemQuery();

        IWorkItemQueryResult WIQuery(IWorkItemQuery query);
    }
}

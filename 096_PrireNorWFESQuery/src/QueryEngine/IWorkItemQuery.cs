using PrireNor.WFES.Query;

namespace PrireNor.Web.Interfaces.QueryEngine.Model
{
    /// <summary>
    /// A work item query as the query facade hands it out (CreateWorkItemQuery) and runs it (WIQuery).
    /// </summary>
    public interface IWorkItemQuery
    {
        CQueryParam idCase { get; }
        CQueryParam RadNumber { get; }
        CQueryParam idWFClass { get; }
        bool OpenCases { get; set; }
        bool ClosedCases { get; set; }
        bool AllAppsSearch { get; set; }
        bool IsSubProcess { get; set; }
        double Page { get; set; }
    }
}

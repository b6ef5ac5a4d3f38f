using System.Collections;
using System.Data;

namespace PrireNor.Web.Interfaces.QueryEngine.Result
{
    /// <summary>
    /// The output of a work item query with its root entity and the values of its entity parameters.
    /// </summary>
    public interface IWorkItemQueryResult
    {
        DataSet Result { get; }
        int IdRootEntity { get; }
        ICollection EntityParamsValues { get; }
    }
}

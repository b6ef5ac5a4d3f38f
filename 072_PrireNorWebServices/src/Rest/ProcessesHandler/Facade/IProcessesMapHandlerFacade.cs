using PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject;
using System;
using System.Collections.Generic;
using System.Web;

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Facade
{
    /// <summary>
    /// Process map data for one case, identified by its radNumber.
    /// </summary>
    public interface IProcessesMapHandlerFacade
    {
        /// <summary>
        /// Retrieve process map from a case
        /// </summary>
        /// <param name="context"></param>
        /// <param name="radNumber"></param>
        /// <returns></returns>
        ActivityMapVO GetProcessMap(HttpContext context, string radNumber);

        /// <summary>
        /// Gets the activity sumary.
        /// </summary>
        /// <returns></returns>
        ActivitySummaryVO GetActivitySumary(HttpContext context, Guid guidWorkItem);

        /// <summary>
        /// Retrieve process map from a case
        /// </summary>
        /// <param name="context"></param>
        /// <param name="radNumber"></param>
        /// <returns></returns>
        List<SubProcessVO> GetSubProcessMap(HttpContext context, string radNumber);
    }
}

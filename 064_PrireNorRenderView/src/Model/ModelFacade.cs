using System;
using System.Collections;

namespace PrireNor.Render.Model
{
    /// <summary>
    /// Entry point of the render model: answers a request with the page of the case and work item.
    /// </summary>
    public class ModelFacade
    {
        /// <summary>
        /// Processes the request.
        /// </summary>
        /// <param name="requestData">The data posted with the request.</param>
        /// <param name="requestInfo">The request.</param>
        public ResponseInfo ProcessRequest(ArrayList requestData, RequestInfo requestInfo)
        {
            // Building the page of a task (form metadata, case data) is not shown by the tree.
            throw new NotImplementedException();
        }
    }
}

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using PrireNor.Render.JQuery.Model.Data;
    using PrireNor.Render.JQuery.Model.Request;
    using PrireNor.Render.JQuery.Trace;

    /// <summary>
    /// Action to update keyvalues from renderdata, if the request it's a refresh-entity request
    /// </summary>
    internal class UpdateKeyValuesProcessor : ActionHandler
    {
        private static RenderTrace log = new RenderTrace(typeof(UpdateKeyValuesProcessor));

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateKeyValuesProcessor"/> class.
        /// </summary>
        internal UpdateKeyValuesProcessor()
        {
        }

        /// <summary>
        /// Process the action for ws request.
        /// </summary>
        /// <param name="requestInfo">Request info</param>
        /// <returns>New request info.</returns>
        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            log.LogParameters("ProcessAction", new object[] { requestInfo });

            String refreshEntityXPathContext = requestInfo.XPathContext;
            List<IValueTO> renderData = requestInfo.RequestData;

            // The rewrite applies only to a process request that saves a relation, has data and
            // has a non-empty xpath context; otherwise the request data is left untouched.
            if (requestInfo is ProcessRequestInfo && renderData.Count > 0 && !string.IsNullOrEmpty(refreshEntityXPathContext) && requestInfo.Action == Actions.SAVERELATION)
            {
                // Update keyvalues xpaths with the refreshentity xpathcontext
                foreach (ValueTO valueTo in renderData.OfType<ValueTO>())
                {
                    // Example: "@KeyValue1" with context "Order.Lines" becomes
                    // "@KeyValue1_Order.Lines". Any other xpath is kept as it is, and a value is
                    // rewritten again if this runs twice.
                    valueTo.Xpath = valueTo.Xpath.StartsWith("@KeyValue") ? string.Format("{0}_{1}", valueTo.Xpath, refreshEntityXPathContext) : valueTo.Xpath;
                }
            }

            log.LogReturnValue("ProcessAction", requestInfo);
            // Return the request info ok!
            return requestInfo;
        }
    }
}

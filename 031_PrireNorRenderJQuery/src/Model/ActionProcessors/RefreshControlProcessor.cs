/*
 * Settles which container XPath a control refresh should use. When the request names a container
 * XPath but has no XPath context, it walks up the control's parents. It takes the xpath property
 * of the nearest container that has one. Otherwise the request's own ContainerXpath is kept.
 */
using PrireNor.Render.JQuery.Model.processor;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Cache;
using PrireNor.Render.JQuery.Model.Controls;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    /// <summary>
    /// Process refresh for control
    /// </summary>
    internal class RefreshControlProcessor : ActionHandler
    {
        private static RenderTrace log = new RenderTrace(typeof(RefreshControlProcessor));

        /// <summary>
        /// Process an Action
        /// </summary>
        /// <param name="requestInfo">Request Info</param>
        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            log.LogParameters("Execute", requestInfo);
            // Object
            RefreshControlRequestInfo refreshControlRequestInfo = (RefreshControlRequestInfo)requestInfo;

            RenderControl control = refreshControlRequestInfo.Control;

            string containerXpath = refreshControlRequestInfo.ContainerXpath;

            // A null ContainerXpath skips the walk entirely and is written back as null.
            if (containerXpath != null && string.IsNullOrEmpty(refreshControlRequestInfo.XPathContext))
            {
                // Parents that are not containers, and containers without an xpath property, are
                // passed over. If no ancestor qualifies, the original ContainerXpath stays.
                for(BasicControl parent = control.ParentControl; parent != null; parent = parent.ParentControl)
                {
                    if (parent is ContainerControl)
                    {
                        ControlProperty xpathControlProperty = parent.GetControlProperty("xpath");

                        if (xpathControlProperty != null)
                        {
                            // A property value that is not a string becomes null here, and it
                            // still ends the search.
                            containerXpath = xpathControlProperty.Value as string;
                            break;
                        }
                    }
                }
            }

            refreshControlRequestInfo.ContainerXpath = containerXpath;

            log.LogReturnValue("Execute", requestInfo);

            return requestInfo;
        }
    }
}

/*
 * Refreshes grid data by building one XPath expression that returns rows, editable and visible
 * columns over the request's XPath context. That expression runs through a RenderProcessor bound
 * to the current scope, work item and credential. The result replaces the value of the request's
 * grid data property. A REFRESHGRIDCELL flag is put in the operation cache before anything else.
 * When the context values mark a column search, the rows column uses the xpath-column definition
 * of the grid child whose GUID matches h_guidcolumn, in place of the request's ColumnXpath.
 */
using PrireNor.Cache;
using PrireNor.PAL;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.processor;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;
using System;
using System.Linq;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    /// <summary>
    /// Process refresh for gridControl
    /// </summary>
    internal class RefreshGridControlProcessor : ActionHandler
    {
        private static RenderTrace log = new RenderTrace(typeof(RuleProcessor));
        /// <summary>
        /// Process an Action
        /// </summary>
        /// <param name="requestInfo">Request Info</param>
        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            //Se setea un valor al cahce para saber si quien lo ejecuta es un grid y no se cargue toda la grilla completa sino solo la celda
            CCacheManager.OperationCache.Add("REFRESHGRIDCELL", "REFRESHGRIDCELL", true);
            log.LogParameters("Execute", requestInfo);
            
            // Get current scope
            ScopeContext currentContext = requestInfo.RequestContext.CurrentScopeContext;

            // Object
            RefreshGridRequestInfo refreshGridRequestInfo = (RefreshGridRequestInfo)requestInfo;

            // Entity
            var currentScope = currentContext.CurrentScope;
            var workItem = currentContext.Workitem;

            RenderProcessor renderProcessor = new RenderProcessor((IXPathable)currentScope, workItem, requestInfo.Credential);

            // XPath expression
            string xpathList = "with " + requestInfo.XPathContext +
                              " { rows: columns(.page(1, 20), '" + refreshGridRequestInfo.ColumnXpath + "'), " +
                              "editable: columns(.page(1, 20), " + refreshGridRequestInfo.EditableProperty + "), " +
                              "visible: columns(.page(1, 20), " + refreshGridRequestInfo.VisibleProperty + ") }";

            // Take XPathContext "doc", ColumnXpath "name", EditableProperty "e" and
            // VisibleProperty "v". The default is then: with doc { rows: columns(.page(1, 20),
            // 'name'), editable: columns(.page(1, 20), e), visible: columns(.page(1, 20), v) }.
            // The column XPath is quoted, while the other two are inserted bare. Only an
            // h_typerender entry equal to columnSearch replaces it, and the first such entry ends
            // the loop.
            foreach (var context in refreshGridRequestInfo.RequestContext.ContextValues)
            {
                if (context.Key.ToString() == "h_typerender" && context.Value.ToString() == "columnSearch")
                {
                    xpathList = "with " + requestInfo.XPathContext +
                              " { rows: columns(.page(1, 20), " + GetDefinitionColumnFromParent(refreshGridRequestInfo) +
                              " ), editable: columns(.page(1, 20), " + refreshGridRequestInfo.EditableProperty + "), " +
                              "visible: columns(.page(1, 20), " + refreshGridRequestInfo.VisibleProperty + ") }";
                        break;
                }             
            }
                              
            // Process interface
            object listValues = renderProcessor.ProcessXPathList(xpathList, "", "");
            // ProcessXPathList gets empty second and third arguments, and its result object is
            // stored on the grid data property as returned.
            refreshGridRequestInfo.GridDataProperty.Value = listValues;

            log.LogReturnValue("Execute", requestInfo);
            return requestInfo;
        }

        /// <summary>
        /// Returns Guid.Empty when h_guidcolumn is absent. A present value that is not a valid GUID
        /// makes Guid.Parse throw FormatException.
        /// </summary>
        private Guid GetColumnGUIDFromContextValues(System.Collections.Generic.Dictionary<string, object> contextValues)
        {
            if (contextValues.TryGetValue("h_guidcolumn", out object columnGUID))
            {
                return Guid.Parse(columnGUID.ToString());
            }

            return Guid.Empty;
        }

        /// <summary>
        /// The grid property's parent is hard-cast to ContainerControl and its children to
        /// RenderControl, so other types throw InvalidCastException. A definition starting with
        /// "with " is wrapped in single quotes, so with a { b } becomes 'with a { b }' and is
        /// embedded like the quoted default column. Any other definition, and null, is returned as
        /// it is.
        /// </summary>
        private string GetDefinitionColumnFromParent(RefreshGridRequestInfo request)
        {
            var columnGuid = GetColumnGUIDFromContextValues(request.RequestContext.ContextValues);
            // A missing column leaves the xpath null. A column without an xpath-column property
            // also leaves the xpath null.
            var xpath = ((ContainerControl)request.GridDataProperty.Parent)?
                                               .ChildControls?
                                               .Cast<RenderControl>()
                                               .FirstOrDefault(x => x.GuidRender == columnGuid.ToString())?
                                               .Properties.FirstOrDefault(e => e.Name == "xpath-column")?.Definition;
            if (!string.IsNullOrEmpty(xpath) && xpath.StartsWith("with "))
            {
                xpath = '\'' + xpath + '\'';
            }

            return xpath;
        }
    }
}
